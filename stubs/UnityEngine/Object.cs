// Stand-in for the Unity engine: objects, their components and behaviours, and transforms.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) => o != null && !o.destroyed;

		public static GameObject Instantiate(GameObject original) => Engine.Copy(original);

		public static void Destroy(GameObject obj) => Engine.Destroy(obj);
	}

	public class GameObject : Object
	{
		public Transform transform;
		public string tag = "Untagged";
		public int layer;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf { get; internal set; } = true;

		// Active itself and under active parents, as Unity's activeInHierarchy.
		internal bool live => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.live);

		public void SetActive(bool value)
		{
			activeSelf = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			Engine.Refresh(this);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			if (includeInactive || live)
			{
				found.AddRange(components.OfType<T>());
				foreach (Transform child in transform.children)
				{
					found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// Only whole names match here, where Unity's Find also reads a name containing '/' as a
		/// path down the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.live && o.name == name);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public bool CompareTag(string tag) => gameObject.tag == tag;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T GetComponentInParent<T>()
		{
			// Inactive objects are searched too, where Unity's GetComponentInParent returns only
			// components on active objects by default.
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

		// Calls the method on every behaviour of this object that has it.
		public void SendMessage(string methodName, object value)
		{
			foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
			{
				Engine.Send(behaviour, methodName, value);
			}
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, enabledNow;
		internal readonly List<Engine.Routine> routines = new List<Engine.Routine>();

		// Runs the method at once up to its first yield; the frame loop resumes it.
		public void StartCoroutine(string methodName)
		{
			Engine.Routine routine = new Engine.Routine { body = (System.Collections.IEnumerator)Engine.Send(this, methodName) };
			routines.Add(routine);
			Engine.Step(this, routine);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		// Setting the parent keeps the world position and rotation.
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			// Parent scale plays no part here, while Unity scales localPosition by the parent's
			// scale; the parent setter above also leaves localScale alone, where Unity keeps the
			// world scale.
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 forward
		{
			get => rotation * Vector3.forward;
			set
			{
				if (value != Vector3.zero)
					rotation = Quaternion.LookRotation(value);
			}
		}

		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];

		public void Translate(Vector3 translation, Space relativeTo = Space.Self) => position += relativeTo == Space.World ? translation : rotation * translation;
	}

	public enum Space
	{
		World,
		Self
	}

	public class HideInInspector : Attribute
	{
	}

	public abstract class PropertyAttribute : Attribute
	{
	}
}
