using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BradaNo.Tools;

/// <summary>
/// This script fades out and disables the bike headlights when the framerate gets too low.
/// </summary>
public class BikeHeadlightScript : MonoBehaviour{
    [SerializeField]
    [Tooltip("Keep track of all lights associated with our bike headlights. We'll permenantly disable these if the framerate gets too low.")]
    private Light[] headlights;
    
    private RRActor associatedActor;
    //We don't want to use AI working memory, so we have a cached property here that gets setup when AI bikes spawn in
    public RRActor AssociatedActor{
        get {return associatedActor;}
        set{associatedActor = value;
            this.enabled = !associatedActor.IsPlayer; //let's disable ourselves if there's an associatedActor with IsPlayer
            //we can do this because AssociatedActor doesn't change at runtime.
        }
    }

    private const float MinFrameRateBeforeTurnLightsOff = 35;
    private const float DurationOfLightFadeoutForPermanentDisable = 1;

    private void Update (){

    }//end Update()
    
    /// <summary>
    /// When we have a lot of vehicles at once, turn off our bike headlights to improve performance (and just live with the other two vehicles' headlights)
    /// </summary>
    private void CheckForDisableHeadlightsDueToLowFrameRate(){
        if (PerformanceTracker.AverageFramerate < MinFrameRateBeforeTurnLightsOff){ //disable headlights and spotlights
            PDLogger.Log("Turning off bike headlights because of low framerate");
            FadeOutLightsDueToLowFramerate();
            //Finally, remove ability to do this again
            enabled = false;  //because we're a MonoBehaviour
        }
    }//end CheckForDisableHeadlightsDueToLowFrameRate()


        // Fade lights out over a given amount of time
    private void FadeOutLightsDueToLowFramerate(){
        for (int i = 0; i < headlights.Length; i++){
            if(headlights[i] != null) {
                StartCoroutine(FadeOutAndDisablePermenantly(headlights[i]));
            }
        }
    }
    private IEnumerator FadeOutAndDisablePermenantly(Light lightToDisable){

        int framesToFadeLightOut = Mathf.RoundToInt(DurationOfLightFadeoutForPermanentDisable / Time.deltaTime);
        
        float fadeOutAmountPerFrame = lightToDisable.intensity / framesToFadeLightOut;
        
        while(lightToDisable && lightToDisable.intensity > 0){
            lightToDisable.intensity -= fadeOutAmountPerFrame;
            
            yield return null;
        }
        
        //Disable light permanently
        lightToDisable.enabled = false;
    }//end FadeOutAndDisablePermanently()
}
