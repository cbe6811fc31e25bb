using UnityEngine;

/// <summary>
/// Adventure Toolkit - Overlay Fader
/// </summary>

[AddComponentMenu("Adventure Toolkit/Cinematic/Overlay Fader")]
public class at_OverlayFader : MonoBehaviour 
{
	// VARIABLES
	
	// Editor Variables
	[Tooltip("The texture swatch or image to display over the entire screen.")] 
	public Texture overlayImage;
	[Tooltip("The layer order of this fader. The larger the number, the more behind the layer is configured to display the overlay.")] 
	public int overlayDepth;
	[Tooltip("If true, will fade this Overlay Image up from clear.")] 
	public bool overlayFadeUp;
	[Tooltip("Time in seconds from activation of this tool until fade up begins.")] 
	public float fadeUpStart;
	[Tooltip("The duration of the fade up in seconds.")] 
	public float fadeUpDuration;
	[Tooltip("Optional rate of fade up over time. If not defined, will interpolate linearly.")] 
	public AnimationCurve fadeUpInterpolation;
	[Tooltip("If true, will fade this Overlay image down to clear.")] 
	public bool overlayFadeDown;
	[Tooltip("Time in seconds from the end of the fade up until fade down begins. " +
	         "The Fade Up Start and Fade Up Duration time values will be respected even if Overlay Fade Up is false.")] 
	public float fadeDownStart;
	[Tooltip("The duration of the fade down in seconds.")] 
	public float fadeDownDuration;
	[Tooltip("Optional rate of fade down over time. If not defined, will interpolate linearly.")] 
	public AnimationCurve fadeDownInterpolation;
	[Tooltip("If true, will respect all fade timing upon reactivation of this tool. If false, " + 
	         "this tool will be disabled upon completion of all fades.")] 
	public bool resetOnComplete;
	
	// Private Variables
	private float birthTime;
	private bool deactivate;
	private bool logging;
	
	
	/////////////////////////////////
	// MONOBEHAVIOR FUNCTIONS
	/////////////////////////////////

	// Available: internal
	void Awake()
	{     	
		logging = Debug.isDebugBuild;
	}
	
	
	// Available: internal
	void OnEnable()
	{
		// Fade timing restarts each time the object is enabled, which is what makes
		// resetOnComplete repeat the full fade sequence.
		ResetBirthTime();
	}
    
	
	// Available: internal
	void Start()
	{	
		// CHECK: do we have valid source for the overlay?
		if(overlayImage == null)
		{
			if(logging) Debug.LogError("--- OverlayFader [Update] : " 
			                           + gameObject.name + " Overlay Image is missing. Aborting.");
			enabled = false;
		}
		
		// CHECK: are our fade timing variables correct (if specified)?
		if( fadeUpStart < 0.0f
		   || fadeUpDuration < 0.0f
		   || fadeDownStart < 0.0f
		   || fadeDownDuration < 0.0f)
		{
			// Any negative timing value stops the fader completely instead of being clamped.
			if(logging) Debug.LogError("--- OverlayFader [Update] : " 
			                           + gameObject.name 
			                           + " one or more fade timing values is less than zero. Aborting.");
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
		// Deactivation is done here, in Update, after OnGUI has set the flag.
		if (deactivate)
		{
			deactivate = false;
			gameObject.SetActive(false);
		}
	}
	
	
	// Available: internal
	void OnGUI()
	{
		// Higher depth values draw behind lower ones, so the overlay layers with other OnGUI
		// output such as captions.
		GUI.depth = overlayDepth;
		
		// CHECK: is this object active?
		if(enabled)
		{
			float now = Now();
			
			// CHECK: are we fading up?
			if(overlayFadeUp && now >= fadeUpStart)
			{
				// CHECK: are we in active fade up?
				if(now <= (fadeUpStart + fadeUpDuration))
				{
					// modify the fade color
					Color fadeColor = Color.white;
					// With a fade up start of 1 and a duration of 2, at now = 2 the progress is
					// (2 - 1) / 2 = 0.5.
					float fadeProgress = (now - fadeUpStart) / fadeUpDuration;
					// read the progress through the optional fade up curve
					if(fadeUpInterpolation != null && fadeUpInterpolation.length > 0)
						fadeProgress = fadeUpInterpolation.Evaluate(fadeProgress);
					fadeColor.a = Mathf.Lerp(0.0f, 1.0f, fadeProgress);
					GUI.color = fadeColor;
					// draw the overlay
					GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height), overlayImage);
				}
				// we are not in active fade up
				else
				{
					// CHECK: are we holding before any fade down?
					if(!overlayFadeDown || now < (fadeUpStart + fadeUpDuration + fadeDownStart))
					{
						// draw the overlay at 100%
						GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height), overlayImage);
					}
				}
			}
			
			// CHECK: are we fading down? Duration and dependence on fade up are both respected!
			if (overlayFadeDown && now >= (fadeUpStart + fadeUpDuration + fadeDownStart))
			{
				// CHECK: are we in active fade down?
				if(now <= (fadeUpStart + fadeUpDuration + fadeDownStart + fadeDownDuration))
				{
					// modify the fade color
					Color fadeColor = Color.white;
					// Note we have to calculate disregarding fade up inclusion
					float fadeProgress = (now - (fadeDownStart + (fadeUpStart + fadeUpDuration))) / fadeDownDuration;
					// read the progress through the optional fade down curve
					if(fadeDownInterpolation != null && fadeDownInterpolation.length > 0)
						fadeProgress = fadeDownInterpolation.Evaluate(fadeProgress);
					fadeColor.a = Mathf.Lerp(1.0f, 0.0f, fadeProgress);
					GUI.color = fadeColor;
					// draw the overlay
					GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height), overlayImage);
				}
				// we are done fading
				else
				{
					// CHECK: are we resetting state upon completion?
					if(resetOnComplete)
						deactivate = true;
					else
						enabled = false;
				}
			} // END FADE DOWN CONDITIONAL		
		}
	}
	// END MONOBEHAVIOR FUNCTIONS	
}
