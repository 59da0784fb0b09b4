/*
 * Builds a row of pooled page indicators with left and right arrows and keeps the selected
 * indicator in sync. Initialize must run before the other methods: the first call creates the
 * pool, and every call recycles all indicators and builds one per page. Each call also restricts
 * the arrows and indicators to one player index, with slot 4 following allowSystemInput.
 * SetCurrentPage and SetIndicatorLocked then index into the list built by the latest Initialize.
 * The component starts disabled until initialized, and SetInteractive turns it on or off.
 */
using BradaNo.Tools;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Allows the user to select from a maximum of n pages.
/// Once that happens, a callback (with the selected page index) is trigged.
/// </summary>
public class GUIPagination : MonoBehaviour
{
	#region Serialized Fields

	[SerializeField]
	[Tooltip("The template \"GUIPaginationPageIndicator\" that will be used to indicate the number of pages and which page we are currently on.")]
	private GUIPaginationPageIndicator pageIndicatorTemplate;

	[SerializeField]
	[Tooltip("An optional interactable that triggers a \"previous page\" action.")]
	private GUIInteractable goLeftButton;
	public GUIInteractable LeftButton { get { return goLeftButton; } }

	[SerializeField]
	[Tooltip("An optional interactable that triggers a \"next page\" action.")]
	private GUIInteractable goRightButton;
	public GUIInteractable RightButton { get { return goRightButton; } }

	[SerializeField]
	private UIGrid pageIndicatorGrid;

	[SerializeField]
	private UIWidget contentWidget;

	#endregion

	#region Private Fields

	/// <summary>
	/// Null until the first Initialize call creates it.
	/// </summary>
	private GameObjectPool<GUIPaginationPageIndicator> pageIndicatorPool;
	public int currentPageIndex;

	// The currently displayed page indicators, in order
	private List<GUIPaginationPageIndicator> currentPageIndicators = new List<GUIPaginationPageIndicator>(10);
	private bool isInitialized;

	#endregion

	#region Mono Messages

	/// <summary>
	/// The &amp;= keeps the component disabled in Awake unless Initialize already ran.
	/// </summary>
	private void Awake()
	{
		// Controlled from within this class
		enabled &= isInitialized;
	}

	#endregion

	#region Public Methods

	public void Initialize(int currentPage, int numTotalPages, int playerIndex, bool allowSystemInput, Action<int> onPageSelected, Action<int> onLeftClicked, Action<int> onRightClicked)
	{
		if (!isInitialized)
		{
			isInitialized = true;
			pageIndicatorPool = new GameObjectPool<GUIPaginationPageIndicator>(pageIndicatorTemplate, 10, 10);
		}

		// Only the slot matching playerIndex is allowed; slot 4 is overwritten afterwards by
		// allowSystemInput.
		for (int i = 0; i < goLeftButton.playerStates.Length; i++)
		{
			goLeftButton.playerStates[i].isAllowed = i == playerIndex;
		}

		for (int i = 0; i < goRightButton.playerStates.Length; i++)
		{
			goRightButton.playerStates[i].isAllowed = i == playerIndex;
		}

		// The list is cleared and all pooled indicators are recycled first, so repeated Initialize
		// calls do not accumulate indicators.
		currentPageIndicators.Clear();
		pageIndicatorPool.RecycleAll();
		currentPageIndex = currentPage;

		for (int pageIndex = 0; pageIndex < numTotalPages; pageIndex++)
		{
			GUIPaginationPageIndicator newIndicator = pageIndicatorPool.GetFree();
			currentPageIndicators.Add(newIndicator);
			// Cutting a reused name back to its first four characters keeps it from growing with
			// each call; a name shorter than four characters makes Substring throw.
			newIndicator.name = newIndicator.name.Substring(0, 4) + "Page Indicator " + pageIndex;

			// Make the page indicator visible
			newIndicator.gameObject.SetActive(true);

			// Init page indicator
			bool isCurrentPage = pageIndex == currentPage;
			bool isLocked = false; // Pages with locked content are handled by calls to SetIndicatorLocked

			for (int i = 0; i < newIndicator.playerStates.Length; i++)
			{
				newIndicator.playerStates[i].isAllowed = i == playerIndex;
			}

			// Set after the loop, so allowSystemInput decides slot 4 even when playerIndex is 4.
			newIndicator.playerStates[4].isAllowed = allowSystemInput;
			newIndicator.Initialize(pageIndex, onPageSelected, isCurrentPage, isLocked);
		}

		// Reposition the indicators to arrange in the specified group
		pageIndicatorGrid.Reposition();

		goLeftButton.onClick = onLeftClicked;
		goRightButton.onClick = onRightClicked;

		goLeftButton.playerStates[4].isAllowed = allowSystemInput;
		goRightButton.playerStates[4].isAllowed = allowSystemInput;
	}

	public void SetCurrentPage(int newPage)
	{
		// The same page does nothing. Both indices must be valid list positions; from 0 to 2,
		// indicator 0 is deselected and indicator 2 selected.
		if (newPage != currentPageIndex)
		{
			int oldPage = currentPageIndex;
			currentPageIndex = newPage;

			// Change which indicator is selected
			currentPageIndicators[oldPage].SetIsSelected(false);
			currentPageIndicators[newPage].SetIsSelected(true);
		}
	}

	public void SetIndicatorLocked(int index, bool isLocked)
	{
		if (index < 0 || index >= currentPageIndicators.Count)
		{
			Debug.LogErrorFormat(this, "Index {0} is out of range ([0, {1}])", index, currentPageIndicators.Count - 1);
			return;
		}

		// With this debug flag, lock state is never applied and indicators stay unlocked as
		// Initialize left them.
		if (RRDebug.UnlockAllRiders)
			return;

		currentPageIndicators[index].SetIsLocked(isLocked);
	}

	public void SetInteractive(bool isInteractive)
	{
		// Content is dimmed to 0.2 alpha while non-interactive, and the component is disabled as
		// well.
		contentWidget.alpha = isInteractive ? 1f : 0.2f;
		enabled = isInteractive;
		goLeftButton.IsInteractive = isInteractive;
		goRightButton.IsInteractive = isInteractive;

		for (int i = 0; i < currentPageIndicators.Count; i++)
		{
			currentPageIndicators[i].IsInteractive = isInteractive;
		}
	}

	#endregion
}
