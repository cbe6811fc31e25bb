/*
 * Checks the overlay fader through the alpha its full-screen texture is drawn with in each
 * quarter-second frame. The tests cover its timing, its reset, its error cases and its fade
 * curves.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OverlayFaderTests : SceneTest
{
	// Fades up for a second, holds for a second, fades down for a second.
	static at_OverlayFader Fader(bool resetOnComplete)
	{
		GameObject o = Inactive("Overlay");
		at_OverlayFader fader = o.AddComponent<at_OverlayFader>();
		fader.overlayImage = new Texture();
		fader.overlayDepth = 3;
		fader.overlayFadeUp = true;
		fader.fadeUpDuration = 1.0f;
		fader.overlayFadeDown = true;
		fader.fadeDownStart = 1.0f;
		fader.fadeDownDuration = 1.0f;
		fader.resetOnComplete = resetOnComplete;
		o.SetActive(true);
		return fader;
	}

	[Fact]
	public void OverlayFadesUpHoldsAndFadesDownThenStops()
	{
		at_OverlayFader fader = Fader(false);
		// The first frame counts as time zero. Alpha climbs to 1 by the fifth frame and holds
		// until the ninth, which is fade-up plus fadeDownStart. It then falls to 0 by the
		// thirteenth.
		Assert.Equal(new[] { "alpha 0", "alpha 0.25", "alpha 0.5", "alpha 0.75", "alpha 1", "alpha 1", "alpha 1", "alpha 1",
			"alpha 1", "alpha 0.75", "alpha 0.5", "alpha 0.25", "alpha 0" }, Frames(13));
		Drawing overlay = GUI.drawn.Single();
		Assert.Equal((new Rect(0, 0, 1024, 768), 3), (overlay.rect, overlay.depth));
		Assert.Equal(new[] { "", "" }, Frames(2));
		Assert.False(fader.enabled);
	}

	[Fact]
	public void ResetFaderSwitchesOffAndRunsAgainWhenSwitchedOn()
	{
		at_OverlayFader fader = Fader(true);
		Frames(15);
		Assert.False(fader.gameObject.activeSelf);
		fader.gameObject.SetActive(true);
		// Unlike the first run, the first frame after switching the object on already shows 0.25.
		Assert.Equal(new[] { "alpha 0.25", "alpha 0.5", "alpha 0.75", "alpha 1" }, Frames(4));
	}

	[Theory]
	[InlineData(false, 1.0f)]
	[InlineData(true, -1.0f)]
	public void FaderWithoutImageOrWithNegativeTimingLogsAnErrorAndDrawsNothing(bool withImage, float fadeDownStart)
	{
		at_OverlayFader fader = Fader(false);
		if(!withImage) fader.overlayImage = null;
		// These fields change after the object is switched on but before the first frame is
		// stepped.
		fader.fadeDownStart = fadeDownStart;
		Assert.Equal(new[] { "", "" }, Frames(2));
		Assert.False(fader.enabled);
		Assert.Contains(Debug.logged, line => line.StartsWith("Error"));
	}

	[Fact]
	public void FadeCurvesShapeTheFades()
	{
		at_OverlayFader curved = Fader(false);
		curved.fadeUpInterpolation = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.9f), new Keyframe(1, 1));
		curved.fadeDownInterpolation = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.3f), new Keyframe(1, 1));
		// a curve with no keys leaves the fade linear
		Fader(false).fadeUpInterpolation = new AnimationCurve();

		string[] frames = Frames(11);
		// Each frame joins the curved fader's alpha with the linear one's. At 0.5 s into the
		// fade-up, the curve gives 0.9. At 2.5 s, halfway down, the down curve's 0.3 leaves an
		// alpha of 0.7.
		Assert.Equal("alpha 0.9|alpha 0.5", frames[2]);
		Assert.Equal("alpha 0.7|alpha 0.5", frames[10]);
	}
}
