using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a new scene and drives it as the example does.
public abstract class SceneTest
{
	protected SceneTest()
	{
		Host.NewScene();
	}

	protected static GameObject Inactive(string name)
	{
		GameObject o = new GameObject(name);
		o.SetActive(false);
		return o;
	}

	// Steps frames of a quarter second and returns what each drew on top: the white caption text
	// ("blank" for an empty one) and the overlay's alpha, "" when nothing was drawn.
	protected static string[] Frames(int count)
	{
		string[] frames = new string[count];
		for(int i = 0; i < count; i++)
		{
			Host.Step(0.25f);
			frames[i] = string.Join("|", GUI.drawn.Where(d => d.color.r == 1.0f).Select(d =>
				d.texture != null ? "alpha " + d.color.a.ToString("0.##") : d.text == "" ? "blank" : d.text));
		}
		return frames;
	}
}
