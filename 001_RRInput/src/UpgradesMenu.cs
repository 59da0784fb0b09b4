using System;
using UnityEngine;

/// <summary>
/// The skill tree after a playthrough: each button buys the next rank of one skill of the skill-tree data with the
/// XP earned (the affirmative button on a skill), and the rank is saved. Done leaves.
/// </summary>
public class UpgradesMenu : GUIMenu
{
    [Tooltip("One button a skill, in the order of the skill-tree data's items.")]
    [SerializeField]
    private GUIInteractable[] skillButtons = new GUIInteractable[0];

    [SerializeField]
    private UILabel[] skillRankLabels = new UILabel[0];

    [Tooltip("XP the next rank costs: the first entry buys rank 1, the second rank 2, ...")]
    [SerializeField]
    private int[] xpCostPerRank = { 1000 };

    [SerializeField]
    private UILabel xpLabel = null;

    [NonSerialized]
    public bool isShowing;

    protected override void AttemptInitializeGUIPopup()
    {
        base.AttemptInitializeGUIPopup();
        for (int i = 0; i < skillButtons.Length; i++)
        {
            skillButtons[i].onClickWithReference = SkillClicked;
        }
    }

    public void Show(Action onHide)
    {
        RefreshDisplay();
        ShowInternal(onHide, SystemInputOnly);
        isShowing = true;
    }

    private static SkillTreeBase Skill(int index)
    {
        var skills = RROverseer.Instance.SkillTreeData.SkillTreeItems;
        return index >= 0 && index < skills.Count ? skills[index] : null;
    }

    private int CostOfRank(int rank)
    {
        return xpCostPerRank[Mathf.Clamp(rank - 1, 0, xpCostPerRank.Length - 1)];
    }

    private static RRPlayer Buyer(int playerIndex)
    {
        if (RRGameMode.Current == null || RRGameMode.Current.Players.Count == 0)
        {
            return null;
        }
        return RRGameMode.Current.Players[playerIndex < RRGameMode.Current.Players.Count ? playerIndex : 0];
    }

    private void RefreshDisplay()
    {
        for (int i = 0; i < skillButtons.Length; i++)
        {
            SkillTreeBase skill = Skill(i);
            skillButtons[i].gameObject.SetActive(skill != null);
            if (skill != null && i < skillRankLabels.Length)
            {
                skillRankLabels[i].text = skill.CurrentSkillRank.ToString();
            }
        }
        RRPlayer player = Buyer(0);
        xpLabel.text = player != null ? player.stats.currentXP.ToString() : string.Empty;
    }

    private void SkillClicked(GUIInteractable button, int playerIndex)
    {
        SkillTreeBase skill = Skill(Array.IndexOf(skillButtons, button));
        RRPlayer player = Buyer(playerIndex);
        if (skill == null || player == null)
        {
            return;
        }
        int rank = skill.CurrentSkillRank;
        int cost = CostOfRank(rank + 1);
        if (player.stats.currentXP < cost)
        {
            return;
        }
        // The skill refuses ranks past its highest.
        skill.CurrentSkillRank = rank + 1;
        if (skill.CurrentSkillRank == rank)
        {
            return;
        }
        player.stats.currentXP -= cost;
        SavedDataManager.SaveCurrentProfileSaveAsync();
        RefreshDisplay();
    }

    protected override void DoneClicked(int playerIndex)
    {
        HideGUIPopup();
    }

    protected override void GUIPopupHideCompleted()
    {
        base.GUIPopupHideCompleted();
        isShowing = false;
    }
}
