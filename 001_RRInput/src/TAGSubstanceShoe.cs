/// <summary>
/// Classed under the melee weapon group base despite holding no data.
/// </summary>
public class TAGSubstanceShoe : TAGSubstanceAbstractMeleeWpn { }
