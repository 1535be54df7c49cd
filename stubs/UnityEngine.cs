// Stand-in for the Unity engine: only the members that the scripts, the example and the tests call.
// No physics, rendering or audio is simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		/// <summary>
		/// Removal is immediate here, and only for a GameObject. Unity delays destruction until the
		/// end of the frame and also destroys components passed to it.
		/// </summary>
		public static void Destroy(Object obj) => SceneManager.objects.Remove(obj as GameObject);
	}

	public class GameObject : Object
	{
		public string name, tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform;
		List<Component> components = new();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			SceneManager.objects.Add(this);
		}
		/// <summary>
		/// Inactive objects are found here, while Unity's Find returns only active ones.
		/// </summary>
		public static GameObject Find(string name) => SceneManager.objects.Find(o => o.name == name);
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}
		public void SetActive(bool value) => activeSelf = value;
		/// <summary>
		/// A message that no component handles is dropped silently. Unity, by default, logs an
		/// error.
		/// </summary>
		public void SendMessage(string name, params object[] args)
		{
			foreach (var component in components.ToArray())
				component.Send(name, args);
		}
		internal IEnumerable<MonoBehaviour> scripts => components.OfType<MonoBehaviour>();
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		internal void Send(string name, params object[] args) =>
			GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		internal List<(IEnumerator routine, float wake)> routines = new();

		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
				routines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		List<Transform> children = new();
		public void SetParent(Transform parent) => parent.children.Add(this);
		public Transform Find(string name) => children.Find(c => c.gameObject.name == name);
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
	}

	public class Collider : Component { }

	public class AudioSource : Component
	{
		public int plays;
		public void Play() => plays++;
	}

	public class Sprite : Object { }

	public class Collision
	{
		public GameObject gameObject;
		public Rigidbody rigidbody;
		public Collision(GameObject other)
		{
			gameObject = other;
			rigidbody = other.GetComponent<Rigidbody>();
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Log(message);
	}

	public static class Time
	{
		public static float timeScale = 1, time;
	}

	public static class Mathf
	{
		public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, int> values = new();
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static int GetInt(string key) => values.GetValueOrDefault(key);
		public static void SetInt(string key, int value) => values[key] = value;
		public static void Save() { }
		public static void DeleteAll() => values.Clear();
	}

	public static class Application
	{
		/// <summary>
		/// The old objects vanish at once and no new scene is built. Unity finishes the current
		/// frame first.
		/// </summary>
		public static void LoadLevel(string name)
		{
			SceneManager.loading = name;
			SceneManager.objects.Clear();
		}
	}

	public static class Handheld
	{
		public static int vibrations;
		public static void Vibrate() => vibrations++;
	}
}

namespace UnityEngine.UI
{
	public class Image : Component
	{
		public Sprite sprite;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static List<GameObject> objects = new();
		public static string loading;

		// One frame: new scripts get Start, all get Update, coroutines go on when their wait is over.
		public static void Step(float seconds)
		{
			Time.time += seconds * Time.timeScale;
			var scripts = objects.SelectMany(o => o.scripts).ToArray();
			foreach (var script in scripts.Where(s => !s.started))
			{
				script.started = true;
				script.Send("Start");
			}
			foreach (var script in scripts)
				script.Send("Update");
			foreach (var script in scripts)
				foreach (var r in script.routines.ToArray())
					if (r.wake <= Time.time)
					{
						script.routines.Remove(r);
						script.StartCoroutine(r.routine);
					}
		}
	}
}
