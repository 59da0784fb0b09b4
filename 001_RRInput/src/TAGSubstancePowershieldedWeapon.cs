/// <summary>
/// Melee substance marker, unrelated by type to the powershield marker.
/// </summary>
public class TAGSubstancePowershieldedWeapon : TAGSubstanceAbstractMeleeWpn { }
