/// <summary>
/// Abstract group base that the dirty and snowy road markers share.
/// </summary>
public abstract class TAGSubstanceRoad : TAGSubstance
{
	
}
