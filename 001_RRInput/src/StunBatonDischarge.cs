/*
 * Plays a discharge burst whose light restarts at its first-read intensity and fades by 18 per
 * second. The component enables itself to play and disables itself at zero, so Update only runs
 * while the light fades.
 */
using UnityEngine;

public class StunBatonDischarge : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem dischargeParticleSystem;

	[SerializeField]
	private Light dischargeLight;

	/// <summary>
	/// -9999 marks an intensity not yet read. PlayDischarge reads it then if Awake has not.
	/// </summary>
	private float initLightIntensity = -9999f;

	private const float IntensityDecreasePerSec = 18f;

	private void Awake()
	{
		this.initLightIntensity = this.dischargeLight.intensity;
	}

	public void PlayDischarge()
	{
		this.enabled = true;
		this.dischargeParticleSystem.Play();
		this.dischargeLight.enabled = true;
		if (this.initLightIntensity == -9999f)
		{
			this.initLightIntensity = this.dischargeLight.intensity;
		}
		this.dischargeLight.intensity = this.initLightIntensity;
	}

	private void Update()
	{
		this.DecreaseLightIntensity();
	}

	private void DecreaseLightIntensity()
	{
		// Example: from intensity 3 the light goes out after about 3 / 18 ≈ 0.17 s.
		this.dischargeLight.intensity = this.dischargeLight.intensity - IntensityDecreasePerSec * Time.deltaTime;
		if (this.dischargeLight.intensity <= 0f)
		{
			this.dischargeLight.enabled = false;
			this.enabled = false;
		}
	}
}
