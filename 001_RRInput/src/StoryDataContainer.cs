using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A singleton scriptable object holding the story: its speakers, the dialogue sets missions name by ID, and how
/// often each kind of dialogue is skipped.
/// </summary>
public class StoryDataContainer : ScriptableObject
{
    [SerializeField]
    private List<StoryCharacter> characters = new List<StoryCharacter>();

    [SerializeField]
    private List<StoryDialogueSet> dialogueSets = new List<StoryDialogueSet>();

    [SerializeField]
    [Tooltip("Percent chance (0-100) that a mission's beginning dialogue isn't played.")]
    private float chanceToSkipMissionBeginningDialogue;

    [SerializeField]
    [Tooltip("Percent chance (0-100) that a mission's ending dialogue (won or failed) isn't played.")]
    private float chanceToSkipMissionEndingDialogue;

    [SerializeField]
    [Tooltip("Percent chance (0-100) that the dialogue for killing a rider or a car isn't played.")]
    private float chanceToSkipKillActorOrCarDialgoue;

    [SerializeField]
    [Tooltip("Percent chance (0-100) that the dialogue for damaging a boss isn't played.")]
    private float chanceToSkipDamageBossDialgoue;

    public float ChanceToSkipMissionBeginningDialogue
    {
        get { return chanceToSkipMissionBeginningDialogue; }
    }

    public float ChanceToSkipMissionEndingDialogue
    {
        get { return chanceToSkipMissionEndingDialogue; }
    }

    public float ChanceToSkipKillActorOrCarDialgoue
    {
        get { return chanceToSkipKillActorOrCarDialgoue; }
    }

    public float ChanceToSkipDamageBossDialgoue
    {
        get { return chanceToSkipDamageBossDialgoue; }
    }

    /// <summary>
    /// The dialogue set with the ID, or null when there is none.
    /// </summary>
    public StoryDialogueSet GetDialogueSet(string dialogueSetId)
    {
        if (string.IsNullOrEmpty(dialogueSetId))
        {
            return null;
        }

        for (int i = 0; i < dialogueSets.Count; i++)
        {
            if (dialogueSets[i] != null && dialogueSets[i].ID == dialogueSetId)
            {
                return dialogueSets[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The speaker with the ID, or null when there is none (a subtitle without a speaker has ID -1).
    /// </summary>
    public StoryCharacter GetCharacter(int characterId)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i] != null && characters[i].ID == characterId)
            {
                return characters[i];
            }
        }
        return null;
    }
}
