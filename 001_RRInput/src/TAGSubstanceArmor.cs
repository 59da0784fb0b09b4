/// <summary>
/// Empty substance marker deriving directly from TAGSubstance, with no group.
/// </summary>
public class TAGSubstanceArmor : TAGSubstance {}
