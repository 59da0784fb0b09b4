/*
 * Fades a LensFlare's brightness down linearly each frame and disables the flare at zero.
 * ResetLensFlareToInitBrightness restores the brightness recorded on first lookup and re-enables
 * it.
 */
using UnityEngine;

public class LensFlareFadeOutScript : MonoBehaviour {

    private LensFlare myLensFlare;
    [Tooltip("How much the brightness decreases every second")]
    public float FadeOutSpeed = 1.0f;
    private float initBrightness;

    void Awake()
    {
        myLensFlare = GetComponent<LensFlare>();
        initBrightness = myLensFlare.brightness;
    }

    public void ResetLensFlareToInitBrightness()
    {
        // Covers a reset arriving before Awake has cached the flare and its starting brightness.
        if (myLensFlare == null)
        {
            myLensFlare = GetComponent<LensFlare>();
            initBrightness = myLensFlare.brightness;
        }
        myLensFlare.enabled = true;
        myLensFlare.brightness = initBrightness;
    }

    // Update is called once per frame
    void Update () {
        // With FadeOutSpeed 1 and a starting brightness of 2, the flare turns off after about 2
        // seconds.
        myLensFlare.brightness -= FadeOutSpeed * Time.deltaTime;
        if (myLensFlare.brightness <= 0f)
        {
            myLensFlare.enabled = false;
        }
    }
}
