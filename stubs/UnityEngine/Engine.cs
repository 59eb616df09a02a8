// Stand-in for the Unity engine (UnityEngine): the frame loop and scene loading that Unity runs
// itself. Engine is this stand-in's own API, for the host that does the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
		}

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static string pendingLevel;

		public static string SceneName { get; private set; }
		public static int ScreenWidth = 720, ScreenHeight = 1280;
		public static bool Offline;
		/// <summary>Where PlayerPrefs are kept; null keeps them in memory.</summary>
		public static string PrefsFile;
		/// <summary>Every GUI control drawn in the last frame: kind, rect, text, background.</summary>
		public static readonly List<string> Controls = new List<string>();

		/// <summary>Forgets every object, scene, prefab and timer, for a fresh start.</summary>
		public static void Reset()
		{
			roots.Clear(); destroys.Clear(); routines.Clear(); scenes.Clear(); prefabs.Clear(); Controls.Clear();
			pendingLevel = null;
			SceneName = null;
			Time.time = 0;
			PlayerPrefs.Load();
			GUI.skin = null;
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>A template kept out of the scene, that Resources.Load(path) returns.</summary>
		public static GameObject RegisterPrefab(string path, GameObject template)
		{
			roots.Remove(template);
			prefabs[path] = template;
			return template;
		}

		internal static GameObject Prefab(string path)
		{
			GameObject template;
			if (!prefabs.TryGetValue(path, out template))
			{
				// Missing art: a blank placeholder named after the path's last segment.
				string name = path.Substring(path.LastIndexOf('/') + 1);
				template = new GameObject(name, false);
				template.AddComponent<Renderer>().material.name = name;
				template.AddComponent<BoxCollider>().size = new Vector3(0.28f, 0.28f, 0.28f);
				prefabs[path] = template;
			}
			return template;
		}

		/// <summary>Destroys every root object not kept by DontDestroyOnLoad and builds the scene.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in roots.ToList())
				if (!go.keepOnLoad) Remove(go);
			SceneName = name;
			scenes[name]();
		}

		public static IEnumerable<GameObject> AllObjects()
		{
			Stack<Transform> todo = new Stack<Transform>();
			foreach (GameObject go in Enumerable.Reverse(roots.ToList())) todo.Push(go.transform);
			while (todo.Count > 0)
			{
				Transform t = todo.Pop();
				yield return t.gameObject;
				for (int i = t.children.Count - 1; i >= 0; i--) todo.Push(t.children[i]);
			}
		}

		static List<MonoBehaviour> ActiveBehaviours()
		{
			return AllObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
		}

		/// <summary>One frame: Start, Update, coroutines, OnGUI, destroys, then a requested level load.</summary>
		public static void Step(float dt)
		{
			Time.deltaTime = dt;
			Time.time += dt;
			foreach (MonoBehaviour mb in ActiveBehaviours())
				if (!mb.started && Alive(mb)) { mb.started = true; Call(mb, "Start"); }
			foreach (MonoBehaviour mb in ActiveBehaviours())
				if (mb.started && Alive(mb)) Call(mb, "Update");
			foreach (Routine r in routines.ToList())
			{
				WWW www = r.body.Current as WWW;
				if (www != null) www.Wait(dt);
				if (www != null && !www.isDone) continue;
				if (!Alive(r.owner) || !Advance(r)) routines.Remove(r);
			}
			Controls.Clear();
			foreach (MonoBehaviour mb in ActiveBehaviours())
				if (mb.started && Alive(mb)) Call(mb, "OnGUI");
			for (int i = 0; i < destroys.Count; i++)
			{
				KeyValuePair<Object, float> d = destroys[i];
				if (d.Value - dt > 0) { destroys[i] = new KeyValuePair<Object, float>(d.Key, d.Value - dt); continue; }
				destroys.RemoveAt(i--);
				if (d.Key is GameObject) Remove((GameObject)d.Key);
				else if (d.Key is Component) ((Component)d.Key).gameObject.components.Remove((Component)d.Key);
			}
			Input.Release();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		static bool Alive(MonoBehaviour mb)
		{
			return mb.gameObject.activeInHierarchy && mb.gameObject.components.Contains(mb);
		}

		static void Remove(GameObject go)
		{
			go.destroyed = true;
			if (go.transform.parentField != null) go.transform.parentField.children.Remove(go.transform);
			roots.Remove(go);
		}

		/// <summary>Resumes a coroutine; false once it has ended or thrown.</summary>
		internal static bool Advance(Routine r)
		{
			try { return r.body.MoveNext(); }
			catch (Exception e) { Debug.LogError(e); return false; }
		}

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[key] = m;
		}

		internal static void Call(Component c, string name)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m != null && m.GetParameters().Length == 0) Invoke(c, m, null);
		}

		/// <summary>As in Unity, an exception in a script is logged and the frame goes on.</summary>
		internal static void Invoke(Component c, MethodInfo m, object[] args)
		{
			try { m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}
}
