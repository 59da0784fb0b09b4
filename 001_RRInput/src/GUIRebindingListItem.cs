using System;
using BradaNo.Tools;
using BradaNo.Tools.Input;
using UnityEngine;

/// <summary>
/// A row of the rebinding menu: the action's name and its keyboard and gamepad bindings. Clicking the row waits for
/// the next key and hands it to the menu as the new keyboard binding; Escape cancels. While it waits, the menu takes
/// no other input.
/// </summary>
public class GUIRebindingListItem : MonoBehaviour, IResetable
{
    private static readonly KeyCode[] allKeys = (KeyCode[])Enum.GetValues(typeof(KeyCode));

    [SerializeField]
    private UILabel actionLabel = null;

    [SerializeField]
    private GUIInteractable rebindButton = null;

    [SerializeField]
    private GUIInputBindingDisplay keyboardDisplay = null;

    [SerializeField]
    private GUIInputBindingDisplay gamepadDisplay = null;

    [SerializeField]
    private GameObject waitingForKeyIndicator = null;

    private Action<InputBinding> onRebind;
    private bool isWaitingForKey;
    private KeyCode? capturedKey;
    private GUIPopup popup;

    public void Initialize(string displayName, BindingDisplayInfo keyboardInfo, BindingDisplayInfo gamepadInfo, bool isReadonly, bool isFirst,
        bool favorGamepadIcon, bool favorGamepadIconQuads, Action<InputBinding> onRebind)
    {
        this.onRebind = onRebind;
        actionLabel.text = displayName;
        UpdateDisplay(keyboardInfo, gamepadInfo);

        if (!rebindButton.IsInitialized)
        {
            rebindButton.Initialize();
        }
        rebindButton.startsSelected = isFirst;
        rebindButton.IsClickable = !isReadonly;
        rebindButton.onClick = RebindClicked;
        StopWaiting();
        gameObject.SetActive(true);
    }

    public void UpdateDisplay(BindingDisplayInfo keyboardInfo, BindingDisplayInfo gamepadInfo)
    {
        keyboardDisplay.UpdateDisplay(keyboardInfo);
        gamepadDisplay.UpdateDisplay(gamepadInfo);
    }

    private void RebindClicked(int playerIndex)
    {
        if (isWaitingForKey)
        {
            return;
        }
        popup = GetComponentInParent<GUIPopup>();
        isWaitingForKey = true;
        capturedKey = null;
        if (waitingForKeyIndicator != null)
        {
            waitingForKeyIndicator.SetActive(true);
        }
        GUIInputManager.PushSelectionLayer(popup, GUIPopup.NoInput);
    }

    private void Update()
    {
        if (!isWaitingForKey)
        {
            return;
        }
        if (capturedKey == null)
        {
            for (int i = 0; i < allKeys.Length; i++)
            {
                if (allKeys[i] != KeyCode.None && Input.GetKeyDown(allKeys[i]))
                {
                    capturedKey = allKeys[i];
                    break;
                }
            }
            return;
        }
        // Give the menu its input back only once the key is up, so the key doesn't also act on the menu.
        if (Input.GetKey(capturedKey.Value))
        {
            return;
        }
        KeyCode key = capturedKey.Value;
        StopWaiting();
        GUIInputManager.PopSelectionLayer();
        if (key != KeyCode.Escape && onRebind != null)
        {
            onRebind(new InputBinding(string.Empty, key));
        }
    }

    /// <summary>
    /// Back to the pool: hidden, with no callback.
    /// </summary>
    public void Reset()
    {
        if (isWaitingForKey)
        {
            GUIInputManager.PopSelectionLayer();
        }
        StopWaiting();
        onRebind = null;
        gameObject.SetActive(false);
    }

    private void StopWaiting()
    {
        isWaitingForKey = false;
        capturedKey = null;
        if (waitingForKeyIndicator != null)
        {
            waitingForKeyIndicator.SetActive(false);
        }
    }
}
