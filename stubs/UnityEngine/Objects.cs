// Stand-in for the Unity engine (UnityEngine): objects, components, transforms and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public class Object
	{
		public string name { get; set; }

		/// <summary>As in Unity, a destroyed object compares equal to null.</summary>
		internal virtual bool Alive { get { return true; } }
		static bool IsNull(Object o) { return (object)o == null || !o.Alive; }
		public static bool operator ==(Object x, Object y) { return ReferenceEquals(x, y) || (IsNull(x) && IsNull(y)); }
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public override bool Equals(object other) { return this == other as Object; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = source.CopyTree(null);
			copy.transform.position = position;
			copy.transform.eulerAngles = rotation.eulerAngles;
			copy.ActivateTree();
			if (original is GameObject) return copy;
			int index = source.components.IndexOf((Component)original);
			return copy.components[index];
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (obj != null) Engine.destroys.Add(new KeyValuePair<Object, float>(obj, t));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.keepOnLoad = true;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad, destroyed;
		bool active = true;
		public Transform transform { get; private set; }
		internal override bool Alive { get { return !destroyed; } }

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			if (inScene) Engine.roots.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null ? Engine.roots.Contains(this) : transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
			if (value) ActivateTree();
		}

		/// <summary>Awake for the behaviours of an object that has become active for the first time.</summary>
		internal void ActivateTree()
		{
			if (!activeInHierarchy) return;
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList()) mb.Wake();
			foreach (Transform child in transform.children.ToList()) child.gameObject.ActivateTree();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy && c is MonoBehaviour) (c as MonoBehaviour).Wake();
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }

		/// <summary>Calls the method of that name on every behaviour of this object, without the
		/// argument where the method takes none.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
			{
				MethodInfo m = Engine.FindMethod(mb.GetType(), methodName);
				if (m == null) continue;
				received = true;
				Engine.Invoke(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>An active object with this name, or the active object at the tail of the path "A/B/C".</summary>
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			return Engine.AllObjects().FirstOrDefault(go => go.activeInHierarchy && go.EndsWith(path));
		}

		bool EndsWith(string[] path)
		{
			Transform t = transform;
			for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
				if (t == null || t.gameObject.name != path[i]) return false;
			return true;
		}

		internal GameObject CopyTree(Transform parent)
		{
			GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name, parent == null);
			copy.active = active;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.eulerAngles = transform.eulerAngles;
			copy.transform.localScale = transform.localScale;
			if (parent != null) { copy.transform.parentField = parent; parent.children.Add(copy.transform); }
			foreach (Component c in components) copy.components.Add(c.CopyFor(copy));
			foreach (Transform child in transform.children) child.gameObject.CopyTree(copy.transform);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		internal override bool Alive { get { return gameObject.Alive && (this is Transform || gameObject.components.Contains(this)); } }

		/// <summary>A copy of this component for an instantiated object: every field copied.</summary>
		internal virtual Component CopyFor(GameObject go)
		{
			// This is a shallow copy: reference fields still point at the source's objects.
			// Unity's Instantiate instead remaps references to objects inside the copied hierarchy
			// onto their copies.
			Component c = (Component)MemberwiseClone();
			c.gameObject = go;
			return c;
		}
	}

	public class Transform : Component
	{
		internal Transform parentField;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPosition;
		Vector3 euler;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			// Only parent positions are added; unlike Unity, parent rotation and scale do not
			// affect the world position.
			get { return parentField == null ? localPosition : parentField.position + localPosition; }
			set { localPosition = parentField == null ? value : value - parentField.position; }
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 p = parentField == null ? Vector3.one : parentField.lossyScale;
				return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			}
		}

		public Vector3 eulerAngles
		{
			get { return euler; }
			set { euler = new Vector3(Normalize(value.x), Normalize(value.y), Normalize(value.z)); }
		}

		static float Normalize(float a)
		{
			a %= 360f;
			return a < 0 ? a + 360f : a;
		}

		/// <summary>Setting the parent keeps the world position.</summary>
		public Transform parent
		{
			get { return parentField; }
			set
			{
				Vector3 world = position;
				if (parentField != null) parentField.children.Remove(this);
				else Engine.roots.Remove(gameObject);
				parentField = value;
				if (value != null) value.children.Add(this);
				else Engine.roots.Add(gameObject);
				position = world;
			}
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			// Adds axis × angle to the stored Euler angles and ignores relativeTo. Unity composes
			// a true rotation in the given space, so results differ once two axes are turned.
			eulerAngles = euler + axis * angle;
		}

		public void Translate(Vector3 translation)
		{
			// Moves along world axes, whereas Unity's Translate(Vector3) moves along the object's
			// own axes by default.
			position = position + translation;
		}
	}

	public class Behaviour : Component { }

	public class Coroutine { }

	public class MonoBehaviour : Behaviour
	{
		internal bool started, awake;

		internal void Wake()
		{
			if (awake) return;
			awake = true;
			Engine.Call(this, "Awake");
		}

		internal override Component CopyFor(GameObject go)
		{
			MonoBehaviour c = (MonoBehaviour)base.CopyFor(go);
			c.started = c.awake = false;
			return c;
		}

		/// <summary>Runs the routine to its first yield now; the frame loop resumes it.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Engine.Routine r = new Engine.Routine { owner = this, body = routine };
			if (Engine.Advance(r)) Engine.routines.Add(r);
			return new Coroutine();
		}

		public static void print(object message) { Debug.Log(message); }
	}
}
