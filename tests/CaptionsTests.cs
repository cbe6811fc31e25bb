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

		Assert.Equal(new[] { "", "", "", "", "Ann: Hello" }, Frames(5));
		// the black copy first, the white one on top of it, up and to the left
		Assert.Equal(new[] { Color.black, Color.white }, GUI.drawn.Select(d => d.color));
		Assert.True(GUI.drawn[1].rect.x < GUI.drawn[0].rect.x && GUI.drawn[1].rect.y < GUI.drawn[0].rect.y);
		Assert.Equal(new[] { "Ann: Hello", "Ann: Hello", "Ann: Hello", "blank", "blank",
			"Bye", "Bye", "Bye", "Bye", "blank", "blank" }, Frames(11));
		Assert.Null(manager.captions);
		Assert.False(trigger.enabled);
	}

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
