/// <summary>
/// Ungrouped substance marker deriving from TAGSubstance; carries only its type.
/// </summary>
public class TAGSubstanceGlass : TAGSubstance
{
}
