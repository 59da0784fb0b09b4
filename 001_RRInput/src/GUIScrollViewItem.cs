/*
 * Base row for GUIScrollView, which reads boundsWidget for cell height, assigns onItemSelected,
 * sets cullWhenNotVisible and calls the empty virtual SetInteractive.
 */
using BradaNo.Tools;
using System;
using UnityEngine;

public class GUIScrollViewItem : MonoBehaviour, IResetable
{
    #region Inspector Members

    public UIWidget boundsWidget;

    #endregion // Inspector Members

    public Action<bool, int> onItemSelected;
    [NonSerialized]
    public bool cullWhenNotVisible = true;

    public virtual void SetInteractive(bool isInteractive)
    {
    }

    public virtual void Reset()
    {
    }
}
