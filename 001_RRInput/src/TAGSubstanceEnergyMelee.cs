/// <summary>
/// Melee weapon substance marker, empty apart from its type.
/// </summary>
public class TAGSubstanceEnergyMelee : TAGSubstanceAbstractMeleeWpn { }
