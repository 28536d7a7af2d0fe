// Stand-in for the Unity engine: player loop, MonoBehaviour, coroutines, Time, Input, Screen, SceneManager and the host's driver EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>Engine state shared by the stand-in types.</summary>
	internal static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<(float time, Object obj)> timedDestroys = new List<(float, Object)>();
		internal static readonly List<MonoBehaviour.InvokeEntry> invokes = new List<MonoBehaviour.InvokeEntry>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		internal static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static int templating, building, frame, exceptions;
		internal static double now;
		internal static string pendingScene, activeScene = "";
		internal static readonly List<string> logged = new List<string>();

		internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed).ToArray();
		static MonoBehaviour[] Behaviours() => Live().SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>().ToArray();

		/// <summary>The named instance method declared on the type or a base type, private included.</summary>
		internal static MethodInfo FindMethod(Type t, string name) {
			if (methods.TryGetValue((t, name), out MethodInfo m)) return m;
			for (Type b = t; m == null && b != null && b != typeof(MonoBehaviour); b = b.BaseType)
				m = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(t, name)] = m;
		}
		/// <summary>Calls a script method; an exception is logged and counted, and the loop goes on.</summary>
		internal static object Call(object target, MethodInfo m, object[] args) {
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Fail(e.InnerException ?? e); }
			catch (ArgumentException e) { Fail(e); }
			return null;
		}
		internal static void Fail(Exception e) { exceptions++; Debug.LogException(e); }
		internal static object Callback(MonoBehaviour mb, string name, params object[] args) {
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) return null;
			return Call(mb, m, m.GetParameters().Length == 0 ? null : args.Length > 0 ? args : new object[] { null });
		}

		/// <summary>Awake (then OnEnable) for every pending behaviour whose object is now active.</summary>
		internal static void FlushAwake() {
			for (int i = 0; i < pendingAwake.Count; i++) {
				MonoBehaviour mb = pendingAwake[i];
				if (!mb) { pendingAwake.RemoveAt(i--); continue; }
				if (!mb.gameObject.activeInHierarchy) continue;
				pendingAwake.RemoveAt(i--);
				mb.awoken = true;
				Callback(mb, "Awake");
				if (mb && mb.enabled) Callback(mb, "OnEnable");
				i = -1; // Awake may have changed the list
			}
		}
		internal static void Activated(GameObject go) {
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>())
				if (mb.awoken && mb.enabled) Callback(mb, "OnEnable");
			if (building == 0) FlushAwake();
		}
		internal static void Deactivated(GameObject go) {
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
				if (mb.awoken && mb.enabled) Callback(mb, "OnDisable");
		}

		internal static Object Instantiate(Object original, Transform parent, bool stays, Vector3? pos, Quaternion? rot) {
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) return original.ShallowCopy();
			GameObject copy;
			building++;
			try {
				copy = src.prefabPath != null ? BuildPrefab(src.prefabPath, false) : Clone(src);
				copy.name = src.name + "(Clone)";
				if (parent != null) copy.transform.SetParent(parent, stays);
				if (pos.HasValue) { copy.transform.position = pos.Value; copy.transform.rotation = rot.Value; }
			} finally { building--; }
			if (building == 0) FlushAwake();
			if (original is GameObject) return copy;
			// the component of the copy at the same place
			var path = new List<int>();
			for (Transform t = ((Component)original).transform; t != src.transform; t = t.parent) path.Insert(0, t.GetSiblingIndex());
			Transform ct = copy.transform;
			foreach (int i in path) ct = ct.GetChild(i);
			int n = src.transform == null ? 0 : ((Component)original).gameObject.components.Where(c => c.GetType() == original.GetType()).ToList().IndexOf((Component)original);
			return ct.gameObject.components.Where(c => c.GetType() == original.GetType()).ElementAtOrDefault(n);
		}

		internal static GameObject BuildPrefab(string path, bool template) {
			if (template) templating++;
			try { GameObject go = prefabs[path](); go.prefabPath = path; return go; }
			finally { if (template) templating--; }
		}

		/// <summary>Deep copy of a live hierarchy; references inside it point to the copies.</summary>
		static GameObject Clone(GameObject src) {
			var map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(src, map);
			foreach (var pair in map) if (pair.Value is Component c && !(c is Transform)) Remap(c, map);
			return root;
		}
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map) {
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeSelfValue = src.activeSelfValue };
			if (src.transform is RectTransform sr) {
				var rt = go.AddComponent<RectTransform>();
				rt.sizeDelta = sr.sizeDelta; rt.pivot = sr.pivot; rt.anchorMin = sr.anchorMin; rt.anchorMax = sr.anchorMax;
			}
			Transform t = go.transform, st = src.transform;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			map[src] = go; map[st] = t;
			foreach (Component c in src.components.Skip(1).Where(c => c)) {
				var cc = (Component)c.ShallowCopy();
				cc.gameObjectValue = go;
				go.components.Add(cc);
				map[c] = cc;
				if (cc is MonoBehaviour mb) { mb.awoken = mb.started = false; if (!go.template) pendingAwake.Add(mb); }
				if (cc is Events.IEventHolder h) h.CopyEvents();
			}
			foreach (Transform child in st.children) {
				GameObject cg = CloneTree(child.gameObject, map);
				cg.transform.parentValue = t; t.children.Add(cg.transform);
			}
			return go;
		}
		static void Remap(Component c, Dictionary<Object, Object> map) {
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(c);
					if (v is Object o && map.TryGetValue(o, out Object m)) f.SetValue(c, m);
					else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType())) {
						var na = (Array)a.Clone();
						for (int i = 0; i < na.Length; i++) if (na.GetValue(i) is Object e && map.TryGetValue(e, out Object me)) na.SetValue(me, i);
						f.SetValue(c, na);
					}
				}
		}

		internal static void DestroyNow(Object o) {
			if (!o) return;
			if (o is GameObject go) {
				go.transform.parentValue?.children.Remove(go.transform);
				var all = new List<GameObject>();
				void Gather(GameObject g) { all.Add(g); foreach (Transform c in g.transform.children) Gather(c.gameObject); }
				Gather(go);
				foreach (GameObject g in all) foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray()) if (mb.awoken) Callback(mb, "OnDestroy");
				foreach (GameObject g in all) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
				objects.RemoveAll(g => g.destroyed);
			} else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			else if (o is Component c) {
				if (c is MonoBehaviour mb && mb.awoken) Callback(mb, "OnDestroy");
				c.gameObject.components.Remove(c); c.destroyed = true;
			} else o.destroyed = true;
		}

		internal static void RunFrame() {
			frame++;
			// Every frame lasts exactly 1/60 s of unscaled time in this stub, whatever real time
			// passes, while Unity measures the actual time each frame took.
			Time.unscaledDeltaTime = 1f / 60f;
			Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
			now += Time.deltaTime;
			Time.unscaledTime += Time.unscaledDeltaTime;
			foreach (MonoBehaviour mb in Behaviours())
				if (mb && mb.awoken && !mb.started && mb.isActiveAndEnabled) {
					mb.started = true;
					if (Callback(mb, "Start") is IEnumerator e) mb.StartCoroutine(e);
				}
			// Only Start and Update are called in a frame here; this loop never calls FixedUpdate
			// or LateUpdate, both of which Unity calls every frame.
			foreach (MonoBehaviour mb in Behaviours()) if (mb && mb.started && mb.isActiveAndEnabled) Callback(mb, "Update");
			foreach (MonoBehaviour.InvokeEntry inv in invokes.ToArray()) {
				if (!invokes.Contains(inv) || inv.time > now + 1e-6) continue;
				if (!inv.owner) { invokes.Remove(inv); continue; }
				if (inv.repeat > 0) inv.time += inv.repeat; else invokes.Remove(inv);
				MethodInfo m = FindMethod(inv.owner.GetType(), inv.name);
				if (m != null) Call(inv.owner, m, m.GetParameters().Length == 0 ? null : new object[] { null });
				else Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
			}
			RunCoroutines(false);
			RunCoroutines(true);
			foreach (var td in timedDestroys.ToArray()) if (td.time <= now + 1e-6) { timedDestroys.Remove(td); destroyQueue.Add(td.obj); }
			while (destroyQueue.Count > 0) { Object[] q = destroyQueue.ToArray(); destroyQueue.Clear(); foreach (Object o in q) DestroyNow(o); }
			if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadNow(s); }
			Input.Clear();
		}

		static void RunCoroutines(bool endOfFrame) {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done || !c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
				if (endOfFrame ? !(c.wait is WaitForEndOfFrame) : (c.stepped == frame || !Ready(c))) continue;
				Step(c);
				if (c.done) coroutines.Remove(c);
			}
		}
		static bool Ready(Coroutine c) {
			switch (c.wait) {
				case WaitForEndOfFrame _: return false;
				case WaitForSeconds _: return now + 1e-6 >= c.until;
				// A yielded WWW has Complete() called and resumes the coroutine at this check,
				// with no waiting, while in Unity the coroutine waits until the download has
				// finished.
				case WWW w: w.Complete(); return true;
				case Coroutine co: return co.done;
				case WaitUntil u: return u.predicate();
				default: return true;
			}
		}
		/// <summary>Runs the coroutine to its next yield.</summary>
		internal static void Step(Coroutine c) {
			c.stepped = frame;
			while (c.stack.Count > 0) {
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); } catch (Exception e) { Fail(e); c.done = true; return; }
				if (!moved) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator inner) { c.stack.Push(inner); continue; }
				c.wait = y;
				if (y is WaitForSeconds s) c.until = now + s.seconds;
				return;
			}
			c.done = true;
		}

		internal static void LoadNow(string name) {
			foreach (GameObject g in Live().Where(g => g.transform.parent == null && !g.kept)) DestroyNow(g);
			if (!scenes.TryGetValue(name, out Action build)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
			activeScene = name;
			Time.timeSinceLevelLoad = 0;
			building++;
			try { build(); } catch (Exception e) { Fail(e); } finally { building--; }
			FlushAwake();
		}
	}

	/// <summary>The host's driver of the engine stand-in.</summary>
	public static class EngineHost {
		/// <summary>Drops every object (no callbacks) and all loop state; keeps the registry; PlayerPrefs from that folder.</summary>
		public static void Reset(string persistentDataPath) {
			foreach (GameObject g in Engine.objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			foreach (GameObject g in Engine.templates.Values) g.destroyed = true;
			Engine.objects.Clear(); Engine.templates.Clear(); Engine.pendingAwake.Clear(); Engine.destroyQueue.Clear(); Engine.timedDestroys.Clear();
			Engine.invokes.Clear(); Engine.coroutines.Clear(); Engine.logged.Clear();
			Engine.pendingScene = null; Engine.activeScene = ""; Engine.exceptions = Engine.frame = Engine.building = Engine.templating = 0;
			Engine.now = 0; Time.timeScale = 1; Time.unscaledTime = Time.timeSinceLevelLoad = 0; Time.deltaTime = Time.unscaledDeltaTime = 1f / 60f;
			Input.Clear(); Screen.width = 720; Screen.height = 1280;
			QuitRequested = false;
			Application.persistentDataPathValue = persistentDataPath;
			PlayerPrefs.Load();
		}
		public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;
		/// <summary>Resources.Load&lt;GameObject&gt;(path) returns a template (built once, outside the scene); Instantiate of it calls build again, then Awake.</summary>
		public static void RegisterPrefab(string path, Func<GameObject> build) { Engine.prefabs[path] = build; Engine.templates.Remove(path); }
		public static void RegisterResource(string path, Object asset) => Engine.resources[path] = asset;
		public static void ClearRegistry() { Engine.scenes.Clear(); Engine.prefabs.Clear(); Engine.templates.Clear(); Engine.resources.Clear(); }
		public static void Frame() => Engine.RunFrame();
		public static void Run(float seconds) { int n = Math.Max(1, (int)Math.Round(seconds * 60f)); for (int i = 0; i < n && !QuitRequested; i++) Frame(); }
		/// <summary>Input.touches for the next frame only.</summary>
		public static void SetTouches(params Touch[] touches) => Input.touchList = touches ?? new Touch[0];
		/// <summary>Input.GetKeyUp(key) true for the next frame only.</summary>
		public static void KeyUp(KeyCode key) => Input.keysUp.Add(key);
		public static void ApplicationPause(bool paused) { foreach (GameObject g in Engine.Live()) foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>()) if (mb.awoken) Engine.Callback(mb, "OnApplicationPause", paused); }
		public static void ApplicationQuit() { foreach (GameObject g in Engine.Live()) foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>()) if (mb.awoken) Engine.Callback(mb, "OnApplicationQuit"); }
		public static bool QuitRequested { get; internal set; }
		public static int ExceptionCount => Engine.exceptions;
		public static List<string> Logged => Engine.logged;
		public static bool Echo;
		public static IEnumerable<GameObject> AllObjects() => Engine.Live();
		/// <summary>Loads a registered scene now (as at the end of a frame).</summary>
		public static void LoadScene(string name) => Engine.LoadNow(name);
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		internal class InvokeEntry { internal MonoBehaviour owner; internal string name; internal double time; internal float repeat; }

		public static void print(object message) => Debug.Log(message);

		public void Invoke(string methodName, float time) => Engine.invokes.Add(new InvokeEntry { owner = this, name = methodName, time = Engine.now + Math.Max(0, time) });
		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Engine.invokes.Add(new InvokeEntry { owner = this, name = methodName, time = Engine.now + Math.Max(0, time), repeat = Math.Max(repeatRate, 1e-4f) });
		public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == (object)this);
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == (object)this && i.name == methodName);
		public bool IsInvoking() => Engine.invokes.Any(i => i.owner == (object)this);
		public bool IsInvoking(string methodName) => Engine.invokes.Any(i => i.owner == (object)this && i.name == methodName);

		/// <summary>Runs the routine to its first yield now, then on later frames as its yields allow.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			var c = new Coroutine { owner = this };
			if (routine == null) { c.done = true; return c; }
			if (!gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started: " + name + " is inactive"); c.done = true; return c; }
			c.stack.Push(routine);
			Engine.coroutines.Add(c);
			Engine.Step(c);
			if (c.done) Engine.coroutines.Remove(c);
			return c;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in Engine.coroutines) if (c.owner == (object)this && c.stack.Contains(routine)) c.done = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in Engine.coroutines) if (c.owner == (object)this) c.done = true; }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal double until;
		internal bool done;
		internal int stepped;
	}
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitUntil : YieldInstruction { internal readonly Func<bool> predicate; public WaitUntil(Func<bool> predicate) { this.predicate = predicate; } }

	public static class Time {
		public static float deltaTime { get; internal set; } = 1f / 60f;
		public static float unscaledDeltaTime { get; internal set; } = 1f / 60f;
		public static float timeScale { get; set; } = 1f;
		public static float time => (float)Engine.now;
		public static float unscaledTime { get; internal set; }
		/// <summary>Unscaled game time (frames x 1/60), so runs are repeatable.</summary>
		public static float realtimeSinceStartup => unscaledTime;
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount => Engine.frame;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch {
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
		public int fingerId { get; set; }
	}
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319 }

	/// <summary>Input fed by the host for one frame.</summary>
	public static class Input {
		internal static Touch[] touchList = new Touch[0];
		internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		internal static void Clear() { touchList = new Touch[0]; keysUp.Clear(); }
		public static Touch[] touches => touchList;
		public static int touchCount => touchList.Length;
		public static Touch GetTouch(int i) => touchList[i];
		public static bool GetKeyUp(KeyCode k) => keysUp.Contains(k);
		/// <summary>
		/// GetKeyDown and GetKey always give false in this stub, while Unity reports the real key
		/// state; only GetKeyUp can be fed, through EngineHost.KeyUp.
		/// </summary>
		public static bool GetKeyDown(KeyCode k) => false;
		public static bool GetKey(KeyCode k) => false;
	}

	public static class Screen {
		/// <summary>
		/// Screen size here is settable and stays 720 x 1280 until changed, while Unity's
		/// Screen.width and Screen.height are read-only and follow the real display.
		/// </summary>
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
	}

}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name { get; internal set; }
	}
	public static class SceneManager {
		/// <summary>At the end of this frame: destroys the roots not kept by DontDestroyOnLoad, builds the registered scene.</summary>
		public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
		public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
	}
}
