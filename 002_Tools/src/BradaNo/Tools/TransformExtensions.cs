using UnityEngine;

namespace BradaNo.Tools
{
	/// <summary>
	/// <see cref="Transform"/> extensions
	/// </summary>
	public static class TransformExtensions
	{
		/// <summary>
		/// Sets local position x
		/// </summary>
		public static void SetLocalX(this Transform transform, float x)
		{
			Vector3 position = transform.localPosition;
			position.x = x;
			transform.localPosition = position;
		}

		/// <summary>
		/// Sets local position y
		/// </summary>
		public static void SetLocalY(this Transform transform, float y)
		{
			Vector3 position = transform.localPosition;
			position.y = y;
			transform.localPosition = position;
		}

		/// <summary>
		/// Sets local position z
		/// </summary>
		public static void SetLocalZ(this Transform transform, float z)
		{
			Vector3 position = transform.localPosition;
			position.z = z;
			transform.localPosition = position;
		}

		/// <summary>
		/// Sets local position x and y
		/// </summary>
		public static void SetLocalXY(this Transform transform, float x, float y)
		{
			Vector3 position = transform.localPosition;
			position.x = x;
			position.y = y;
			transform.localPosition = position;
		}



		/// <summary>
		/// Sets global position x
		/// </summary>
		public static void SetGlobalX(this Transform transform, float x)
		{
			Vector3 position = transform.position;
			position.x = x;
			transform.position = position;
		}

		/// <summary>
		/// Sets global position y
		/// </summary>
		public static void SetGlobalY(this Transform transform, float y)
		{
			Vector3 position = transform.position;
			position.y = y;
			transform.position = position;
		}

		/// <summary>
		/// Sets global position z
		/// </summary>
		public static void SetGlobalZ(this Transform transform, float z)
		{
			Vector3 position = transform.position;
			position.z = z;
			transform.position = position;
		}

		/// <summary>
		/// Sets global position x and y
		/// </summary>
		public static void SetGlobalXY(this Transform transform, float x, float y)
		{
			Vector3 position = transform.position;
			position.x = x;
			position.y = y;
			transform.position = position;
		}



		/// <summary>
		/// Creates a new <see cref="GameObject"/> and adds it as a child of this one, using the given
		/// local position, rotation and scale or the identity values where none are given.
		/// </summary>
		public static Transform AddNewChild(this Transform trans, string name, Vector3? localPosition = null,
			Quaternion? localRotation = null, Vector3? localScale = null)
		{
			var child = new GameObject(name).transform;
			localPosition = localPosition.GetValueOrDefault(Vector3.zero);
			localRotation = localRotation.GetValueOrDefault(Quaternion.identity);
			localScale = localScale.GetValueOrDefault(Vector3.one);

			child.parent = trans;
			child.localPosition = localPosition.Value;
			child.localRotation = localRotation.Value;
			child.localScale = localScale.Value;
			return child;
		}

		/// <summary>
		/// Adds the `<paramref name="child"/>` as a child of this one.
		/// </summary>
		public static void AddChild(this Transform trans, Transform child, Vector3? localPosition = null,
			Quaternion? localRotation = null, Vector3? localScale = null)
		{
			child.parent = trans;

			if (localPosition.HasValue)
			{
				child.localPosition = localPosition.Value;
			}

			if (localRotation.HasValue)
			{
				child.localRotation = localRotation.Value;
			}

			if (localScale.HasValue)
			{
				child.localScale = localScale.Value;
			}
		}

		/// <summary>
		/// Adds the `<paramref name="child"/>` as a child of this one.
		/// </summary>
		public static void AddChild(this Transform trans, Transform child, bool resetTransformValues)
		{
			child.parent = trans;
			if (resetTransformValues)
			{
				child.localPosition = Vector3.zero;
				child.localRotation = Quaternion.identity;
				child.localScale = Vector3.one;
			}
		}

		/// <summary>
		/// Gets the component of type `<typeparamref name="T"/>` from the GameObject of this `<paramref name="transform"/>` or
		/// adds a new one if it doesn't already exist.
		/// </summary>
		public static T GetOrAddComponent<T>(this Transform transform) where T : Component
			=> transform.gameObject.GetOrAddComponent<T>();

		/// <summary>
		/// Gets the component of type `<typeparamref name="T"/>` from the GameObject of this `<paramref name="transform"/>` or
		/// adds a new one if it doesn't already exist.
		/// </summary>
		public static T GetOrAddComponent<T>(this Transform transform, out bool addedComponent) where T : Component
			=> transform.gameObject.GetOrAddComponent<T>(out addedComponent);
	} //End class
} //End namespace
