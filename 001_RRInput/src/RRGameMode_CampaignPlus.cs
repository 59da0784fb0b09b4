/// <summary>
/// Campaign+: the campaign's levels again, harder, from the start of the story with the players' starting state.
/// </summary>
public class RRGameMode_CampaignPlus : RRGameMode_CampaignLevels
{
    public RRGameMode_CampaignPlus() : base(RRGameMode.Type.Campaign_Plus)
    {
    }
}
