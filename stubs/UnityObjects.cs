// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public class Object
	{
		internal bool alive = true;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// Unity's overloaded tests: a destroyed object counts as null and as false.
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && o.alive; }
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, null) || !a.alive) return ReferenceEquals(b, null) || !b.alive;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && !alive; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		public static void Destroy(Object o) { if (o) Engine.destroyQueue.Add(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go) Engine.kept.Add(go.transform.root.gameObject);
		}

		public static Object Instantiate(Object original) { return Engine.Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Engine.Clone(original);
			Transform t = clone is GameObject ? ((GameObject)clone).transform : ((Component)clone).transform;
			t.position = position;
			t.rotation = rotation;
			return clone;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			Transform t = new Transform();
			t.go = this;
			components.Add(t);
			Engine.roots.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy { get { return activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			bool was = activeInHierarchy;
			activeFlag = value;
			// Only becoming active does anything here, while Unity also sends OnDisable when an
			// object goes inactive.
			if (!was && activeInHierarchy) Engine.Activate(this);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.go = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (c.alive && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { foreach (Component c in components) if (c.alive && c is T) return (T)(object)c; return default(T); }
		public Component GetComponent(string typeName)
		{
			foreach (Component c in components) if (c.alive && c.GetType().Name == typeName) return c;
			return null;
		}
		public Component[] GetComponents(Type type) { return components.FindAll(c => c.alive && type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponentsInChildren<T>() { List<T> list = new List<T>(); Engine.Collect(this, list, true); return list.ToArray(); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c.alive && c is MonoBehaviour && Engine.Call((MonoBehaviour)c, methodName, value, true)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>Finds an active object by name, or by a path "a/b" whose last names match.</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject root in Engine.roots.ToArray())
			{
				GameObject found = Engine.FindIn(root, parts);
				if (found) return found;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(string typeName) { return go.GetComponent(typeName); }
		public Component[] GetComponents(Type type) { return go.GetComponents(type); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool enabledFlag = true;
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				// Setting false only stores the flag here, while Unity sends OnDisable when an
				// enabled behaviour on an active object is disabled.
				MonoBehaviour mb = this as MonoBehaviour;
				if (value && mb != null && mb.awoken && go.activeInHierarchy) Engine.Call(mb, "OnEnable", null, false);
			}
		}
		/// <summary>The frame work of a built-in component (Animator, ...), run by the engine.</summary>
		internal virtual void Tick() { }
	}

	public sealed class Coroutine
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal object waitingFor;
		internal float resumeAt;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, at = Time.time + time, repeat = repeatRate });
		}
		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName); }
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.target == (object)this); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }
		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
			set { localPosition = parentTransform == null ? value : Divide(value - parentTransform.position, parentTransform.lossyScale); }
		}
		// Rotation is kept as given; it does not turn positions.
		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		public void SetParent(Transform newParent) { SetParent(newParent, true); }
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position, scale = lossyScale;
			Quaternion worldRotation = rotation;
			bool wasActive = go.activeInHierarchy;
			if (parentTransform != null) parentTransform.children.Remove(this);
			else Engine.roots.Remove(go);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			else if (alive) Engine.roots.Add(go);
			if (worldPositionStays)
			{
				position = world;
				localScale = parentTransform == null ? scale : Divide(scale, parentTransform.lossyScale);
				rotation = worldRotation;
			}
			if (!wasActive && go.activeInHierarchy) Engine.Activate(go);
		}

		/// <summary>A path of child names below this transform, inactive children included.</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children) if (child.alive && child.name == part) { next = child; break; }
				if (next == null) return null;
				current = next;
			}
			return current;
		}

		// Walks by index, as Unity does, so children may be moved or destroyed on the way.
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < children.Count; i++) yield return children[i];
		}

		internal List<Transform> Children { get { return children; } }
	}
}
