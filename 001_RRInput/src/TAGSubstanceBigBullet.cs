/// <summary>
/// Projectile substance marker, a separate type from the ordinary bullet marker.
/// </summary>
public class TAGSubstanceBigBullet : TAGSubstanceAbstractProjectile
{
}
