// Stand-in for the engine's GameObject (UnityEngine): components, activation, tags, layers and Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool keptOnLoad;
		internal bool isPrefab;
		bool selfActive = true;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type type in components) AddComponent(type);
		}
		internal GameObject(string name, bool bare)
		{
			this.name = name;
			all.Add(this);
			var t = new Transform();
			t.AttachTo(this);
			transform = t;
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool CompareTag(string tag) { return this.tag == tag; }

		public bool activeSelf { get { return selfActive; } internal set { selfActive = value; } }
		public bool activeInHierarchy
		{
			get { return selfActive && !isDestroyed && !isPrefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == selfActive) return;
			bool wasActive = activeInHierarchy;
			selfActive = value;
			bool isActive = activeInHierarchy;
			if (wasActive == isActive) return;
			if (isActive) AwakenTree(); else DisableTree(this);
		}
		/// <summary>A user-interface object is placed by a RectTransform, as the engine gives it one.</summary>
		internal void UseRectTransform()
		{
			if (transform is RectTransform) return;
			Transform old = transform;
			var rect = new RectTransform();
			rect.AttachTo(this);
			components.Remove(rect);
			components[components.IndexOf(old)] = rect;
			old.MoveInto(rect);
			transform = rect;
			old.isDestroyed = true;
		}

		internal void SetActiveTreeChanged() { DisableTree(this); }

		/// <summary>Sends Awake/OnEnable to the components of an active tree that haven't had them.</summary>
		internal void AwakenTree()
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray()) c.Activate();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.AwakenTree();
		}

		static void DisableTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) c.Deactivate();
			foreach (Transform child in go.transform.children.ToArray()) DisableTree(child.gameObject);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) || type == typeof(Canvas)) UseRectTransform();
			var c = (Component)Activator.CreateInstance(type, true);
			c.AttachTo(this);
			c.Activate();
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => c && type.IsInstanceOfType(c)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c && c.GetType().Name == type); }
		public T[] GetComponents<T>() { return components.Where(c => c && c is T).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return components.Where(c => c && type.IsInstanceOfType(c)).ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return InChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return InChildren(type, includeInactive).ToArray(); }
		public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			for (Transform t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents<T>());
			return found.ToArray();
		}

		internal IEnumerable<Component> InChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			foreach (Component c in components) if (c && type.IsInstanceOfType(c)) yield return c;
			foreach (Transform child in transform.children.ToArray())
				foreach (Component c in child.gameObject.InChildren(type, includeInactive)) yield return c;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (Component c in components.ToArray()) received |= Player.SendMessageTo(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>
		/// Makes a prefab: an asset that belongs to no scene, is never awake and survives scene loads; Instantiate makes
		/// live copies of it. (What the engine loads from the project's assets.)
		/// </summary>
		public static GameObject CreatePrefab(string name)
		{
			var prefab = new GameObject(name, true);
			prefab.isPrefab = true;
			prefab.keptOnLoad = true;
			return prefab;
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				GameObject root = all.FirstOrDefault(g => g && g.activeInHierarchy && g.transform.parent == null && g.name == parts[0]);
				Transform found = root == null ? null : root.transform.Find(parts[1]);
				return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
			}
			return all.FirstOrDefault(g => g && g.activeInHierarchy && g.name == name);
		}
		public static GameObject FindGameObjectWithTag(string tag) { return all.FirstOrDefault(g => g && g.activeInHierarchy && g.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return all.Where(g => g && g.activeInHierarchy && g.tag == tag).ToArray(); }

		internal override void DestroyNow()
		{
			if (isDestroyed) return;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray()) if (!(c is Transform)) c.DestroyNow();
			transform.SetParent(null, true);
			transform.isDestroyed = true;
			all.Remove(this);
			isDestroyed = true;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
