// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and the small components the game holds. Not Unity; only what the game, the NGUI stand-in
// and the player call, run by Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object obj)
		{
			return obj != null && !obj.destroyed;
		}

		/// <summary>
		/// Clones the object with its children and components; public fields are copied, and references
		/// into the original's hierarchy point at their counterparts in the clone.
		/// </summary>
		public static GameObject Instantiate(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			GameObject clone = Clone(original, map);
			foreach (var pair in map)
			{
				if (pair.Key is Component c)
				{
					foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
						f.SetValue(pair.Value, Remap(f.GetValue(c), map));
				}
			}
			Engine.Wake(clone);
			return clone;
		}

		static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(original.name) { active = original.active };
			map[original] = clone;
			map[original.transform] = clone.transform;
			foreach (Component c in original.components)
				map[c] = clone.Attach((Component) Activator.CreateInstance(c.GetType()));
			foreach (Transform child in original.transform.children)
				Clone(child.gameObject, map).transform.SetParent(clone.transform);
			return clone;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object obj)
				return map.TryGetValue(obj, out Object counterpart) ? counterpart : obj;
			if (value is Array array)
			{
				Array copy = (Array) array.Clone();
				for (int i = 0; i < copy.Length; ++i) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list)
			{
				IList copy = (IList) Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}

		/// <summary>
		/// Destroys the object and its children at the end of the frame.
		/// </summary>
		public static void Destroy(GameObject obj)
		{
			Engine.doomed.Add(obj);
		}

		public static void DontDestroyOnLoad(GameObject target)
		{
			target.kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool kept;
		public readonly Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
			Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = Attach(new T());
			Engine.Wake(this);
			return component;
		}

		internal T Attach<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			found.AddRange(components.OfType<T>());
			foreach (Transform child in transform.children) child.gameObject.Collect(found, includeInactive);
		}

		/// <summary>
		/// Calls the named method, private ones too, on every component, enabled or not.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray()) Engine.Call(c, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, object value)
		{
			gameObject.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	/// <summary>
	/// Gets Awake, Start, Update and OnApplicationQuit from the engine, as a Unity script does.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public void StartCoroutine(string methodName)
		{
			Engine.StartRoutine(this, methodName, (IEnumerator) Engine.Call(this, methodName, null));
		}

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.StartRoutine(this, null, routine);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopRoutine(this, methodName);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.StartRoutine(this, "Invoke " + methodName, Later(methodName, time));
		}

		public void CancelInvoke(string methodName)
		{
			Engine.StopRoutine(this, "Invoke " + methodName);
		}

		IEnumerator Later(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Engine.Call(this, methodName, null);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				SetParent(value);
				Engine.Wake(gameObject);
			}
		}

		internal void SetParent(Transform value)
		{
			_parent?.children.Remove(this);
			_parent = value;
			value?.children.Add(this);
		}

		/// <summary>
		/// World position by translation alone: the stand-in has no rotation and doesn't scale positions.
		/// </summary>
		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}
	}

	public class BoxCollider : Component
	{
		public Vector3 size;
	}

	public class AudioClip : Object
	{
	}

	/// <summary>
	/// Blank placeholder: no image is loaded.
	/// </summary>
	public class Texture2D : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public bool mute;
		public AudioClip clip;

		/// <summary>
		/// Prints the clip's name where a device would play it; a muted source stays silent.
		/// </summary>
		public void PlayOneShot(AudioClip clip)
		{
			if (!mute) Console.WriteLine("[sound] " + clip.name);
		}
	}

	public class HideInInspector : Attribute
	{
	}
}
