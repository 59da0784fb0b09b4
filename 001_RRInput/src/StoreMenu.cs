using System;
using UnityEngine;

/// <summary>
/// The store between missions. Each offer slot holds an item from the enhancement store generator (the first slots)
/// or the instant-use one (the rest); the additional-store-items skill opens more slots. A player buys an offer
/// with his cash (the affirmative button on an offer); Done leaves the store.
/// </summary>
public class StoreMenu : GUIMenu
{
    [Tooltip("The text that floats up from the riders (cash, points); the store owns its prefab.")]
    public GameObject floatingNumberPrefab;

    [SerializeField]
    private GUIInteractable[] offerButtons = new GUIInteractable[0];

    [SerializeField]
    private UILabel[] offerDescriptionLabels = new UILabel[0];

    [SerializeField]
    private UILabel[] offerPriceLabels = new UILabel[0];

    [Tooltip("How many slots the store shows without the additional-store-items skill.")]
    [SerializeField]
    private int baseOfferCount = 4;

    [Tooltip("How many of the slots offer enhancements; the others offer instant-use items.")]
    [SerializeField]
    private int enhancementOfferCount = 3;

    [SerializeField]
    private UILabel cashLabel = null;

    [NonSerialized]
    public bool isShowing;

    private StoreItemBase[] offers = new StoreItemBase[0];

    protected override void AttemptInitializeGUIPopup()
    {
        base.AttemptInitializeGUIPopup();
        for (int i = 0; i < offerButtons.Length; i++)
        {
            offerButtons[i].onClickWithReference = OfferClicked;
        }
    }

    public void Show(Action onHide)
    {
        RRPlayer player = Buyer(0);
        int offerCount = Mathf.Min(offerButtons.Length, baseOfferCount + SavedDataManager.CurrentProfileSave.hasAdditionalStoreItems);
        offers = new StoreItemBase[offerButtons.Length];
        for (int i = 0; i < offerButtons.Length; i++)
        {
            bool isOffered = i < offerCount && player != null;
            if (isOffered)
            {
                offers[i] = i < enhancementOfferCount
                    ? RROverseer.Instance.EnhancementStoreGenerator.GetItemToPutInStore(player)
                    : RROverseer.Instance.InstantUseItemStoreGenerator.GetItemToPutInStore(player);
            }
            offerButtons[i].gameObject.SetActive(isOffered && offers[i] != null);
            offerButtons[i].IsClickable = true;
            offerButtons[i].IsPressable = true;
        }
        RefreshDisplay();
        ShowInternal(onHide, SystemInputOnly);
        isShowing = true;
    }

    private void RefreshDisplay()
    {
        RRPlayer player = Buyer(0);
        for (int i = 0; i < offers.Length; i++)
        {
            if (offers[i] == null || player == null)
            {
                continue;
            }
            offerDescriptionLabels[i].text = offers[i].Description;
            offerPriceLabels[i].text = string.Format(I2.Loc.ScriptLocalization.Misc.CashAmountFormat, offers[i].GetPriceForPlayer(player));
        }
        if (player != null)
        {
            cashLabel.text = string.Format(I2.Loc.ScriptLocalization.Misc.CashAmountFormat, player.stats.currentMoney);
        }
    }

    /// <summary>
    /// The player who buys: the one of the clicking player's index, or the first player for the system.
    /// </summary>
    private static RRPlayer Buyer(int playerIndex)
    {
        if (RRGameMode.Current == null || RRGameMode.Current.Players.Count == 0)
        {
            return null;
        }
        return RRGameMode.Current.Players[playerIndex < RRGameMode.Current.Players.Count ? playerIndex : 0];
    }

    private void OfferClicked(GUIInteractable button, int playerIndex)
    {
        int slot = Array.IndexOf(offerButtons, button);
        RRPlayer player = Buyer(playerIndex);
        if (slot < 0 || offers[slot] == null || player == null)
        {
            return;
        }
        if (!offers[slot].AddItemToPlayer(player))
        {
            return;
        }
        // Sold: the slot can't be bought again.
        offers[slot] = null;
        button.IsClickable = false;
        button.IsPressable = false;
        offerPriceLabels[slot].text = string.Empty;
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
