using System;
using UnityEngine;

/// <summary>
/// Someone who speaks in the story: the ID subtitles name him by (his localized name is "Story/Characters/{ID}")
/// and the animator that shows his portrait on the HUD.
/// </summary>
[Serializable]
public class StoryCharacter
{
    [SerializeField]
    private int id;

    [SerializeField]
    private AnimatorOverrideController hudPortraitAnimatorController;

    public int ID
    {
        get { return id; }
    }

    public AnimatorOverrideController HudPortraitAnimatorController
    {
        get { return hudPortraitAnimatorController; }
    }
}
