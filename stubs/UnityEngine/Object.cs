// Engine stand-in: objects, components and game objects, with the engine's "destroyed equals null" rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class Object
	{
		static int nextID = 1;
		int instanceID = nextID++;
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }
		internal bool alive { get { return !destroyed; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return instanceID; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float delay) { if (o != null) Engine.ScheduleDestroy(o, delay); }
		public static void DestroyImmediate(Object o) { if (o != null) Engine.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}
		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
		public static Object FindObjectOfType(Type t) { foreach (Object o in Engine.FindAll(t, false)) return o; return null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindAll(typeof(T), false).ConvertAll(o => (T)o).ToArray(); }
	}

	public partial class Component : Object
	{
		internal GameObject owner;
		internal bool awakeDone;
		/// <summary>The engine's own components' work on Awake, OnEnable and OnDisable.</summary>
		internal virtual void EngineAwake() { }
		internal virtual void EngineEnable() { }
		internal virtual void EngineDisable() { }
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public bool CompareTag(string t) { return owner.CompareTag(t); }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Animation animation { get { return owner.animation; } }
		public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : class { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponents<T>() where T : class { return owner.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return owner.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return owner.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string method) { owner.SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { owner.SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { owner.SendMessage(method, null, options); }
		public void SendMessageUpwards(string method) { owner.SendMessageUpwards(method, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, SendMessageOptions options) { owner.BroadcastMessage(method, null, options); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public partial class Behaviour : Component
	{
		bool enabledSelf = true;
		public bool enabled
		{
			get { return enabledSelf; }
			set
			{
				if (enabledSelf == value) return;
				enabledSelf = value;
				if (owner != null && owner.awoken && owner.activeInHierarchy)
				{
					if (value) Engine.Enable(this); else Engine.Disable(this);
				}
			}
		}
	}

	public partial class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool awoken;
		internal bool keepOnLoad;
		string tagName = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			AddComponentInternal(new Transform());
			Engine.Register(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		/// <summary>
		/// Any string is stored as the tag here, while Unity throws when the tag is not defined in
		/// the project.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value; } }
		/// <summary>
		/// A tag that no project setting defines just compares unequal in this stub, unlike Unity,
		/// which reports the tag as not defined.
		/// </summary>
		public bool CompareTag(string t) { return tagName == t; }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get { return activeSelfFlag && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			bool now = activeInHierarchy;
			if (was != now) Engine.ActivationChanged(this, now);
		}
		public void SetActiveRecursively(bool value)
		{
			foreach (Transform t in transform.Descendants()) t.gameObject.activeSelfFlag = value;
			bool was = activeInHierarchy;
			activeSelfFlag = !value;
			SetActive(value);
			if (was == activeInHierarchy && value) Engine.ActivationChanged(this, true);
		}

		internal void AddComponentInternal(Component c)
		{
			c.owner = this;
			components.Add(c);
		}
		public Component AddComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			AddComponentInternal(c);
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Engine.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type t)
		{
			foreach (Component c in components) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(string t)
		{
			foreach (Component c in components) if (!c.destroyed && c.GetType().Name == t) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : class
		{
			List<T> l = new List<T>();
			foreach (Component c in components) if (!c.destroyed && c is T) l.Add(c as T);
			return l.ToArray();
		}
		public T GetComponentInChildren<T>() where T : class
		{
			foreach (Transform t in transform.Descendants())
				if (t.gameObject.activeInHierarchy) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return null;
		}
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> l = new List<Component>();
			foreach (Transform t in transform.Descendants())
				if (includeInactive || t.gameObject.activeInHierarchy)
					foreach (Component c in t.gameObject.components) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
			return l.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => c as T);
		}
		public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		/// <summary>Calls the named method on every script of this object that has it, private or not.</summary>
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, method, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void SendMessageUpwards(string method, object value, SendMessageOptions options)
		{
			bool any = false;
			for (Transform t = transform; t != null; t = t.parent) any |= Engine.Send(t.gameObject, method, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
		}
		public void BroadcastMessage(string method, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (Transform t in transform.Descendants()) if (t.gameObject.activeInHierarchy) any |= Engine.Send(t.gameObject, method, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + method + " has no receiver!");
		}

		public static GameObject Find(string path)
		{
			string[] parts = path.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.Roots())
			{
				if (go.name != parts[0] || !go.activeInHierarchy) continue;
				Transform t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			if (parts.Length == 1)
				foreach (GameObject go in Engine.AllGameObjects()) if (go.name == path && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag)
		{
			// An undefined tag just finds no object and gives null in this stub, where Unity
			// throws because the tag is not defined.
			foreach (GameObject go in Engine.AllGameObjects()) if (go.tagName == tag && go.activeInHierarchy) return go;
			return null;
		}
		/// <summary>Poses this object's animated children as the clip has them at that time.</summary>
		public void SampleAnimation(AnimationClip clip, float time)
		{
			if (clip != null) clip.SampleOn(this, time);
		}
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string method) { return StartCoroutine(method, null); }
		public Coroutine StartCoroutine(string method, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), method);
			if (m == null) { Debug.LogError("Coroutine '" + method + "' couldn't be started!"); return null; }
			IEnumerator e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return Engine.StartCoroutine(this, e, method);
		}
		public void StopCoroutine(string method) { foreach (Coroutine c in coroutines.ToArray()) if (c.methodName == method) c.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }
		public static void print(object message) { Debug.Log(message); }
	}
}
