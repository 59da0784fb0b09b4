/// <summary>
/// Ungrouped substance marker, separate from the wood obstacle type.
/// </summary>
public class TAGSubstanceWoodLog : TAGSubstance
{
}
