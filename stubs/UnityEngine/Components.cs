// Stand-in for the Unity engine: the camera, effects, animator, audio, curves, time, resources and
// input that the game calls. Nothing is drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// A perspective camera at its transform.
	public class Camera : Component
	{
		public float fieldOfView = 60;
		public int pixelWidth => 1280;
		public int pixelHeight => 720;

		public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.rotation * View(position, 1));

		// position.z is the depth along the camera's forward.
		public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + transform.rotation * View(position, position.z);

		private Vector3 View(Vector3 position, float depth)
		{
			float height = (float)Math.Tan(fieldOfView * Math.PI / 360) * depth;
			return new Vector3((position.x / pixelWidth * 2 - 1) * height * pixelWidth / pixelHeight, (position.y / pixelHeight * 2 - 1) * height, depth);
		}
	}

	public class ParticleSystem : Component
	{
		public float duration = 1;
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;

		public void Stop() => isPlaying = false;

		/// <summary>
		/// Clearing does nothing in this stub, unlike Unity, which removes the system's live
		/// particles.
		/// </summary>
		public void Clear()
		{
		}
	}

	public class TrailRenderer : Component
	{
		public float time;
	}

	public class Animator : Component
	{
		private readonly Dictionary<string, int> integers = new Dictionary<string, int>();

		public void SetInteger(string name, int value) => integers[name] = value;

		public int GetInteger(string name) => integers.TryGetValue(name, out int value) ? value : 0;

		/// <summary>
		/// Triggers are not stored here, unlike Unity's Animator, which sets the trigger parameter.
		/// </summary>
		public void SetTrigger(string name)
		{
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip.name);
	}

	public struct Keyframe
	{
		public float time, value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	// Linear between keys, clamped outside them.
	public class AnimationCurve
	{
		private readonly Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public int length => keys.Length;

		public float Evaluate(float time)
		{
			if (keys.Length == 0)
				return 0;
			if (time <= keys[0].time)
				return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				if (time <= keys[i].time)
					return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
			}
			return keys[keys.Length - 1].value;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Time
	{
		internal static double now;

		public static float deltaTime { get; internal set; }
		public static float time => (float)now;
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object => Engine.assets.TryGetValue(path, out Object asset) ? asset as T : null;
	}

	public static class Input
	{
		internal static bool pressed;

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
	}
}
