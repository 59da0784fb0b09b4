/// <summary>
/// Abstract group base for prop substances; the metal prop derives from it.
/// </summary>
public abstract class TAGSubstanceProp : TAGSubstance
{
}
