/*
 * Holds per-actor AI tuning values that designers set in the Unity inspector, such as boss status,
 * shield and helmet odds, lane and target-following preferences, attack-speed and ammo overrides,
 * and deflect and kick chances. Apart from drawing an editor icon, the component only stores these
 * values and has no behaviour of its own.
 */
using UnityEngine;

// <summary>
// Public settings for the AI.
// </summary>
public class ActorAISettings : MonoBehaviour
{
    /// <summary>
    /// NONE is listed first, so it is the default value (0) for any field of this type that is
    /// never assigned.
    /// </summary>
    public enum MetaGang
    {
		NONE,
        POLICE,
        SWAT,
		GANG_YELLOW,
		GANG_RED,
		GANG_BLUE,
    }

    [Tooltip("True if this is a boss character (ie. gang leader, assassin)")]
    public bool isBoss = false;

    [Tooltip("Percent chance for the AI to start with a powershield, this will not override other powershield settings if they have one turned on")]
    [Range(0f, 100f)]
    public float percentChanceToHavePowershield = 0f;
    [Tooltip("Can this actor have both a powershield and helmet?")]
    public bool canHavePowershieldAndHelmet = false;

    [Tooltip("If checked, this will try to stay in front of the nearest player (i.e. for gun enemies)")]
    public bool StayInFrontNearestPlayer = false;

    [Tooltip("The AI will attempt to stay near this target participant.  The idea here is that maybe there's a boss enemy that we want other AIs to stay near.")]
    public RRParticipant StayNearThisTarget = null;
    [Tooltip("When staying near a target, attempt to stay this many road nodes away (negative for behind)")]
    public int NumberOfRoadNodesToStayNearTarget;

    [Tooltip("AI will try to stay in their starting lane if this is checked")]
    public bool StayInLane = false;

    [Tooltip("When true, use the AlternatePathOverride setting instead of the mission setting")]
    public bool OverrideAlternatePathSetting = false;
    [Tooltip("Will override alternate path with this instead of using the mission setting and only if OverrideAlternatePathSetting is set")]
    public RRMission.AltRouteUseType AlternatePathOverride;

    /// <summary>
    /// Range only limits the inspector slider, so code can still assign values outside 0 to 1.5.
    /// </summary>
    [Tooltip("This attack speed value will be used instead of mission difficulty setting.  A value of 1.5 is easy, 0.5 is very hard, and 0 means not override.")]
    [Range(0f, 1.5f)]
    public float AttackSpeedOverride = 0f;

    [Tooltip("When true, this AI has infinite ammo.")]
    public bool InfiniteAmmo = false;

	[Tooltip("When true, will not lower mass on this actor when pushing against them.")]
	public bool CannotBePushed;

	[Tooltip("When true, this Ai can dodge attacks that are typically unblockable")]
	public bool CanDodgeUnblockableWeapons = false;

	[Tooltip( "For bug purposes only. Just leave it on standard unless you want to test something specific. It has no effect on player-controlled actors" )]
	public AIBikeController.AIType debugAIMode = AIBikeController.AIType.Standard;

	/// <summary>
	/// Unity applies Range to each element, and the index is the consecutive-hit count, so with the
	/// defaults an actor already hit twice in a row has an 80% chance to deflect the next attack.
	/// </summary>
	[Tooltip( "Percent chance for the AI to deflect any given attack.  Each element in the array is the chance to deflect after that many consecutive hits" )]
	[Range( 0f, 100f )]
	public float[] chanceToDeflectAttackPerHitPercent = { 0f, 10f, 80f, 95f };

    [Tooltip("Percent chance for the AI to kick")]
    [Range(0f, 100f)]
	public float percentChanceToKick = 5f;

	[Tooltip( "Percent chance for the AI to kick, in a kicking zone" )]
	[Range( 0f, 100f )]
	public float percentChanceZoneKick = 65f;

	[Tooltip("If this AI has a pipebomb, this will be his pipe bomb attack speed")]
    public float TimeBetweenPipebombAttacks = 2f;

    void OnValidate()
    {
    }

	protected virtual void OnDrawGizmos()
	{
		// Offsets the icon 0.2 units behind the actor along its facing direction, and Unity looks
		// the file name up in the project's Gizmos folder and draws it in the Scene view only.
		Gizmos.DrawIcon(transform.position - transform.forward * 0.2f, "battleIcon.png");
	}
}
