using System;
using System.Collections.ObjectModel;
using System.Text;
using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// Lists what got unlocked since the tracker last cleared. Shown after a playthrough (closing the menu before it) or
/// over the online match results (keeping them). Continue goes on through the callback.
/// </summary>
public class UnlockReportMenu : GUIMenu
{
    [SerializeField]
    private UILabel unlockedItemsLabel = null;

    [SerializeField]
    private LocalizedString nothingUnlockedText;

    public void Show(Action onHide, bool closePreviousMenu)
    {
        ReadOnlyCollection<IUnlockable> unlocked = Manager<RROverseer>.Instance.UnlockablesTracker.RecentlyUnlocked;
        StringBuilder unlockedNames = new StringBuilder();
        for (int i = 0; i < unlocked.Count; i++)
        {
            unlockedNames.AppendLine(unlocked[i].ItemName);
        }
        unlockedItemsLabel.text = unlocked.Count > 0 ? unlockedNames.ToString().TrimEnd() : nothingUnlockedText.Value;
        ShowInternalWithOption(onHide, SystemInputOnly, false, closePreviousMenu);
    }

    protected override void ContinueClicked(int playerIndex)
    {
        HideGUIPopup();
    }
}
