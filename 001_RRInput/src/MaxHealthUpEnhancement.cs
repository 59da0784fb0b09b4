/// <summary>
/// Adds AmountToAddToStat to both max health and current health; the description shows the amount
/// rounded to a whole number.
/// </summary>
public class MaxHealthUpEnhancement : EnhancementBase
{
	public override string Description
	{
		get
		{
			return string.Format(base.Description, this.AmountToAddToStat.ToString("0."));
		}
	}

	protected override void ApplyEnhancementToPlayer(RRPlayer player)
	{
		player.stats.currentMaxHealth += this.AmountToAddToStat;
		player.health.AddToCurrentHealth(this.AmountToAddToStat);
	}
}
