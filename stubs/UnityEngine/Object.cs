// Stand-in for the engine's Object (UnityEngine): names, instance ids, the engine's null semantics for destroyed
// objects, Instantiate, Destroy at the end of the frame, FindObjectOfType(s) and DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int nextInstanceId;
		int instanceId = ++nextInstanceId;
		string objectName = "";
		internal bool isDestroyed;
		internal bool destroyQueued;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return instanceId; }
		public override bool Equals(object other) { return other is Object ? this == (Object)other : (other == null && IsNull(this)); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.isDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		/// <summary>Destroys the object at the end of the frame (or after t seconds).</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (IsNull(obj)) return;
			if (t > 0f) Player.Schedule(Time.time + t, () => Destroy(obj));
			else Player.QueueDestroy(obj);
		}
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }
		internal virtual void DestroyNow() { isDestroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.transform.root.gameObject.keptOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in GameObject.all.ToArray())
			{
				if (!go || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (c && type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled)) found.Add(c);
			}
			foreach (Object asset in ScriptableObject.all) if (asset && type.IsInstanceOfType(asset)) found.Add(asset);
			return found.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			T copy = (T)Clone(original, parent);
			Transform t = TransformOf(copy);
			if (t != null && !worldPositionStays) { Transform o = TransformOf(original); t.localPosition = o.localPosition; t.localRotation = o.localRotation; t.localScale = o.localScale; }
			return copy;
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Instantiate(original, position, rotation, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			T copy = (T)Clone(original, parent);
			Transform t = TransformOf(copy);
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}
		public static Object Instantiate(Object original) { return Clone(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate<Object>(original, position, rotation); }

		static Transform TransformOf(Object o) { return o is GameObject ? ((GameObject)o).transform : o is Component ? ((Component)o).transform : null; }

		static Object Clone(Object original, Transform parent)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is Component)
				return ((GameObject)Clone(((Component)original).gameObject, parent)).GetComponent(original.GetType());
			if (!(original is GameObject))
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.instanceId = ++nextInstanceId;
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject) ScriptableObject.all.Add((ScriptableObject)copy);
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var source = (GameObject)original;
			GameObject root = CloneTree(source, map);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
				if (pair.Value is Component && !(pair.Value is Transform)) RemapFields(pair.Value, map);
			root.transform.SetParent(parent, true);
			root.transform.localPosition = source.transform.localPosition;
			root.transform.localRotation = source.transform.localRotation;
			root.transform.localScale = source.transform.localScale;
			root.activeSelf = source.activeSelf;
			root.AwakenTree();
			return root;
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name, true) { tag = source.tag, layer = source.layer };
			if (source.transform is RectTransform) copy.UseRectTransform();
			copy.activeSelf = source.activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || !c) continue;
				var cc = (Component)c.MemberwiseClone();
				cc.instanceId = ++nextInstanceId;
				cc.AttachTo(copy);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children.ToArray())
				((GameObject)CloneTree(child.gameObject, map)).transform.SetParent(copy.transform, false);
			return copy;
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// Gives a clone its own copy of what the engine serializes by value (serializable classes and structs in its
		// serialized fields, and in arrays and lists of them), and points references into the cloned tree at the clone's objects.
		// What the engine doesn't serialize in the game's own classes, the clone has as its constructor leaves it, as the
		// engine builds a clone (the stand-ins keep their state as they hold it).
		static void RemapFields(object target, Dictionary<Object, Object> map, int depth = 0)
		{
			object fresh = null;
			bool constructed = target.GetType().IsValueType || target.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
			for (Type type = target.GetType(); type != null && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
			{
				if (type.Assembly == typeof(Object).Assembly && type.Namespace == "UnityEngine") continue;
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = field.IsPublic ? !field.IsNotSerialized : field.IsDefined(typeof(SerializeField), false);
					if (!serialized && constructed && type.Assembly != typeof(Object).Assembly)
					{
						fresh = fresh ?? Activator.CreateInstance(target.GetType(), true);
						field.SetValue(target, field.GetValue(fresh));
						continue;
					}
					object value = field.GetValue(target);
					object mapped = RemapValue(value, map, serialized && depth < 10 ? depth + 1 : -1);
					if (!ReferenceEquals(mapped, value)) field.SetValue(target, mapped);
				}
			}
		}

		// depth < 0: the value is shared, not copied (only references into the tree are remapped).
		static object RemapValue(object value, Dictionary<Object, Object> map, int depth)
		{
			Object asObject = value as Object;
			if (!ReferenceEquals(asObject, null))
			{
				Object mapped;
				return map.TryGetValue(asObject, out mapped) ? mapped : value;
			}
			var array = value as Array;
			if (array != null)
			{
				var copy = (Array)array.Clone();
				if (!array.GetType().GetElementType().IsPrimitive)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(RemapValue(copy.GetValue(i), map, depth), i);
				return copy;
			}
			var list = value as IList;
			if (list != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(RemapValue(item, map, depth));
				return copy;
			}
			if (depth >= 0 && value != null && IsSerializedByValue(value.GetType()))
			{
				object copy = memberwiseClone.Invoke(value, null);
				RemapFields(copy, map, depth);
				return copy;
			}
			return value;
		}

		static bool IsSerializedByValue(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Delegate).IsAssignableFrom(type)) return false;
			if ((type.Namespace != null && type.Namespace.StartsWith("System")) || (type.IsValueType && type.Assembly == typeof(Object).Assembly)) return false;
			return type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false);
		}
	}

	public class ScriptableObject : Object
	{
		internal static readonly List<ScriptableObject> all = new List<ScriptableObject>();
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) { return CreateInstance(type, null); }
		/// <summary>Makes an instance whose fields are filled before its Awake and OnEnable, as an asset is loaded.</summary>
		public static ScriptableObject CreateInstance(Type type, Action<ScriptableObject> fill)
		{
			var instance = (ScriptableObject)Activator.CreateInstance(type, true);
			instance.name = "";
			all.Add(instance);
			if (fill != null) fill(instance);
			Player.SendMessageTo(instance, "Awake");
			Player.SendMessageTo(instance, "OnEnable");
			return instance;
		}
		internal override void DestroyNow() { Player.SendMessageTo(this, "OnDisable"); Player.SendMessageTo(this, "OnDestroy"); all.Remove(this); base.DestroyNow(); }
	}
}
