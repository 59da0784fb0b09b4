/// <summary>
/// Direct TAGSubstance marker; the powershielded weapon is a separate melee type.
/// </summary>
public class TAGSubstancePowershield : TAGSubstance { }
