using UnityEngine;

/// <summary>
/// A store item that stays with the player for the rest of the playthrough: a copy of it rides along under the
/// player's actor, in <see cref="RRActor.currentPlayerEnhancementList"/>.
/// </summary>
public abstract class EnhancementBase : StoreItemBase
{
    [Tooltip("How much this enhancement adds to the stat it raises.")]
    [SerializeField]
    private float amountToAddToStat;

    [Tooltip("How many of this enhancement one player may own.")]
    [SerializeField]
    private int maxAllowedAmountOfEnhancement = 1;

    public float AmountToAddToStat
    {
        get { return amountToAddToStat; }
    }

    public int MaxAllowedAmountOfEnhancement
    {
        get { return maxAllowedAmountOfEnhancement; }
        protected set { maxAllowedAmountOfEnhancement = value; }
    }

    public virtual void Initialize()
    {
    }

    protected override void GiveItemToPlayer(RRPlayer player)
    {
        EnhancementBase enhancement = Object.Instantiate<EnhancementBase>(this);
        enhancement.transform.parent = player.actor.transform;
        player.actor.currentPlayerEnhancementList.Add(enhancement);
        enhancement.ApplyEnhancementToPlayer(player);
    }

    protected abstract void ApplyEnhancementToPlayer(RRPlayer player);
}
