// Stand-in for the Unity engine: objects, components, transforms and scripts, on one list of the loaded scene's objects.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		/// <summary>
		/// Only null gives false here, while Unity's test also gives false for a destroyed object.
		/// </summary>
		public static implicit operator bool(Object o) => o is not null;

		/// <summary>
		/// Only a GameObject can be copied, and the copy's scripts are not woken, while Unity also
		/// copies from a component and runs Awake on an active copy.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object => (T)(Object)(original as GameObject).Clone();

		/// <summary>
		/// This removes the object and its children at once and takes only a GameObject, while
		/// Unity destroys after the current Update loop and can destroy one component.
		/// </summary>
		public static void Destroy(Object obj) => ((GameObject)obj).Remove();

		public static void DestroyImmediate(Object obj) => Destroy(obj);

		public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();

		public static T[] FindObjectsOfType<T>() where T : Component =>
			GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();

		public string tag = "Untagged";
		public int layer;
		public Transform transform;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			all.Add(this);
		}

		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public GameObject gameObject => this;

		public void SetActive(bool value)
		{
			activeSelf = value;
			Engine.Wake(this);
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			Engine.Wake(this);
			return c;
		}

		public bool CompareTag(string t) => tag == t;

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			// The options are ignored, so a message with no receiver passes silently, while Unity
			// logs an error for RequireReceiver.
			Engine.Message(this, methodName);
		}

		public static GameObject Find(string name) => all.FirstOrDefault(g => g.activeInHierarchy && g.name == name);

		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

		public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

		internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

		internal GameObject Clone()
		{
			var copy = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
			copy.transform.position = transform.position;
			copy.transform.localScale = transform.localScale;
			copy.components.AddRange(components.Where(c => c is not Transform).Select(c => c.CopyTo(copy)));
			return copy;
		}

		internal void Remove()
		{
			foreach (var g in Tree().ToList())
			{
				g.activeSelf = false;
				all.Remove(g);
			}
			transform.parent = null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T[] GetComponentsInChildren<T>() =>
			gameObject.Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

		public bool CompareTag(string t) => gameObject.CompareTag(t);

		internal Component CopyTo(GameObject owner)
		{
			var copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			if (copy is MonoBehaviour m)
			{
				m.awoken = m.started = false;
			}
			return copy;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	/// <summary>
	/// A child's position follows its parent's position and localScale.
	/// </summary>
	public class Transform : Component
	{
		Vector3 local;
		Transform _parent;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 up => new Vector3(0, 1, 0);
		public Vector3 right => new Vector3(1, 0, 0);

		public Vector3 position
		{
			get => _parent == null ? local : _parent.position + Vector3.Scale(_parent.localScale, local);
			set
			{
				var d = value - (_parent == null ? Vector3.zero : _parent.position);
				var s = _parent == null ? new Vector3(1, 1, 1) : _parent.localScale;
				local = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
			}
		}

		/// <summary>
		/// Setting the parent keeps the world position.
		/// </summary>
		public Transform parent
		{
			get => _parent;
			set
			{
				var p = position;
				_parent?.children.Remove(this);
				_parent = value;
				value?.children.Add(this);
				position = p;
			}
		}

		public Transform GetChild(int index) => children[index];

		public void Translate(Vector3 translation) => position += translation;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });

		public bool IsInvoking(string methodName) => Engine.invokes.Any(i => i.owner == this && i.method == methodName);

		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
	}

	public class ExecuteInEditMode : System.Attribute
	{
	}
}
