using UnityEngine;

namespace BradaNo.Tools
{
	/// <summary>
	/// Base of a singleton component: the first one awake becomes the Instance; it stops being the Instance
	/// when it is destroyed.
	/// </summary>
	public abstract class Manager<T> : MonoBehaviour where T : Manager<T>
	{
		public static T Instance { get; set; }

		/// <summary>Makes this the Instance; false when another one already is, so overrides can stop.</summary>
		protected virtual bool Awake()
		{
			if (Instance != null && Instance != this)
			{
				PDLogger.LogWarningFormat(this, "A second {0} was ignored; there is one already.", typeof(T).Name);
				return false;
			}
			Instance = (T)this;
			return true;
		}

		protected virtual void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}
	}
}
