// Stand-in for Unity's UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour:
// plain objects in a scene list, cloned by Instantiate, removed by Destroy at the end of the frame.
// Blank placeholders (prefabs without art) hand back blank children and components on demand.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string _name;
		internal bool Destroyed;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public static implicit operator bool(Object obj)
		{
			return !IsNull(obj);
		}

		private static bool IsNull(Object obj)
		{
			return ReferenceEquals(obj, null) || obj.Destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
			{
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object ? this == (Object)other : other == null && IsNull(this);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			// Gives the bare name in this stub, unlike Unity, which adds the type in brackets
			// after the name.
			return name;
		}

		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject clone = source.Clone(null, true);
			clone.name = source.name + "(Clone)";
			clone.Activate();
			if (original is Component)
			{
				return clone.components[source.components.IndexOf((Component)original)];
			}
			return clone;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Instantiate(original);
			Transform transform = clone is GameObject ? ((GameObject)clone).transform : ((Component)clone).transform;
			transform.position = position;
			transform.rotation = rotation;
			return clone;
		}

		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
			{
				PlayerLoop.DestroyQueue.Add(obj);
			}
		}

		public static T[] FindObjectsOfType<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject obj in PlayerLoop.Objects)
			{
				if (obj.activeInHierarchy && !obj.Destroyed)
				{
					found.AddRange(obj.GetComponents<T>());
				}
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool InScene;
		internal bool Placeholder;
		private bool _activeSelf = true;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			InScene = inScene;
			components.Add(new Transform());
			components[0].gameObject = this;
			if (inScene)
			{
				PlayerLoop.Objects.Add(this);
			}
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			_activeSelf = value;
			if (!wasActive && activeInHierarchy)
			{
				Activate();
			}
			else if (wasActive && !activeInHierarchy)
			{
				ForEachBehaviour(b => { if (b.enabled) { b.Call("OnDisable"); } });
			}
		}

		// Awake (once) and OnEnable for every behaviour of an object that has just become active in the scene.
		internal void Activate()
		{
			if (!InScene || !activeInHierarchy)
			{
				return;
			}
			ForEachBehaviour(b => b.Wake());
		}

		private void ForEachBehaviour(Action<Behaviour> action)
		{
			foreach (Component component in components.ToArray())
			{
				if (component is Behaviour)
				{
					action((Behaviour)component);
				}
			}
			foreach (Transform child in transform.Children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					child.gameObject.ForEachBehaviour(action);
				}
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			if (Placeholder)
			{
				Resources.ApplyDefaults(component);
			}
			if (InScene && activeInHierarchy && component is Behaviour)
			{
				((Behaviour)component).Wake();
			}
			return component;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
			{
				if (type.IsInstanceOfType(component))
				{
					return component;
				}
			}
			// On a placeholder, a missing component type is created and added in this stub; Unity
			// would return null.
			if (Placeholder && !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type))
			{
				return AddComponent(type);
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component component in components)
			{
				if (component is T)
				{
					found.Add((T)(object)component);
				}
			}
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			// Takes every child, active or not, in this stub, unlike Unity, whose call without
			// arguments skips inactive children.
			List<T> found = new List<T>(GetComponents<T>());
			foreach (Transform child in transform.Children)
			{
				found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject obj in PlayerLoop.Objects)
			{
				// Matches the whole name only in this stub; Unity also accepts a path with '/'
				// that walks down the hierarchy.
				if (obj.name == name && obj.activeInHierarchy && !obj.Destroyed)
				{
					return obj;
				}
			}
			return null;
		}

		// Deep copy of this object and its children, components copied field by field.
		internal GameObject Clone(Transform parent, bool inScene)
		{
			GameObject clone = new GameObject(name, inScene);
			clone.layer = layer;
			clone.tag = tag;
			clone.Placeholder = Placeholder;
			clone._activeSelf = _activeSelf;
			Transform source = transform;
			clone.transform.SetParent(parent, false);
			clone.transform.localPosition = source.localPosition;
			clone.transform.localRotation = source.localRotation;
			clone.transform.localScale = source.localScale;
			foreach (Component component in components)
			{
				if (component is Transform)
				{
					continue;
				}
				Component copy = component.CloneComponent();
				copy.gameObject = clone;
				clone.components.Add(copy);
			}
			foreach (Transform child in source.Children)
			{
				child.gameObject.Clone(clone.transform, inScene);
			}
			return clone;
		}

		internal void DestroyNow()
		{
			if (Destroyed)
			{
				return;
			}
			foreach (Transform child in transform.Children.ToArray())
			{
				child.gameObject.DestroyNow();
			}
			if (activeInHierarchy)
			{
				foreach (Component component in components.ToArray())
				{
					if (component is Behaviour && ((Behaviour)component).enabled)
					{
						((Behaviour)component).Call("OnDisable");
					}
				}
			}
			foreach (Component component in components.ToArray())
			{
				// Every behaviour gets OnDestroy in this stub, even one that was never awoken;
				// Unity calls OnDestroy only on objects that have been active.
				if (component is Behaviour)
				{
					((Behaviour)component).Call("OnDestroy");
				}
				component.Destroyed = true;
			}
			Destroyed = true;
			if (transform.parent != null)
			{
				transform.parent.Children.Remove(transform);
			}
			PlayerLoop.Objects.Remove(this);
		}
	}

	public class Component : Object
	{
		internal GameObject Owner;

		public GameObject gameObject
		{
			get { return Owner; }
			internal set { Owner = value; }
		}

		public Transform transform
		{
			get { return Owner.transform; }
		}

		public override string name
		{
			get { return Owner.name; }
			set { Owner.name = value; }
		}

		public T GetComponent<T>()
		{
			return Owner.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return Owner.GetComponents<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return Owner.GetComponentsInChildren<T>();
		}

		// As Unity's Instantiate: a new component whose serialized fields are copied from this one (the engine's
		// own state; of the game's, the public fields); arrays and lists copied,
		// null ones made empty.
		internal virtual Component CloneComponent()
		{
			Component copy = (Component)Activator.CreateInstance(GetType(), true);
			for (Type type = GetType(); type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool engine = type.Assembly == typeof(Component).Assembly;
					// Of the game's fields, private [SerializeField] ones are skipped and public
					// [NonSerialized] ones are copied in this stub; Unity does the opposite.
					if (field.IsInitOnly || (!engine && !field.IsPublic) || field.Name == "Awoken" || field.Name == "Started")
					{
						continue;
					}
					// References are copied as they stand in this stub, so one that points into
					// the source hierarchy still points there; Unity remaps it to the matching
					// part of the clone.
					field.SetValue(copy, CopyValue(field.FieldType, field.GetValue(this)));
				}
			}
			return copy;
		}

		private static object CopyValue(Type type, object value)
		{
			if (type.IsArray)
			{
				return value == null ? Array.CreateInstance(type.GetElementType(), 0) : ((Array)value).Clone();
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return value == null ? Activator.CreateInstance(type) : Activator.CreateInstance(type, value);
			}
			if (type == typeof(string))
			{
				return value ?? "";
			}
			return value;
		}
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;
		internal bool Awoken;
		internal bool Started;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
				{
					return;
				}
				_enabled = value;
				if (Awoken && Owner.activeInHierarchy)
				{
					Call(value ? "OnEnable" : "OnDisable");
				}
			}
		}

		internal void Wake()
		{
			if (!Awoken)
			{
				Awoken = true;
				PlayerLoop.Behaviours.Add(this);
				Call("Awake");
			}
			if (_enabled && !Destroyed)
			{
				Call("OnEnable");
			}
		}

		internal void Call(string method, params object[] args)
		{
			PlayerLoop.Invoke(this, method, args);
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> Coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(routine);
			Coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;

		public WaitForSeconds(float seconds)
		{
			Seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		private readonly Stack<IEnumerator> _routines = new Stack<IEnumerator>();
		private float _waitUntil;
		internal bool Done;

		internal Coroutine(IEnumerator routine)
		{
			_routines.Push(routine);
		}

		// Runs the routine on to its next yield, unless it is still waiting.
		internal void Step()
		{
			if (Done || Time.time < _waitUntil)
			{
				return;
			}
			while (_routines.Count > 0)
			{
				IEnumerator routine = _routines.Peek();
				if (!routine.MoveNext())
				{
					_routines.Pop();
					continue;
				}
				// A yielded Coroutine is not an IEnumerator, so in this stub it waits only until
				// the next step; Unity waits for that coroutine to finish.
				if (routine.Current is WaitForSeconds)
				{
					_waitUntil = Time.time + ((WaitForSeconds)routine.Current).Seconds;
				}
				else if (routine.Current is IEnumerator)
				{
					_routines.Push((IEnumerator)routine.Current);
					continue;
				}
				return;
			}
			Done = true;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

}

namespace UnityEngine.Serialization
{
	// Stand-in for Unity's FormerlySerializedAs: the old field name, kept for the prefab manifest's lookups.
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class FormerlySerializedAsAttribute : System.Attribute
	{
		public readonly string oldName;

		public FormerlySerializedAsAttribute(string oldName)
		{
			this.oldName = oldName;
		}
	}
}
