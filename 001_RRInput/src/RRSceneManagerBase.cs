/// <summary>
/// Base of a manager that belongs to one scene (it is destroyed with it): the scene and gameplay steps of the
/// staged life cycle.
/// </summary>
public abstract class RRSceneManagerBase<T> : RRSessionManagerBase<T> where T : RRSceneManagerBase<T>
{
}
