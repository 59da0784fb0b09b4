using System;
using UnityEngine;
using UnityEngine.UI;
using BradaNo.Tools;

public class GUIPaginationPageIndicator : GUIInteractable, IResetable
{
	#region Serialized Fields

	[SerializeField]
	private GameObject unlockedUnselectedParent; // Unlocked and Unselected
	[SerializeField]
	private GameObject unlockedSelectedParent; // Unlocked and Selected
	[SerializeField]
	private GameObject lockedUnselectedParent; // Locked and Unselected
	[SerializeField]
	private GameObject lockedSelectedParent; // Locked and Selected

	#endregion

	#region Private Fields

	private bool isLocked;
	private bool isSelected;
	private int pageIndex;
	private Action<int> onItemClick;

	#endregion

	#region Public Methods

	public void Initialize(int pageIndex, Action<int> onItemClick, bool isSelected = false, bool isLocked = false)
	{
		base.onClick = OnClick;
		this.pageIndex = pageIndex;
		this.onItemClick = onItemClick;
		this.isLocked = isLocked;
		SetIsSelected(isSelected);
	}

	// Sets this page indicator to either be locked (showing the lock icon) or unlocked (no icon)
	public void SetIsLocked(bool isLocked)
	{
		this.isLocked = isLocked;
		SetIsSelected(isSelected);
	}

	// Sets this page indicator to either be selected or inactive
	public void SetIsSelected(bool isSelected)
	{
		// Store this information so that, when changing the lock value afterwards,
		// we can keep the unselected state and only show the proper lock icon
		this.isSelected = isSelected;

		// Pick which state the indicator should go in based on whether it's selected (or not) and whether it's locked (or not)
		lockedUnselectedParent.SetActive(isLocked && !isSelected);
		lockedSelectedParent.SetActive(isLocked && isSelected);
		unlockedUnselectedParent.SetActive(!isLocked && !isSelected);
		unlockedSelectedParent.SetActive(!isLocked && isSelected);
	}

	public void Reset()
	{
		if (!IsInitialized)
			Initialize();

		// Reset all fields that were initalized by Initialize()
		onClick = null;
		onItemClick = null;

		gameObject.SetActive(false);
	}

	#endregion

	#region Private Methods

	private void OnClick(int playerIndex)
	{
		bool mayInteract = !isSelected;
		if (mayInteract && onItemClick != null)
		{
			onItemClick(pageIndex);
		}
	}

	#endregion
}
