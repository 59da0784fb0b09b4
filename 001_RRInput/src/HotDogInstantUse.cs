/*
 * Shop item that restores health scaled by StoreHealthMultiplier, e.g. 75 × 1.5 = 112.5, and can
 * be bought only while current health is below currentMaxHealth.
 */
using UnityEngine;

public class HotDogInstantUse : InstantUseBase
{
    public float healthToRestore = 75f;

    public override string Description
    {
        get
        {
            // Rounds the amount to a whole number for the first placeholder of the base text.
            return string.Format(base.Description, healthToRestore.ToString("0."));
        }
    }

    protected override void ApplyInstantUseToPlayer(RRPlayer player)
    {
        // NO_HEALTH_GAIN, HANS and ZOMBIE riders gain nothing, yet CanPlayerBuy still allows them
        // to buy it.
        if (player.riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.NO_HEALTH_GAIN
            && player.riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.HANS
            && player.riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.ZOMBIE)
        {
            player.health.AddToCurrentHealth(healthToRestore * player.stats.StoreHealthMultiplier);
        }
    }

    public override bool CanPlayerBuy(RRPlayer player)
    {
        return player.health.CurrentHealth < player.stats.currentMaxHealth;
    }
}
