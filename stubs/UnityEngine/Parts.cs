// Stands in for the engine: sound, animation, sprites, text, colliders, the camera, input and PlayerPrefs.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal float[] data;
		internal int frequency;

		public float length => (float)data.Length / frequency;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, data = new float[lengthSamples], frequency = frequency };
		}

		public void SetData(float[] samples, int offsetSamples)
		{
			samples.CopyTo(data, offsetSamples);
		}
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1;
		public float time;
		public bool isPlaying;

		public void Play()
		{
			time = 0;
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		private void Update()
		{
			if(isPlaying && (time += Time.deltaTime) >= clip.length) Stop();
		}
	}

	public static class AudioListener
	{
		/// <summary>The newest samples of the mix: each playing source's clip at its position, times its volume.</summary>
		public static void GetOutputData(float[] samples, int channel)
		{
			// As in the engine, a length that is not a power of two is an error and leaves the data as it is.
			if((samples.Length & (samples.Length - 1)) != 0)
			{
				System.Console.Error.WriteLine("GetOutputData: the length must be a power of two");
				return;
			}
			System.Array.Clear(samples);
			foreach(var s in Engine.objects.SelectMany(g => g.parts).OfType<AudioSource>().Where(s => s.isPlaying))
			{
				int end = (int)(s.time * s.clip.frequency);
				for(int i = 0; i < samples.Length; i++)
				{
					int p = end - samples.Length + i;
					if(p >= 0 && p < s.clip.data.Length) samples[i] += s.clip.data[p] * s.volume;
				}
			}
		}
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public float time;
		public float speed = 1;
		internal AnimationClip clip;
		internal bool playing;
	}

	public class Animation : Component
	{
		public AnimationClip clip;
		private Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] => states[name];
		public bool isPlaying => states.Values.Any(s => s.playing);

		public void AddClip(AnimationClip c, string name)
		{
			states[name] = new AnimationState { clip = c };
		}

		public void Play()
		{
			Play(clip.name);
		}

		public void Play(string name)
		{
			states[name].playing = true;
		}

		private void Update()
		{
			foreach(var s in states.Values.Where(s => s.playing))
			{
				s.time += s.speed * Time.deltaTime;
				if(s.time < 0 || s.time > s.clip.length)
				{
					s.playing = false;
					s.time = 0;
				}
			}
		}
	}

	public class SpriteRenderer : Component
	{
		public Color color = new Color(1, 1, 1);
		public bool enabled = true;
	}

	public class TextMesh : Component
	{
		public string text;
	}

	/// <summary>An axis-aligned box of size around its transform.</summary>
	public class Collider2D : Component
	{
		public Vector2 size;

		public bool OverlapPoint(Vector2 p)
		{
			var c = transform.position;
			return System.Math.Abs(p.x - c.x) <= size.x / 2 && System.Math.Abs(p.y - c.y) <= size.y / 2;
		}
	}

	public class Camera : Component
	{
		public static Camera main;

		private void Awake()
		{
			main = this;
		}

		// The stand-in renderer has no pixels: screen and world points are the same.
		public Vector3 ScreenToWorldPoint(Vector3 position) => position;
	}

	/// <summary>The host sets mousePosition and a press or a release for one frame.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool pressed;
		public static bool released;

		public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
		public static bool GetMouseButtonUp(int button) => button == 0 && released;
	}

	/// <summary>Kept in memory and written through to a key=value file whose path the host sets (none: memory only).</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, int> values = new Dictionary<string, int>();
		private static string file;

		public static void Open(string path)
		{
			file = path;
			values = new Dictionary<string, int>();
			if(path == null || !File.Exists(path)) return;
			foreach(var line in File.ReadAllLines(path))
			{
				var kv = line.Split('=');
				values[kv[0]] = int.Parse(kv[1]);
			}
		}

		public static int GetInt(string key) => values.GetValueOrDefault(key);

		public static void SetInt(string key, int value)
		{
			values[key] = value;
			if(file != null) File.WriteAllLines(file, values.Select(kv => kv.Key + "=" + kv.Value));
		}
	}
}
