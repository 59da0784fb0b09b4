/*
 * Writes a console line for each Unity lifecycle and serialization callback whose log flag is set,
 * tagging it with a frame number, the instance ID and the event name. All callbacks route through
 * LogEvent, which picks the format from the current thread and whether the game is playing. An
 * edit-mode frame counter lives in a static field that OnEditorUpdate advances.
 */
using System.Threading;
using UnityEngine;

namespace BradaNo.Tools
{
    public class MBLogger : MonoBehaviour, ISerializationCallbackReceiver
    {
        public bool logConstructor = false;
        public bool logDestructor = false;
        public bool logStart = false;
        public bool logAwake = false;
        public bool logUpdate = false;
        public bool logOnEnable = true;
        public bool logOnDisable = true;
        public bool logOnDestroy = false;
        public bool logOnLevelWasLoaded = false;
        public bool logOnDrawGizmos = false;
        public bool logOnDrawGizmosSelected = false;
        public bool logOnGUI = false;
        public bool logReset = false;
        public bool logOnValidate = false;
        public bool logOnAfterDeserialize = false;
        public bool logOnBeforeSerialize = false;

        /// <summary>
        /// Shared by all instances. It is printed in place of Time.frameCount when not playing, and
        /// only OnEditorUpdate changes it.
        /// </summary>
        static uint editorUpdateFrameCount = 0;

        /// <summary>
        /// Field initializers run before this body, but Unity applies serialized inspector values
        /// after construction, so logConstructor here still holds its declared default.
        /// </summary>
        public MBLogger()
        {
            if(logConstructor)
                LogEvent(this, "Constructor");
        }

        #region Basic
        static MBLogger()
        {
#if UNITY_EDITOR
            UnityEditor.EditorApplication.update += OnEditorUpdate;
#endif
            LogEvent(null, "Static Constructor");
        }

        /// <summary>
        /// Finalizers run on the runtime's finalizer thread rather than the main thread, so this
        /// event takes LogEvent's off-main-thread format.
        /// </summary>
        ~MBLogger()
        {
            if(logDestructor)
                LogEvent(this, "Destructor");
        }
        #endregion

        #region MonoBehaviours
        void Start()
        {
            if(logStart)
                LogEvent(this, "Start");
        }

        void Awake()
        {
            if(logAwake)
                LogEvent(this, "Awake");
        }

        void OnEnable()
        {
            if (logOnEnable)
                LogEvent(this, "OnEnable");
        }

        /// <summary>
        /// Appends the frame's deltaTime, so with the flag on this logs once per Update call.
        /// </summary>
        void Update()
        {
            if(logUpdate)
                LogEvent(this, "Update " + Time.deltaTime);
        }

        void OnDisable()
        {
            if (logOnDisable)
                LogEvent(this, "OnDisable");
        }

        void OnDestroy()
        {
            if (logOnDestroy)
                LogEvent(this, "OnDestroy");
        }

        void OnLevelWasLoaded()
        {
            if (logOnLevelWasLoaded)
                LogEvent(this, "OnLevelWasLoaded");
        }

        void OnDrawGizmos()
        {
            if (logOnDrawGizmos)
                LogEvent(this, "OnDrawGizmos");
        }

        void OnDrawGizmosSelected()
        {
            if (logOnDrawGizmosSelected)
                LogEvent(this, "OnDrawGizmosSelected");
        }

        void OnGUI()
        {
            if (logOnGUI)
                LogEvent(this, "OnGUI");
        }

        void Reset()
        {
            if (logReset)
                LogEvent(this, "Reset");
        }

        void OnValidate()
        {
            if (logOnValidate)
                LogEvent(this, "OnValidate");
        }
        #endregion

        #region ISerializationCallbackReceiver
        /// <summary>
        /// Unity may call the serialization callbacks off the main thread, where LogEvent prints
        /// question marks instead of a frame number.
        /// </summary>
        public void OnAfterDeserialize()
        {
            if(logOnAfterDeserialize)
                LogEvent(this, "OnAfterDeserialize");
        }

        public void OnBeforeSerialize()
        {
            if (logOnBeforeSerialize)
                LogEvent(this, "OnBeforeSerialize");
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Uses Debug.LogFormat with the instance as context, so selecting the entry points at the
        /// object. For example, while playing at frame 120 with ID 4242, Start gives "120 (R) -
        /// 4242 - Start". In edit mode, R becomes E and the number is editorUpdateFrameCount.
        /// </summary>
        static void LogEvent(MBLogger instance, string eventName)
        {
            string instanceId = !object.Equals(instance, null) ? instance.GetInstanceID().ToString() : "Static";
            int threadId = Thread.CurrentThread.ManagedThreadId;

            if (threadId == 1) //0 static and 1 = main
            {
                if (Application.isPlaying)
                    Debug.LogFormat(instance, "{0} (R) - {1} - {2}", Time.frameCount, instanceId, eventName);
                else
                    Debug.LogFormat(instance, "{0} (E) - {1} - {2}", editorUpdateFrameCount, instanceId, eventName);
            }
            else
                Debug.LogFormat(instance, "?? (?) - {0} - {1} (Loading Thread)", instanceId, eventName);
        }
        #endregion

        #region Attribute Methods
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void RuntimeInitializeOnLoad_BeforeSceneLoad()
        {
            LogEvent(null, "RuntimeInitializeOnLoadMethod BeforeSceneLoad");
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        static void RuntimeInitializeOnLoad_AfterSceneLoad()
        {
            LogEvent(null, "RuntimeInitializeOnLoadMethod AfterSceneLoad");
        }
        #endregion

        #region Events
        /// <summary>
        /// Advances the edit-mode frame number that LogEvent prints on E lines.
        /// </summary>
        static void OnEditorUpdate()
        {
            ++editorUpdateFrameCount;
        }
        #endregion
    }
}
