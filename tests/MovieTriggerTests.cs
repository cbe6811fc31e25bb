/*
 * Checks the movie trigger, which acts on the movie texture of a screen object's renderer material
 * and on the audio of a speaker object. Each trigger is set up on an inactive object and then
 * switched on. One stepped frame then lets it act.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using MovieAction = at_MovieTrigger.MovieAction;

public class MovieTriggerTests : SceneTest
{
	static GameObject MovieScreen(MovieTexture movie)
	{
		GameObject screen = new GameObject("Screen");
		screen.AddComponent<Renderer>().material = new Material { mainTexture = movie };
		return screen;
	}

	static at_MovieTrigger Trigger(MovieAction action, GameObject screen, GameObject speaker = null, bool resetOnTrigger = false)
	{
		GameObject o = Inactive("Movie Trigger");
		at_MovieTrigger trigger = o.AddComponent<at_MovieTrigger>();
		trigger.movieAction = action;
		trigger.movieScreen = screen;
		trigger.movieSpeaker = speaker;
		trigger.resetOnTrigger = resetOnTrigger;
		o.SetActive(true);
		return trigger;
	}

	[Theory]
	[InlineData(MovieAction.Play, true)]
	[InlineData(MovieAction.Pause, false)]
	[InlineData(MovieAction.Stop, false)]
	[InlineData(MovieAction.Replay, true)]
	public void ActionActsOnTheMovieAndTheSpeakersAudio(MovieAction action, bool playing)
	{
		MovieTexture movie = new MovieTexture { audioClip = new AudioClip() };
		AudioSource audio = new GameObject("Speaker").AddComponent<AudioSource>();
		// Pause and Stop need something running, so the movie and audio start first. Play and
		// Replay start from stopped.
		if(!playing)
		{
			movie.Play();
			audio.Play();
		}
		at_MovieTrigger trigger = Trigger(action, MovieScreen(movie), audio.gameObject);
		Host.Step(0.25f);
		// The speaker's audio is expected to take the movie's clip and to follow the movie's
		// playing state.
		Assert.Equal((playing, playing, movie.audioClip), (movie.isPlaying, audio.isPlaying, audio.clip));
		Assert.False(trigger.enabled);
	}

	[Fact]
	public void MissingAudioSourcesAreAddedWithAWarning()
	{
		GameObject screen = MovieScreen(new MovieTexture()), speaker = new GameObject("Speaker");
		Trigger(MovieAction.Play, screen);
		// Both triggers share the screen. Without a speaker, the screen's own AudioSource plays.
		// Each missing AudioSource is added along with one warning.
		Trigger(MovieAction.Play, screen, speaker);
		Host.Step(0.25f);
		Assert.True(screen.GetComponent<AudioSource>().isPlaying && speaker.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(2, Debug.logged.Count(line => line.StartsWith("Warning")));
	}

	[Fact]
	public void ResetTriggerSwitchesOffAndActsAgainWhenSwitchedOn()
	{
		MovieTexture movie = new MovieTexture();
		at_MovieTrigger trigger = Trigger(MovieAction.Play, MovieScreen(movie), null, true);
		Host.Step(0.25f);
		Assert.True(movie.isPlaying);
		Assert.False(trigger.gameObject.activeSelf);
		// Stopping the movie by hand shows that the second play comes from the trigger being
		// switched on again.
		movie.Stop();
		trigger.gameObject.SetActive(true);
		Host.Step(0.25f);
		Assert.True(movie.isPlaying);
	}

	[Theory]
	[InlineData("movieScreen")]
	[InlineData("renderer")]
	[InlineData("material")]
	[InlineData("mainTexture")]
	[InlineData("movieTexture")]
	public void InvalidScreenLogsAnErrorAndPlaysNothing(string broken)
	{
		MovieTexture movie = new MovieTexture();
		GameObject screen = broken == "renderer" ? new GameObject("Screen") : MovieScreen(movie);
		Renderer renderer = screen.GetComponent<Renderer>();
		// For "renderer" the screen has no Renderer, and these steps are skipped. Each other case
		// breaks one link on the way from screen to movie texture.
		if(broken == "mainTexture") renderer.material.mainTexture = null;
		if(broken == "movieTexture") renderer.material.mainTexture = new Texture();
		if(broken == "material") renderer.material = null;
		at_MovieTrigger trigger = Trigger(MovieAction.Play, broken == "movieScreen" ? null : screen);
		Host.Step(0.25f);
		Assert.False(trigger.enabled || movie.isPlaying);
		Assert.Contains(Debug.logged, line => line.StartsWith("Error"));
	}
}
