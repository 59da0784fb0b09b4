/*
 * Scales a car's smoke emission with the car's speed. Awake records the particle system's
 * configured rate as the ceiling, and SetCarRigidbody must supply the car's rigidbody before
 * anything changes. After that, Update re-evaluates the rate every quarter second.
 */
using UnityEngine;

public class CarSmokeScript : MonoBehaviour
{
    private Rigidbody rigidBodyOfCar;

    [SerializeField]
    [Tooltip("The actual particle system. We'll be modifying its emission rate based on the car's speed.")]
    private ParticleSystem myParticleSystem;

    private float maxSmokeEmissionRate = -1;

    private float momentOfMostRecentVelocityCheck;

    private const float TimeBetweenVelocityChecks = 0.25f;
    private const float MinSmokeEmissionRate = 1f;
    private const float CarVelocityForMaxEmission = 80;

    public void Awake()
    {
        maxSmokeEmissionRate = myParticleSystem.emission.rate.constantMax;
    }

    public void SetCarRigidbody(Rigidbody rigidbody)
    {
        rigidBodyOfCar = rigidbody;
    }

    public void PlaySubEffects()
    {
        // This also returns and plays the particle system on this object itself.
        ParticleSystem[] subEffects = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem subEffect in subEffects)
        {
            subEffect.Play();
        }
    }

    public void Update()
    {
        if (Time.time > momentOfMostRecentVelocityCheck + TimeBetweenVelocityChecks)
        {
            momentOfMostRecentVelocityCheck = Time.time;
            ModulateEmissionRate();
        }
    }

    public void ModulateEmissionRate()
    {
        if (rigidBodyOfCar != null)
        {
            // Get the mag/speed of the car over the max speed it can have.
            float carSpeedOverMaxSpeed = rigidBodyOfCar.velocity.magnitude;

            // The rate rises linearly to the ceiling at speed 80 and never drops below 1: with a
            // ceiling of 20, speed 40 gives 10, and speed 2 gives 0.5, which is raised to 1.
            ChangeParticleEmissionRate(myParticleSystem, Mathf.Clamp(((carSpeedOverMaxSpeed / CarVelocityForMaxEmission) * maxSmokeEmissionRate), MinSmokeEmissionRate, maxSmokeEmissionRate));
        }
    }

    private void ChangeParticleEmissionRate(ParticleSystem particleSystem, float newRate)
    {
        ParticleSystem.EmissionModule emissionModule = particleSystem.emission;
        // Only constantMax is set on the new curve; the emission module writes straight through to
        // its particle system, so assigning through the local copy is enough.
        emissionModule.rate = new ParticleSystem.MinMaxCurve { constantMax = newRate };
    }
}
