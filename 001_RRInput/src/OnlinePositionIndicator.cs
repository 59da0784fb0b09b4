/*
 * The marker that hangs above an online vehicle so players can find each other. One is made for each vehicle that
 * asks to be followed; it keeps to the vehicle at its offset and goes when the vehicle does.
 */
using UnityEngine;

public class OnlinePositionIndicator : MonoBehaviour
{
    public RRActor thisIndicatorsActor;

    private Transform transformToFollow;
    private Vector3 positionOffset;

    /// <summary>Makes a marker that follows the vehicle at the offset, and lists it with the online controller.</summary>
    public static OnlinePositionIndicator SetTransformToFollow(Transform vehicleTransform, Vector3 offset)
    {
        var indicator = new GameObject("Online Position Indicator").AddComponent<OnlinePositionIndicator>();
        indicator.transformToFollow = vehicleTransform;
        indicator.positionOffset = offset;
        indicator.thisIndicatorsActor = vehicleTransform != null ? vehicleTransform.GetComponentInParent<RRActor>() : null;
        if (OnlineMultiplayerController.Instance != null)
        {
            OnlineMultiplayerController.Instance.listOfOnlinePositionIndicators.Add(indicator);
        }
        indicator.LateUpdate();
        return indicator;
    }

    private void LateUpdate()
    {
        if (transformToFollow == null)
        {
            Destroy(gameObject);
            return;
        }
        transform.position = transformToFollow.position + positionOffset;
    }

    private void OnDestroy()
    {
        if (OnlineMultiplayerController.Instance != null)
        {
            OnlineMultiplayerController.Instance.listOfOnlinePositionIndicators.Remove(this);
        }
    }
}
