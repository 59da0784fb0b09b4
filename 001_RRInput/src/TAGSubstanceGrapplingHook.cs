/// <summary>
/// Projectile substance marker, detectable by exact type or projectile base.
/// </summary>
public class TAGSubstanceGrapplingHook : TAGSubstanceAbstractProjectile
{
}
