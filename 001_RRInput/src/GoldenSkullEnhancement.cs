/*
 * Enhancement whose ApplyEnhancementToPlayer leaves the player's stats and state untouched.
 */
using BradaNo.Tools;

public class GoldenSkullEnhancement : EnhancementBase
{
	protected override void ApplyEnhancementToPlayer(RRPlayer player)
	{
	}
}
