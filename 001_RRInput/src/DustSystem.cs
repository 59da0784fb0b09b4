/*
 * Drives a particle system from how fast its own transform moves. Each frame the speed is mapped
 * through three curves to start speed, emission rate and lifetime, so faster movement gives
 * faster, denser, shorter-lived dust. It also keeps a smoothed velocity separately.
 */
using UnityEngine;

public partial class DustSystem : MonoBehaviour {
  public AnimationCurve particleVelocityCurve = AnimationCurve.Linear(0, 0.3f, 150, 100f);
  public AnimationCurve particleRateCurve = AnimationCurve.Linear(0, 1, 150, 60);
  public AnimationCurve pariticleLifetimeCurve = AnimationCurve.Linear(0, 12, 150, 1);

  public byte velocitySmoothing = 1;
  public ParticleSystem _particleSystem;

  public DustSystem () {
    velocity = Vector3.zero;
    previousPosition = Vector3.zero;
  }

  // Update is called once per frame
  void Update () {
    Vector3 position = _particleSystem.transform.position;
    Vector3 positionDelta = position - previousPosition;
    previousPosition = position;
    // Running average weighting the old velocity by velocitySmoothing; with the default of 1 the
    // new value is the mean of the old velocity and this frame's.
    velocity = (velocitySmoothing * velocity + (positionDelta / Time.deltaTime)) / (float)(velocitySmoothing+1);

    // Speed comes from this frame's raw delta, not the smoothed velocity; because previousPosition
    // starts at zero, the first frame measures distance from the origin.
    float velocityMagnitude = positionDelta.magnitude / Time.deltaTime;
    _particleSystem.startSpeed = particleVelocityCurve.Evaluate(velocityMagnitude);
    ChangeParticleEmissionRate(_particleSystem, particleRateCurve.Evaluate(velocityMagnitude));
    _particleSystem.startLifetime = pariticleLifetimeCurve.Evaluate(velocityMagnitude);
  }

  void ChangeParticleEmissionRate(ParticleSystem particleSystem, float newRate){
    ParticleSystem.EmissionModule emissionModule = particleSystem.emission;
    // Only constantMax is set, replacing the whole emission rate setting.
    emissionModule.rate = new ParticleSystem.MinMaxCurve(){constantMax = newRate};
  }
}
