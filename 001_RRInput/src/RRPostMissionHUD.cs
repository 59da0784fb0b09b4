using UnityEngine;

/// <summary>
/// The HUD a player sees after a mission ends: the mission-failed message on its own canvas.
/// </summary>
public class RRPostMissionHUD : MonoBehaviour
{
    [SerializeField]
    private GameObject missionFailMessage = null;

    /// <summary>
    /// The actor of the player this HUD belongs to.
    /// </summary>
    public RRActor AssociatedActor { get; set; }

    public void HideMissionFailHUDMessageAndCanvas()
    {
        if (missionFailMessage != null)
        {
            missionFailMessage.SetActive(false);
        }
        gameObject.SetActive(false);
    }
}
