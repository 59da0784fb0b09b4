/*
 * Spins a police car's red and blue light objects, swaps their two flares in step with the spin,
 * and turns the lights off for good when the average frame rate drops too low. Update runs the
 * spin, then the flare swap, then the frame-rate check. Once the check trips, the component
 * disables itself, so spinning and flare swapping stop and the flares stay as they last were.
 */
using UnityEngine;
using BradaNo.Tools;

public class PoliceCarLightsScript : MonoBehaviour
{
    [SerializeField, Tooltip("How fast the light spins, in degrees per update")]
    private int spinSpeed = 30;
    [SerializeField, Tooltip("We'll turn the flare on and off as our light sources rotate")]
    private GameObject lightFlare_Blue;
    [ Tooltip( "We'll turn the flare on and off as our light sources rotate" ), SerializeField]
    private GameObject lightFlare_Red;
    [SerializeField, Tooltip( "The cop car's blue lights" )]
    private GameObject blueLights;
    [SerializeField, Tooltip( "The cop car's red lights" )]
    private GameObject redLights;
    private Transform blueLightsTransform;
    private Transform redLightsTransform;

    [ Tooltip( "The lightsources associated with this cop car. We'll disable these if the framerate gets too low." ), SerializeField]
    private Light[] allLightSources;
    private bool lightsDisabledDueToLowFrameRate = false;
    private const float MinFrameRateBeforeTurnLightsOff = 30f;

    private float degreesSpunSoFar = 0f;
    private bool blueFlareOn = false;

    private void Awake()
    {
        blueLightsTransform = blueLights.transform;
        redLightsTransform = redLights.transform;
    }

    void Update()
    {
        SpinLights();
        ModulateLightFlares();

        if ( !lightsDisabledDueToLowFrameRate )
        {
            CheckForDisableLightSourcesDueToLowFrameRate();
        }
    }

    void SpinLights()
    {
        // Scaled by frame time, so spinSpeed acts per second: the default of 30 turns both lights
        // 30 degrees each second.
        blueLightsTransform.Rotate( new Vector3( 0f, spinSpeed * Time.deltaTime, 0f ), Space.Self );
        redLightsTransform.Rotate( new Vector3( 0f, spinSpeed * Time.deltaTime, 0f ), Space.Self );
    }

    void ModulateLightFlares()
    {
        degreesSpunSoFar += spinSpeed * Time.deltaTime;

        // Each 180 degrees of spin splits into a red half then a blue half, so at 30 degrees per
        // second each flare shows for 3 seconds. The flag limits SetActive to actual changes.
        // Because the flag starts false, the first red half changes nothing and the flares keep
        // their scene states until blue begins.
        if( ( (int)degreesSpunSoFar % 180 ) < 90 )
        {
            if( blueFlareOn )
            {
                blueFlareOn = false;
                lightFlare_Blue.SetActive( false );
                lightFlare_Red.SetActive( true );
            }
        }
        else
        {
            if( !blueFlareOn )
            {
                blueFlareOn = true;
                lightFlare_Blue.SetActive( true );
                lightFlare_Red.SetActive( false );
            }
        }
    }

    void CheckForDisableLightSourcesDueToLowFrameRate()
    {
        if(PerformanceTracker.AverageFramerate < MinFrameRateBeforeTurnLightsOff)
        {
            lightsDisabledDueToLowFrameRate = true;
            PDLogger.Log( "Turning off policecar light sources because of low framerate!" );

            // Only the light objects are switched off here; the flare objects are left in whatever
            // state the last swap set.
            blueLights.SetActive( false );
            redLights.SetActive( false );

            //Disable ourself so we can do no more work.
            this.enabled = false;
        }
    }
}
