using UnityEngine;

/// <summary>
/// Fades a light out after it appears (flashes, explosions); reset to its first intensity when the object is reused.
/// </summary>
public class LightFadeScript : MonoBehaviour {

    [Tooltip("Intensity lost per second.")]
    [SerializeField] private float fadeSpeed = 4f;

    private Light fadingLight;
    private float initIntensity = -1f;

    private void Awake() {
        fadingLight = GetComponent<Light>();
        if (fadingLight != null) {
            initIntensity = fadingLight.intensity;
        }
    }

    public void ResetLightToInitIntensity() {
        if (fadingLight != null && initIntensity >= 0f) {
            fadingLight.intensity = initIntensity;
            fadingLight.enabled = true;
        }
    }

    private void Update() {
        if (fadingLight == null || !fadingLight.enabled) {
            return;
        }
        fadingLight.intensity = Mathf.Max(0f, fadingLight.intensity - fadeSpeed * Time.deltaTime);
        if (fadingLight.intensity <= 0f) {
            fadingLight.enabled = false;
        }
    }
}
