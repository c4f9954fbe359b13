// Stand-in for the Unity 4 engine's services and output-only components (UnityEngine): time,
// input, scenes, logging, ray casts and the parts that only keep their values. Sounds are not
// played: each clip played prints a line with its name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime => Engine.frameTime;
		public static float time => Engine.frameCount * Engine.frameTime;
	}

	public enum KeyCode { Space, Escape, Mouse0 }

	public static class Input
	{
		/// <summary>The axis values held; the start sets them for each frame.</summary>
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		/// <summary>The keys pressed on this frame; cleared when the frame ends.</summary>
		public static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
		public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static void LoadLevel(string name) => Engine.RequestLoad(name);
		public static void Quit() => Engine.quit = true;
	}

	public static class Screen
	{
		public static bool showCursor = true;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public struct RaycastHit
	{
		public float distance;
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) =>
			Engine.Raycast(origin, direction, out _, maxDistance);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
			Engine.Raycast(origin, direction, out hitInfo, maxDistance);
	}

	/// <summary>An axis-aligned box of the given size around its object's position.</summary>
	public class Collider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
		public bool isTrigger;

		internal bool Overlaps(Collider other)
		{
			Vector3 d = transform.position - other.transform.position;
			return Math.Abs(d.x) < (size.x + other.size.x) / 2 && Math.Abs(d.y) < (size.y + other.size.y) / 2
				&& Math.Abs(d.z) < (size.z + other.size.z) / 2;
		}
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public enum RigidbodyConstraints { None }

	/// <summary>Keeps what it is given and moves nothing.</summary>
	public class Rigidbody : Component
	{
		public bool useGravity;
		public RigidbodyConstraints constraints;
		public float mass = 1;
		public Vector3 force, torque;

		public void AddForce(Vector3 f) => force += f;
		public void AddTorque(Vector3 t) => torque += t;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1, pitch = 1;
		public AudioClip clip;
		public bool loop;

		public void Play() => Played(clip);
		public void PlayOneShot(AudioClip clip) => Played(clip);
		public void PlayOneShot(AudioClip clip, float volumeScale) => Played(clip);
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Played(clip);

		static void Played(AudioClip clip) => Console.WriteLine("sound: " + (clip == null ? "none" : clip.name));
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class ParticleSystem : Component
	{
		public Color startColor;
		public bool enableEmission = true;
	}

	public class Material
	{
		public Color color;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class Animation : Behaviour
	{
		/// <summary>The name of the clip played last.</summary>
		public string playing;

		public bool Play(string animation)
		{
			playing = animation;
			return true;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		/// <summary>The Camera on the live object tagged "MainCamera".</summary>
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
	}

	public class GUITexture : Behaviour
	{
		public Color color;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
}
