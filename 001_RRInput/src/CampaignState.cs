/// <summary>
/// Serializable saved campaign progress: a level index plus per-player states.
/// </summary>
[System.Serializable]
public class CampaignState
{
	public int levelIndex;
	public PlayerState[] playerStates;
}
