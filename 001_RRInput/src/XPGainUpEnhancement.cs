/// <summary>
/// Raises ExperienceMultiplier by AmountToAddToStat; the description shows the amount as a whole
/// percent, so 0.05 reads 5.
/// </summary>
public class XPGainUpEnhancement : EnhancementBase
{
	public override string Description
	{
		get
		{
			return string.Format(base.Description, this.AmountToAddToStat.ToString("P0"));
		}
	}

	protected override void ApplyEnhancementToPlayer(RRPlayer player)
	{
		player.stats.ExperienceMultiplier += this.AmountToAddToStat;
	}
}
