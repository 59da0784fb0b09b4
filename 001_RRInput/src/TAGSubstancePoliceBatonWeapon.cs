/// <summary>
/// Melee substance marker carrying no fields or methods.
/// </summary>
public class TAGSubstancePoliceBatonWeapon : TAGSubstanceAbstractMeleeWpn { }
