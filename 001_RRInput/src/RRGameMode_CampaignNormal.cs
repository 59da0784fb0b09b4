/// <summary>
/// The campaign (also the Halloween campaign): a campaign left in the middle goes on with its players' saved state.
/// </summary>
public class RRGameMode_CampaignNormal : RRGameMode_CampaignLevels
{
    public RRGameMode_CampaignNormal(RRGameMode.Type gameType) : base(gameType)
    {
    }
}
