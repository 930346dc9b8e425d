// Stand-in for Unity's Object, GameObject, Component, Behaviour, MonoBehaviour, Transform and
// ScriptableObject: not the real engine. Only what the game's scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			return other is Object ? this == (Object)other : other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			// Only a GameObject can be copied, and any other original leaves source null so the
			// call throws. Unity also copies a component together with its object, or an asset.
			var source = original as GameObject;
			return (T)(Object)Clone(source, source.transform.position, source.transform.rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)(Object)Clone(original as GameObject, position, rotation);
		}

		/// <summary>
		/// Copies the object with its children and components; Awake runs on the copy only after all
		/// of it is copied.
		/// </summary>
		static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			var pairs = new List<Component>();
			EngineHost.BeginDefer();
			try
			{
				var copy = CloneTree(original, null, map, pairs);
				copy.name = original.name + "(Clone)";
				copy.transform.position = position;
				copy.transform.rotation = rotation;
				foreach (var component in pairs)
				{
					Serializer.CopyFields(component, map[component], map);
					var behaviour = component as Behaviour;
					if (behaviour != null)
						((Behaviour)map[component]).enabledFlag = behaviour.enabledFlag;
				}
				foreach (var component in pairs)
					EngineHost.Attach((Component)map[component]);
				return copy;
			}
			finally
			{
				EngineHost.EndDefer();
			}
		}

		static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map, List<Component> pairs)
		{
			var copy = new GameObject(original.name);
			copy.tag = original.tag;
			copy.layer = original.layer;
			copy.activeFlag = original.activeFlag;
			copy.transform.position = original.transform.position;
			copy.transform.rotation = original.transform.rotation;
			if (parent != null)
				copy.transform.SetParent(parent);
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (var component in original.components)
			{
				if (component is Transform)
					continue;
				var made = (Component)Activator.CreateInstance(component.GetType(), true);
				made.owner = copy;
				copy.components.Add(made);
				map[component] = made;
				pairs.Add(component);
			}
			foreach (var child in original.transform.children.ToArray())
				CloneTree(child.gameObject, copy.transform, map, pairs);
			return copy;
		}

		/// <summary>
		/// Destruction happens at once, so the target equals null right after this call, while
		/// Unity waits until the end of the current frame.
		/// </summary>
		public static void Destroy(Object target)
		{
			if (IsNull(target))
				return;
			var go = target as GameObject;
			if (go != null)
			{
				foreach (var child in go.transform.children.ToArray())
					Destroy(child.gameObject);
				foreach (var component in go.components.ToArray())
					Destroy(component);
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
				EngineHost.objects.Remove(go);
				go.destroyed = true;
				return;
			}
			var mb = target as MonoBehaviour;
			if (mb != null && mb.awoken)
				EngineHost.Call(mb, "OnDestroy");
			target.destroyed = true;
			if (mb != null)
				EngineHost.behaviours.Remove(mb);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? ((Component)target).gameObject;
			// The whole tree from its root is kept even when a child is given, while Unity keeps
			// only root objects and warns for a child.
			go.transform.root.gameObject.dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static Object FindObjectOfType(Type type)
		{
			return Find(type).FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Find(typeof(T)).Cast<T>().ToArray();
		}

		static IEnumerable<Object> Find(Type type)
		{
			foreach (var go in EngineHost.objects.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					yield return go;
				foreach (var component in go.components)
					if (type.IsInstanceOfType(component) && !component.destroyed)
						yield return component;
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool dontDestroy;
		internal readonly bool isAsset;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			isAsset = EngineHost.MakesAssets;
			if (!isAsset)
				EngineHost.objects.Add(this);
			transform = new Transform();
			transform.owner = this;
			components.Add(transform);
		}

		public bool activeSelf
		{
			get { return activeFlag; }
		}

		public bool activeInHierarchy
		{
			get { return activeFlag && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public bool CompareTag(string otherTag)
		{
			return tag == otherTag;
		}

		/// <summary>Shows or hides the object; an object first shown wakes with its children.</summary>
		public void SetActive(bool value)
		{
			// Showing or hiding calls no OnEnable or OnDisable, unlike Unity.
			if (activeFlag == value)
				return;
			activeFlag = value;
			if (!isAsset && !EngineHost.building)
				EngineHost.Print((value ? "Shown: " : "Hidden: ") + name);
			if (isAsset || !activeInHierarchy || EngineHost.Deferring)
				return;
			foreach (var component in GetComponentsInChildren<Component>(false))
				EngineHost.Wake(component);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.m_Type0) == null)
					AddComponent(required.m_Type0);
			var component = (Component)Activator.CreateInstance(type, true);
			component.owner = this;
			Serializer.FillDefaults(component);
			components.Add(component);
			EngineHost.Attach(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Gather(found, includeInactive);
			return found.ToArray();
		}

		void Gather<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (var component in components)
				if (component is T && !component.destroyed)
					found.Add((T)(object)component);
			foreach (var child in transform.children.ToArray())
				child.gameObject.Gather(found, includeInactive);
		}

		/// <summary>Calls the method of that name on each script of an active object.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
					if (!mb.destroyed)
						received |= EngineHost.Call(mb, methodName, value);
			if (!received)
				EngineHost.Print("Error: SendMessage " + methodName + " has no receiver on " + name);
		}

		public static GameObject Find(string name)
		{
			// Only whole names match, while Unity also reads a name containing '/' as a path
			// through the hierarchy.
			return EngineHost.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that was never defined just gives null here, while Unity throws for it.
			return EngineHost.objects.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public bool CompareTag(string otherTag)
		{
			return owner.tag == otherTag;
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, object value = null)
		{
			owner.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			// Only the flag changes and no OnEnable or OnDisable runs, unlike Unity.
			set { enabledFlag = value; }
		}

		public bool isActiveAndEnabled
		{
			get { return enabledFlag && !destroyed && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		/// <summary>Runs the routine to its first yield at once; it stops with the object.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				EngineHost.Print("Error: Coroutine couldn't be started because " + name + " is inactive");
				return null;
			}
			var coroutine = new Coroutine(this, routine);
			EngineHost.coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopCoroutine(Coroutine coroutine)
		{
			if (coroutine != null)
				coroutine.done = true;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			// No Awake or OnEnable runs on the new instance, while Unity calls both.
			var instance = (ScriptableObject)Activator.CreateInstance(type, true);
			Serializer.FillDefaults(instance);
			return instance;
		}
	}

	/// <summary>Positions and rotations are world values: the parent only orders the hierarchy.</summary>
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Transform parent { get; private set; }

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Transform root
		{
			get { return parent == null ? this : parent.root; }
		}

		public void SetParent(Transform newParent)
		{
			if (parent != null)
				parent.children.Remove(this);
			parent = newParent;
			if (newParent != null)
				newParent.children.Add(this);
		}

		public Transform FindChild(string childName)
		{
			// Only direct children are searched, by exact name, while Unity's Transform.Find also
			// follows a '/' path.
			return children.FirstOrDefault(child => child.name == childName && !child.gameObject.destroyed);
		}

		public void LookAt(Transform target)
		{
			var direction = target.position - position;
			if (Vector3.SqrMagnitude(direction) > 0f)
				rotation = Quaternion.LookRotation(direction);
		}
	}
}
