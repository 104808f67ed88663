// Stand-in for the Unity engine: the player loop, coroutines, Instantiate and Destroy, and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal double resumeAt;
		internal int frame;
		internal bool done;
	}

	static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Object> doomed = new List<Object>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static Action[] buildList = new Action[0];
		internal static int activeScene, pendingScene = -1;
		internal static List<AsyncOperation> loading = new List<AsyncOperation>();
		internal static bool building, quit, gizmoPass;
		internal static double time, fixedTime, realtime;
		internal static bool inFixed;
		internal static int frameCount;

		/// <summary>The active objects of the scene, and their components of type T.</summary>
		internal static List<GameObject> SceneObjects() => objects.Where(g => g.InScene && g.activeInHierarchy).ToList();
		internal static List<T> Components<T>() => SceneObjects().SelectMany(g => g.components.OfType<T>()).ToList();
		static IEnumerable<MonoBehaviour> Live() => Components<MonoBehaviour>().Where(b => !b.destroyed && b.awoken && b.enabled);

		internal static void Reset()
		{
			foreach (var g in objects.ToList()) Kill(g);
			coroutines = new List<Coroutine>();
			doomed.Clear();
			loading.Clear();
			pendingScene = -1;
			building = quit = gizmoPass = inFixed = false;
			time = fixedTime = realtime = 0;
			frameCount = 0;
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
			Input.Clear();
			AudioListener.volume = 1;
			AudioListener.pause = false;
			Cursor.visible = true;
		}

		// Messages, found by name through reflection, private ones and base classes' too.
		internal static object Send(MonoBehaviour b, string message)
		{
			var key = (b.GetType(), message);
			if (!methods.TryGetValue(key, out var m))
			{
				for (var t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[key] = m;
			}
			if (m == null) return null;
			try { return m.Invoke(b, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal static void WakeOne(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
		}

		internal static void Wake(GameObject g)
		{
			if (building || !g.InScene || !g.activeInHierarchy) return;
			foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) WakeOne(b);
			foreach (var child in g.transform.children.ToList()) Wake(child.gameObject);
		}

		internal static void Sleep(GameObject g)
		{
			if (!g.active) return;
			foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
			{
				if (b.awoken && b.enabled && !building) Send(b, "OnDisable");
				b.StopAllCoroutines();
			}
			foreach (var child in g.transform.children.ToList()) Sleep(child.gameObject);
		}

		// Coroutines: run to the next yield, then wait for what it yielded.
		internal static void Step(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				c.done = true;
				return;
			}
			c.wait = c.routine.Current;
			c.frame = frameCount;
			if (c.wait is WaitForSeconds w) c.resumeAt = time + w.seconds;
		}

		static void Resume(Func<Coroutine, bool> ready)
		{
			foreach (var c in coroutines.ToList())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (ready(c)) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void RunStarts()
		{
			foreach (var b in Live().Where(b => !b.started).ToList())
			{
				if (b.started || b.destroyed || !b.enabled) continue;
				b.started = true;
				if (Send(b, "Start") is IEnumerator e) b.StartCoroutine(e);
			}
		}

		static void SendAll(string message)
		{
			foreach (var b in Live().Where(b => b.started).ToList())
				if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Send(b, message);
		}

		internal static void Frame()
		{
			// Every frame advances exactly 1/60 s of unscaled time, whatever the wall clock does;
			// Unity measures each frame's real length instead.
			double dt = 1 / 60.0;
			realtime += dt;
			Time.deltaTime = (float)(dt * Time.timeScale);
			time += Time.deltaTime;
			RunStarts();
			while (Time.timeScale > 0 && fixedTime + Time.fixedDeltaTime <= time + 1e-9)
			{
				fixedTime += Time.fixedDeltaTime;
				inFixed = true;
				RunStarts();
				SendAll("FixedUpdate");
				Resume(c => c.wait is WaitForFixedUpdate);
				// Bodies only move by their velocity at each fixed step, with no gravity,
				// collisions or drag, all of which Unity's 2D physics applies.
				foreach (var body in Components<Rigidbody2D>())
					body.transform.position += (Vector3)body.velocity * Time.fixedDeltaTime;
				inFixed = false;
			}
			RunStarts();
			SendAll("Update");
			// Any other yielded value, including a nested Coroutine or an AsyncOperation, resumes
			// on the next frame; Unity waits for that coroutine to finish or that operation to
			// complete.
			Resume(c => c.frame < frameCount && (c.wait is WaitForSeconds ? time >= c.resumeAt - 1e-6 :
				!(c.wait is WaitForFixedUpdate || c.wait is WaitForEndOfFrame)));
			SendAll("LateUpdate");
			Resume(c => c.wait is WaitForEndOfFrame);
			var dying = doomed;
			doomed = new List<Object>();
			foreach (var o in dying) DestroyNow(o);
			Input.EndFrame();
			frameCount++;
			var op = loading.FirstOrDefault(o => o.allowSceneActivation);
			if (op != null)
			{
				loading.Remove(op);
				pendingScene = op.scene;
				op.isDone = true;
			}
			if (pendingScene >= 0) Load(pendingScene);
		}

		internal static void Destroy(Object o)
		{
			if (o != null) doomed.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			if (o is GameObject g)
			{
				if (g.InScene && g.activeInHierarchy) Sleep(g);
				g.transform.SetParent(null, false);
				Kill(g);
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour b)
				{
					if (b.awoken && b.enabled && c.gameObject.activeInHierarchy) Send(b, "OnDisable");
					b.StopAllCoroutines();
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}

		static void Kill(GameObject g)
		{
			foreach (var child in g.transform.children.ToList()) Kill(child.gameObject);
			foreach (var c in g.components) c.destroyed = true;
			g.destroyed = true;
			objects.Remove(g);
		}

		// Instantiate: copies the hierarchy; references into it point at the copies, others stay.
		internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
		{
			var source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			bool wasBuilding = building;
			building = true;
			var copy = Clone(source, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
			building = wasBuilding;
			copy.name = source.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			Wake(copy);
			return (T)map[original];
		}

		static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { layer = source.layer, active = source.active };
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.lp = source.transform.lp;
			copy.transform.lr = source.transform.lr;
			copy.transform.ls = source.transform.ls;
			foreach (var c in source.components.Where(c => !(c is Transform)))
			{
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(cc);
				map[c] = cc;
			}
			foreach (var child in source.transform.children)
				Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour)) continue;
				bool script = typeof(MonoBehaviour).IsAssignableFrom(t);
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private script fields are skipped even when marked SerializeField, while
					// Unity copies them into the clone. A field holding a Dictionary or a plain
					// class object points at the original's object here, where Unity gives the
					// clone its own.
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType) || script && !f.IsPublic) continue;
					f.SetValue(to, Map(f.GetValue(from), map));
				}
			}
		}

		static object Map(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var r) ? r : o;
			if (v is Array a)
			{
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Map(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (var item in list) copy.Add(Map(item, map));
				return copy;
			}
			return v;
		}

		// Scenes: what DontDestroyOnLoad kept stays, the rest goes, then the scene's builder runs.
		internal static void Load(int index)
		{
			pendingScene = -1;
			foreach (var g in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
			doomed.RemoveAll(o => o == null);
			activeScene = index;
			building = true;
			try { buildList[index](); }
			finally { building = false; }
			foreach (var g in objects.ToList())
				if (g.InScene && g.activeInHierarchy)
					foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
						if (!b.awoken && !b.destroyed && g.activeInHierarchy) WakeOne(b);
		}
	}

	public static class Time
	{
		public static float time => (float)(Engine.inFixed ? Engine.fixedTime : Engine.time);
		public static float deltaTime { get => Engine.inFixed ? fixedDeltaTime : delta; internal set => delta = value; }
		static float delta;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1;
		/// <summary>
		/// Counts 1/60 s per frame, not wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup => (float)Engine.realtime;
	}

	public static class Random
	{
		/// <summary>
		/// Draws from System.Random, so a seed passed to InitState yields different numbers than
		/// Unity's generator would for the same seed.
		/// </summary>
		static System.Random rng = new System.Random();
		public static void InitState(int seed) => rng = new System.Random(seed);
		/// <summary>
		/// NextDouble stays below 1, so value and the float Range never return their upper end;
		/// Unity's value and float Range can return it.
		/// </summary>
		public static float value => (float)rng.NextDouble();
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min;
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		internal int scene;
		public bool allowSceneActivation = true;
		public bool isDone { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
		public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			var op = new AsyncOperation { scene = sceneBuildIndex };
			Engine.loading.Add(op);
			return op;
		}
	}
}
