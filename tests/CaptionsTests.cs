/*
 * Drives a captions manager and captions triggers through quarter-second frames and checks the
 * white caption text that each frame draws. Helpers build each script on an inactive object, set
 * its fields and only then switch the object on, so the fields are in place before the script's
 * first messages. LineBreaks is called directly on a manager.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CaptionsTests : SceneTest
{
	static at_CaptionsManager.Caption Caption(string speaker, string text, float duration = 1.0f)
	{
		return new at_CaptionsManager.Caption { captionSpeaker = speaker, captionText = text, captionDuration = duration };
	}

	static at_CaptionsManager Manager()
	{
		GameObject o = Inactive("Captions Manager");
		at_CaptionsManager manager = o.AddComponent<at_CaptionsManager>();
		o.SetActive(true);
		return manager;
	}

	static at_CaptionsTrigger Trigger(bool resetOnTrigger, params at_CaptionsManager.Caption[] captions)
	{
		GameObject o = Inactive("Captions Trigger");
		at_CaptionsTrigger trigger = o.AddComponent<at_CaptionsTrigger>();
		trigger.captions = captions;
		trigger.captionsDelay = 0.5f;
		trigger.resetOnTrigger = resetOnTrigger;
		o.SetActive(true);
		return trigger;
	}

	[Fact]
	public void TriggerSendsCaptionsThatAreDrawnInTurn()
	{
		at_CaptionsManager manager = Manager();
		at_CaptionsTrigger trigger = Trigger(false, Caption("Ann", "Hello"), Caption("", "Bye"));

		// Four empty frames pass before the first caption. A caption with a speaker is drawn as
		// the speaker, a colon and the text.
		Assert.Equal(new[] { "", "", "", "", "Ann: Hello" }, Frames(5));
		// the black copy first, the white one on top of it, up and to the left
		Assert.Equal(new[] { Color.black, Color.white }, GUI.drawn.Select(d => d.color));
		Assert.True(GUI.drawn[1].rect.x < GUI.drawn[0].rect.x && GUI.drawn[1].rect.y < GUI.drawn[0].rect.y);
		// With one-second captions and quarter-second frames, each caption holds for four frames.
		// Two frames with an empty caption follow before the next caption or the end. An empty
		// speaker leaves the text alone.
		Assert.Equal(new[] { "Ann: Hello", "Ann: Hello", "Ann: Hello", "blank", "blank",
			"Bye", "Bye", "Bye", "Bye", "blank", "blank" }, Frames(11));
		Assert.Null(manager.captions);
		Assert.False(trigger.enabled);
	}

	[Fact]
	public void CaptionsScaleToTheScreenAndRiseOneLineForEachBreak()
	{
		at_CaptionsManager manager = Manager();
		manager.LoadCaptionSeries(new[] { Caption("", "One line") });
		Host.Step(0.25f);
		// a label is one line height high, the font size times the screen's scale
		Assert.Equal(30, GUI.drawn[1].rect.height);
		float oneLineY = GUI.drawn[1].rect.y;

		// Two 40-letter words split at the one space between them. Loading a series while another
		// runs replaces it on the next frame.
		manager.LoadCaptionSeries(new[] { Caption("", new string('a', 40) + " " + new string('b', 40)) });
		Host.Step(0.25f);
		Assert.Equal(new string('a', 40) + "\n" + new string('b', 40), GUI.drawn[1].text);
		// Each line break lifts the label by one line height, which is 30 at a width of 1024.
		Assert.Equal(oneLineY - 30, GUI.drawn[1].rect.y);

		Screen.width = 2048;
		Host.Step(0.25f);
		Assert.Equal(60 * 2, GUI.drawn[1].rect.height);
	}

	[Fact]
	public void MuteHidesCaptionsWhileTheirTimingGoesOn()
	{
		at_CaptionsManager manager = Manager();
		manager.LoadCaptionSeries(new[] { Caption("", "A"), Caption("", "B") });
		Assert.Equal(new[] { "A" }, Frames(1));
		manager.Mute(true);
		// While muted, no caption label is drawn at all, not even an empty one. The series still
		// keeps time: after seven muted frames, B is already showing.
		Assert.All(Frames(7), frame => Assert.Equal("", frame));
		manager.Mute(false);
		Assert.Equal(new[] { "B" }, Frames(1));
	}

	[Fact]
	public void LevelLoadDropsTheRunningSeries()
	{
		at_CaptionsManager manager = Manager();
		manager.LoadCaptionSeries(new[] { Caption("", "Old"), Caption("", "Older") });
		Assert.Equal(new[] { "Old" }, Frames(1));
		// A level load drops the running series. The following frames draw only empty captions,
		// and the next series starts from its first caption.
		Host.LoadLevel();
		Assert.Equal(new[] { "blank", "blank" }, Frames(2));
		manager.LoadCaptionSeries(new[] { Caption("", "New"), Caption("", "Newer") });
		Assert.Equal(new[] { "New" }, Frames(1));
	}

	[Fact]
	public void LevelLoadKeepsTheNewSceneManagersInspectorCaptions()
	{
		GameObject o = Inactive("Captions Manager");
		o.AddComponent<at_CaptionsManager>().captions = new[] { Caption("", "Inspector") };
		o.SetActive(true);
		Host.LoadLevel();
		Assert.Equal(new[] { "", "", "Inspector" }, Frames(3));
	}

	[Fact]
	public void ResetTriggerSwitchesOffAndSendsAgainAfterItsDelay()
	{
		Manager();
		at_CaptionsTrigger trigger = Trigger(true, Caption("", "A", 0.25f));
		// A 0.25 s caption holds for one frame. After the two empty frames that follow, the
		// trigger has switched its own object off.
		Assert.Equal(new[] { "", "", "", "", "A", "blank", "blank" }, Frames(7));
		Assert.False(trigger.gameObject.activeSelf);
		trigger.gameObject.SetActive(true);
		Assert.Equal(new[] { "blank", "blank", "blank", "A" }, Frames(4));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TriggerWithoutManagerOrCaptionsLogsAnErrorAndStops(bool withManager)
	{
		if(withManager) Manager();
		at_CaptionsTrigger trigger = withManager ? Trigger(false) : Trigger(false, Caption("", "A"));
		Assert.All(Frames(6), frame => Assert.Equal("", frame));
		Assert.False(trigger.enabled);
		Assert.Contains(Debug.logged, line => line.StartsWith("Error"));
	}

	/// <summary>
	/// A break goes at the last space within each line's reach. A line may fill all charsPerLine
	/// characters when a space follows it, as "aaa bbb" does at 7. Once a line's reach holds no
	/// space, as with the long d word or abcdefghij, the rest is left unbroken. An existing newline
	/// starts a new count.
	/// </summary>
	[Theory]
	[InlineData("aa bb cc dddddddddddddd ee ff", 6, "aa bb\ncc\ndddddddddddddd ee ff")]
	[InlineData("one two three four five six", 8, "one two\nthree\nfour\nfive six")]
	[InlineData("aaa\nbbb cccc dd", 7, "aaa\nbbb\ncccc dd")]
	[InlineData("aaa bbb ccc ddd eee fff ggg", 7, "aaa bbb\nccc ddd\neee fff\nggg")]
	[InlineData("abcdefghij klm", 5, "abcdefghij klm")]
	[InlineData("short", 10, "short")]
	public void LineBreaksBreaksEachLineAtItsLastSpace(string message, int charsPerLine, string expected)
	{
		Assert.Equal(expected, Manager().LineBreaks(message, charsPerLine));
	}
}
