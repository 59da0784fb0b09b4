/*
 * Shows a light flash that fades linearly. StartLightFlash resets intensity and places the light
 * at the thumb, then reparents it to the bike, keeping that world position. Update dims it until
 * zero disables both the light and this script.
 */
using UnityEngine;

public class ThanosLight : MonoBehaviour {
	public Light lightFlash;
	public ParticleSystem glowSystem;
	public float originalLightIntensity;
	public float intensityDecreasePerSec;

	void Update () {
		lightFlash.intensity -= (intensityDecreasePerSec * Time.deltaTime);
		if(lightFlash.intensity <= 0)
		{
			lightFlash.enabled = false;
			enabled = false;
		}
	}

	public void StartLightFlash(Transform thumbTransform, Transform bikeTransform)
	{
		enabled = true;
		lightFlash.intensity = originalLightIntensity;
		lightFlash.transform.parent = thumbTransform;
		lightFlash.transform.localPosition = Vector3.zero;
		lightFlash.transform.parent = bikeTransform;
		lightFlash.enabled = true;
		glowSystem.Play();
	}
}
