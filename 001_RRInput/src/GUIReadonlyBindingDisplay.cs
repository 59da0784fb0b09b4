/*
 * Fills a grid with a read-only list of the gameplay keyboard bindings. Initialize creates one row
 * per action direction, with a column header at the start of each grid line. It pads the last line
 * with empty rows, then subscribes RefreshDisplay to keyboard binding changes and runs it once.
 * RefreshDisplay matches each row to a binding by save key and passes the row its name and display
 * info. Initialize must run before any refresh, because it creates the row list.
 */
using BradaNo.Tools.Input;
using System.Collections.Generic;
using UnityEngine;

public class GUIReadonlyBindingDisplay : MonoBehaviour
{
    /// <summary>
    /// Holds one displayed row: the action it belongs to, the binding matched on the last refresh,
    /// the row object and its label text.
    /// </summary>
    private class BindingData
    {
        public InputActionDescription description;
        public InputBinding binding;
        public GUIReadonlyBindingListItem listItem;
        public string displayName;
    }

    [SerializeField]
    private UIGrid grid = null;

    [SerializeField]
    private GameObject columnHeaderTemplate = null;

    [SerializeField]
    private GUIReadonlyBindingListItem listItemTemplate = null;

    private List<BindingData> bindingsToDisplay;


    public void Initialize()
    {
        var inputActionDescriptions = RRInput.GameplayInputActions.descriptions;

        bindingsToDisplay = new List<BindingData>( inputActionDescriptions.Count + 4 );
        string columnHeaderTemplateName = columnHeaderTemplate.name;
        string listItemTemplateName = listItemTemplate.name;

        int itemCount = 0;

        for ( int i = 0; i < inputActionDescriptions.Count; ++i )
        {
            InputActionDescription description = inputActionDescriptions[i];

            // Two-dimensional actions are left out of the list.
            if ( description.inputType == typeof( Axis2D ) )
            {
                continue;
            }

            // Each action gives a first row, named plainly for positive-only actions and with " +"
            // otherwise. Only actions with a negative direction get a second " -" row.
            bool addPlus = true;

            for ( int j = 0; j < 2; ++j )
            {
                BindingData data = null;

                if ( addPlus )
                {
                    addPlus = false;
                    data = new BindingData();
                    data.displayName = description.positiveOnly ? description.displayName : ( description.displayName + " +" );
                }
                else
                {
                    if ( description.positiveOnly )
                        continue;
                    data = new BindingData();
                    data.displayName = description.displayName + " -";
                }

                data.description = description;

                bindingsToDisplay.Add( data );

                // Each grid line holds one header followed by maxPerLine - 1 rows, so a header
                // goes before rows 0, maxPerLine - 1, 2 × (maxPerLine - 1) and so on. With
                // maxPerLine 5, headers go before rows 0, 4 and 8. The first header and the first
                // row are the templates themselves, renamed.
                if ( itemCount % ( grid.maxPerLine - 1 ) == 0 )
                {
                    if ( itemCount == 0 )
                        columnHeaderTemplate.name = "00c " + columnHeaderTemplateName;
                    else
                    {   
                        GameObject columnHeaderObj = GameObject.Instantiate( columnHeaderTemplate );
                        // The zero-padded index with c, which sorts before i, makes each header's
                        // name sort just ahead of the row with the same index.
                        columnHeaderObj.name = string.Format( "{0:00}c {1}", itemCount, columnHeaderTemplateName );
                        columnHeaderObj.transform.SetParent( listItemTemplate.transform.parent, false );
                    }
                }

                data.listItem = ( itemCount == 0 ) ? listItemTemplate : GameObject.Instantiate( listItemTemplate );
                data.listItem.name = string.Format( "{0:00}i {1}", itemCount, listItemTemplateName );
                data.listItem.transform.SetParent( listItemTemplate.transform.parent, false );

                itemCount++;
            }
        }

        int remainder = 0;

        // Pads the grid's child count to a whole number of lines: with maxPerLine 5 and 13
        // children, 2 fillers are added, and an exact multiple adds none.
        remainder = grid.maxPerLine - ( grid.transform.childCount % ( grid.maxPerLine ) );

        if( ( grid.transform.childCount % ( grid.maxPerLine ) ) == 0 )
        {
            remainder = 0;
        }

        for( int i = 0; i < remainder; ++i)
        {
            // Empty Data
            BindingData data = new BindingData();

            // Filler rows are not added to bindingsToDisplay, so refreshes leave them blank.
            data.listItem = GameObject.Instantiate( listItemTemplate );
            data.listItem.name = string.Format( "{0:00}f {1}", itemCount, listItemTemplateName );
            data.listItem.transform.SetParent( listItemTemplate.transform.parent, false );
            data.listItem.RefreshDisplay( string.Empty, new BindingDisplayInfo() );

            itemCount++;
        }

        grid.Reposition();

        // This subscription is released in OnDestroy.
        SavedDataManager.PlayerSettings.GameplayKeybindings_KeyboardChanged += RefreshDisplay;
        RefreshDisplay( SavedDataManager.CurrentProfileSettings.GameplayKeybindings_Keyboard );
    }

    private void OnDestroy()
    {
        SavedDataManager.PlayerSettings.GameplayKeybindings_KeyboardChanged -= RefreshDisplay;
    }

    private void RefreshDisplay( InputBinding[] bindings )
    {
        InputProvider provider = GUIInputManager.KeyboardInput.provider;

        // Every row's binding is cleared first, so a row with no matching binding shows the empty
        // binding rather than an old one.
        for ( int i = 0; i < bindingsToDisplay.Count; ++i )
        {
            bindingsToDisplay[i].binding = new InputBinding();
        }

        for ( int i = 0; i < bindingsToDisplay.Count; ++i )
        {
            BindingData data = bindingsToDisplay[i];

            if ( data.binding.IsValid )
                continue;

            // All bindings are scanned without stopping, so when several share the save key the
            // last one wins.
            for ( int j = 0; j < bindings.Length; ++j )
            {
                InputBinding inputBinding = bindings[j];

                if ( data.description.saveKey == inputBinding.action )
                {

                    if ( data.description.positiveOnly )
                    {
                        data.binding = inputBinding;
                    }
                    else
                    {
                        // For two-way actions, the " +" row takes the positive input and its
                        // invert flag, and the " -" row takes the negative input and its invert
                        // flag.
                        if ( data.displayName.EndsWith( "+" ) )
                            data.binding = new InputBinding( inputBinding.action, inputBinding.input, invert: inputBinding.invert );
                        if ( data.displayName.EndsWith( "-" ) )
                            data.binding = new InputBinding( inputBinding.action, inputBinding.negativeInput, invert: inputBinding.negativeInvert );
                    }
                }
            }

            var displayName = data.displayName;
            var displayInfo = provider.GetDisplayInfo( data.binding );

            data.listItem.RefreshDisplay( displayName, displayInfo );
        }
    }
}
