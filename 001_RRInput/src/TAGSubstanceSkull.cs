/// <summary>
/// Ungrouped substance marker directly under TAGSubstance; carries no data.
/// </summary>
public class TAGSubstanceSkull : TAGSubstance
{
}
