/// <summary>
/// Projectile substance marker; a check for the projectile base matches it.
/// </summary>
public class TAGSubstanceBullet : TAGSubstanceAbstractProjectile
{
}
