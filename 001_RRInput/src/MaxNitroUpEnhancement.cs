/// <summary>
/// Adds AmountToAddToStat to both the max nitro cap and current nitro; the description shows it as
/// a whole number.
/// </summary>
public class MaxNitroUpEnhancement : EnhancementBase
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
		player.stats.actualMaxNitro += this.AmountToAddToStat;
		player.stats.CurrentNitro += this.AmountToAddToStat;
	}
}
