/// <summary>
/// Turns on the player's HurtSelfAndDo110PercentDmgToEnemy flag when applied.
/// </summary>
public class RazorBladeEnhancement : EnhancementBase
{
	protected override void ApplyEnhancementToPlayer(RRPlayer player)
	{
		player.stats.HurtSelfAndDo110PercentDmgToEnemy = true;
	}
}
