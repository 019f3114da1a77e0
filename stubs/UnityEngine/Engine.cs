// Stand-in for the Unity player loop (lifecycle messages, coroutines, invokes, destroys, level loads) and the host's control surface.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>What the program that plays the engine's part (the example, tests) sets and calls.</summary>
	public static class EngineHost
	{
		static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
		public static string PersistentDataPath { get { return persistentDataPath; } set { persistentDataPath = value; PlayerPrefs.Load(); } }
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Assets/Resources");
		public static string SceneFolder = Path.Combine(AppContext.BaseDirectory, "scenes");
		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;
		/// <summary>Touches of the next frame; cleared after each frame.</summary>
		public static List<Touch> Touches = new List<Touch>();
		public static Vector3 Acceleration;
		public static Dictionary<string, float> Axes = new Dictionary<string, float>();
		/// <summary>Named buttons held down; GetButtonDown/Up compare with the previous frame.</summary>
		public static HashSet<string> Buttons = new HashSet<string>();
		/// <summary>Exceptions thrown by scripts during engine calls (logged and swallowed, as the engine does).</summary>
		public static List<Exception> Exceptions = new List<Exception>();
		/// <summary>The text of the GUI button the host pressed; GUI.Button answers true for it in the next OnGUI pass.</summary>
		public static string PressedGUIButton;
		/// <summary>Raised by Reset so other stand-ins can drop their static state.</summary>
		public static event Action Resetting;

		public static void KeyUp(KeyCode key) { Input.up.Add(key); }

		/// <summary>Sends a collision message (OnCollisionEnter/Stay/Exit) to target from other's collider, touching at other's position;
		/// a trigger message (OnTriggerEnter/Stay/Exit) gets other's collider.</summary>
		public static void Collide(GameObject target, GameObject other, string message)
		{
			if (message.StartsWith("OnTrigger")) { target.SendMessage(message, other.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver); return; }
			var contact = new ContactPoint(other.transform.position, Vector3.up, target.GetComponent<Collider>(), other.GetComponent<Collider>());
			target.SendMessage(message, new Collision(contact.otherCollider, new[] { contact }, Vector3.zero), SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Sends an application message (OnApplicationPause, OnApplicationFocus) with its bool to every live script.</summary>
		public static void AppMessage(string message, bool value)
		{
			object ignored;
			foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
				if (!mb.destroyed && mb.live) Engine.Call(mb, message, value, out ignored);
		}

		public static void Frame(float dt = 1f / 30f) { Engine.Frame(dt); }
		public static void Run(float seconds, float dt = 1f / 30f)
		{
			for (int n = (int)Math.Ceiling(seconds / dt - 1e-4); n > 0; n--) Engine.Frame(dt);
		}
		/// <summary>Loads the scene at once (as a non-additive level load) and runs one frame, so its Start and first Update have run.</summary>
		public static void LoadScene(string name) { Engine.LoadNow(name, false); Engine.Frame(1f / 30f); }
		/// <summary>The first scene object at this path ("a/b/c", matched from its end; a leading "/" anchors at a root), an active one before inactive ones.</summary>
		public static GameObject Find(string path) { return Engine.FindPath(path, true); }
		/// <summary>The scene's root objects, inactive ones included.</summary>
		public static List<GameObject> Roots { get { return Engine.objects.FindAll(g => !g.destroyed && !g.isTemplate && g.transform.parent == null); } }

		public static void Reset()
		{
			foreach (GameObject g in Engine.objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			Engine.objects.Clear();
			Engine.behaviours.Clear();
			Engine.coroutines.Clear();
			Engine.invokes.Clear();
			Engine.pendingDestroys.Clear();
			Engine.loads.Clear();
			Resources.cache.Clear();
			Time.Reset();
			Input.Clear();
			Touches.Clear();
			Axes.Clear();
			Buttons.Clear();
			Acceleration = Vector3.zero;
			Exceptions.Clear();
			QuitRequested = false;
			Application.levelName = "";
			Screen.width = 1280;
			Screen.height = 720;
			Screen.orientation = ScreenOrientation.LandscapeLeft;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			PlayerPrefs.Load();
			if (Resetting != null) Resetting();
		}
	}

	internal static class Engine
	{
		internal class Invocation { public MonoBehaviour owner; public string name; public float time, rate; }
		internal class PendingLoad { public string name; public bool additive; public AsyncOperation op; }
		sealed class Msg { public MethodInfo none; public List<MethodInfo> one = new List<MethodInfo>(); }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static List<PendingLoad> loads = new List<PendingLoad>();
		static Dictionary<(Type, string), Msg> methods = new Dictionary<(Type, string), Msg>();
		static Dictionary<string, Type> types = new Dictionary<string, Type>();

		internal static void Frame(float dt)
		{
			Time.Advance(dt);
			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour mb = behaviours[i];
				if (mb.destroyed || !mb.live || mb.started) continue;
				mb.started = true;
				IEnumerator routine = Run(mb, "Start") as IEnumerator;
				if (routine != null) StartCoroutine(mb, routine, "Start");
			}
			// Nothing caps the number of fixed steps in one frame, so a long dt runs FixedUpdate
			// as often as it needs (dt 0.1 with a fixedDeltaTime of 0.02 gives 5 steps); Unity
			// limits that catch-up with Time.maximumDeltaTime.
			for (Time.fixedAccumulator += Time.deltaTime; Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-5f; Time.fixedAccumulator -= Time.fixedDeltaTime)
			{
				Time.inFixed = true;
				ForLive("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Time.inFixed = false;
			}
			ForLive("Update");
			RunCoroutines(false);
			foreach (Invocation inv in invokes.ToArray())
			{
				if (!invokes.Contains(inv) || inv.time > Time.time) continue;
				if (inv.rate > 0f) inv.time += inv.rate; else invokes.Remove(inv);
				object ignored;
				if (inv.owner.destroyed) invokes.Remove(inv);
				else if (!Call(inv.owner, inv.name, null, out ignored)) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
			}
			ForLive("LateUpdate");
			ForLive("OnGUI");
			EngineHost.PressedGUIButton = null;
			RunCoroutines(true);
			for (int guard = 0; guard < 16; guard++)
			{
				List<KeyValuePair<Object, float>> due = pendingDestroys.FindAll(p => p.Value <= Time.time);
				if (due.Count == 0) break;
				pendingDestroys.RemoveAll(p => p.Value <= Time.time);
				foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
			}
			foreach (PendingLoad l in loads.ToArray())
			{
				loads.Remove(l);
				LoadNow(l.name, l.additive);
				l.op.progress = 1f;
				l.op.isDone = true;
			}
			Input.EndFrame();
			behaviours.RemoveAll(b => b.destroyed);
		}

		// a behaviour enabled during a pass joins from the next pass on, as the engine's update lists do
		static void ForLive(string message)
		{
			foreach (MonoBehaviour mb in behaviours.FindAll(b => b.live && b.started))
				if (!mb.destroyed && mb.live) Run(mb, message);
		}

		/// <summary>Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object and enabled flag.</summary>
		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (!mb.awoken && mb.go.Live)
			{
				mb.awoken = true;
				Run(mb, "Awake");
				if (mb.destroyed) return;
			}
			bool objectLive = mb.go.Live, want = objectLive && mb.enabled;
			if (want != mb.live)
			{
				mb.live = want;
				Run(mb, want ? "OnEnable" : "OnDisable");
			}
			if (!objectLive) StopCoroutines(mb, null);
		}

		internal static void RefreshTree(GameObject g)
		{
			foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
			foreach (Transform ch in g.transform.children.ToArray()) RefreshTree(ch.go);
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.destroyed) return;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if ((object)g != null)
			{
				if (g.dying) return;
				DisableTree(g);
				DestroyTree(g);
				Transform p = g.transform.parentT;
				if ((object)p != null) p.children.Remove(g.transform);
			}
			else if (c is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if ((object)c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && mb.live) { mb.live = false; Run(mb, "OnDisable"); }
				Kill(c);
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DisableTree(GameObject g)
		{
			g.dying = true;
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && mb.live) { mb.live = false; Run(mb, "OnDisable"); }
			}
			foreach (Transform ch in g.transform.children.ToArray()) DisableTree(ch.go);
		}

		static void DestroyTree(GameObject g)
		{
			foreach (Component c in g.components.ToArray()) Kill(c);
			foreach (Transform ch in g.transform.children.ToArray()) DestroyTree(ch.go);
			g.destroyed = true;
			objects.Remove(g);
		}

		static void Kill(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				if (mb.awoken) Run(mb, "OnDestroy");
				StopCoroutines(mb, null);
				invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
			}
			c.destroyed = true;
		}

		internal static AsyncOperation QueueLoad(string name, bool additive)
		{
			var op = new AsyncOperation();
			loads.Add(new PendingLoad { name = name, additive = additive, op = op });
			return op;
		}

		internal static void LoadNow(string name, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && (object)g.transform.parentT == null && !g.keep && !g.isTemplate) DestroyNow(g);
				Application.levelName = name;
			}
			string path = Path.Combine(EngineHost.SceneFolder, name + ".json");
			// When the scene file is missing, this only logs and leaves an empty scene, because
			// the old roots are already destroyed and the level name already changed; Unity
			// refuses to load a level it cannot find and keeps the current one.
			if (File.Exists(path)) SceneFile.LoadScene(path);
			else Debug.Log("Level '" + name + "' has no scene file in " + EngineHost.SceneFolder + "; loaded an empty scene.");
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner.go.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = name };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (!more || c.done) { c.done = true; return; }
			object wait = c.routine.Current;
			if (wait is IEnumerator) wait = StartCoroutine(c.owner, (IEnumerator)wait, null);
			c.wait = wait;
			c.frame = Time.frameCount;
			if (wait is WaitForSeconds) c.until = Time.time + ((WaitForSeconds)wait).seconds;
		}

		/// <summary>Any yielded object with a public bool isDone (AsyncOperation, WWW...) waits until it is true.</summary>
		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (c.frame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= c.until;
			if (w == null) return true;
			// Unity waits only on its own yield instructions and treats any other yielded object
			// as a one-frame wait; here any type with a bool isDone holds the coroutine until
			// isDone turns true.
			PropertyInfo p = w.GetType().GetProperty("isDone", typeof(bool));
			FieldInfo f = w.GetType().GetField("isDone");
			object done = p != null ? p.GetValue(w) : f != null ? f.GetValue(w) : null;
			return !(done is bool) || (bool)done;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray()) if (!c.done && Ready(c, endOfFrame)) Step(c);
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in coroutines)
				if (ReferenceEquals(c.owner, owner) && (name == null || c.methodName == name)) c.done = true;
		}

		static Msg Lookup(Type type, string name)
		{
			Msg m;
			if (methods.TryGetValue((type, name), out m)) return m;
			m = new Msg();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
					int n = mi.GetParameters().Length;
					if (n == 0 && m.none == null) m.none = mi;
					else if (n == 1) m.one.Add(mi);
				}
			methods[(type, name)] = m;
			return m;
		}

		/// <summary>Runs a parameterless message if the behaviour has it; returns what it returned.</summary>
		internal static object Run(MonoBehaviour mb, string message)
		{
			MethodInfo m = Lookup(mb.GetType(), message).none;
			return m == null ? null : Invoke(m, mb, null);
		}

		/// <summary>Calls the named method by reflection (any access): the one-parameter form that fits the argument,
		/// else the parameterless form, else the one-parameter form with the argument converted. False when none exists.</summary>
		internal static bool Call(object target, string name, object arg, out object result)
		{
			Msg m = Lookup(target.GetType(), name);
			result = null;
			if (arg != null)
				foreach (MethodInfo mi in m.one)
					if (mi.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) { result = Invoke(mi, target, new[] { arg }); return true; }
			if (m.none != null) { result = Invoke(m.none, target, null); return true; }
			if (m.one.Count == 0) return false;
			Type pt = m.one[0].GetParameters()[0].ParameterType;
			object value;
			try { value = arg == null ? (pt.IsValueType ? Activator.CreateInstance(pt) : null) : pt.IsEnum ? Enum.Parse(pt, arg.ToString(), true) : Convert.ChangeType(arg, pt, CultureInfo.InvariantCulture); }
			catch (Exception) { Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": the argument does not fit " + pt.Name); return true; }
			result = Invoke(m.one[0], target, new[] { value });
			return true;
		}

		internal static bool SendTo(GameObject g, string name, object arg)
		{
			if (!g.Live) return false;
			bool any = false;
			object ignored;
			foreach (Component c in g.components.ToArray()) if (!c.destroyed && Call(c, name, arg, out ignored)) any = true;
			return any;
		}

		static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}

		internal static void Report(Exception e)
		{
			EngineHost.Exceptions.Add(e);
			Debug.LogError(e.ToString());
		}

		/// <summary>A component class by simple name: global namespace first, then any namespace.</summary>
		internal static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] all;
				try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
				foreach (Type t in all)
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && (found == null || t.Namespace == null)) found = t;
			}
			if (found != null) types[name] = found;
			return found;
		}

		/// <summary>The first active object at the path; with includeInactive, else the first inactive one.</summary>
		internal static GameObject FindPath(string path, bool includeInactive)
		{
			bool anchored = path.StartsWith("/");
			string[] parts = path.Trim('/').Split('/');
			GameObject inactive = null;
			foreach (GameObject g in objects)
			{
				if (g.destroyed || g.transform.root.go.isTemplate) continue;
				Transform t = g.transform;
				int i = parts.Length - 1;
				while (i >= 0 && (object)t != null && t.name == parts[i]) { t = t.parentT; i--; }
				if (i >= 0 || (anchored && (object)t != null)) continue;
				if (g.activeInHierarchy) return g;
				if (includeInactive && (object)inactive == null) inactive = g;
			}
			return inactive;
		}
	}
}
