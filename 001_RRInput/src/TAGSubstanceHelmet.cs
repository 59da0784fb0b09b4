/// <summary>
/// Substance marker directly under TAGSubstance, separate from the metal helmet.
/// </summary>
public class TAGSubstanceHelmet : TAGSubstance { }
