/*
 * Sets a police bike's light flare brightness every frame from its distance to the viewing camera.
 * In online mode, Update first waits until the local player is set up. Once the bike's actor
 * exists, it stores the camera transform and the bike. Only on later frames does it call
 * ScalePoliceFlare.
 */
using UnityEngine;

public class PoliceBikeFlareScaler : FlareBrightnessScaler
{
    [Tooltip("We need this reference so we can figure out if we're on camera or not.")]
    public RRBikeAttributes myBikeAttributes;

    private const float MinPolicelightFlareBrightness = 0.05f;
    private const float MaxPolicelightFlareBrightness = 0.6f;
    private const float MaxDistanceFromPlayerCamForMinFlareBrightness = 130f;
    private bool hasReferenceToAssociatedActor = false;
    private RRBike associatedBike;

    void Update()
    {
        if ( OnlineMultiplayerController.onlineModeOn && !OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp )
        {
            return;
        }

        if( hasReferenceToAssociatedActor )
        {
            ScalePoliceFlare();
        }
        else if ( myBikeAttributes.associatedActor != null )
        {
            if ( !OnlineMultiplayerController.onlineModeOn )
            {
                // Offline, the first player's camera is the reference; online, it is the camera of
                // the player on this machine.
                playerOneCameraTransform = RRGameMode.Current.Players[0].rrCamera.transform;
            }
            else
            {
                playerOneCameraTransform = OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer.rrCamera.transform;
            }

            associatedBike = myBikeAttributes.associatedActor.Bike;
            // Set last so these lookups run only once; the flare is first scaled on the next
            // frame.
            hasReferenceToAssociatedActor = true;
        }
    }

    private void ScalePoliceFlare()
    {
        if (associatedBike.isInViewOfCamera)
        {
            float distance = Vector3.Distance( transform.position, playerOneCameraTransform.position );
            // Brightness falls linearly from 0.6 at the camera to the 0.05 floor at about 119
            // units. For example, at 65 units it is (1 - 0.5) * 0.6 = 0.3.
            float brightness = Mathf.Max( MinPolicelightFlareBrightness, ( 1f - ( distance / MaxDistanceFromPlayerCamForMinFlareBrightness ) ) * MaxPolicelightFlareBrightness );
            SetFlareBrightness( brightness );
        }
        else
        {
            SetFlareBrightness( MinPolicelightFlareBrightness );
        }
    }
}
