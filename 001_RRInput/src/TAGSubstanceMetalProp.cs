/// <summary>
/// Concrete subtype of the abstract prop substance group; empty.
/// </summary>
public class TAGSubstanceMetalProp : TAGSubstanceProp { }
