using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BradaNo.Tools;

/// <summary>
/// Class that makes our police lights spin around
/// </summary>
public class SpinningLightScript : MonoBehaviour
{
    #region --Public Typed Fields--

    /// <summary>
    /// The flare for this police light. We'll turn the flare on and off as our light sources rotate
    /// </summary>
    [Tooltip("We'll turn the flare on and off as our light sources rotate")]
    public LensFlare lightFlare;

    public GameObject blueLights;
    public GameObject redLights;
    #endregion

    #region --Private Typed Fields--

    /// <summary>
    /// How fast the light spins, in degrees per second
    /// </summary>
    [SerializeField]
    [Tooltip("How fast the light spins, in degrees per update")]
    private int spinSpeed = 30;

    /// <summary>
    /// Keep track of these because we'll want to fade out and then permanently disable lights if the framerate is too low.
    /// </summary>
    [SerializeField]
    [Tooltip("Keep track of these because we'll want to fade out and then permanently disable lights if the framerate is too low.")]
    private Light[] allLights;

    /// <summary>
    /// To ensure that we're recievinng good gameplay performance, we'll turn our lights off when our FPS drops too far.
    /// </summary>
    private const float MinFrameRateBeforeTurnLightsOff = 35f;

    /// <summary>
    /// The amount of time over which our light must fade out.
    /// </summary>
    private const float DurationOfLightFadeoutForPermanentDisable = 1f;

    /// <summary>
    /// The total number of degrees the lights have spun for the duration of the level.
    /// </summary>
    private float degreesSpunSoFar = 0f;

    /// <summary>
    /// Whether or not the light flare is currently on.
    /// </summary>
    private bool isFlareOn = false;

    /// <summary>
    /// Whether or not the light flare was turned off for the whole level in Start.
    /// </summary>
    private bool isFlareDisabled = false;

    #endregion

    #region --Unity Callbacks--
    private void Start()
    {
        if ((RRGameMode.Current != null && RRGameMode.Current.Players.Count > 1)
        || (QualitySettings.GetQualityLevel() < 2))
        {
            //Disable all the lights now if it's too high a draw call
            for (int lightIndex = 0; lightIndex < allLights.Length; lightIndex++)
            {
                allLights[lightIndex].enabled = false;
            }
            lightFlare.enabled = false;
            isFlareDisabled = true;
        }
        redLights.SetActive(false);
    }

    private void Update()
    {
        transform.Rotate(new Vector3(0f, spinSpeed * Time.deltaTime, 0f), Space.World);
        ModulateLightFlare();
    }
    #endregion

    #region --Misc Methods--

    /// <summary>
    /// Permanently turns our lights off if the framerate msotly sucks.
    /// </summary>
    private void CheckForLowFrameRateLightShutoff()
    {
        //We'll need to check average framerate for something that smooths it out
        if (PerformanceTracker.AverageFramerate < MinFrameRateBeforeTurnLightsOff)
        {
            PDLogger.Log("Turning off police lights because of low framerate");
            FadeOutLightsDueToLowFramerate();
        }
    }

    /// <summary>
    /// Fades out the lights and disables them completely to boost the max framerate.
    /// </summary>
    private void FadeOutLightsDueToLowFramerate()
    {
        for (int i = 0; i < allLights.Length; i++)
        {
            if (allLights[i] != null)
            {
                StartCoroutine(FadeOutAndDisablePermenantly(allLights[i]));
            }
        }
    }

    /// <summary>
    /// Fade out our light then disable it permanently.
    /// </summary>
    /// <param name="lightToDisable"></param>
    /// <returns></returns>
    private IEnumerator FadeOutAndDisablePermenantly(Light lightToDisable)
    {
        int framesToFadeLightOut = Mathf.RoundToInt(DurationOfLightFadeoutForPermanentDisable / Time.deltaTime);
        float fadeOutAmountPerFrame = lightToDisable.intensity / framesToFadeLightOut;
        while (lightToDisable && lightToDisable.intensity > 0f)
        {
            lightToDisable.intensity -= fadeOutAmountPerFrame;
            yield return null;
        }
        lightToDisable.enabled = false;
    }

    /// <summary>
    /// Ensures that our light flare rotates around like the light sources do
    /// </summary>
    private void ModulateLightFlare()
    {
        degreesSpunSoFar += spinSpeed * Time.deltaTime;
        //Too far towards red, turn off flare
        if (((int)degreesSpunSoFar % 180) < 90)
        {
            if (isFlareOn)
            {
                isFlareOn = false;
                lightFlare.enabled = false;
                redLights.SetActive(true);
                blueLights.SetActive(false);
            }
        }
        //Too far towards blue, turn on flare
        else
        {
            if (!isFlareOn)
            {
                isFlareOn = true;
                lightFlare.enabled = !isFlareDisabled;
                redLights.SetActive(false);
                blueLights.SetActive(true);
            }
        }
    }

    private void DEBUGToggleDisableLights()
    {
        if (Input.GetKeyDown(KeyCode.U))
        {
            gameObject.SetActive(!gameObject.activeInHierarchy);
        }
        if (Input.GetKeyDown(KeyCode.I))
        {
            lightFlare.gameObject.SetActive(!lightFlare.gameObject.activeInHierarchy);
        }
    }

    #endregion
};
