// Stand-in for the Unity engine's object model: objects that read as null once destroyed, game objects,
// components, behaviours and transforms. It draws nothing; Engine.cs runs their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name;
		public virtual string name { get { return _name; } set { _name = value; } }

		static bool Dead(Object o) { return (object)o == null || o.destroyed; }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o as Object; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object o) { if (o) Engine.destroyQueue.Add(o); }
		public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be cloned here: passing a component throws an
			// InvalidCastException, whereas Unity clones the component's game object and returns
			// the copy of that component.
			GameObject clone = Engine.Clone((GameObject)original);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			Engine.Refresh(clone);
			return clone;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return Engine.components.OfType<T>().FirstOrDefault(c => ((Component)(Object)c).gameObject.activeInHierarchy);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab;
		bool active = true;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			transform = new Transform();
			Attach(transform);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null)
					AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(type);
			Attach(c);
			Engine.Refresh(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (!prefab)
				Engine.components.Add(c);
		}

		internal Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			found.AddRange(components.OfType<T>());
			foreach (Transform child in transform.children)
				child.gameObject.Collect(found, includeInactive);
		}

		public void SendMessage(string methodName, object value = null)
		{
			if (activeInHierarchy)
				foreach (Component c in components.ToArray())
					Engine.Invoke(c, methodName, value);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			// The options argument is ignored, so an object with no receiver is simply skipped, as
			// with DontRequireReceiver in Unity.
			foreach (GameObject go in GetComponentsInChildren<Transform>().Select(t => t.gameObject).ToArray())
				go.SendMessage(methodName);
		}

		public static GameObject Find(string path)
		{
			string[] names = path.Split('/');
			return Engine.objects.FirstOrDefault(go => go.activeInHierarchy && !go.destroyed && Matches(go.transform, names, names.Length - 1));
		}

		static bool Matches(Transform t, string[] names, int i)
		{
			return t != null && t.name == names[i] && (i == 0 || Matches(t.parent, names, i - 1));
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		internal bool awoken, started, live;
		public GameObject gameObject { get; internal set; }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		internal Component Copy() { return (Component)MemberwiseClone(); }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, options); }

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public ConstantForce constantForce { get { return GetComponent<ConstantForce>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public HingeJoint hingeJoint { get { return GetComponent<HingeJoint>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled { get { return _enabled; } set { _enabled = value; Engine.Refresh(this); } }
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine) { Engine.StartRoutine(this, routine); }
		public void StartCoroutine(string methodName) { Engine.StartRoutine(this, (IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null)); }
	}

	public class Transform : Component
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }
		public Quaternion rotation { get; set; }

		public Vector3 position
		{
			// World position here is the parent's world position plus localPosition, ignoring the
			// parent's rotation and scale, which Unity applies to the local offset.
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 p = position;
				SetParent(value);
				position = p;
				Engine.Refresh(gameObject);
			}
		}

		internal void SetParent(Transform value)
		{
			if ((object)_parent != null)
				_parent.children.Remove(this);
			_parent = value;
			if ((object)value != null)
				value.children.Add(this);
		}

		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public Transform FindChild(string name) { return children.FirstOrDefault(c => c.name == name); }
		public Vector3 right { get { return TransformDirection(new Vector3(1, 0, 0)); } }

		public Vector3 TransformDirection(Vector3 v)
		{
			Vector3 e = rotation.eulerAngles * (Mathf.PI / 180f);
			v = new Vector3(v.x * Cos(e.z) - v.y * Sin(e.z), v.x * Sin(e.z) + v.y * Cos(e.z), v.z);
			v = new Vector3(v.x, v.y * Cos(e.x) - v.z * Sin(e.x), v.y * Sin(e.x) + v.z * Cos(e.x));
			return new Vector3(v.x * Cos(e.y) + v.z * Sin(e.y), v.y, -v.x * Sin(e.y) + v.z * Cos(e.y));
		}

		static float Sin(float a) { return (float)Math.Sin(a); }
		static float Cos(float a) { return (float)Math.Cos(a); }
	}
}
