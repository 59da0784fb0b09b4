using UnityEngine;

/// <summary>
/// An item the store offers between missions. Buying it charges the player its price and hands the item over.
/// </summary>
public abstract class StoreItemBase : MonoBehaviour
{
    [Tooltip("Store description. May hold a {0} that the item fills with the amount it gives.")]
    [SerializeField]
    private LocalizedString description;

    [Tooltip("Cash the player pays for this item.")]
    [SerializeField]
    private int price = 100;

    public virtual string Description
    {
        get { return description.Value; }
    }

    /// <summary>
    /// The price after the player's store discount (the store-cost skill lowers StoreCostReductionMultiplier).
    /// </summary>
    public virtual int GetPriceForPlayer(RRPlayer player)
    {
        return Mathf.CeilToInt(price * player.stats.StoreCostReductionMultiplier);
    }

    public virtual bool CanPlayerBuy(RRPlayer player)
    {
        return true;
    }

    /// <summary>
    /// Charges the player and gives him the item. False (and nothing charged) when he can't buy it or can't afford it.
    /// </summary>
    public virtual bool AddItemToPlayer(RRPlayer player)
    {
        if (player == null || !CanPlayerBuy(player))
        {
            return false;
        }

        int playerPrice = GetPriceForPlayer(player);
        if (player.stats.currentMoney < playerPrice)
        {
            return false;
        }

        player.stats.AddToCash(-playerPrice, false);
        GiveItemToPlayer(player);
        return true;
    }

    protected abstract void GiveItemToPlayer(RRPlayer player);
}
