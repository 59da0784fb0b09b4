/// <summary>
/// Abstract group base; the melee substance markers derive from it.
/// </summary>
public abstract class TAGSubstanceAbstractMeleeWpn : TAGSubstance { }
