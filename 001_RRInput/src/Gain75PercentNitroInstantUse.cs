/*
 * Adds three quarters of actualMaxNitro, e.g. 60 for a maximum of 80; buyable only below maximum.
 */
using UnityEngine;

public class Gain75PercentNitroInstantUse : InstantUseBase
{
    protected override void ApplyInstantUseToPlayer(RRPlayer player)
    {
        player.stats.AddToNitro(player.stats.actualMaxNitro * 0.75f);
    }

    public override bool CanPlayerBuy(RRPlayer player)
    {
        return player.stats.CurrentNitro < player.stats.actualMaxNitro;
    }
}
