using UnityEngine;

/// <summary>
/// A piece of armor a rider wears (a helmet): it soaks damage with its own points until it is destroyed.
/// </summary>
public abstract class Armor : MonoBehaviour {

    [System.NonSerialized] public float currentArmorHp;
    [System.NonSerialized] public RRActor associatedActor;

    /// <summary>
    /// The armor ran out of points and comes off its wearer.
    /// </summary>
    public virtual void ArmorDestroyed() {
        currentArmorHp = 0f;
    }
}
