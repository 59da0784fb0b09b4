using System;

/// <summary>
/// One player's standing in a campaign playthrough, saved with CampaignState so a crashed game can carry on
/// (restored in RRPlayer).
/// </summary>
[Serializable]
public class PlayerState
{
    public float playerMaxHealth;
    public float playerHealth;
    public float playerNitro;
    public int playerCash;
    public int playerXP;
}
