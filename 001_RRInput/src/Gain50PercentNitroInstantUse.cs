/*
 * Adds half of actualMaxNitro, e.g. 40 for a maximum of 80; buyable only while nitro is below
 * maximum.
 */
using UnityEngine;

public class Gain50PercentNitroInstantUse : InstantUseBase
{
    protected override void ApplyInstantUseToPlayer(RRPlayer player)
    {
        player.stats.AddToNitro(player.stats.actualMaxNitro * 0.50f);
    }

    public override bool CanPlayerBuy(RRPlayer player)
    {
        return player.stats.CurrentNitro < player.stats.actualMaxNitro;
    }
}
