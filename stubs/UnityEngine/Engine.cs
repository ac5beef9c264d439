// Stands in for the Unity engine: its objects, settings and player loop, with only the members that src/ calls.
// No physics and no renderer: a ball moves only where code sets its position, and the screen stays blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using StbImageWriteSharp;

namespace UnityEngine
{
	public class GameObject
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();

		public readonly Transform transform;

		public GameObject()
		{
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			PlayerLoop.Send(component, "Awake");
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		// on itself, then up the parents
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.GetComponent<T>();
				if (found != null) return found;
			}
			return default;
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		/// <summary>
		/// A plain field that a parent never moves, unlike Unity, where a child's world position
		/// follows its parent.
		/// </summary>
		public Transform parent;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class ConfigurableJoint : Component
	{
		public Quaternion targetRotation;
	}

	public class Canvas : Behaviour { }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		/// <summary>
		/// The first camera in the scene, tag and enabled state unchecked, unlike Unity, which
		/// wants an enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => GameObject.scene.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		// looking straight down at the board: viewport x follows world x, viewport y follows world z
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			float aspect = (float)Screen.width / Screen.height;
			return new Vector3(0.5f + (position.x - eye.x) / (2 * orthographicSize * aspect), 0.5f + (position.z - eye.z) / (2 * orthographicSize), eye.y - position.y);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 viewport = WorldToViewportPoint(position);
			return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
		}
	}

	public enum TextureFormat { RGB24 = 3 }

	public class Texture2D
	{
		public readonly int width, height;
		readonly byte[] data;

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			data = new byte[width * height * 3];
		}

		// the screen is blank, as no renderer is rebuilt: the pixels read are black
		public void ReadPixels(Rect source, int destX, int destY) => Array.Clear(data);

		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			MemoryStream stream = new MemoryStream();
			new ImageWriter().WritePng(data, width, height, ColorComponents.RedGreenBlue, stream);
			return stream.ToArray();
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;

		public static void SetResolution(int width, int height, bool fullscreen) => SetResolution(width, height, fullscreen, 0);

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Time
	{
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 0.3333333f;
		/// <summary>
		/// Zero here stops nothing, as RunFrame still sends FixedUpdate, unlike Unity, where a zero
		/// time scale halts fixed updates.
		/// </summary>
		public static float timeScale = 1;
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	// The engine's part: sends the scripts their messages, frame by frame
	public static class PlayerLoop
	{
		public static void RunFrame()
		{
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
			{
				behaviour.started = true;
				Send(behaviour, "Start");
			}
			// One FixedUpdate every frame, unlike Unity, which runs as many fixed steps as elapsed
			// time needs.
			foreach (MonoBehaviour behaviour in Behaviours()) Send(behaviour, "FixedUpdate");
			foreach (MonoBehaviour behaviour in Behaviours()) Send(behaviour, "Update");
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.GetComponent<Camera>() != null)) Send(behaviour, "OnPostRender");
		}

		public static void EndScene()
		{
			foreach (MonoBehaviour behaviour in AllBehaviours()) Send(behaviour, "OnDestroy");
			GameObject.scene.Clear();
		}

		static List<MonoBehaviour> AllBehaviours() => GameObject.scene.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();

		// the enabled behaviours, checked as each one's turn comes
		static IEnumerable<MonoBehaviour> Behaviours() => AllBehaviours().Where(b => b.enabled);

		internal static void Send(Component target, string message) =>
			target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, null);
	}
}

namespace UnityEngine.UI
{
	public class InputField : MonoBehaviour
	{
		public string text;
	}
}
