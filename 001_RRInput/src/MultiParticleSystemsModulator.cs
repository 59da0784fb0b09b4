/*
 * Awake records each particle system's starting emission rate, and SetEmissionRatesPercentages
 * scales those recorded values rather than the current ones, so repeated calls do not compound.
 */
using UnityEngine;

///<summary>A class for when we want to modulate the emitters on multiple particle systems at once!</summary>
public class MultiParticleSystemsModulator : MonoBehaviour {
	public ParticleSystem[] associatedParticleSystems;
	private float[] initEmissionRates;

	#region MonoBehaviour
	public void Awake()
	{
        SetupInitValuesArrays();
	}

	#endregion
	#region Public
	public void SetEmissionRatesPercentages(float percentage)
	{
        for (int i = 0; i < associatedParticleSystems.Length; i++)
        {
            var emission = associatedParticleSystems[i].emission;
            // percentage is a multiplier on the recorded rate, for example 0.5 on an initial 20
            // gives 10; indexes pair with initEmissionRates, so the array must keep its Awake
            // length.
            emission.rate = new ParticleSystem.MinMaxCurve(initEmissionRates[i] * percentage);
        }
	}
	#endregion

	#region Private
	private void SetupInitValuesArrays()
	{
		initEmissionRates = new float[associatedParticleSystems.Length];

		for(int i = 0; i< initEmissionRates.Length; i++)
		{
			initEmissionRates[i] = associatedParticleSystems[i].emission.rate.constantMax;
		}
	}
	#endregion

}
