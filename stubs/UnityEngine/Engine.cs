// Engine stand-in: the frame loop that the example and the tests drive. It keeps the objects, calls
// the scripts' messages in the engine's order, runs coroutines and invokes, and loads the scenes that
// the example registers by name. Time is simulated: each Step advances by frameTime.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs a simulated frame loop over lists of every object and component, finding each script's
	/// message methods by reflection and caching them by type and name. Objects made while a scene
	/// loads are gathered in building and woken together only after the builder and beforeAwake
	/// have run. Coroutines are resumed in the frame phase that their last yielded value names.
	/// Scheduled destroys wait in a queue with a due time and are carried out after the frame's
	/// end, and a requested level load comes last.
	/// </summary>
	public static class Engine
	{
		static readonly List<GameObject> gameObjects = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static List<GameObject> building;
		static string levelToLoad;

		/// <summary>Seconds of unscaled time that one frame lasts.</summary>
		public static float frameTime = 1f / 30f;
		/// <summary>Where each Debug line goes; the example prints it with the simulated time.</summary>
		public static Action<LogType, string> log = (type, text) => Console.WriteLine("[{0,8:F3}] {1}{2}", Time.time, type == LogType.Log ? "" : type + ": ", text);
		/// <summary>Called at the end of each frame, after the scripts; the example reports the panel here.</summary>
		public static event Action onFrameEnd;
		public static bool quitRequested;
		public static int exceptionCount;

		/// <summary>Forgets every object and starts time again, with the saved data kept in dataPath.</summary>
		public static void Reset(string dataPath)
		{
			building = null;
			foreach (GameObject go in Roots()) DestroyNow(go);
			Physics.Reset();
			Input.Reset();
			gameObjects.Clear(); components.Clear(); coroutines.Clear(); destroyQueue.Clear();
			levelToLoad = null; quitRequested = false; exceptionCount = 0; building = null;
			Time.ResetClock();
			Application.persistentDataPath = dataPath;
			PlayerPrefs.Load();
		}

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		/// <summary>Loads a scene now: the old objects go, the builder makes the new ones, then
		/// beforeAwake may set their fields, and then they wake as a loaded scene does.</summary>
		public static void LoadScene(string name, Action beforeAwake)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in Roots()) if (!go.keepOnLoad) DestroyNow(go);
			Application.loadedLevelName = name;
			building = new List<GameObject>();
			scenes[name]();
			if (beforeAwake != null) beforeAwake();
			List<GameObject> built = building;
			building = null;
			foreach (GameObject go in built) go.awoken = true;
			foreach (GameObject go in built) if (go.transform.parent == null && go.activeInHierarchy) Activate(go);
		}

		internal static void RequestLoad(string name) { levelToLoad = name; }

		/// <summary>One frame: fixed steps, Start, Update, coroutines, LateUpdate, end of frame, destroys and level loads.</summary>
		public static void Step()
		{
			Time.Advance(frameTime);
			// Unlike Unity, which caps the fixed steps in one frame by its maximum delta time,
			// this runs every fixed step owed, however long the frame.
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				Time.BeginFixed();
				CallAll("FixedUpdate");
				Physics.Step();
				ResumeCoroutines(Coroutine.Wait.FixedUpdate);
				Time.EndFixed();
			}
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.started && Runs(mb)) CallStart(mb);
			}
			CallAll("Update");
			ResumeCoroutines(Coroutine.Wait.Frame);
			Animation.AdvanceAll();
			CallAll("LateUpdate");
			ResumeCoroutines(Coroutine.Wait.EndOfFrame);
			Physics.ReportCollisions();
			if (onFrameEnd != null) onFrameEnd();
			Input.EndFrame();
			for (int i = 0; i < destroyQueue.Count; i++)
			{
				if (destroyQueue[i].Value > Time.time) continue;
				Object o = destroyQueue[i].Key;
				destroyQueue.RemoveAt(i--);
				DestroyNow(o);
			}
			if (levelToLoad != null)
			{
				string name = levelToLoad;
				levelToLoad = null;
				LoadScene(name, null);
			}
		}

		/// <summary>Runs frames until the simulated time has moved on by seconds of unscaled time.</summary>
		public static void Run(float seconds)
		{
			float end = Time.realtimeSinceStartup + seconds - 1e-4f;
			while (Time.realtimeSinceStartup < end && !quitRequested) Step();
		}

		static bool Runs(Behaviour b) { return b.alive && b.enabled && b.owner.awoken && b.owner.activeInHierarchy; }

		static void CallAll(string message)
		{
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || !mb.started || !Runs(mb)) continue;
				MethodInfo m = FindMethod(mb.GetType(), message);
				if (m != null) Call(mb, m, null);
			}
		}

		static void CallStart(MonoBehaviour mb)
		{
			mb.started = true;
			MethodInfo m = FindMethod(mb.GetType(), "Start");
			if (m == null) return;
			object r = Call(mb, m, null);
			if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, null);
		}

		static object Call(Component target, MethodInfo m, object arg)
		{
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				exceptionCount++;
				log(LogType.Exception, e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
				return null;
			}
		}

		/// <summary>Finds a message method by name on the type or its bases, private ones too.</summary>
		public static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "::" + name;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod) { found = m; break; }
			methodCache[key] = found;
			return found;
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				foreach (Type t in a.GetTypes()) if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
			return null;
		}

		/// <summary>SendMessage: calls the method on every script of the object that has it.</summary>
		internal static bool Send(GameObject go, string method, object value)
		{
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodInfo m = FindMethod(c.GetType(), method);
				if (m == null) continue;
				any = true;
				object r = Call(c, m, value);
				if (r is IEnumerator) StartCoroutine((MonoBehaviour)c, (IEnumerator)r, null);
			}
			return any;
		}

		// Objects and their lives.

		internal static void Register(GameObject go)
		{
			gameObjects.Add(go);
			components.Add(go.transform);
			if (building != null) building.Add(go); else go.awoken = true;
		}
		/// <summary>Holds a new object back from waking until Wake, as a clone or a scene object is.</summary>
		internal static void HoldBack(GameObject go) { go.awoken = false; }
		internal static void Wake(GameObject go)
		{
			go.awoken = true;
			if (go.transform.parent == null || go.transform.parent.gameObject.activeInHierarchy)
				if (go.activeInHierarchy) Activate(go);
		}

		internal static void ComponentAdded(Component c)
		{
			components.Add(c);
			GameObject go = c.owner;
			if (go.awoken && go.activeInHierarchy) { Awake(c); if (!(c is Behaviour) || ((Behaviour)c).enabled) Enable(c); }
		}
		internal static void ComponentCloned(Component c) { components.Add(c); }

		static void Awake(Component c)
		{
			if (c.awakeDone) return;
			c.awakeDone = true;
			c.EngineAwake();
			if (c is MonoBehaviour)
			{
				MethodInfo m = FindMethod(c.GetType(), "Awake");
				if (m != null) Call(c, m, null);
			}
		}
		internal static void Enable(Component c)
		{
			c.EngineEnable();
			if (c is MonoBehaviour)
			{
				MethodInfo m = FindMethod(c.GetType(), "OnEnable");
				if (m != null) Call(c, m, null);
			}
		}
		internal static void Disable(Component c)
		{
			c.EngineDisable();
			if (c is MonoBehaviour)
			{
				MethodInfo m = FindMethod(c.GetType(), "OnDisable");
				if (m != null) Call(c, m, null);
			}
		}

		/// <summary>Awake and OnEnable for each object of the subtree that is now active, as a scene load or SetActive does.</summary>
		static void Activate(GameObject go)
		{
			if (!go.activeSelf || go.destroyed) return;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed) continue;
				Awake(c);
				if (!go.activeInHierarchy) return;
				if (!(c is Behaviour) || ((Behaviour)c).enabled) Enable(c);
			}
			foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
		}
		static void Deactivate(GameObject go)
		{
			if (!go.activeSelf || go.destroyed) return;
			foreach (Component c in go.components.ToArray())
				if (!c.destroyed && c.awakeDone && (!(c is Behaviour) || ((Behaviour)c).enabled)) Disable(c);
			foreach (Coroutine co in coroutines.ToArray()) if (co.owner.owner == go) co.Stop();
			foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject);
		}
		internal static void ActivationChanged(GameObject go, bool active)
		{
			if (!go.awoken) return;
			if (active) Activate(go);
			else
			{
				bool self = go.activeSelfFlag;
				go.activeSelfFlag = true;
				Deactivate(go);
				go.activeSelfFlag = self;
			}
		}

		internal static void ScheduleDestroy(Object o, float delay) { destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + delay)); }
		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if (go != null)
			{
				if (go.activeInHierarchy && go.awoken) { bool self = go.activeSelfFlag; go.activeSelfFlag = true; Deactivate(go); go.activeSelfFlag = self; }
				foreach (Transform t in go.transform.Descendants())
				{
					foreach (Component c in t.gameObject.components.ToArray()) Kill(c);
					t.gameObject.destroyed = true;
					gameObjects.Remove(t.gameObject);
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			}
			else if (comp is Transform) DestroyNow(comp.owner);
			else if (comp != null)
			{
				if (comp.awakeDone && comp.owner.activeInHierarchy && (!(comp is Behaviour) || ((Behaviour)comp).enabled)) Disable(comp);
				Kill(comp);
				comp.owner.components.Remove(comp);
			}
			else o.destroyed = true;
		}
		static void Kill(Component c)
		{
			if (c.destroyed) return;
			foreach (Coroutine co in coroutines.ToArray()) if (co.owner == c) co.Stop();
			if (c.awakeDone && c is MonoBehaviour)
			{
				MethodInfo m = FindMethod(c.GetType(), "OnDestroy");
				if (m != null) Call(c, m, null);
			}
			c.destroyed = true;
			components.Remove(c);
		}

		/// <summary>The first object with that name, active or not, for the example's steps.</summary>
		public static GameObject FindGameObject(string name) { return gameObjects.Find(g => !g.destroyed && g.name == name); }

		internal static List<GameObject> Roots() { return gameObjects.FindAll(g => !g.destroyed && g.transform.parent == null); }
		internal static List<GameObject> AllGameObjects() { return gameObjects.FindAll(g => !g.destroyed); }
		internal static List<Object> FindAll(Type t, bool includeInactive)
		{
			List<Object> l = new List<Object>();
			if (t == typeof(GameObject)) { foreach (GameObject g in AllGameObjects()) if (includeInactive || g.activeInHierarchy) l.Add(g); return l; }
			foreach (Component c in components)
				if (!c.destroyed && t.IsInstanceOfType(c) && (includeInactive || c.owner.activeInHierarchy)) l.Add(c);
			return l;
		}

		// Coroutines.

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine(owner, routine, methodName);
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.done = true;
				c.finished = true;
				return c;
			}
			coroutines.Add(c);
			owner.coroutines.Add(c);
			c.MoveNext();
			return c;
		}
		internal static void Forget(Coroutine c) { coroutines.Remove(c); c.owner.coroutines.Remove(c); }

		static void ResumeCoroutines(Coroutine.Wait phase)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.ReadyIn(phase)) c.MoveNext();
		}
	}

	public enum LogType { Error, Warning, Log, Exception }

	public partial class YieldInstruction { }

	/// <summary>A running coroutine: it advances its routine when what it last yielded is done.</summary>
	public partial class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, FixedUpdate, EndOfFrame }
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		readonly IEnumerator routine;
		internal bool done;
		/// <summary>Ran to its end; one stopped before it (StopCoroutine, its object deactivated)
		/// never resumes a coroutine that yielded it, as in the engine.</summary>
		internal bool finished;
		object waitingFor;
		int resumeFrame;
		float resumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner; this.routine = routine; this.methodName = methodName;
		}
		internal bool Runs(IEnumerator r) { return routine == r; }
		internal void Stop() { done = true; Engine.Forget(this); }

		internal bool ReadyIn(Wait phase)
		{
			if (!owner.alive || !owner.gameObject.activeInHierarchy) { Stop(); return false; }
			if (waitingFor is WaitForFixedUpdate) return phase == Wait.FixedUpdate;
			if (waitingFor is WaitForEndOfFrame) return phase == Wait.EndOfFrame;
			if (phase != Wait.Frame || Time.frameCount < resumeFrame) return false;
			if (waitingFor is WaitForSeconds) return Time.time >= resumeTime - 1e-5f;
			if (waitingFor is Coroutine) return ((Coroutine)waitingFor).finished;
			if (waitingFor is WWW) return ((WWW)waitingFor).isDone;
			return true;
		}

		internal void MoveNext()
		{
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e)
			{
				Engine.exceptionCount++;
				Engine.log(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
				more = false;
			}
			if (!more) { finished = true; if (!done) Stop(); return; }
			waitingFor = routine.Current;
			resumeFrame = Time.frameCount + 1;
			if (waitingFor is WaitForSeconds) resumeTime = Time.time + ((WaitForSeconds)waitingFor).seconds;
		}
	}

	public sealed partial class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed partial class WaitForFixedUpdate : YieldInstruction { }
	public sealed partial class WaitForEndOfFrame : YieldInstruction { }
}
