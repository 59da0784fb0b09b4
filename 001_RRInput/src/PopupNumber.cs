using UnityEngine;
using BradaNo.Tools;
#pragma warning disable 618

public class PopupNumber : MonoBehaviour
{
    public static Color32 nitroPopupColor = new Color32(32, 211, 236, 255);

    /// <summary>
    /// Our uGUI text object that displays the actual text of our popup
    /// </summary>
    [SerializeField, Tooltip("Our uGUI text object that displays the actual text of our popup")] private UILabel UI_text;

    /// <summary>
    /// The speed that the icon will slowly float up toward the sky.
    /// </summary>
    [SerializeField, Tooltip("The speed that the icon will slowly float up toward the sky.")] private float FloatUpwardSpeed = 0.1f;
    private const float FadeOutDuration = 2f;
    private float momentFadeOutStarted = 0;

    void Awake()
    {
        RROverseer.TearingDownScene += SceneTeardownHandler;
    }

    void Update()
    {
        if (this.gameObject != null)
        {
            if (Time.time > momentFadeOutStarted + FadeOutDuration)
            {
                GameObject.Destroy(this.gameObject);
                return;
            }
            transform.localPosition += FloatUpwardSpeed * Vector3.up;
        }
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
    public static void CreateNewPopup(Vector3 popupCreationPoint, string textToDisplay, Color textColor, bool letTextMeshPersistLonger = false)
    {
        // Create the popup
        GameObject popupInstance = UnityEngine.Object.Instantiate(GUIManager.StoreMenu.floatingNumberPrefab, popupCreationPoint, Quaternion.identity);
        popupInstance.SetActive(true);
        PopupNumber popupInstanceScript = popupInstance.GetComponent<PopupNumber>();

        // Set the text value of the popup and the rotation
        popupInstanceScript.UI_text.text = textToDisplay;
        popupInstanceScript.UI_text.color = textColor;
        popupInstanceScript.momentFadeOutStarted = Time.time;
        popupInstanceScript.transform.SetParent(GUIManager.GUICamera.transform, true);
        popupInstanceScript.transform.localScale = Vector3.one;
        popupInstanceScript.transform.localRotation = Quaternion.identity;

        if (letTextMeshPersistLonger)
        {
            popupInstanceScript.FloatUpwardSpeed = 0.05f;
        }
    }

    public void GluePopupToPlayerCamera (RRActor actor)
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

    public void Initialize(string text)
    {
        momentFadeOutStarted = Time.time;
        UI_text.text = text;
    }

    private void SceneTeardownHandler()
    {
        if (this != null)
        {
            GameObject.Destroy(this.gameObject);
        }
    }
}
