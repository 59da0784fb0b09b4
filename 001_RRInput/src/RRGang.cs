/// <summary>
/// The enemy gangs; the HUD shows the gang's icon beside the health bar of a gang member who was hit.
/// </summary>
public enum RRGang {
    None, REAPER, SIGMA, JACKAL, PHANTOM
}
