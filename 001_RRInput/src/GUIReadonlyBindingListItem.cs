/*
 * Shows one row of the read-only binding list: it sets the row's label text and passes the display
 * info to its binding display.
 */
using BradaNo.Tools.Input;
using UnityEngine;

public class GUIReadonlyBindingListItem : MonoBehaviour
{
    [SerializeField]
    private GUIInputBindingDisplay bindingDisplay = null;

    [SerializeField]
    private UILabel label = null;


    public void RefreshDisplay( string bindingName, BindingDisplayInfo displayInfo )
    {
        label.text = bindingName;
        bindingDisplay.UpdateDisplay( displayInfo );
    }
}
