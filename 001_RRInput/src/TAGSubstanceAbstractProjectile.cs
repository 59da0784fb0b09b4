/// <summary>
/// Abstract group base shared by bullet and grappling hook markers.
/// </summary>
public abstract class TAGSubstanceAbstractProjectile : TAGSubstance { }
