using UnityEngine;

/// <summary>
/// On a particle system that lights its surroundings (jump-jet thrust): the light that goes with it.
/// </summary>
public class ParticleSystemLightScript : MonoBehaviour {
    public Light associatedLight;
}
