/*
 * On its first Update, reads the MovieTexture from the movie screen's renderer material and
 * applies the chosen action to that texture and to an AudioSource that plays the movie's audio
 * clip. Start checks that the screen has a renderer, a material and a main texture of type
 * MovieTexture, then resolves the AudioSource from the speaker object or, failing that, the
 * screen, adding one where none exists. A failed check disables the component, so Update and
 * DoAction never run. After acting, the trigger either deactivates its game object, so
 * re-activation repeats the action, or disables only this component.
 */
using UnityEngine;

/// <summary>
/// Adventure Toolkit - Movie Trigger
/// </summary>

[AddComponentMenu("Adventure Toolkit/Cinematic/Movie Trigger")]
public class at_MovieTrigger : MonoBehaviour 
{
	/// <summary>
	/// Each action is applied to both the movie texture and the audio source in DoAction.
	/// </summary>
	public enum MovieAction
	{
		Play,
		Pause,
		Stop,
		Replay
	}
	
	// VARIABLES
	
	// Editor Variables
	[Tooltip("The object whose Renderer is to display the movie. This Renderer's Material main texture must be of type MovieTexture to be valid. This can be created by dragging the movie reference onto the object.")] 
	public GameObject movieScreen;
	[Tooltip("The movie action to trigger. Note that Stop will both stop and rewind the movie.")] 
	public MovieAction movieAction;
	[Tooltip("An optional object whose Audio Source is to play the audio with the movie. " +
	         "If not specified, at runtime this will default to the Movie Screen object and an Audio Source will be added automatically.")] 
	public GameObject movieSpeaker;
	[Tooltip("If true, will deactivate this game object upon completion of the Movie Action and repeat the action upon re-activation. " +
	         "If false, will disable this component instead.")] 
	public bool resetOnTrigger;

	// Private Variables
	private MovieTexture movieTexture;
	/// <summary>
	/// Resolved once in Start; DoAction reassigns its clip before every action.
	/// </summary>
	private AudioSource movieAudio;
	private bool logging;
	private bool triggered;
	
	
	/////////////////////////////////
	// MONOBEHAVIOR FUNCTIONS
	/////////////////////////////////
	
	// Available: internal
	void Awake()
	{     	
		logging = Debug.isDebugBuild;
	}
    
	
	// Available: internal
	void Start()
	{	
		// check for valid movie texture
		if(movieScreen == null)
		{
			if(logging) Debug.LogError("--- Movie Trigger [Start] : " 
			                           + gameObject.name 
			                           + " Movie Screen is missing. Aborting.");
			// Disabling here keeps Update from calling DoAction, which would otherwise dereference
			// the missing screen.
			enabled = false;
		}
		else if(movieScreen.GetComponent<Renderer>() == null
		        || movieScreen.GetComponent<Renderer>().material == null
		        || movieScreen.GetComponent<Renderer>().material.mainTexture == null)
		{
			if(logging) Debug.LogError("--- Movie Trigger [Start] : " 
			                           + gameObject.name 
			                           + " Movie Screen is invalid. " 
			                           + "It requires a renderer with a valid material assigned. Aborting.");
			enabled = false;
		}
		else if(movieScreen.GetComponent<Renderer>().material.mainTexture.GetType() 
		        != typeof(MovieTexture))
		{
			if(logging) Debug.LogError("--- Movie Trigger [Start] : " 
			                           + gameObject.name 
			                           + " Movie Screen is invalid. " 
			                           + "The main texture needs to be of type Movie Texture. Aborting.");
			enabled = false;
		}
		else
		{
			// figure out the speaker game object			
			if (movieSpeaker != null)
			{
				// A given speaker takes priority over the screen; if it lacks an AudioSource, one
				// is added to the speaker rather than falling back to the screen.
				if(movieSpeaker.GetComponent<AudioSource>() != null)
				{
					movieAudio = movieSpeaker.GetComponent<AudioSource>();
				}
				else
				{
					if(logging) Debug.LogWarning("--- Movie Trigger [Start] : " 
					                             + gameObject.name 
					                             + " Movie Speaker is missing a required Audio Source component. One will be created.");
					movieAudio = movieSpeaker.AddComponent<AudioSource>();				
				}
			}
			// if none specified, check the movie screen gameobject itself
			else if(movieScreen.GetComponent<AudioSource>() == null)
			{
				if(logging) Debug.LogWarning("--- Movie Trigger [Start] : " 
				                             + gameObject.name 
				                             + " Movie Screen is missing a required Audio Source component. One will be created.");
				movieAudio = movieScreen.AddComponent<AudioSource>();
			}
			else
				movieAudio = movieScreen.GetComponent<AudioSource>();
		}
	}
	
	
	// Available: internal
	void Update()
	{
		// Fires on the first enabled frame; DoAction then disables the component or deactivates
		// the object, so the action runs once per activation.
		if (triggered == false)
			DoAction();
	}
	
	
	/////////////////////////////////
	// CLASS FUNCTIONS
	/////////////////////////////////
	
	// Available: local
	void DoAction()
	{
		// Reading the texture at trigger time picks up whatever MovieTexture the material holds
		// now, and the clip assignment keeps the audio matched to it.
		movieTexture = 
			movieScreen.GetComponent<Renderer>().material.mainTexture as MovieTexture;

		// CHECK: is the movie prop valid?
		if(movieTexture != null)
			movieAudio.clip = movieTexture.audioClip;
		else
		{
			if(logging) Debug.LogError("--- Movie Trigger [DoAction] : " 
			                           + gameObject.name 
			                           + " Movie Screen main texture is missing or invalid as a type Movie Texture. Aborting.");
			enabled = false;
			return;
		}
		
		switch (movieAction)
		{
			case MovieAction.Play:
				movieTexture.Play();
				movieAudio.Play();
				break;

			case MovieAction.Pause:
				movieTexture.Pause();
				movieAudio.Pause();
				break;

			case MovieAction.Stop:
				movieTexture.Stop();
				movieAudio.Stop();
				break;

			// Stop rewinds as well as halts, so Replay restarts both from the beginning instead of
			// resuming from a pause.
			case MovieAction.Replay:
				movieTexture.Stop();
				movieAudio.Stop();
				movieTexture.Play();
				movieAudio.Play();
				break;
		}
		
		// CHECK: are we resetting this trigger?
		if(resetOnTrigger)
		{
			// A later SetActive(true) on this object lets Update run again and repeat the action;
			// the else branch only disables the component, leaving the object active.
			gameObject.SetActive(false);
			triggered = false;
		}
		else
			enabled = false;
	}
	// END MONOBEHAVIOR FUNCTIONS	
}
