// Stand-in for the Unity engine: the scene list, the frame loop with its messages, coroutines and invokes, time and PlayerPrefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// The host's side of the stand-in: the build's scene list and one frame at a time.
	/// </summary>
	public static class Engine
	{
		internal class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float next, rate;
		}

		internal static List<Invocation> invokes = new List<Invocation>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool building;
		static int frame;

		/// <summary>
		/// Sets the build's scenes: each builds its objects in code when it is loaded.
		/// </summary>
		public static void SetScenes(params (string name, Action build)[] scenes)
		{
			SceneManager.scenes = scenes;
		}

		/// <summary>
		/// One frame: Start, FixedUpdate, trigger messages, Update, coroutines, invokes, then a pending scene load.
		/// </summary>
		public static void Frame()
		{
			foreach (var m in Scripts().Where(m => !m.started))
			{
				m.started = true;
				if (Call(m, "Start") is IEnumerator routine)
				{
					m.StartCoroutine(routine);
				}
			}
			foreach (var m in Scripts().Where(m => m.started))
			{
				Call(m, "FixedUpdate");
			}
			Physics2D.Triggers();
			foreach (var m in Scripts().Where(m => m.started))
			{
				Call(m, "Update");
			}
			foreach (var c in coroutines.ToList())
			{
				if (!c.owner.gameObject.activeInHierarchy)
				{
					coroutines.Remove(c);
				}
				else if (c.frame < frame && c.wait())
				{
					Step(c);
				}
			}
			foreach (var i in invokes.Where(i => i.next <= Time.time && i.owner.gameObject.activeInHierarchy).ToList())
			{
				i.next += i.rate;
				Call(i.owner, i.method);
			}
			Time.time += Time.deltaTime;
			frame++;
			if (SceneManager.pending >= 0)
			{
				Load();
			}
		}

		static void Load()
		{
			foreach (var g in GameObject.all.ToList())
			{
				g.Remove();
			}
			coroutines.Clear();
			invokes.Clear();
			SceneManager.active = SceneManager.pending;
			SceneManager.pending = -1;
			building = true;
			SceneManager.scenes[SceneManager.active].build();
			building = false;
			foreach (var g in GameObject.all.ToList())
			{
				Wake(g);
			}
		}

		static List<MonoBehaviour> Scripts() =>
			GameObject.all.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.awoken && m.enabled && m.gameObject.activeInHierarchy).ToList();

		/// <summary>
		/// Awake runs once, on the scripts of an active object and its children, when the scene is whole.
		/// </summary>
		internal static void Wake(GameObject g)
		{
			if (building)
			{
				return;
			}
			foreach (var m in g.Tree().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
			{
				if (!m.awoken && m.gameObject.activeInHierarchy)
				{
					m.awoken = true;
					Call(m, "Awake");
				}
			}
		}

		/// <summary>
		/// Sends a message to every script of an active object that has a method of that name.
		/// </summary>
		internal static void Message(GameObject g, string method, params object[] args)
		{
			foreach (var m in g.components.OfType<MonoBehaviour>().ToList())
			{
				Call(m, method, args);
			}
		}

		static object Call(MonoBehaviour m, string method, params object[] args)
		{
			var key = (m.GetType(), method);
			if (!methods.TryGetValue(key, out var info))
			{
				methods[key] = info = m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			if (info == null || info.GetParameters().Length != args.Length || !m.gameObject.activeInHierarchy)
			{
				return null;
			}
			return info.Invoke(m, args);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.frame = frame;
			if (!c.routine.MoveNext())
			{
				coroutines.Remove(c);
				return;
			}
			c.wait = c.routine.Current switch
			{
				WaitForSeconds w => () => Time.time >= w.until,
				WaitUntil u => u.predicate,
				_ => () => true,
			};
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal Func<bool> wait;
		internal int frame;
	}

	public class WaitForSeconds
	{
		internal float until;

		public WaitForSeconds(float seconds)
		{
			until = Time.time + seconds;
		}
	}

	public class WaitUntil
	{
		internal Func<bool> predicate;

		public WaitUntil(Func<bool> predicate)
		{
			this.predicate = predicate;
		}
	}

	public static class Time
	{
		public static float deltaTime => 0.02f;
		public static float time { get; internal set; }
	}

	/// <summary>
	/// Kept in a file beside the program, so progress outlives a restart.
	/// </summary>
	public static class PlayerPrefs
	{
		static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

		static Dictionary<string, string> Read() =>
			File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

		static void Write(string key, IConvertible value)
		{
			var all = Read();
			all[key] = value.ToString(CultureInfo.InvariantCulture);
			File.WriteAllLines(path, all.Select(p => p.Key + "\t" + p.Value));
		}

		public static int GetInt(string key, int defaultValue = 0) =>
			Read().TryGetValue(key, out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

		public static float GetFloat(string key, float defaultValue = 0) =>
			Read().TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

		public static void SetInt(string key, int value) => Write(key, value);

		public static void SetFloat(string key, float value) => Write(key, value);
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex;
		public string name;
	}

	/// <summary>
	/// A load takes effect at the end of the frame, when the old scene's objects all go.
	/// </summary>
	public static class SceneManager
	{
		internal static (string name, Action build)[] scenes = Array.Empty<(string, Action)>();
		internal static int active = -1, pending = -1;

		public static int sceneCountInBuildSettings => scenes.Length;

		public static Scene GetActiveScene() => new Scene { buildIndex = active, name = scenes[active].name };

		public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

		public static void LoadScene(string sceneName) => pending = Array.FindIndex(scenes, s => s.name == sceneName);
	}
}
