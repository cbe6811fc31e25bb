using UnityEngine;

/// <summary>
/// Adventure Toolkit - Captions Manager
/// </summary>

[AddComponentMenu("Adventure Toolkit/Cinematic/Captions Manager")]
public class at_CaptionsManager : MonoBehaviour 
{
	// CLASSES
	
	// Record each caption line and duration
	[System.Serializable]
	public class Caption
	{
		[Tooltip("Optional name of the speaker, to be formatted as 'Speaker: Text'.")] 
		public string captionSpeaker;
		[Tooltip("The caption text to display.")] 
		public string captionText;
		[Tooltip("The duration of this caption in seconds.")] 
		public float captionDuration;
	}
	
	// VARIABLES
	
	// Editor Variables
	[Tooltip("A list of screen captions to display in sequence.")] 
	public Caption[] captions;
	[Tooltip("Time in seconds between display of each caption.")] 
	public float captionsPadding = 0.25f;
	[Tooltip("The layer order of the captions. The larger the number, the more behind the layer is configured to display the caption text.")] 
	public int captionsDepth = -1;
	[Tooltip("If true, will hide captions. Note that captions are not paused if muted.")] 
	public bool captionsMuted;
	
	// Private Variables
	private float birthTime;
	private bool displayCaptions;
	private int currentCaption = -1;
	private float nextCaptionTime;
	private float nextCaptionDuration;
	private string captionString;
	private int numBreaks;
	private float optimizedWidth = 1024.0f;
	private int captionsFontSize = 30;
	private int charactersPerLine = 59;
	private bool logging;
	private bool started;
	
	
	/////////////////////////////////
	// MONOBEHAVIOR FUNCTIONS
	/////////////////////////////////

	// Available: internal
	void Awake()
	{     	
		logging = Debug.isDebugBuild;
	}


	// Available: internal
	void OnLevelWasLoaded()
	{
		// Drops any series still running so captions from the previous level are not carried into
		// the new one. A manager of the newly loaded scene has not started yet and keeps its captions.
		if(!started)
			return;
		captions = null;
		captionString = "";
	}
    

	// Available: internal
	void Start()
	{		
		// CHECK: is our captions padding value valid?
		if(captionsPadding < 0.0f)
		{
			if(logging) Debug.LogWarning("--- CaptionsManager [Start] : " 
			                             + gameObject.name + 
			                             " Captions Padding value is less than zero. Will use a value of zero.");
			captionsPadding = 0.0f;
		}
		
		// Anchors the local clock; LoadCaptionSeries re-anchors it again for each new series.
		ResetBirthTime();
		started = true;
	}
	
	
	// Available: local
	void ResetBirthTime()
	{
		birthTime = Time.timeSinceLevelLoad;
	}
	
	
	// Available: local
	float Now()
	{
		// Time.timeSinceLevelLoad restarts at zero on each level load, so a birthTime from an
		// earlier level can exceed it; the clock is then re-anchored to this frame and reads zero.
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
		// CHECK: are captions available to process?
		if(captions == null)
			return;

		// are we ready for the next caption?
		float now = Now();
		// Each caption is shown from nextCaptionTime until nextCaptionTime + duration, then blank
		// for captionsPadding. With a duration of 2 and padding of 0.25 it shows from 0 to 2, is
		// blank from 2 to 2.25, and the next caption is cued just after 2.25.
		if(now >= nextCaptionTime)
		{
			// CHECK: has the starting caption run out, 
			// or is current caption complete including padding time?
			if((currentCaption == -1 && now > (nextCaptionTime + nextCaptionDuration))
			   || now > (nextCaptionTime + nextCaptionDuration + captionsPadding))
			{
				// CHECK: are there more captions in sequence?
				if(currentCaption >= (captions.Length - 1))				
				{
					captions = null;
					captionString = "";
					return;
				}
				
				// cue up the next caption
				currentCaption++;
				// Times are relative to the moment the caption is cued, not to the start of the
				// series.
				nextCaptionTime = now;
				nextCaptionDuration = captions[currentCaption].captionDuration;
			}
			// current caption is not yet complete including padding time
			else
			{
				// CHECK: has our time run out on this caption? 
				// Note this is checked separately in case no padding time is available.
				if (now > (nextCaptionTime + nextCaptionDuration))
				{
					// queue up post-caption blankspace if needed
					captionString = "";
					// Blank during the padding gap, so consecutive captions never run together.
					return;
				}
				
				// CHECK: are all vars valid?
				if(captions.Length > 0
				   && currentCaption < captions.Length
				   && currentCaption > -1)
				{
					// CHECK: are we dealing with a named speaker?
					if(!string.IsNullOrEmpty(captions[currentCaption].captionSpeaker))
					{
						// format speaker name with caption text
						captionString = captions[currentCaption].captionSpeaker + ": " 
							+ captions[currentCaption].captionText;
					}
					// no speaker name specified
					else
					{
						// yield caption text as is
						captionString = captions[currentCaption].captionText;
					}
				}
				// default, clean stop
				else
				{
					// Ends the series if the index has moved out of range; index -1 is left alone
					// so a series not yet begun waits.
					if(currentCaption > -1)
					{
						captions = null;
						captionString = "";
					}
				}
			}
		}
	}
	
	
	/////////////////////////////////
	// CLASS FUNCTIONS
	/////////////////////////////////
	
	// Call this to mute captions output.
	// Available: external
	public void Mute(bool mute)
	{
		captionsMuted = mute;
	}

	
	// Call this to load a new captions series for display, replacing any series already loaded.
	// Available: external
	public void LoadCaptionSeries(Caption[] series)
	{
		if(series == null)
		{
			if(logging) Debug.LogWarning("--- CaptionsManager [LoadCaptionSeries] : " 
			                             + gameObject.name + " was called to load an empty caption series. Will ignore.");
			return;
		}
		
		captions = series;
		
		// The series starts at index 0 with nextCaptionTime 0, so the first caption shows on the
		// next Update with no lead-in.
		currentCaption = 0;
		
		// Re-anchors the clock so the timings in the new series count from this call.
		birthTime = Time.timeSinceLevelLoad;
		nextCaptionTime = 0.0f;
		// An empty array leaves the previous duration in place. Update then ends the series on its
		// first pass, because index 0 is not less than Length - 1, which is -1.
		if(captions.Length > 0)	nextCaptionDuration = captions[0].captionDuration;
	}
	
	
	// Call this to format text with line breaks
	// Available: external
	public string LineBreaks(string message, int charsPerLine)
	{
		// Scans from each intended break position back toward the line start until it finds a
		// space, and turns that space into "\n". With 59 characters per line and a space at index
		// 59, that space becomes the first break.
		string formatted = message;
		bool done = false;
		
		// Insert break characters at all appropriate intervals
		int breakAt = charsPerLine;
		int lastBreak = 0;
		// numBreaks is an output of this method; OnGUI reads it to raise the caption by one line
		// height per break.
		numBreaks = 0;
		while(!done)  
		{
			// Is there a space at the next line break?
			if(breakAt < message.Length && formatted[breakAt] == ' ')
			{
				// Prepare a safety to make sure there is no next break...
				if (lastBreak + charsPerLine < formatted.Length)
				{
					// An existing newline inside the current line moves the scan past it, so the
					// text gets no second break there.
					int newNext = formatted.Substring(lastBreak, charsPerLine).IndexOf("\n");
					// Is there already a line break between previous break and upcoming one?
					if(newNext != -1)
					{
						lastBreak += newNext+1;
						breakAt = lastBreak + charsPerLine;
					}
					else
					{
						// If we are starting a line break, and we see a space at breakAt, activate this one
						lastBreak = breakAt+1;
						formatted = formatted.Remove(breakAt, 1);
						formatted = formatted.Insert(breakAt, "\n");
						numBreaks++;
						
						// Set up our next position to break!
						breakAt = lastBreak + charsPerLine;
						if(breakAt >= formatted.Length) done = true;
					}
				}
				else
					done = true;
			}
			else
			{
				breakAt--;
				// A line with no space before its break position stops the scan, so that line is
				// left unbroken.
				if(breakAt < lastBreak) done = true;
			}
		}
		
		return formatted;
	}
	
	
	// Available: internal
	void OnGUI() 
	{		          
		// CHECK: is there a valid caption string?
		if(captionString == null || captionsMuted)
			return;
		
		// set up our drawing depth to the given layer order
		GUI.depth = captionsDepth;
		
		// Create a custom style
		GUIStyle style = new GUIStyle();
		style.fontStyle = FontStyle.Bold;
		// Sizes are authored for a 1024-pixel-wide screen. At a width of 2048 the scale is 2, so
		// the font size 30 becomes 60.
		float scale = Screen.width / optimizedWidth;
		style.fontSize = Mathf.RoundToInt(captionsFontSize * scale);
		
		// Break the caption into lines that won't run off the screen
		string myCaptionString = LineBreaks(captionString, charactersPerLine);

		// Position the caption near the bottom of the screen
		float adjustHeight = (1 + numBreaks) * style.lineHeight;
		
		// Declare our needed vector blahs
		Vector2 captionOffset = new Vector2();
		Vector2 outlineOffset = new Vector2();
		
		// Make a lovely shadow
		captionOffset.x = style.fontSize * scale * 1.5f;
		captionOffset.y = style.lineHeight * scale;
		// The outline offset grows with the scale; at scale 2 the white text sits 2 pixels left of
		// and 4 pixels above the black copy.
		outlineOffset.x = Mathf.RoundToInt(scale);
		outlineOffset.y = Mathf.RoundToInt(scale) * 2;
		// The black copy is drawn first so the white text drawn after it lands on top and the
		// black shows as a shadow.
		style.normal.textColor = Color.black;
		GUI.Label(new Rect(captionOffset.x, Screen.height-captionOffset.y - adjustHeight, 
		                   Screen.width - (captionOffset.x - outlineOffset.x) * 2, captionOffset.y), myCaptionString, style);
		
		// Switch to a new color and stamp the caption over our shadow
		style.normal.textColor = Color.white;
		GUI.Label(new Rect(captionOffset.x - outlineOffset.x, Screen.height-captionOffset.y-adjustHeight-outlineOffset.y, 
		                   Screen.width - (captionOffset.x - outlineOffset.x) * 2, captionOffset.y), myCaptionString, style);
	}
	// END MONOBEHAVIOR FUNCTIONS	
}
