using System;
using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// A row of the quick-race list: one mission, its name and lock. Selecting it and clicking it report the mission.
/// </summary>
public class GUIQuickRaceListItem : MonoBehaviour, IResetable
{
    [SerializeField]
    private GUIInteractable missionButton = null;

    [SerializeField]
    private UILabel nameLabel = null;

    [SerializeField]
    private GameObject lockIndicator = null;

    private MissionReference missionReference;
    private Action<MissionReference> onSelected;
    private Action<MissionReference> onClicked;

    public GUIInteractable MissionButton { get { return missionButton; } }

    public void Initialize(MissionReference missionReference, bool startsSelected, Action<MissionReference> onSelected, Action<MissionReference> onClicked)
    {
        this.missionReference = missionReference;
        this.onSelected = onSelected;
        this.onClicked = onClicked;

        if (!missionButton.IsInitialized)
        {
            missionButton.Initialize();
        }
        missionButton.startsSelected = startsSelected;
        missionButton.onSelect = MissionButtonSelected;
        missionButton.onClick = MissionButtonClicked;
        gameObject.SetActive(true);
        RefreshState();
    }

    public void RefreshState()
    {
        nameLabel.text = missionReference.Name.Value;
        if (lockIndicator != null)
        {
            lockIndicator.SetActive(IsLocked);
        }
    }

    /// <summary>
    /// Back to the pool: hidden, with no callbacks.
    /// </summary>
    public void Reset()
    {
        onSelected = null;
        onClicked = null;
        gameObject.SetActive(false);
    }

    private bool IsLocked
    {
        get { return missionReference.LockCondition != null && missionReference.LockCondition.IsLocked; }
    }

    private void MissionButtonSelected(bool isSelected, int playerIndex)
    {
        if (isSelected && onSelected != null)
        {
            onSelected(missionReference);
        }
    }

    private void MissionButtonClicked(int playerIndex)
    {
        if (!IsLocked && onClicked != null)
        {
            onClicked(missionReference);
        }
    }
}
