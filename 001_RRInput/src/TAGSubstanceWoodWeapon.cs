/// <summary>
/// Melee substance marker, unlike the other wood types which are ungrouped.
/// </summary>
public class TAGSubstanceWoodWeapon : TAGSubstanceAbstractMeleeWpn { }
