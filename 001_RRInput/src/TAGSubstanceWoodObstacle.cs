/// <summary>
/// Direct TAGSubstance marker; not grouped with the wood log.
/// </summary>
public class TAGSubstanceWoodObstacle : TAGSubstance
{
}
