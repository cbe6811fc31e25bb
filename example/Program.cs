// The example start: plays the host's part for the five scripts in src/. It builds one scene in
// code, as a scene file would (objects created inactive, fields set, then switched on), steps
// frames and prints what each frame drew; movie, audio and log lines print as they happen.
using System;
using UnityEngine;

static class Program
{
	static GameObject Inactive(string name)
	{
		GameObject o = new GameObject(name);
		o.SetActive(false);
		return o;
	}

	static void Main()
	{
		Host.NewScene();

		GameObject manager = Inactive("Captions Manager");
		manager.AddComponent<at_CaptionsManager>();

		GameObject captions = Inactive("Captions Trigger");
		at_CaptionsTrigger captionsTrigger = captions.AddComponent<at_CaptionsTrigger>();
		captionsTrigger.captionsDelay = 0.5f;
		captionsTrigger.captions = new[]
		{
			new at_CaptionsManager.Caption { captionSpeaker = "Guide", captionText = "Welcome back.", captionDuration = 1.0f },
			new at_CaptionsManager.Caption { captionSpeaker = "", captionText = "The lights go down.", captionDuration = 1.0f },
			new at_CaptionsManager.Caption { captionSpeaker = "Guide",
				captionText = "This caption runs long enough that it has to wrap onto a second line.", captionDuration = 1.5f },
		};

		GameObject overlay = Inactive("Overlay");
		at_OverlayFader fader = overlay.AddComponent<at_OverlayFader>();
		fader.overlayImage = new Texture { name = "Black" };
		fader.overlayFadeUp = true;
		fader.fadeUpDuration = 1.0f;
		fader.overlayFadeDown = true;
		fader.fadeDownStart = 1.0f;
		fader.fadeDownDuration = 1.0f;

		GameObject screen = Inactive("Screen");
		screen.AddComponent<Renderer>().material = new Material
		{
			mainTexture = new MovieTexture { name = "Intro", audioClip = new AudioClip { name = "Intro Sound" } }
		};

		GameObject movie = Inactive("Movie Trigger");
		movie.AddComponent<at_MovieTrigger>().movieScreen = screen;

		GameObject counter = Inactive("Counter");
		at_CounterTrigger counterTrigger = counter.AddComponent<at_CounterTrigger>();
		counterTrigger.countOnActivate = true;
		counterTrigger.activateOnComplete = movie;
		counterTrigger.targetCount = 3;

		foreach(GameObject o in new[] { manager, captions, overlay, screen })
			o.SetActive(true);

		for(int frame = 1; frame <= 24; frame++)
		{
			if(frame % 4 == 0 && !movie.activeSelf)
			{
				Console.WriteLine("activate Counter");
				counter.SetActive(true);
			}
			Host.Step(0.25f);

			string line = Time.timeSinceLevelLoad.ToString("0.00") + "s";
			foreach(Drawing drawing in GUI.drawn)
			{
				if(drawing.texture != null)
					line += "  overlay alpha " + drawing.color.a.ToString("0.00");
				// the white copy of each caption; the black copy under it holds the same text
				else if(drawing.color.r == 1.0f)
					line += "  caption \"" + drawing.text + "\"";
			}
			Console.WriteLine(line);
		}
	}
}
