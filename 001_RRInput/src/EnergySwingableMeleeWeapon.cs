/// <summary>
/// A swingable melee weapon type that adds nothing to its base.
/// </summary>
public class EnergySwingableMeleeWeapon : SwingableMeleeWeapon
{
}
