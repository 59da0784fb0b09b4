/*
 * Lays out GUIScrollViewItem children of an NGUI grid in a vertical column inside a clipped panel,
 * scrolls so the selected item stays visible, and sizes and moves a scrollbar thumb to match.
 * Initialize collects the items, wires each item's selection callback to ListItemSelected with its
 * list index, derives the cell height and grid position, then scrolls to item 0. ScrollToItem
 * moves the clip window as little as needed to show the item. It then enables items within the
 * visible range, and outside it only those not marked cullWhenNotVisible.
 */
using BradaNo.Tools;
using System.Collections.Generic;
using UnityEngine;

public class GUIScrollView : MonoBehaviour
{
    #region Inspector Members
    [SerializeField]
    public UIGrid grid;
    [SerializeField]
    private UIPanel scrollPanel;
    [SerializeField]
    private UISprite scrollbarThumbSprite;

    #endregion // Inspector Members

    /// <summary>
    /// -1 means no item has been scrolled to yet; Initialize resets it so ScrollToItem(0) always
    /// recomputes offset and thumb.
    /// </summary>
    private int currentScrollIndex = -1;
    private List<GUIScrollViewItem> scrollViewItems = new List<GUIScrollViewItem>(20);

    // Called via GUIMenu.CreateListItems
    public void Initialize()
    {
        grid.arrangement = UIGrid.Arrangement.Vertical;
        grid.pivot = UIWidget.Pivot.Top;
        grid.sorting = UIGrid.Sorting.Alphabetic;
        grid.hideInactive = true;

        float scrollPanelHeight = scrollPanel.baseClipRegion.w;
        float scrollPanelWidth = scrollPanel.baseClipRegion.z;
        float scrollPanelTop = scrollPanel.baseClipRegion.y;

        BetterList<Transform> childList = grid.GetChildList();

        bool hasWarned = false;
        scrollViewItems.Clear();

        for (int i = 0; i < childList.size; i++)
        {
            GUIScrollViewItem scrollViewItem = childList[i].GetComponent<GUIScrollViewItem>();
            if (scrollViewItem != null)
            {
                scrollViewItems.Add(scrollViewItem);
                // The captured index is the position in scrollViewItems, which differs from the
                // child index once non-item children are skipped.
                int index = scrollViewItems.Count - 1;
                scrollViewItem.onItemSelected =
                    (isSelected, playerIndex) =>
                    {
                        ListItemSelected(index, isSelected);
                    };
            }
            else
            {
                // Since grid.hideInactive is set, hidden non-item children take no cell; the
                // warning is logged at most once per Initialize.
                childList[i].gameObject.SetActive(false);
                if (!hasWarned)
                {
                    hasWarned = true;
                    PDLogger.LogWarning(this, "Setup-Scroll view has children that are not " + typeof(GUIScrollViewItem) + ". This is not supported.");
                }
            }
        }

        if (scrollViewItems.Count > 0)
        {
            // Cell height comes from the first item's boundsWidget, or else from its measured
            // bounds including children; all items are assumed to share it.
            if (scrollViewItems.Count > 0 && scrollViewItems[0].boundsWidget != null)
            {
                grid.cellHeight = scrollViewItems[0].boundsWidget.height;
            }
            else
            {
                Bounds size = NGUIMath.CalculateRelativeWidgetBounds(grid.transform, scrollViewItems[0].transform, includeChildren: true);
                if (size.size.y > 0)
                {
                    grid.cellHeight = size.size.y;
                }
                else
                {
                    PDLogger.LogWarning(this, "Failed to set scroll view grid.cellHeight.");
                }
            }
            grid.cellWidth = scrollPanelWidth;
            grid.Reposition();
        }

        // Example: clip height 400, cell height 60, clip y 0 gives floor(0.5 * 340 + 0) = 170 as
        // the grid's local Y.
        float offsetTop = Mathf.FloorToInt(0.5f * (scrollPanelHeight - grid.cellHeight) + scrollPanelTop);
        grid.transform.SetLocalY(offsetTop);

        float contentHeight = scrollViewItems.Count * grid.cellHeight;
        float minContentHeight = scrollPanel.finalClipRegion.w;
        if (contentHeight < minContentHeight)
        {
            contentHeight = minContentHeight;
        }
        // Content height is raised to at least the clip height, so the thumb never exceeds the
        // track; e.g. clip 300 with 10 items of 60 gives 300 * 300 / 600 = 150.
        scrollbarThumbSprite.height = Mathf.RoundToInt(minContentHeight * minContentHeight / contentHeight);

        currentScrollIndex = -1;
        ScrollToItem(0);
    }

    public void ScrollToItem(int index)
    {
        int numItems = scrollViewItems.Count;
        index = Mathf.Clamp(index, 0, numItems - 1);

        // offset grows as the content scrolls up, because clipOffset.y is negated.
        float offset = -scrollPanel.clipOffset.y;
        float regionSize = scrollPanel.finalClipRegion.w;
        if (index != currentScrollIndex)
        {
            currentScrollIndex = index;

            float currentOffset = offset;
            // Smallest offset that keeps the item's bottom inside the view, less softness and one
            // pixel; e.g. index 5, cell 60, panel height 300, softness 4 gives 360 - 300 + 5 = 65.
            float minimumOffset = (index + 1) * grid.cellHeight - scrollPanel.height + scrollPanel.clipSoftness.y + 1;
            if (offset < minimumOffset)
            {
                currentOffset = Mathf.CeilToInt(minimumOffset);
            }

            // Largest offset that keeps the item's top at the view's top, e.g. 300 for index 5; if
            // both bounds are broken, this later one wins.
            float maximumOffset = index * grid.cellHeight;
            if (offset > maximumOffset)
            {
                currentOffset = Mathf.FloorToInt(maximumOffset);
            }

            float contentHeight = scrollViewItems.Count * grid.cellHeight;
            float thumbOffset = 0;
            float maxThumbOffset = contentHeight - regionSize;
            if (maxThumbOffset > 0)
            {
                float maxOffset = regionSize - scrollbarThumbSprite.height;
                // Offset 0 puts the thumb at +maxOffset/2 and full scroll at -maxOffset/2; e.g.
                // clip 300, thumb 150, content 600 with offset 150 gives 150 * (0.5 - 0.5) = 0.
                thumbOffset = maxOffset * (0.5f - currentOffset / maxThumbOffset);
            }
            scrollbarThumbSprite.transform.SetLocalY(thumbOffset);

            if (currentOffset != offset)
            {
                offset = currentOffset;
                // Clip offset and panel position move by opposite amounts, so the clip window
                // stays put on screen while the content under it shifts.
                scrollPanel.clipOffset = -currentOffset * Vector2.up;
                scrollPanel.transform.localPosition = currentOffset * Vector2.up;
                scrollPanel.Invalidate(true);
            }
        }
        grid.ResetPosition2(grid.GetChildList());
        const float padding = 0.1f;
        // Example: offset 65, clip 300, cell 60: floor(64.9 / 60) = 1 and ceil(365.1 / 60) = 7, so
        // items 1 to 7 (capped at the last item) become interactive.
        float minIndex = (offset - padding) / grid.cellHeight;
        int lowerBoundIndex = Mathf.Max(Mathf.FloorToInt(minIndex), 0);
        float maxIndex = (offset + regionSize + padding) / grid.cellHeight;
        int upperBoundIndex = Mathf.Min(Mathf.CeilToInt(maxIndex), numItems - 1);

        for (int i = 0; i < lowerBoundIndex; i++)
        {
            // Outside the visible range only items with cullWhenNotVisible false, the selected
            // ones, stay interactive.
            scrollViewItems[i].SetInteractive(!scrollViewItems[i].cullWhenNotVisible);
        }
        for (int i = lowerBoundIndex; i <= upperBoundIndex; i++)
        {
            scrollViewItems[i].SetInteractive(true);
        }
        for (int i = upperBoundIndex + 1; i < numItems; i++)
        {
            scrollViewItems[i].SetInteractive(!scrollViewItems[i].cullWhenNotVisible);
        }
    }

    private void ListItemSelected(int index, bool isSelected)
    {
        // A deselected item becomes cullable again, but its interactivity only changes on the next
        // ScrollToItem.
        scrollViewItems[index].cullWhenNotVisible = !isSelected;
        if (isSelected)
        {
            ScrollToItem(index);
        }
    }
}
