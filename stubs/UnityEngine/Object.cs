// Stand-in for the Unity engine: objects, game objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;
		public virtual string name { get => objectName; set => objectName = value; }

		static bool IsNull(Object o) => (object)o == null || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
		public override int GetHashCode() => base.GetHashCode();
		/// <summary>
		/// Gives the short type name, as in "Egg (GameObject)"; Unity's own ToString puts the
		/// namespace-qualified type name in the parentheses.
		/// </summary>
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static void Destroy(Object o) => Engine.Destroy(o);
		public static void DestroyImmediate(Object o) => Engine.DestroyNow(o);
		public static void DontDestroyOnLoad(Object o) => (o as GameObject ?? ((Component)o).gameObject).transform.root.gameObject.keep = true;

		public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
			Engine.Instantiate(original, position, rotation);

		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object[] FindObjectsOfType(Type type)
		{
			// Only components are searched, so asking for GameObject gives an empty array, while
			// Unity returns the active game objects.
			var found = Engine.Components<Component>().Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToList();
			var array = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
			return (Object[])array;
		}
		public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, asset, keep;
		public int layer;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}
		public GameObject() : this("New Game Object") { }

		public GameObject gameObject => this;
		/// <summary>
		/// Matches the whole name only; Unity also takes a path with '/' and walks the hierarchy,
		/// which this stub does not.
		/// </summary>
		public static GameObject Find(string name) => Engine.SceneObjects().FirstOrDefault(g => g.name == name);
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool InScene => !destroyed && !transform.root.gameObject.asset;

		public void SetActive(bool value)
		{
			if (value == active) return;
			if (value)
			{
				active = true;
				if (activeInHierarchy) Engine.Wake(this);
			}
			else
			{
				bool was = activeInHierarchy;
				if (was) Engine.Sleep(this);
				active = false;
			}
		}

		internal void Attach(Component c) { c.holder = this; components.Add(c); }

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour b && InScene && activeInHierarchy && !Engine.building) Engine.WakeOne(b);
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault(c => !((Component)(object)c).destroyed);
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject g, bool inactive, List<T> list)
		{
			if (!inactive && !g.activeInHierarchy) return;
			list.AddRange(g.components.OfType<T>().Where(c => !((Component)(object)c).destroyed));
			foreach (var child in g.transform.children) Collect(child.gameObject, inactive, list);
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}
	}

	public class Component : Object
	{
		internal GameObject holder;
		public GameObject gameObject => holder;
		public Transform transform => holder.transform;
		public override string name { get => holder.name; set => holder.name = value; }
		public T GetComponent<T>() => holder.GetComponent<T>();
		public T[] GetComponents<T>() => holder.GetComponents<T>();
		public T GetComponentInChildren<T>() => holder.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => holder.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => holder.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				if (this is MonoBehaviour b && b.awoken && holder.activeInHierarchy && !destroyed)
					Engine.Send(b, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(c);
			Engine.Step(c);
			return c;
		}

		public void StopCoroutine(Coroutine c) { if (c != null) c.done = true; }
		public void StopAllCoroutines() { foreach (var c in Engine.coroutines) if (c.owner == this) c.done = true; }

		public void Invoke(string methodName, float time) => StartCoroutine(Later(methodName, time));
		IEnumerator Later(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Engine.Send(this, methodName);
		}

		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component
	{
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Vector3 localScale { get => ls; set => ls = value; }

		public Vector3 position
		{
			get => parentTransform == null ? lp : parentTransform.TransformPoint(lp);
			set => lp = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentTransform == null ? lr : parentTransform.rotation * lr;
			set => lr = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}
		public Vector3 eulerAngles => rotation.eulerAngles;
		/// <summary>
		/// Multiplies scales per axis and ignores parent rotation, which Unity folds into
		/// lossyScale; the two agree while no parent is rotated.
		/// </summary>
		public Vector3 lossyScale => parentTransform == null ? ls : Vector3.Scale(parentTransform.lossyScale, ls);

		public Transform parent { get => parentTransform; set => SetParent(value, true); }
		public Transform root => parentTransform == null ? this : parentTransform.root;

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
			if (!worldPositionStays) return;
			position = wp;
			rotation = wr;
			ls = p == null ? ws : Divide(ws, p.lossyScale);
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			var q = lp + lr * Vector3.Scale(ls, p);
			return parentTransform == null ? q : parentTransform.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 w)
		{
			var q = parentTransform == null ? w : parentTransform.InverseTransformPoint(w);
			return Divide(Quaternion.Inverse(lr) * (q - lp), ls);
		}
		static Vector3 Divide(Vector3 a, Vector3 b) =>
			new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

		public void Rotate(float x, float y, float z) => lr = lr * Quaternion.Euler(x, y, z);
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class Header : Attribute { public Header(string header) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.UI { }
namespace UnityEngine.Events { }
namespace UnityEngine.EventSystems { }
