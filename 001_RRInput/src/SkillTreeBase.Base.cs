using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// A node of the skill tree bought with XP between playthroughs. Its rank lives in the player's save (subclasses map
/// <see cref="CurrentSkillRank"/> onto their save field); each rank applies <see cref="amountToAlterStatBy"/> once
/// to the stats of the player it was added to.
/// </summary>
public abstract class SkillTreeBase : MonoBehaviour
{
    [Tooltip("Highest rank this skill can reach.")]
    [SerializeField]
    protected int maxAllowedAmountOfSkill = 1;

    [Tooltip("How much each rank alters the stat this skill affects.")]
    [SerializeField]
    protected float amountToAlterStatBy;

    protected RRPlayer player;

    private int currentSkillRank;

    /// <summary>
    /// Rank bought so far, between 0 and maxAllowedAmountOfSkill. Skills without a save field keep it for the session only.
    /// </summary>
    public virtual int CurrentSkillRank
    {
        get { return currentSkillRank; }
        set
        {
            if (value >= 0 && value <= maxAllowedAmountOfSkill)
            {
                currentSkillRank = value;
            }
        }
    }

    public void AddSkillToPlayer(RRPlayer player)
    {
        this.player = player;
    }

    public virtual void ApplySkillToPlayer()
    {
        if (player == null)
        {
            PDLogger.LogErrorFormat(this, "Skill '{0}' is applied before it was added to a player.", name);
        }
    }
}
