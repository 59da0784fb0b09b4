/*
 * Lists the quick race missions from the game's general data, one pooled list item per mission,
 * and shows a preview or unlock hint for the selected one. Clicking a mission remembers its index,
 * makes it the only mission in the current quick race game mode and hides the menu. The next Show
 * selects that mission again. Backing out clears the hide callback and the remembered index, then
 * either loads the main menu or quits the current game mode.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BradaNo.Tools;
using UnityEngine;

public class EndlessModeMenu : GUIMenu
{
    public GameObject chooseHandicapOptions;
    public GameObject chooseAdventureObject;
    public GameObject chooseEquipmentObject;

    [SerializeField]
    private GUIQuickRaceListItem listItemTemplate;
    [SerializeField]
    private UITexture scenePreviewTexture;
    [SerializeField]
    private UISprite lockSprite;
    [SerializeField]
    private Color lockedSceneTint = Color.white;
    [SerializeField]
    private UILabel missionDescriptionLabel;
    /// <summary>
    /// Created with both sizes set to the mission count, so each mission gets exactly one item.
    /// </summary>
    private GameObjectPool<GUIQuickRaceListItem> listItemPool;
    private List<GUIQuickRaceListItem> activeListItems = new List<GUIQuickRaceListItem>();
    /// <summary>
    /// Index into activeListItems, which are built in QuickRaceMissions order. A value of 0 leaves
    /// the default selection untouched.
    /// </summary>
    private int lastPlayedMissionIndex;
    public bool isShowing;

	protected override void AttemptInitializeGUIPopup()
    {
        base.AttemptInitializeGUIPopup();

        ReadOnlyCollection<MissionReference> quickRaceMissions = Manager<RROverseer>.Instance.GeneralData.QuickRaceMissions;

        int missionCount = quickRaceMissions.Count;

        listItemPool = new GameObjectPool<GUIQuickRaceListItem>(listItemTemplate, missionCount, missionCount);

        for (int i = 0; i < missionCount; i++)
        {
            GUIQuickRaceListItem concreteItem = listItemPool.GetFree();
            // Zero-padded names such as "03 - name" keep the items in mission order when sorted by
            // name.
            concreteItem.name = string.Format("{0:D2} - {1}", i, quickRaceMissions[i].Name);
            concreteItem.Initialize(quickRaceMissions[i], false, EndlessListItemSelected, EndlessListItemClicked);
            activeListItems.Add(concreteItem);
        }

        ButtonLayoutChanged();
    }

    public void Show(System.Action onHide)
    {
        ShowInternal(onHide, SystemInputOnly);

        for (int i = 0; i < activeListItems.Count; i++)
        {
            // Each item refreshes its own state every time the menu opens.
            activeListItems[i].RefreshState();
        }

        // Mission 0 cannot be told apart from "nothing played", so it also keeps the default
        // selection.
        if (lastPlayedMissionIndex != 0)
        {
            GUIInteractable newSelection = activeListItems[lastPlayedMissionIndex].MissionButton;
            GUIInputManager.SystemSelection.SetSelection(newSelection);
        }

        isShowing = true;
    }

    protected override void GUIPopupHideCompleted()
    {
        base.GUIPopupHideCompleted();
        
        isShowing = false;
    }

    public void OnChooseAdventureButtonPressed()
    {
        ShowChooseEquipmentScreen();
    }

    private void ShowChooseEquipmentScreen()
    {
        chooseAdventureObject.SetActive(false);
        chooseEquipmentObject.SetActive(true);   
    }

    private void EndlessListItemSelected(MissionReference missionReference)
    {
        // A mission with no lock condition counts as unlocked.
        bool locked = missionReference.LockCondition != null && missionReference.LockCondition.IsLocked;
        if (locked)
        {
            lockSprite.enabled = true;
            // Locked missions still show their preview, but tinted, with the lock icon and the
            // unlock hint.
            scenePreviewTexture.mainTexture = missionReference.LevelPreviewScreen;
            missionDescriptionLabel.text = missionReference.LockCondition.UnlockHint;
            scenePreviewTexture.color = lockedSceneTint;
        }
        else
        {
            lockSprite.enabled = false;
            scenePreviewTexture.color = Color.white;
            scenePreviewTexture.mainTexture = missionReference.LevelPreviewScreen;
            missionDescriptionLabel.text = string.Empty;
        }
    }

    private void EndlessListItemClicked(MissionReference missionReference)
    {
        ReadOnlyCollection<MissionReference> quickRaceMissions = Manager<RROverseer>.Instance.GeneralData.QuickRaceMissions;
        for (int i = 0; i < quickRaceMissions.Count; i++)
        {
            // Matched by reference. If nothing matches, the previous index is kept.
            if (quickRaceMissions[i] == missionReference)
            {
                lastPlayedMissionIndex = i;
                break;
            }
        }

        RRGameMode_QuickRace gameMode = RRGameMode.Current as RRGameMode_QuickRace;
        // Outside a quick race game mode, no mission sequence is set, but the menu still hides.
        if (gameMode != null)
        {
            gameMode.SetMissionSequence(new MissionReference[] { missionReference });
        }

		HideGUIPopup(false);
    }

    protected override void BackClicked(int playerIndex)
    {
        // Cleared before hiding so backing out does not run the onHide passed to Show.
        onHideCallback = null;
        
        HideGUIPopup(false);

        lastPlayedMissionIndex = 0;

        // quck race has a special backout process to return to the main menu or QMS.
		if (RRGameMode.Current == null)
		{
			// when the player chooses the options during attract mode, the current GameMode is null.
			Manager<RROverseer>.Instance.GoToSceneSync(RRScene.MainMenu, LoadingScreen.HintType.Random);
		}
		else if (RRGameMode.Current.GameType == RRGameMode.Type.QuickRace)
		{
            // In a quick race, backing out quits the game mode instead of loading a scene.
            RRGameMode.Current.PlayerQuit();
		}
		else
		{
			// Any other game mode is logged as an error and pauses, then quits anyway.
			PDLogger.LogError(this, "The Quick Race Menu is attempting to quit, but the current game mode is not QuickRace. Something bad happened.");
			RRUtility.ErrorPause();
			
			// Hackeroo attempt to fix things.
			RRGameMode.Current.PlayerQuit();
		}
	}
}
