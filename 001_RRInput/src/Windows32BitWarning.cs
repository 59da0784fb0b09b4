/*
 * On 32-bit Windows only, waits for the GUI manager to finish initializing and for transitions to
 * end. It then shows a localized OK dialog once per profile, flagging the save first.
 */
using System.Collections;
using UnityEngine;
using BradaNo.Tools;

public class Windows32BitWarning : MonoBehaviour
{
	[SerializeField]
	private LocalizedString warningText;

	#region Monobehaviours
	private IEnumerator Start()
	{
		// Must be on 32-bit Windows
		if (!PlatformExtensions.IsWindows32(Application.platform))
		{
			yield break;
		}

		// Wait until we've initialized
		while (!Manager<GUIManager>.Instance.IsRRInitializedForApplication || GUIManager.IsMainMenuTransitionPending ||
			TransitionIntoView.IsTransitionActive)
		{
			yield return null;
		}

		SavedDataManager.PlayerSave save = SavedDataManager.CurrentProfileSave;
		if (save.hasTattieBogleWarningBeenDisplayed)
		{
			yield break;
		}

		save.hasTattieBogleWarningBeenDisplayed = true;

		// The localized text is used as a string.Format template with one argument, so any literal
		// braces in it must be escaped.
		string formatted = string.Format(warningText.Value, "press@publisher.example");
		GUIManager.ConfirmationDialog.Show(MessageBoxButton.Ok, formatted);
	}

	#endregion Monobehaviours
}
