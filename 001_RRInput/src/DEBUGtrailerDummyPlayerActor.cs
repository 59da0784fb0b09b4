using UnityEngine;

/// <summary>
/// Marks a player actor that stands in as a dummy for trailer shots: melee grabs treat it like an AI rider
/// (see MeleeCombatScript.GrabbedSomething).
/// </summary>
public class DEBUGtrailerDummyPlayerActor : MonoBehaviour
{
}
