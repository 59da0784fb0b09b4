/// <summary>
/// Ungrouped substance marker with no members of its own.
/// </summary>
public class TAGSubstanceConcrete : TAGSubstance { }
