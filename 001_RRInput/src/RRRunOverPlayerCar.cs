using UnityEngine;

/// <summary>
/// An advanced car that tries to run a player over: it drives straight at its target at a share of its top speed,
/// and it never shuts down for falling behind.
/// </summary>
public class RRRunOverPlayerCar : RRAdvancedCar {

    [Tooltip("Share of the car's top speed it drives at while hunting its target (0 to 1).")]
    [Range(0f, 1f)]
    public float maxSpeedPercentage = 1f;
}
