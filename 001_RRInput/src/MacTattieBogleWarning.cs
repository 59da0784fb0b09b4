/*
 * On macOS only, waits until the GUI manager exists, is initialized and no menu or view transition
 * is running. It then shows a localized OK dialog once per profile.
 */
using System.Collections;
using UnityEngine;
using BradaNo.Tools;

public class MacTattieBogleWarning : MonoBehaviour
{
	[SerializeField]
	private LocalizedString messageText;

	#region Monobehaviours
	private IEnumerator Start()
	{
		// We must be on OSX
		if (!PlatformExtensions.IsOSX(Application.platform))
		{
			yield break;
		}

		// Wait until other pop ups are out of the way
		while (Manager<GUIManager>.Instance == null ||
			(!Manager<GUIManager>.Instance.IsRRInitializedForApplication || GUIManager.IsMainMenuTransitionPending ||
			TransitionIntoView.IsTransitionActive))
		{
			yield return null;
		}

		SavedDataManager.PlayerSave save = SavedDataManager.CurrentProfileSave;
		if (save.has32bitOSWarningBeenDisplayed)
		{
			yield break;
		}

		// The flag is set before the dialog shows, so the dialog appears at most once for this
		// profile.
		save.has32bitOSWarningBeenDisplayed = true;

		GUIManager.ConfirmationDialog.Show(MessageBoxButton.Ok, messageText.Value);
	}

	#endregion Monobehaviours

}
