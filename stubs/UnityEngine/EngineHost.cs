// Stand-in for the Unity engine's player loop and scene loading (Unity engine, not rebuilt): EngineHost is what the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static bool QuitRequested { get; set; }

		public static void RegisterScene(string name, Action build) { Engine.scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void LoadScene(string name) { if (Engine.inFrame || Engine.loading) Engine.pendingLoad = name; else Engine.Load(name); }
		public static GameObject MakePrefab(GameObject go) { Engine.MarkPrefab(go); return go; }
		public static void Step(float dt) { Engine.Step(dt); }
		public static void Shutdown() { PlayerPrefs.Save(); }
		public static void UsePrefsFile(string path) { PlayerPrefs.Use(path); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void KeyDown(KeyCode key) { Input.pendingKeys.Add(key); }
		public static void Touch(TouchPhase phase, Vector2 pos, Vector2 delta)
		{
			var t = new UnityEngine.Touch();
			t.phase = phase; t.position = pos; t.deltaPosition = delta;
			Input.pendingTouches.Enqueue(t);
		}
		public static void GuiClick(string label) { Engine.pendingGui.Add(label); }
		// GUI.Button asks this: true once for a label clicked for this frame.
		public static bool ConsumeGuiClick(string label) { return Engine.gui.Remove(label); }
		public static void Pause(bool paused) { Engine.Broadcast(c => c.OnApplicationPause, paused); }
	}

	// Life-cycle methods of a behaviour type, found by name like the engine does.
	internal sealed class Callbacks
	{
#pragma warning disable 0649 // set by reflection in For
		internal Action<object, object> Awake, OnEnable, OnDisable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDestroy,
			OnTriggerEnter, OnTriggerExit, OnCollisionEnter, OnApplicationPause, OnLevelWasLoaded;
#pragma warning restore 0649
		static readonly Dictionary<Type, Callbacks> cache = new Dictionary<Type, Callbacks>();

		internal static Callbacks For(Type type)
		{
			Callbacks c;
			if (cache.TryGetValue(type, out c)) return c;
			c = new Callbacks();
			foreach (var f in typeof(Callbacks).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
				for (Type t = type; t != typeof(Behaviour) && f.GetValue(c) == null; t = t.BaseType)
					foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == f.Name && m.ReturnType == typeof(void) && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
						{
							var ps = m.GetParameters();
							var w = ps.Length == 0 ? typeof(Callbacks).GetMethod("W0", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(t)
								: typeof(Callbacks).GetMethod("W1", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(t, ps[0].ParameterType);
							f.SetValue(c, w.Invoke(null, new object[] { m }));
							break;
						}
			return cache[type] = c;
		}
		static Action<object, object> W0<T>(MethodInfo m) { var d = (Action<T>)m.CreateDelegate(typeof(Action<T>)); return (s, a) => d((T)s); }
		static Action<object, object> W1<T, A>(MethodInfo m) { var d = (Action<T, A>)m.CreateDelegate(typeof(Action<T, A>)); return (s, a) => d((T)s, (A)a); }
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static HashSet<string> pendingGui = new HashSet<string>(), gui = new HashSet<string>();
		internal static string pendingLoad, loadedName = "";
		internal static int quiet, frame;
		internal static bool building, inFrame, loading;
		static float fixedAcc;
		static readonly HashSet<string> reported = new HashSet<string>();

		// Objects that get no life-cycle calls right now: prefabs, and anything while a scene builder or Instantiate runs.
		internal static bool Dormant(GameObject go) { return building || quiet > 0 || go.isPrefab; }

		internal static void Call(Behaviour b, Action<object, object> f, object arg)
		{
			if (f == null) return;
			try { f(b, arg); }
			catch (Exception e) { Report(e); }
		}
		internal static void Report(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			// An exception with the same type, message and stack trace as one already reported is
			// printed only once here, whereas Unity logs every occurrence.
			if (reported.Add(e.GetType().Name + e.Message + e.StackTrace)) Console.WriteLine(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static void MarkPrefab(GameObject go)
		{
			go.isPrefab = true;
			foreach (var c in go.tr.children) MarkPrefab(c.go);
		}

		// Brings the behaviours of go and its children in line with their activity: Awake, OnEnable, OnDisable.
		internal static void Refresh(GameObject go)
		{
			if (Dormant(go)) return;
			bool act = go.activeInHierarchy;
			var cs = go.comps;
			for (int i = 0; i < cs.Count; i++) if (cs[i] is Behaviour b) Sync(b, act);
			var ch = go.tr.children;
			for (int i = 0; i < ch.Count; i++) Refresh(ch[i].go);
		}

		internal static void Sync(Behaviour b, bool act)
		{
			if (b.destroyed) return;
			if (act && !b.awoken)
			{
				b.awoken = true;
				Call(b, b.Cb.Awake, null);
				act = !b.destroyed && b.go.activeInHierarchy;
			}
			bool want = act && b.isEnabled;
			if (want != b.live)
			{
				b.live = want;
				Call(b, want ? b.Cb.OnEnable : b.Cb.OnDisable, null);
			}
			if (!act) StopRoutines(b);
		}

		internal static void Broadcast(Func<Callbacks, Action<object, object>> sel, object arg)
		{
			for (int i = 0; i < objects.Count; i++)
			{
				var cs = objects[i].comps;
				for (int j = 0; j < cs.Count; j++) if (cs[j] is Behaviour b && b.live) Call(b, sel(b.Cb), arg);
			}
		}

		// Sends a physics message to every behaviour of the collider's object and of its rigidbody's object.
		internal static void Send(Collider c, Rigidbody body, Func<Callbacks, Action<object, object>> sel, object arg)
		{
			SendTo(c.go, sel, arg);
			if (body != null && body.go != c.go) SendTo(body.go, sel, arg);
		}
		static void SendTo(GameObject go, Func<Callbacks, Action<object, object>> sel, object arg)
		{
			var cs = go.comps;
			for (int j = 0; j < cs.Count; j++) if (cs[j] is Behaviour b && b.awoken && !b.destroyed && go.activeInHierarchy) Call(b, sel(b.Cb), arg);
		}

		internal static IEnumerable<Object> FindAll(Type t)
		{
			for (int i = 0; i < objects.Count; i++)
			{
				var go = objects[i];
				if (go.destroyed || go.isPrefab || !go.activeInHierarchy) continue;
				if (t.IsInstanceOfType(go)) yield return go;
				foreach (var c in go.comps) if (!c.destroyed && t.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static void Step(float dt)
		{
			inFrame = true;
			frame++;
			Time.unscaledDeltaTime = dt;
			Time.unscaledTime += dt;
			// Frame time is not capped here the way Unity caps it with Time.maximumDeltaTime, so
			// one long dt runs every fixed step it covers in the loop below.
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.BeginFrame();
			gui = pendingGui;
			pendingGui = new HashSet<string>();

			Phase(null, true);
			float frameDelta = Time.deltaTime;
			fixedAcc += frameDelta;
			while (Time.fixedDeltaTime > 0 && fixedAcc >= Time.fixedDeltaTime - 1e-5f)
			{
				fixedAcc -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Phase(c => c.FixedUpdate);
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;
			Phase(c => c.Update);
			RunRoutines(false);
			Phase(c => c.LateUpdate);
			Phase(c => c.OnGUI);
			RunRoutines(true);
			gui.Clear();

			// Queued destruction runs here, after OnGUI and the end-of-frame coroutines, while
			// Unity finishes delayed destruction before rendering and OnGUI.
			while (destroyQueue.Count > 0)
			{
				var list = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (var o in list) DestroyNow(o);
			}
			foreach (var op in loads.ToArray())
			{
				if (op.progress < 0.9f) op.progress = 0.9f;
				else if (op.allowSceneActivation)
				{
					loads.Remove(op);
					Load(op.scene);
					op.progress = 1f;
					op.isDone = true;
				}
			}
			if (pendingLoad != null)
			{
				string s = pendingLoad;
				pendingLoad = null;
				Load(s);
			}
			Compact();
			inFrame = false;
		}

		// Calls one life-cycle method on every live behaviour; with start set, runs Start once for those not started yet.
		static void Phase(Func<Callbacks, Action<object, object>> sel, bool start = false)
		{
			int n = objects.Count;
			for (int i = 0; i < n; i++)
			{
				var go = objects[i];
				if (!go.selfActive || go.destroyed || go.isPrefab) continue;
				var cs = go.comps;
				for (int j = 0; j < cs.Count; j++)
				{
					var b = cs[j] as Behaviour;
					if (b == null || !b.live) continue;
					if (start) { if (!b.started) { b.started = true; Call(b, b.Cb.Start, null); } }
					else if (b.started) Call(b, sel(b.Cb), null);
				}
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				if (go.tr.parentTr != null) go.tr.parentTr.children.Remove(go.tr);
				Kill(go);
			}
			else if (o is Component c)
			{
				// Destroying a Transform does nothing here and reports nothing, while Unity logs
				// an error and tells the caller to destroy the game object instead.
				if (c is Transform) return;
				c.go.comps.Remove(c);
				KillComponent(c);
			}
			else o.destroyed = true;
		}
		static void Kill(GameObject go)
		{
			foreach (var c in go.comps.ToArray()) KillComponent(c);
			foreach (var t in go.tr.children.ToArray()) Kill(t.go);
			go.destroyed = true;
		}
		static void KillComponent(Component c)
		{
			if (c is Behaviour b)
			{
				if (b.live) { b.live = false; Call(b, b.Cb.OnDisable, null); }
				StopRoutines(b);
				if (b.awoken) Call(b, b.Cb.OnDestroy, null);
			}
			c.destroyed = true;
		}
		static void Compact()
		{
			objects.RemoveAll(o => o.destroyed);
			colliders.RemoveAll(o => o.destroyed);
			bodies.RemoveAll(o => o.destroyed);
		}

		internal static void Load(string name)
		{
			int idx = scenes.FindIndex(s => s.Key == name);
			if (idx < 0)
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			loading = true;
			foreach (var go in objects.ToArray())
				if (!go.destroyed && go.tr.parentTr == null && !go.keep) Kill(go);
			Compact();
			loadedName = name;
			building = true;
			try { scenes[idx].Value(); }
			catch (Exception e) { Report(e); }
			finally { building = false; }
			for (int i = 0; i < objects.Count; i++)
			{
				var go = objects[i];
				if (go.destroyed || go.isPrefab || !go.activeInHierarchy) continue;
				for (int j = 0; j < go.comps.Count; j++) if (go.comps[j] is Behaviour b) Sync(b, go.activeInHierarchy);
			}
			Broadcast(c => c.OnLevelWasLoaded, idx);
			loading = false;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator it)
		{
			if (it == null) return null;
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine();
			c.owner = owner;
			c.it = it;
			Advance(c);
			if (!c.done) routines.Add(c);
			return c;
		}
		static void Advance(Coroutine c)
		{
			try
			{
				if (!c.it.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e) { Report(e); c.done = true; return; }
			object y = c.it.Current;
			c.frame = frame;
			c.wait = y;
			if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
			else if (y is IEnumerator e) c.wait = StartCoroutine(c.owner, e);
		}
		// A WWW being waited on is finished within the frame, so runs do not depend on the wall clock.
		static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c.wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || frame <= c.frame) return false;
			if (c.wait is WaitForSeconds) return Time.time >= c.until;
			if (c.wait is Coroutine n) return n.done;
			if (c.wait is WWW www) { www.Wait(); return true; }
			if (c.wait is AsyncOperation op) return op.isDone;
			return true;
		}
		static void RunRoutines(bool endOfFrame)
		{
			int n = routines.Count;
			for (int i = 0; i < n; i++)
			{
				var c = routines[i];
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				if (Ready(c, endOfFrame)) Advance(c);
			}
			routines.RemoveAll(c => c.done);
		}
		internal static void StopRoutines(Behaviour b)
		{
			foreach (var c in routines) if (c.owner == (object)b) c.done = true;
		}
	}
}
