// A plain stand-in for the Unity engine, the host that loads the scripts in src/. It is not the
// engine: it holds only the types and members those scripts call, sends them their messages by
// name as the engine does, and has a small host side (Host) that builds a scene in code, steps
// frames and loads levels. There is no physics, rendering or audio output: GUI keeps what was
// drawn in the current frame, Debug keeps its log lines, and movies and audio keep their state
// and print each action.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class AddComponentMenuAttribute : Attribute
	{
		public AddComponentMenuAttribute(string menuName) {}
	}

	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip) {}
	}

	public class Object
	{
		public string name;

		// Returns a component of the given type on an active object, else null.
		public static Object FindObjectOfType(Type type)
		{
			return Host.objects.Where(o => o.activeSelf)
				.SelectMany(o => o.components).FirstOrDefault(c => type.IsInstanceOfType(c));
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();

		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			Host.objects.Add(this);
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			if(activeSelf) component.Wake();
			return component;
		}

		public void SetActive(bool value)
		{
			if(value == activeSelf)
				return;
			activeSelf = value;
			// A script may switch its own object off again from OnEnable; the rest then wait.
			foreach(Component component in components.ToList())
				if(activeSelf) component.Wake();
		}

		// Calls the named method on every component of an active object, enabled or not.
		public void SendMessage(string methodName, object value)
		{
			if(!activeSelf)
				return;
			foreach(Component component in components.ToList())
				component.Send(methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awake;

		// Sends Awake the first time, then OnEnable to an enabled script.
		internal void Wake()
		{
			if(!awake)
			{
				awake = true;
				Send("Awake");
			}
			if(this is Behaviour behaviour && behaviour.enabled) Send("OnEnable");
		}

		// Engine messages are found by name, public or private, with or without their argument.
		internal void Send(string message, object value = null)
		{
			MethodInfo method = GetType().GetMethod(message,
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(method != null)
				method.Invoke(this, BindingFlags.DoNotWrapExceptions, null,
					method.GetParameters().Length == 0 ? null : new[] { value }, null);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				bool wasEnabled = isEnabled;
				isEnabled = value;
				if(value && !wasEnabled && awake && gameObject.activeSelf) Send("OnEnable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
	}

	// The host side: what the engine does around the scripts in each frame.
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();

		public static void NewScene()
		{
			objects.Clear();
			GUI.drawn.Clear();
			Debug.logged.Clear();
			Time.timeSinceLevelLoad = 0.0f;
			Screen.width = 1024;
			Screen.height = 768;
		}

		// Advances the clock, then sends Start, Update and OnGUI to the scripts that are enabled
		// on an active object at that moment.
		public static void Step(float seconds)
		{
			Time.timeSinceLevelLoad += seconds;
			GUI.drawn.Clear();
			Each(script => { if(!script.started) { script.started = true; script.Send("Start"); } });
			Each(script => { if(script.started) script.Send("Update"); });
			Each(script => { if(script.started) { GUI.color = Color.white; script.Send("OnGUI"); } });
		}

		public static void LoadLevel()
		{
			Time.timeSinceLevelLoad = 0.0f;
			foreach(MonoBehaviour script in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
				script.Send("OnLevelWasLoaded", 0);
		}

		static void Each(Action<MonoBehaviour> send)
		{
			foreach(GameObject o in objects.ToList())
				foreach(MonoBehaviour script in o.components.OfType<MonoBehaviour>().ToList())
					if(o.activeSelf && script.enabled) send(script);
		}
	}

	public static class Time
	{
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	public static class Debug
	{
		public static readonly List<string> logged = new List<string>();

		public static bool isDebugBuild { get { return true; } }

		public static void LogWarning(object message) { Log("Warning: " + message); }

		public static void LogError(object message) { Log("Error: " + message); }

		static void Log(string line)
		{
			Console.WriteLine(line);
			logged.Add(line);
		}
	}

	public static class Mathf
	{
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0.0f, 1.0f); }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
	}

	public struct Vector2
	{
		public float x, y;
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x; this.y = y; this.width = width; this.height = height;
		}
	}

	public enum FontStyle { Normal, Bold }

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public FontStyle fontStyle;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
		public float lineHeight { get { return fontSize; } }
	}

	// One thing drawn by GUI in the current frame: a label's text or a texture.
	public class Drawing
	{
		public Rect rect;
		public string text;
		public Texture texture;
		public Color color;
		public int depth;
	}

	public static class GUI
	{
		public static readonly List<Drawing> drawn = new List<Drawing>();
		public static int depth;
		public static Color color = Color.white;

		public static void Label(Rect position, string text, GUIStyle style)
		{
			drawn.Add(new Drawing { rect = position, text = text, color = style.normal.textColor, depth = depth });
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			drawn.Add(new Drawing { rect = position, texture = image, color = color, depth = depth });
		}
	}

	public class Texture : Object {}

	public class AudioClip : Object {}

	public class MovieTexture : Texture
	{
		public AudioClip audioClip;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; Console.WriteLine("movie " + name + ": Play"); }
		public void Pause() { isPlaying = false; Console.WriteLine("movie " + name + ": Pause"); }
		public void Stop() { isPlaying = false; Console.WriteLine("movie " + name + ": Stop"); }
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; Console.WriteLine("audio " + clip?.name + ": Play"); }
		public void Pause() { isPlaying = false; Console.WriteLine("audio " + clip?.name + ": Pause"); }
		public void Stop() { isPlaying = false; Console.WriteLine("audio " + clip?.name + ": Stop"); }
	}

	public class Material
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class Collider2D : Component
	{
		public bool isTrigger;
	}

	public struct Keyframe
	{
		public float time, value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve
	{
		readonly Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public int length { get { return keys.Length; } }

		// Linear between keyframes, held at the first and last.
		public float Evaluate(float time)
		{
			if(time <= keys[0].time)
				return keys[0].value;
			for(int i = 1; i < keys.Length; i++)
				if(time <= keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value,
						(time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}
}
