using UnityEngine;

/// <summary>
/// Provides mecanim states with information about the RR Actor who's using them by linking
/// to the actor's data member when the actor spawns in-game.
/// </summary>
public abstract class MecanimAttack : StateMachineBehaviour
{
    [SerializeField]
    [Tooltip("Which side of the body does this mecanim state represent?")]
    protected SideOfBody sideOfBody;

    protected RRActor associatedActor;

    /// <summary>Links the state to the actor whose animator carries it.</summary>
    public void LinkToActor(RRActor actor)
    {
        associatedActor = actor;
    }

    #region Custom Types
    public enum SideOfBody
    {
        LEFT,
        RIGHT
    }
    #endregion
}
