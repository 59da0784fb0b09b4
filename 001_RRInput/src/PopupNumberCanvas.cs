/*
 * Shows short-lived floating text popups on a uGUI Text, taken from a static pool of five that
 * Initialize builds, so Initialize must run before CreateNewPopup. CreateNewPopup returns early
 * offline when the debug HUD is off, and on an online server. Otherwise it takes a free instance,
 * sets its text and colour, starts a two-second alpha fade, parents it to the actor's camera
 * pivot, and sets its scale and drift speed. Update moves it upward each frame and hands it back
 * to the pool once the fade time has passed. Reset restores alpha, scale and position and disables
 * the component, and a scene teardown destroys the instance.
 */
using UnityEngine;
using UnityEngine.UI;
using BradaNo.Tools;

public class PopupNumberCanvas : MonoBehaviour, IResetable
{
    public static Color32 nitroPopupColor = new Color32(32, 211, 236, 255);

    /// <summary>
    /// Our uGUI text object that displays the actual text of our popup
    /// </summary>
    [SerializeField, Tooltip("Our uGUI text object that displays the actual text of our popup")] private Text UI_text;

    /// <summary>
    /// The speed that the icon will slowly float up toward the sky.
    /// </summary>
    [SerializeField, Tooltip("The speed that the icon will slowly float up toward the sky.")] private float FloatUpwardSpeed = 0.1f;
    /// <summary>
    /// Holds the inspector speed, captured in Awake, so a reused instance that was slowed for a
    /// longer-lasting popup gets its normal speed back.
    /// </summary>
    private float defaultFloatUpwardSpeed;
    /// <summary>
    /// Used for all three axes when CreateNewPopup gets a size of 0, its default.
    /// </summary>
    private const float DefaultPopupLocalScale = 3.33f;
    private const float FadeOutDuration = 2f;
    private float momentFadeOutStarted = 0;
    /// <summary>
    /// Shared by every instance and null until Initialize runs.
    /// </summary>
    private static GameObjectPool<PopupNumberCanvas> objectPool;

    void Awake()
    {
        defaultFloatUpwardSpeed = FloatUpwardSpeed;
        RROverseer.TearingDownScene += SceneTeardownHandler;
    }

    void Update()
    {
        // Once more than 2 seconds have passed since the popup started, it goes back to the pool,
        // and the return skips the upward move.
        if (Time.time > momentFadeOutStarted + FadeOutDuration)
        {
            Recycle(this);
            return;
        }
        // This is a fixed step per frame in the local space of the camera pivot, so the drift rate
        // follows the frame rate.
        transform.localPosition += FloatUpwardSpeed * Vector3.up;
    }

    static void Recycle(PopupNumberCanvas popupNumberCanvas)
    {
        objectPool.Recycle(ref popupNumberCanvas);
    }

    void OnDestroy()
    {
        RROverseer.TearingDownScene -= SceneTeardownHandler;
    }

    /// <summary>
    /// The method that creates new popups that appear over the rider.  Current usages include
    /// Points, surge, and score popups.  They are visual only, so they are fire and forget.
    /// </summary>
    /// <param name="popupCreationPoint"></param>
    /// <param name="textToDisplay"></param>
    /// <param name="textColor"></param>
    public static void CreateNewPopup(Vector3 popupCreationPoint, RRActor actorToFollow, string textToDisplay, Color textColor, bool letTextMeshPersistLonger = false, float size = 0)
    {
        if (!OnlineMultiplayerController.onlineModeOn && RRDebug.DisableHUDElements)
        {
            return;
        }

        if (OnlineMultiplayerController.onlineModeOn && OnlineMultiplayerController.Instance.thisComputerIsServer)
        {
            return;
        }

        // When the pool has no free instance to give, the popup is dropped.
        PopupNumberCanvas instance = objectPool.GetFree();
        if (instance == null)
            return;

        //Pop it in
        instance.enabled = true;
        instance.transform.position = popupCreationPoint;
        instance.transform.rotation = Quaternion.identity;

        //Configure as necessary
        instance.UI_text.text = textToDisplay;
        instance.UI_text.color = textColor;
        // Fades to zero alpha over the same 2 seconds that Update uses as the lifetime, and
        // ignores time scale.
        instance.UI_text.CrossFadeAlpha(0f, FadeOutDuration, true);

        instance.momentFadeOutStarted = Time.time;

        // Runs after the world position is set, so it turns the popup to face along the camera and
        // parents it to the pivot.
        instance.GluePopupToPlayerCamera(actorToFollow);

        if (size != 0)
            instance.transform.localScale = new Vector3(size, size, size);
        else
            instance.transform.localScale = new Vector3(DefaultPopupLocalScale, DefaultPopupLocalScale, DefaultPopupLocalScale);

        // The speed is set in both branches because a pooled instance keeps whatever speed its
        // last use left it with.
        if (letTextMeshPersistLonger)
        {
            instance.FloatUpwardSpeed = 0.05f;
        }
        else
        {
            instance.FloatUpwardSpeed = instance.defaultFloatUpwardSpeed;
        }
    }

    public void GluePopupToPlayerCamera(RRActor actor)
    {
        PlayerCameraPivot actorCameraPivot = actor.UnchangingElements.myCameraPivot;
        if (actorCameraPivot != null)
        {
            Transform cameraTransform = actorCameraPivot.transform;
            transform.forward = cameraTransform.forward;
            transform.SetParent(cameraTransform);
        }

        else
        {
            PDLogger.LogWarning(this, "Attempting to glue a 3d popup to an actor that doesn't have a camera pivot!");
        }
    }

    public void Reset()
    {
        // A zero-length cross-fade brings alpha straight back to 1, because the last use faded it
        // to 0.
        UI_text.CrossFadeAlpha(1f, 0f, true);
        transform.localScale = Vector3.one;
        this.transform.position = Vector3.zero;
        // Disabling stops Update until CreateNewPopup sets enabled again.
        enabled = false;
    }

    public static void Initialize()
    {
        // Places the pool under the scene manager's dynamic object container when there is one,
        // and otherwise in a new root object.
        GameObject poolContainer = Manager<RRSceneManager>.Instance != null ?  Manager<RRSceneManager>.Instance.DynamicObjectContainer.AddNewChild("PopupNumberCanvasPool") : new GameObject("PopupNumberCanvasPool");
        PopupNumberCanvas prefab = GameObject.Instantiate(Manager<RROverseer>.Instance.GeneralData.PopupNumberPrefab);
        prefab.transform.SetParent(poolContainer.transform);
        objectPool = new GameObjectPool<PopupNumberCanvas>(prefab, 5);
    }

    private void SceneTeardownHandler()
    {
        if (this != null)
        {
            GameObject.Destroy(this.gameObject);
        }
    }
}
