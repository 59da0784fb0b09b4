using UnityEngine;

/// <summary>
/// The endless mode's leaderboard panel. From the main menu it shows the best endless score with Play (starts the
/// endless mode) and Back; after an endless playthrough it shows the scores, and closing it brings up the upgrades.
/// </summary>
public class LeaderboardFunctions : GUIPopup
{
    public enum LeaderboardLocation
    {
        MAIN_MENU,
        PLAYTHROUGH_RESULTS
    }

    [SerializeField]
    private GUIInteractable playButton = null;

    [SerializeField]
    private GUIInteractable closeButton = null;

    [SerializeField]
    private UILabel bestScoreLabel = null;

    [System.NonSerialized]
    public bool isShowing;

    private LeaderboardLocation location;

    protected override void AttemptInitializeGUIPopup()
    {
        base.AttemptInitializeGUIPopup();
        playButton.onClick = PlayButtonClicked;
        closeButton.onClick = CloseButtonClicked;
    }

    public void PrepareLeaderboard(LeaderboardLocation location)
    {
        this.location = location;
        playButton.gameObject.SetActive(location == LeaderboardLocation.MAIN_MENU);
        playButton.startsSelected = location == LeaderboardLocation.MAIN_MENU;
        closeButton.startsSelected = location != LeaderboardLocation.MAIN_MENU;
        bestScoreLabel.text = BestEndlessScore().ToString();
    }

    /// <summary>
    /// The best endless score of the profile, over all riders (each entry holds a rider's id and score).
    /// </summary>
    private static int BestEndlessScore()
    {
        var highscores = SavedDataManager.CurrentProfileSave.riderHighscoreInEndlessMode;
        int best = 0;
        for (int i = 0; highscores != null && i < highscores.Count; i++)
        {
            int score;
            if (highscores[i].Count > 1 && int.TryParse(highscores[i][1], out score) && score > best)
            {
                best = score;
            }
        }
        return best;
    }

    public void Show()
    {
        ShowInternal(null, SystemInputOnly);
        isShowing = true;
    }

    public void Hide(float fadeTime)
    {
        HideGUIPopup(fadeTime < 0.5f);
    }

    protected virtual void Update()
    {
        GUIInputManager.SelectionState system = GUIInputManager.SystemSelection;
        if (system != null && system.allowInput)
        {
            system.Press(closeButton, system.input.actions.Negative.Pressed, system.input.actions.Negative.Released);
        }
    }

    private void PlayButtonClicked(int playerIndex)
    {
        GUIManager.MainMenu.StartEndlessModeCoroutine(playerIndex);
    }

    private void CloseButtonClicked(int playerIndex)
    {
        Hide(0.5f);
    }

    protected override void GUIPopupHideCompleted()
    {
        base.GUIPopupHideCompleted();
        if (!isShowing)
        {
            return;
        }
        isShowing = false;
        RRGameMode_Endless endless = RRGameMode.Current as RRGameMode_Endless;
        if (location == LeaderboardLocation.PLAYTHROUGH_RESULTS && endless != null)
        {
            endless.BringUpUpgradesMenuAfterLeaderboardsFinishesClosing();
        }
    }
}
