using UnityEngine;

/// <summary>
/// Adventure Toolkit - Captions Triggers
/// </summary>

[AddComponentMenu("Adventure Toolkit/Cinematic/Captions Trigger")]
public class at_CaptionsTrigger : MonoBehaviour 
{
	// VARIABLES
	
	// Editor Variables
	[Tooltip("The screen captions to send to the captions manager for display.")] 
	public at_CaptionsManager.Caption[] captions;
	[Tooltip("Time in seconds from activation of this tool until the captions are sent to the captions manager.")] 
	public float captionsDelay;
	[Tooltip("If true, will deactivate upon trigger and respect CaptionsDelay upon re-activation.")] 
	public bool resetOnTrigger;

	// Private Variables
	private at_CaptionsManager captionsManager;
	private float birthTime;
	private bool logging;
	
	
	/////////////////////////////////
	// MONOBEHAVIOR FUNCTIONS
	/////////////////////////////////
	
	// Available: internal
	void Awake()
	{     	
		// Warnings and errors from this component are only logged in debug builds.
		logging = Debug.isDebugBuild;
	}

		
	// Available: internal
	void OnEnable()
	{
		// With reset on, each reactivation restarts the delay, so captionsDelay counts from when
		// the object is switched on again.
		if(resetOnTrigger)	ResetBirthTime();
	}
    
	
	// Available: internal
	void Start()
	{	
		// try to find a captions manager in scene
		captionsManager = FindObjectOfType(typeof(at_CaptionsManager)) as at_CaptionsManager;
		if(captionsManager == null)
		{
			if(logging) Debug.LogError("--- CaptionTrigger [Start] : " 
			                           + gameObject.name + " cannot find a valid Captions Manager in scene. Aborting.");
			// Stops Update so the trigger never fires; the check below still runs and logs its own
			// problem.
			enabled = false;
		}

		// check for valid captions to display
		if(captions == null || captions.Length == 0)
		{
			if(logging) Debug.LogError("--- CaptionTrigger [Start] : " 
			                           + gameObject.name 
			                           + " Captions array is empty. Aborting.");
			enabled = false;
		}

		ResetBirthTime();		
	}
	
	
	// Available: local
	void ResetBirthTime()
	{
		birthTime = Time.timeSinceLevelLoad;
	}
	
	
	// Available: local
	float Now()
	{
		float now = Time.timeSinceLevelLoad - birthTime;
		if(now < 0.0f)
		{
			ResetBirthTime();
			now = 0.0f;
		}
		
		return now;
	}
	

	// Available: internal
	void Update () 
	{
		// Fires on the first frame after the delay has passed. OnTrigger then switches off the
		// component or the object, so each activation sends the series only once.
		if(Now() > captionsDelay) OnTrigger();
	}
	
	
	/////////////////////////////////
	// CLASS FUNCTIONS
	/////////////////////////////////
	
	// Available: local
	void OnTrigger()
	{
		// send sequence to manager
		if(captionsManager != null) captionsManager.LoadCaptionSeries(captions);
		
		// CHECK: are we resetting this trigger?
		if(resetOnTrigger)
			gameObject.SetActive(false);
		else
			enabled = false;
	}
	// END MONOBEHAVIOR FUNCTIONS	
}
