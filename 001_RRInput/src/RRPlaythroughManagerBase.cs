/// <summary>
/// Base of a manager that lives as long as a playthrough: the playthrough, scene and gameplay steps of the staged
/// life cycle.
/// </summary>
public abstract class RRPlaythroughManagerBase<T> : RRSessionManagerBase<T> where T : RRPlaythroughManagerBase<T>
{
}
