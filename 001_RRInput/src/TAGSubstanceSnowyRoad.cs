/// <summary>
/// Road substance marker; matched by checks for TAGSubstanceRoad too.
/// </summary>
public class TAGSubstanceSnowyRoad : TAGSubstanceRoad { }
