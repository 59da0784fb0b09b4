/*
 * A single persistent object that lets code without its own component receive Unity messages and
 * run coroutines. It is created before the first scene loads and kept across scene loads. Each
 * forwarded message raises a static event, and the static Execute helpers start coroutines on this
 * object. Handlers added to the static events stay until they are removed.
 */
using System;
using System.Collections;
using BradaNo.Tools;
using UnityEngine;

public class MonoBehaviourProxy : MonoBehaviour {

	private static MonoBehaviourProxy instance;

	public MonoBehaviourProxy() : base()
	{

	}

	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	private static void Initialize()
	{
		// Creating the object with the component runs Awake immediately, which already stores the
		// instance. The next assignment stores the same component again.
		GameObject go = new GameObject( "MonoBehaviour Proxy", typeof(MonoBehaviourProxy) );
		MonoBehaviourProxy.DontDestroyOnLoad( go );
		MonoBehaviourProxy.instance = go.GetComponent< MonoBehaviourProxy >();
	}

	public static MonoBehaviourProxy Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake()
	{
		// Any later copy, such as one placed in a scene, destroys its own GameObject, so only the
		// first copy stays.
		if( instance != null )
		{
			Destroy( gameObject );
		}
		else
		{
			instance = this;
		}
	}

	private void OnDestroy()
	{
		// Only the stored instance clears the field, so destroying a duplicate leaves it intact.
		if( instance == this )
		{
			instance = null;
		}
	}

	public static event Action onUpdate;
	private void Update()
	{
		if( onUpdate != null )
		{
			onUpdate();
		}
	}

	public static event Action onLateUpdate;
	private void LateUpdate()
	{
		if( onLateUpdate != null )
		{
			onLateUpdate();
		}
	}

	public static event Action onFixedUpdate;
	private void FixedUpdate()
	{
		if( onFixedUpdate != null )
		{
			onFixedUpdate();
		}
	}

	/// <summary>
	/// Raised with the loaded level's index.
	/// </summary>
	public static event Action<int> onLevelWasLoaded;
	private void OnLevelWasLoaded(int level)
	{
		if( onLevelWasLoaded != null )
		{
			onLevelWasLoaded( level );
		}
	}

	public static event Action< bool > onApplicationFocus;
	private void OnApplicationFocus(bool focus)
	{
		if( onApplicationFocus != null )
		{
			onApplicationFocus( focus );
		}
	}

	public static event Action< bool > onApplicationPause;
	private void OnApplicationPause(bool pause)
	{
		if( onApplicationPause != null )
		{
			onApplicationPause( pause );
		}
	}

	public static event Action onApplicationQuit;
	private void OnApplicationQuit()
	{
		if( onApplicationQuit != null )
		{
			onApplicationQuit();
		}
	}

	/// <summary>
	/// OnDrawGizmos and OnValidate are editor messages, so these two events are raised in the
	/// editor only.
	/// </summary>
	public static event Action onDrawGizmos;
	private void OnDrawGizmos()
	{
		if( onDrawGizmos != null )
		{
			onDrawGizmos();
		}
	}

	public static event Action onValidateAction;
	private void OnValidate()
	{
		if( onValidateAction != null )
		{
			onValidateAction();
		}
	}

	/// <summary>
	/// These helpers need the instance to exist. After it is destroyed the field is null and
	/// starting a coroutine throws.
	/// </summary>
	public static Coroutine Execute(IEnumerator routine)
	{
		return instance.StartCoroutine( routine );
	}

	public static void HaltCoroutine(Coroutine coroutine)
	{
		instance.StopCoroutine( coroutine );
	}

	public static Coroutine ExecuteAfterDelay(float delay, Action action)
	{
		return MonoBehaviourExtensions.ExecuteAfterDelay( instance, delay, action );
	}

	/// <summary>
	/// Unlike ExecuteAfterFrames, this returns no Coroutine, so the caller cannot stop the wait. A
	/// frameCount of 0 runs the action at once.
	/// </summary>
	public static void ExecuteActionAfterFrames(int frameCount, Action action)
	{
		Instance.StartCoroutine( WaitAndThenExecuteAction( frameCount, action ) );
	}

	private static IEnumerator WaitAndThenExecuteAction(int frameCount, Action action)
	{
		for( int i = 0; i < frameCount; i++ )
		{
			yield return null;
		}

		action();
	}

	public static Coroutine ExecuteAfterFrames(int frameCount, Action action)
	{
		return MonoBehaviourExtensions.ExecuteAfterFrames( instance, frameCount, action );
	}

	public static Coroutine ExecuteUponCondition(Func<bool> condition, Action action)
	{
		return MonoBehaviourExtensions.ExecuteUponCondition( instance, condition, action );
	}

}
