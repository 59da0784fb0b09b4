/// <summary>
/// Empty marker deriving straight from TAGSubstance, outside any group base.
/// </summary>
public class TAGSubstanceClothing : TAGSubstance { }
