/// <summary>
/// Enhancement that sets the player's extra-life ability flag when applied.
/// </summary>
public class OneUpEnhancement : EnhancementBase
{
	protected override void ApplyEnhancementToPlayer(RRPlayer player)
	{
		player.stats.hasExtraLifeAbility = true;
	}
}
