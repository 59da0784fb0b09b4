/*
 * A message shown in the world during an online game (kills, arrivals, "reviving in..."): a text that hangs at an
 * offset above an actor (or, without one, in front of this computer's player), and goes away after its duration.
 */
using UnityEngine;
using UnityEngine.UI;

public class Online_PopupMessageCanvas : MonoBehaviour
{
    private Text label;
    private RRActor actorToFollow;
    private Vector3 offset;
    private bool fadeOut;
    private bool rise;
    private bool faceCamera;
    private float duration;
    private float timeShown;

    /// <summary>
    /// Shows text in color for duration seconds at offset from follow (or from this computer's player when follow is null).
    /// fadeOut fades it over its duration, rise lifts it a little each second, faceCamera turns it to the camera.
    /// </summary>
    public static Online_PopupMessageCanvas CreateNewPopup(Vector3 offset, RRActor follow, string text, Color color, float duration,
        bool fadeOut = false, bool rise = false, bool faceCamera = false)
    {
        var popupObject = new GameObject("Online Popup Message");
        var popup = popupObject.AddComponent<Online_PopupMessageCanvas>();
        popup.label = popupObject.AddComponent<Text>();
        popup.label.color = color;
        popup.actorToFollow = follow;
        popup.fadeOut = fadeOut;
        popup.rise = rise;
        popup.faceCamera = faceCamera;
        popup.duration = duration;
        popup.timeShown = Time.time;
        popup.SetText(text, offset);
        Destroy(popupObject, duration);
        return popup;
    }

    /// <summary>Changes the text (null keeps it) and the offset.</summary>
    public void SetText(string text, Vector3 newOffset)
    {
        if (text != null)
        {
            label.text = text;
        }
        offset = newOffset;
        Place();
    }

    private void LateUpdate()
    {
        if (fadeOut && duration > 0f)
        {
            Color color = label.color;
            color.a = Mathf.Clamp01(1f - (Time.time - timeShown) / duration);
            label.color = color;
        }
        Place();
    }

    void Place()
    {
        Transform anchor = null;
        if (actorToFollow != null)
        {
            anchor = actorToFollow.VehicleTransform;
        }
        else if (OnlineMultiplayerController.Instance != null && OnlineMultiplayerController.Instance.localActorOnThisComputer != null)
        {
            anchor = OnlineMultiplayerController.Instance.localActorOnThisComputer.VehicleTransform;
        }
        Vector3 lift = rise ? Vector3.up * (Time.time - timeShown) : Vector3.zero;
        transform.position = (anchor != null ? anchor.position : Vector3.zero) + offset + lift;
        if (faceCamera && Camera.main != null)
        {
            transform.rotation = Quaternion.LookRotation(transform.position - Camera.main.transform.position);
        }
    }
}
