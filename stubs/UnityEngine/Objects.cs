// Stand-in for the Unity engine (UnityEngine): objects, game objects, components, behaviours and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = string.Empty;
		internal bool destroyed;
		public virtual string name { get => objectName; set => objectName = value; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public override bool Equals(object o) => o is Object other ? this == other : o is null && !this;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original is Component c ? c.gameObject : (GameObject)original;
			List<Component> made = new List<Component>();
			GameObject clone = source.CloneTree(null, made);
			clone.name = source.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (Component m in made) Engine.Awake(m);
			if (original is Component oc) return clone.components[source.components.IndexOf(oc)];
			return clone;
		}

		/// <summary>
		/// Destruction happens at once here: the object is marked destroyed and detached
		/// immediately, whereas Unity waits until after the current Update loop.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (o is GameObject go) go.DestroyTree();
			else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
		}

		/// <summary>
		/// A child's root is marked to stay across loads here. Unity honours DontDestroyOnLoad only
		/// for root objects, and for any other object it warns and keeps nothing.
		/// </summary>
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o is Component c ? c.gameObject : (GameObject)o;
			go.transform.root.gameObject.keepOnLoad = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true, inScene, keepOnLoad;
		public Transform transform { get; }
		/// <summary>
		/// Any string is accepted as a tag here, where Unity throws for a tag that is not defined.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public GameObject gameObject => this;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			if (inScene) Engine.Add(this);
		}

		public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Only the flag changes here, whereas Unity also calls OnEnable or OnDisable on the
		/// object's behaviours.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			if (inScene) Engine.Awake(c);
			return c;
		}

		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

		public void SendMessage(string methodName, object value)
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
				Engine.Invoke(b, methodName, value);
		}

		internal GameObject CloneTree(Transform parent, List<Component> made)
		{
			GameObject clone = new GameObject(name, true) { tag = tag, layer = layer, activeSelf = activeSelf };
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localRotation = transform.localRotation;
			clone.transform.localScale = transform.localScale;
			if (parent != null) clone.transform.SetParent(parent, false);
			foreach (Component c in components.Skip(1))
			{
				Component copy = c.CloneTo(clone);
				clone.components.Add(copy);
				made.Add(copy);
			}
			foreach (Transform child in transform) child.gameObject.CloneTree(clone.transform, made);
			return clone;
		}

		internal void DestroyTree()
		{
			foreach (Transform child in transform) child.gameObject.DestroyTree();
			destroyed = true;
			foreach (Component c in components) c.destroyed = true;
			if (transform.parent != null) transform.parent.children.Remove(transform);
			Engine.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
		public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);

		internal virtual Component CloneTo(GameObject owner)
		{
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// This is a plain flag here, so setting it runs no OnEnable or OnDisable, which Unity's
		/// property does.
		/// </summary>
		public bool enabled { get; set; } = true;
		public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal long yieldFrame;
		internal double resumeAt;
		internal bool done, stopped;

		internal bool Ready()
		{
			if (waitFor is WaitForSeconds) return Engine.time >= resumeAt;
			if (waitFor is Coroutine other) return other.done;
			return Engine.frame > yieldFrame;
		}

		internal void Run()
		{
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Engine.Report(e); done = true; return; }
				if (stopped) { done = true; return; }
				if (!moved) { stack.Pop(); continue; }
				if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
				waitFor = top.Current;
				yieldFrame = Engine.frame;
				if (waitFor is WaitForSeconds w) resumeAt = Engine.time + w.seconds - 1e-6;
				return;
			}
			done = true;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal List<Coroutine> routines = new List<Coroutine>();

		/// <summary>
		/// There is no check for an inactive object here. Unity refuses to start a coroutine on one
		/// and logs an error, while this stub runs it.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.stack.Push(routine);
			routines.Add(co);
			co.Run();
			return co;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Engine.Find(GetType(), methodName, 0);
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in routines) { co.stopped = true; co.done = true; }
			routines.Clear();
		}

		public static void print(object message) => Debug.Log(message);

		internal override Component CloneTo(GameObject owner)
		{
			MonoBehaviour b = (MonoBehaviour)base.CloneTo(owner);
			b.started = false;
			b.routines = new List<Coroutine>();
			return b;
		}
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 localPos = Vector3.zero, scale = Vector3.one;
		Quaternion localRot = Quaternion.identity;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get => localPos; set => localPos = value; }
		public Quaternion localRotation { get => localRot; set => localRot = value; }
		public Vector3 localScale { get => scale; set => scale = value; }
		public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => parentTransform != null ? parentTransform.TransformPoint(localPos) : localPos;
			set => localPos = parentTransform != null ? parentTransform.InverseTransformPoint(value) : value;
		}

		public Quaternion rotation
		{
			get => parentTransform != null ? parentTransform.rotation * localRot : localRot;
			set => localRot = parentTransform != null ? Quaternion.Inverse(parentTransform.rotation) * value : value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Transform parent { get => parentTransform; set => SetParent(value, true); }
		public Transform root => parentTransform == null ? this : parentTransform.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 p = position;
			Quaternion r = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays) { position = p; rotation = r; }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = localPos + localRot * Vector3.Scale(scale, p);
			return parentTransform != null ? parentTransform.TransformPoint(q) : q;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = parentTransform != null ? parentTransform.InverseTransformPoint(p) : p;
			q = Quaternion.Inverse(localRot) * (q - localPos);
			return new Vector3(q.x / scale.x, q.y / scale.y, q.z / scale.z);
		}

		public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) { rotation = Quaternion.LookRotation(target.position - position, Vector3.up); }

		internal override Component CloneTo(GameObject owner) => throw new InvalidOperationException();
	}
}
