/*
 * Sets one car's headlight flare brightness from the local player camera's distance, and turns it
 * off while that camera is behind the car. SetupCarHeadlights must run first: it picks the camera
 * and enables per-frame work, or sets a fixed value and disables the component in split-screen
 * play. Update then runs only while the car is in view of a camera. It re-checks the camera's side
 * at most every quarter second. While the camera is not behind the car, it rescales the brightness
 * every frame.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Scales the flare on the headlights by the distance to the player camera, and turns it off
/// while the player camera is behind the car.
/// </summary>
public class HeadlightFlareBrightnessScaler : FlareBrightnessScaler
{
    private RRCar associatedCar;

    private Transform associatedCarTransform;

    private const float MinCarHeadlightFlareBrightness = 0.05f;

    private const float MaxCarHeadlightFlareBrightness = 0.4f;

    private const float ConstFlareBrightnessForMultiPlayer = 0.15f;

    /// <summary>
    /// Stays false until SetupCarHeadlights selects a camera, so Update does nothing before then.
    /// </summary>
    protected bool headlightsSetup;

    private const float MaxDistanceFromPlayerCamForMinFlareBrightness = 300f;

    private const float TimeBetweenPlayerBehindCarChecks = 0.25f;

    private bool playerOneCameraBehindCar;

    /// <summary>
    /// Starting at float.MinValue lets the first Update run the behind-car check at once.
    /// </summary>
    private float momentOfLastPlayerBehindCarCheck = float.MinValue;

    #region Monobehaviour Functions

    private void OnEnable()
    {
        SetFlareBrightness(MinCarHeadlightFlareBrightness);
        // Resetting here forces a fresh behind-car check as soon as the component is re-enabled.
        momentOfLastPlayerBehindCarCheck = float.MinValue;
    }

    private void Update()
    {
        if (headlightsSetup && associatedCar.IsInViewOfCamera)
        {
            if (Time.time > momentOfLastPlayerBehindCarCheck + TimeBetweenPlayerBehindCarChecks)
            {
                momentOfLastPlayerBehindCarCheck = Time.time;
                CheckIfPlayerIsBehindCar();
            }


            if (!playerOneCameraBehindCar)
            {
                ScaleFlareBrightness();
            }
        }
    }

    #endregion Monobehaviour Functions

    public void SetupCarHeadlights(RRCar carScript)
    {
        if (OnlineMultiplayerController.onlineModeOn)
        {
            headlightsSetup = true;
            enabled = true;
            associatedCar = carScript;
            associatedCarTransform = associatedCar.transform;
            playerOneCameraTransform =
                OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer.rrCamera.transform;
        }
        else if (RRGameMode.Current.Players.Count > 1)
        {
            // Split-screen: a fixed brightness is used and the component is disabled so Update
            // never rescales it.
            headlightsSetup = false;
            SetFlareBrightness(ConstFlareBrightnessForMultiPlayer);
            enabled = false;
        }
        else
        {
            headlightsSetup = true;
            enabled = true;
            associatedCar = carScript;
            associatedCarTransform = associatedCar.transform;
            playerOneCameraTransform = RRGameMode.Current.Players[0].rrCamera.transform;
        }
    }

    private void CheckIfPlayerIsBehindCar()
    {
        // A negative local z means the camera lies behind the car's forward axis; brightness is
        // zeroed once here and Update then skips scaling.
        if (associatedCarTransform.InverseTransformPoint(playerOneCameraTransform.position).z < 0f)
        {
            playerOneCameraBehindCar = true;
            SetFlareBrightness(0f);
        }
        else
        {
            playerOneCameraBehindCar = false;
        }
    }

    private void ScaleFlareBrightness()
    {
        // Distance is measured from this flare's transform, not the car's.
        float distanceToPlayerCamera = Vector3.Distance(transform.position, playerOneCameraTransform.position);
        // The brightness falls linearly from 0.4 at distance 0, and is floored at 0.05 beyond
        // 262.5. At 150 it is (1 - 150/300) * 0.4 = 0.2. At 285 the formula gives 0.02, which is
        // raised to 0.05.
        float flareBrightness = Mathf.Max(MinCarHeadlightFlareBrightness,
            (1f - (distanceToPlayerCamera / MaxDistanceFromPlayerCamForMinFlareBrightness)) *
            MaxCarHeadlightFlareBrightness);
        SetFlareBrightness(flareBrightness);
    }
}
