/*
 * Shop item that adds the full actualMaxNitro to nitro, buyable only while current nitro is below
 * that maximum.
 */
using UnityEngine;

public class Gain100PercentNitroInstantUse : InstantUseBase
{
    protected override void ApplyInstantUseToPlayer(RRPlayer player)
    {
        player.stats.AddToNitro(player.stats.actualMaxNitro);
    }

    public override bool CanPlayerBuy(RRPlayer player)
    {
        return player.stats.CurrentNitro < player.stats.actualMaxNitro;
    }
}
