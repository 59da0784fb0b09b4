/// <summary>
/// Road substance marker; a TAGSubstanceRoad type check also matches it.
/// </summary>
public class TAGSubstanceDirtyRoad : TAGSubstanceRoad { }
