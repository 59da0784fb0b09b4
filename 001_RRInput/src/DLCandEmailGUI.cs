/*
 * Drives two optional main-menu panels that talk to a remote PHP server through WWW GET requests:
 * an email catcher that offers a free game, and a name-entry box for owners of the
 * name-a-character DLC. It also shows a popup that sends users without the expansion pack to its
 * store page. Start decides which panels to show from Steam DLC ownership and, for the email
 * catcher, from a server reply fetched by a coroutine. Button handlers check the input locally,
 * then start coroutines that put the Steam ID and a hex-encoded Steam session ticket in a URL,
 * wait for the reply, and map each known reply string to a status text shown for a fixed number of
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using BradaNo.Tools;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using I2.Loc;

public class DLCandEmailGUI : MonoBehaviour
{
	/// <summary>
	/// Assigned at the end of Start, so it stays null until this component has started, and it
	/// holds whichever instance started last.
	/// </summary>
	public static DLCandEmailGUI Instance;

	[Tooltip("If this is true, we'll display the email catcher on the screen at all, assuming the person hasn't already given us his email.  We'll make this false, if we no longer want to have the email catcher as an option.  NOTE: we can also disable the email catcher from the php server without having to upload a new build to Steam at all.")]
	public bool AllowEmailCatcher; //can also be made false by the server, without forcing a client to update.  We can enable the email catcher from the server if need be.
	[Tooltip("If this is true, we'll display the 'name a character' GUI for people who have purchased the 'name a character' DLC.")]
	public bool AllowNameACharacterDLCGUI;



	/// <summary>
	/// Honored only in the editor or a development build; a release build always asks Steam.
	/// </summary>
	[Tooltip("If this variable is true, we just assume that the person owns the DLC.  We don't bother checking.  This is mainly for testing purposes.")]
	public bool DEBUGassumingDLCOwnership = false;
	[Tooltip("If we're in the editor and this variable is true, we show the email catcher no matter what.")]
	public bool DEBUGshowEmailCatcher;

	[Tooltip("The Unity UI element for the 'Free game!' confirmation text")]
	[Header("EMAIL SUBMISSION")]
	public Text EmailCatcherTextLabelUI;
	[Tooltip("The Unity UI element for the input field where a user will enter his email address")]
	public InputField EmailCatcherInputFieldUI;
	[Tooltip("The Unity UI element for the email catcher submit button")]
	public Button EmailCatchersubmitButtonUI;
	[Tooltip("The DEBUG element for testing the connection to the email catcher server")]
	public Button DEBUGEmailCatcherTestButtonUI;

	[Tooltip("The Unity UI element to let the user know that he submitted a valid email address")]
	public Text EmailAddressSubmittedPopupUI;
	[Tooltip("The Unity UI element to let the user know that he submitted an invalid email address")]
	public Text InvalidEmailAddressPopupUI;
	/// <summary>
	/// Activated and played together with the email widgets when the catcher is shown, and hidden
	/// again six seconds after a successful submission.
	/// </summary>
	[Tooltip("The video player element where our free game movie displays.")]
	public VideoPlayer freeGameMovieDisplayVideoPlayer;
	/// <summary>
	/// Hidden when the catcher check starts and after a successful submission; nothing in this
	/// class activates it.
	/// </summary>
	[Tooltip("The raw image element that represents the translucent background behind our free game image.")]
	public RawImage freeGameMovieDisplayImageBackground;

	[Header("DLC CHARACTER NAME")]
	[Tooltip("The Unity UI element for the 'DLC character' header")]
	public Text DLCTextLabelUI;
	[Tooltip("The Unity UI element for the input field where a user will enter his text")]
	public InputField DLCTextInputFieldUI;
	[Tooltip("The Unity UI element for the DLC character name submit button")]
	public Button DLCsubmitButtonUI;

	/// <summary>
	/// Its text is overwritten with the message passed to ShowDLCCharacterNameSubmitText each time.
	/// </summary>
	[Tooltip("The Unity UI element for the 'DLC character name submitted' confirmation text")]
	public Text dlcConfirmationUIText = null;
	[Tooltip("The Unity UI element for the 'DLC character name is prohibited' text")]
	public Text dlcNameProhibitedUIText = null;
	/// <summary>
	/// Also shown for connection failures during email submission, not only during name submission.
	/// </summary>
	[Tooltip("The Unity UI element for the 'DLC character name add server connection failed' text")]
	public Text dlcNameServerFailedUIText = null;
	[Tooltip("The Unity UI element for the 'failure to access database' text")]
	public Text sqlDatabaseAccessFailedUIText = null;
	[Tooltip("The Unity UI element for the 'failure to authenticate user' text")]
	public Text steamAuthenticationFailedUIText = null;

	/// <summary>
	/// Submitted names are read from this field, a separate reference from DLCTextInputFieldUI,
	/// which is only shown or hidden.
	/// </summary>
	[Tooltip("The Unity UI element for the input field component where the player enters the name for the DLC")]
	public InputField dlcCharacterNameInputUI = null;

	/// <summary>
	/// Hidden at the start of every DisplayDLCExpansionPackPopupIfNeeded call and again after the
	/// store overlay opens.
	/// </summary>
	[Tooltip("The Unity UI element to let the user open the steam store for the dlc expansion pack")]
	public GameObject dlcExpansionGameobject;

	[Header("LOCALIZATION TEXT")]
	[Tooltip("Things that we'll manually localize at startup")]
	public Localize[] textsToLocalize; 

	/// <summary>
	/// Subscribes to scene initialization, sets DLC widget visibility, then either starts the
	/// server check or hides the email widgets, and refreshes the listed localized texts; Instance
	/// is set last.
	/// </summary>
	public void Start()
	{
		// The handler removes itself after its first run, and OnDisable removes it as well, so a
		// disabled object gets no later event.
		RROverseer.InitializingScene += RROverseer_InitializingScene;

		NameACharacterDLCOwnershipCheck();

		if (AllowEmailCatcher)
		{
			StartCoroutine(CheckForShouldDisplayEmailCatcher());
		}
		else
		{
			// The debug test button is hidden only on this branch; when the catcher is allowed, it
			// keeps whatever state the scene gave it.
			DEBUGEmailCatcherTestButtonUI.gameObject.SetActive(false);
			EmailCatcherInputFieldUI.gameObject.SetActive(false);
			EmailCatcherTextLabelUI.gameObject.SetActive(false);
			EmailCatchersubmitButtonUI.gameObject.SetActive(false);
		}

		// Null entries are skipped; passing true asks each Localize component to apply its
		// translation now.
		foreach (Localize anEditTextToLocalize in textsToLocalize)
		{
			if (anEditTextToLocalize != null)
				anEditTextToLocalize.OnLocalize(true);
		}
		Instance = this;
	}

	/// <summary>
	/// Shows the popup only to users without the expansion pack whose farthest campaign level is
	/// above 5. A farthest level of 5 keeps it hidden and 6 shows it. The popup is hidden first, so
	/// it also disappears when these conditions stop holding.
	/// </summary>
	public void DisplayDLCExpansionPackPopupIfNeeded()
	{
		dlcExpansionGameobject.SetActive(false);

		if (SteamManager.DoesUserOwnDLC(SteamManager.DLCs.ExpansionPack))
		{
			// user already had the expansion pack, do nothing
			return;
		}

		if (SavedDataManager.CurrentProfileSave.farthestCampaignLevelEverReached > 5)
		{
			// User has made it past the intro level

			// show the popup each time for now
			dlcExpansionGameobject.SetActive(true);
		}
	}

	public void OnDisable()
	{
		RROverseer.InitializingScene -= RROverseer_InitializingScene;
	}

	/// <summary>
	/// Points the canvas holding the email-submitted popup at the GUI camera, then unsubscribes so
	/// this runs once per subscription.
	/// </summary>
	private void RROverseer_InitializingScene()
	{
		RROverseer.InitializingScene -= RROverseer_InitializingScene;

		EmailAddressSubmittedPopupUI.canvas.worldCamera = GUIManager.GUICamera.Camera;
	}

	/// <summary>
	/// Shows the three name-a-character widgets only when the feature flag is on and ownership is
	/// established; every other path falls through to hiding them.
	/// </summary>
	private void NameACharacterDLCOwnershipCheck()
	{
		if (AllowNameACharacterDLCGUI)
		{
			// && binds tighter than ||, so this means (editor or debug build, and the debug flag)
			// or Steam reports the DLC as owned.
			if ((Application.isEditor || Debug.isDebugBuild) && DEBUGassumingDLCOwnership ||
			    SteamManager.DoesUserOwnDLC(SteamManager.DLCs.NameACharacter))
			{
				Debug.Log("NAME A CHARACTER DLC OWNERSHIP DETECTED");
				DLCTextLabelUI.gameObject.SetActive(true);
				DLCTextInputFieldUI.gameObject.SetActive(true);
				DLCsubmitButtonUI.gameObject.SetActive(true);
				return;
			}
		}
		Debug.Log("DEACTIVATING NAME A CHARACTER DLC GUI COMPONENTS");

		DLCTextLabelUI.gameObject.SetActive(false);
		DLCTextInputFieldUI.gameObject.SetActive(false);
		DLCsubmitButtonUI.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sends the name, Steam ID and session ticket to the server, then chooses a status text by
	/// exact match on the reply. Both success replies, a new name and a replaced one, use the
	/// confirmation text with different wording. Any unrecognized reply is only logged, and the
	/// player sees nothing.
	/// </summary>
	IEnumerator AttemptToAddDLCNameToOurServer (string nameToAdd) //see this gamemanagertest script for info about sending data to our server: https://forum.unity3d.com/threads/simple-highscore-system.166127/#post-1101167
	{
		string steamUserID = Steamworks.SteamUser.GetSteamID().ToString();

		// The ticket comes back as uppercase hex digits, so it is appended without URL escaping.
		var rrOwnershipAuthTicket = RequestSteamValidationTicketToProveOwnership();

		// For example, "Big Joe" becomes "Big_Joe" before escaping, and the success log prints the
		// underscored form.
		nameToAdd = nameToAdd.Replace(" ", "_"); //the php code doesn't understand spaces, so replace all spaces in the name to add with an underscore.
		Debug.Log("Name to add after sanitization is:" + nameToAdd);

		string entryPointUrl = "http://203.0.113.10/roadRedemption/EmailAndCharacterNameDLCAdd.php?steamID=" + steamUserID +
		                       "&characterName=" + WWW.EscapeURL(nameToAdd) + "&authTicket=" + rrOwnershipAuthTicket;
		WWW www = new WWW(entryPointUrl);
		yield return www;
		if (www.error != null) //if we don't get a response back, then stop.  It's the end of the road for you, email address, or whatever it was you sent us
		{
			// The log stops at the ticket parameter, so the ticket is left out; IndexOf always
			// finds it because the URL was built with it.
			Debug.LogWarning("Website connection error: " + www.error + "       for " + entryPointUrl.Substring(0, entryPointUrl.IndexOf("&authTicket=")));
			StartCoroutine(ShowConnectionToServerFailedText());
			yield break;
		}
		else
		{
			if (www.text == "DLC_CHARACTER_SUBMIT_SUCCESS")
			{
				Debug.Log("Name " + nameToAdd + " successfully added to our database");
				StartCoroutine(ShowDLCCharacterNameSubmitText("Name submitted!"));
				yield break;
			}
			else if (www.text == "DLC_CHARACTER_SUBMIT_SUCCESS_OVERRIDE")
			{
				Debug.Log("Name " + nameToAdd + " successfully added to our database, overriding previous name");
				StartCoroutine(ShowDLCCharacterNameSubmitText("Name changed!"));
				yield break;
			}
			else if (www.text == "UNABLE_TO_VERIFY_RR_OWNERSHIP" || www.text == "UNABLE_TO_VERIFY_STEAM_USER")
			{
				Debug.LogWarning("Name " + nameToAdd + " not added to our database because we could not verify that you own Road Redemption or are an authentic Steam User");
				StartCoroutine(ShowAuthenticationFailedText());
				yield break;
			}
			else if (www.text == "DATABASE_CONNECT_FAIL" || www.text == "UNABLE_TO_SELECT_DATABASE")
			{
				Debug.LogWarning("Name " + nameToAdd + " not added to our database because we could not access our SQL database");
				StartCoroutine(ShowDLCDatabaseAccessFailedText());
				yield break;
			}
			else {
				Debug.LogWarning("SOMETHING WENT WRONG WITH DLC NAME SUBMISSION.  RESPONSE FROM SERVER:" + www.text);
			}
		}
	}

	/// <summary>
	/// Hides every email-catcher element, then asks the server about this Steam ID. The input,
	/// label, button and movie come back only on the reply DISPLAY_EMAIL_CATCHER, or on any
	/// error-free reply when the editor debug flag is set. After a connection error everything
	/// stays hidden.
	/// </summary>
	IEnumerator CheckForShouldDisplayEmailCatcher ()
	{
		EmailCatcherInputFieldUI.gameObject.SetActive(false);
		EmailCatcherTextLabelUI.gameObject.SetActive(false);
		EmailCatchersubmitButtonUI.gameObject.SetActive(false);
		freeGameMovieDisplayVideoPlayer.gameObject.SetActive(false);
		freeGameMovieDisplayImageBackground.gameObject.SetActive(false);
		EmailAddressSubmittedPopupUI.gameObject.SetActive(false);
		InvalidEmailAddressPopupUI.gameObject.SetActive(false);

		//if we pass in the SteamID as we get/"post" the data, then now PHP obviates the need for us to even have to pull the player's displayName out of our database.

		string steamUserID = Steamworks.SteamUser.GetSteamID().ToString();

		string emailCheckURL = "http://203.0.113.10/roadRedemption/CheckForEmailCatcher_NewVersion.php?steamID=" + steamUserID;
		WWW www = new WWW(emailCheckURL);
		yield return www;
		if (www.error != null) //if we don't get a response back, then stop.  It's the end of the road for you, email address, or whatever it was you sent us
		{
			Debug.LogWarning("Website connection error: " + www.error + "  for " + emailCheckURL);
			yield break;
		}
		else
		{
			if (www.text == "DISPLAY_EMAIL_CATCHER" || Application.isEditor && DEBUGshowEmailCatcher)
			{
				Debug.Log("RECEIVED EMAIL OFFER COMMAND FROM SERVER!");
				if (EmailCatcherInputFieldUI != null && EmailCatcherTextLabelUI != null && EmailCatchersubmitButtonUI != null)
				{
					EmailCatcherInputFieldUI.gameObject.SetActive(true);
					EmailCatcherTextLabelUI.gameObject.SetActive(true);
					EmailCatchersubmitButtonUI.gameObject.SetActive(true);

					// The movie starts along with the widgets; ShowEmailAddressSubmittedText hides
					// it after a successful submit.
					freeGameMovieDisplayVideoPlayer.gameObject.SetActive(true);
					freeGameMovieDisplayVideoPlayer.Play();
				}
			}
			else
			{
				Debug.Log("Message from email server: " + www.text);
			}
		}
	}

	/// <summary>
	/// Works like the name submission but also sends the IP country that Steam reports, escaped
	/// like the address. Only EMAIL_ADDRESS_SUBMIT_SUCCESS shows a popup; any other reply is only
	/// logged.
	/// </summary>
	IEnumerator AttemptToAddEmailAddressToOurServer (string emailAddressToAdd) //see this gamemanagertest script for info about sending data to our server: https://forum.unity3d.com/threads/simple-highscore-system.166127/#post-1101167
	{
		//if we pass in the SteamID as we get/"post" the data, then now PHP obviates the need for us to even have to pull the player's displayName out of our database.

		string steamUserID = Steamworks.SteamUser.GetSteamID().ToString();

		var userCountry = Steamworks.SteamUtils.GetIPCountry();

		var rrOwnershipAuthTicket = RequestSteamValidationTicketToProveOwnership();

		string entryPointUrl = "http://203.0.113.10/roadRedemption/EmailAndCharacterNameDLCAdd_withCountry.php?steamID=" + steamUserID +
		                       "&email_address=" + WWW.EscapeURL(emailAddressToAdd) + "&userCountry=" + WWW.EscapeURL(userCountry) + "&authTicket=" + rrOwnershipAuthTicket;
		WWW www = new WWW(entryPointUrl);
		yield return www;
		if (www.error != null) //if we don't get a response back, then stop.  It's the end of the road for you, email address, or whatever it was you sent us
		{
			Debug.LogWarning("Website connection error: " + www.error + "       for " + entryPointUrl.Substring(0, entryPointUrl.IndexOf("&authTicket=")));
			StartCoroutine(ShowConnectionToServerFailedText());
			yield break;
		}
		else
		{
			if (www.text == "EMAIL_ADDRESS_SUBMIT_SUCCESS")
			{
				Debug.Log("Email address " + emailAddressToAdd + " successfully added to our database");
				StartCoroutine(ShowEmailAddressSubmittedText());
				yield break;
			}
			else
			{
				Debug.Log("Received weird response from server: " + www.text);
			}
		}
	}

	/// <summary>
	/// Fills a 1024-byte buffer with a Steam session ticket and returns its first ticketLength
	/// bytes as hex. For example, bytes 0x14 0x00 0xAB give "1400AB". An invalid handle is only
	/// logged, and the hex for the reported length is still returned.
	/// </summary>
	private string RequestSteamValidationTicketToProveOwnership()
	{
		Debug.Log("Requesting a session authorization ticket from Steam.");

		var ticket = new byte[1024];
		uint ticketLength = 0;
		var handle = Steamworks.SteamUser.GetAuthSessionTicket(ticket, 1024, out ticketLength);

		if (handle == Steamworks.HAuthTicket.Invalid)
		{
			Debug.Log("Invalid Steam Session Ticket.  User could not be properly verified as a Steam user.");
		}

		// BitConverter.ToString gives dash-separated pairs such as "14-00-AB"; removing the dashes
		// leaves two characters per byte.
		var hexString = System.BitConverter.ToString(ticket, 0, (int) ticketLength).Replace("-", string.Empty);
		Debug.Log("Results of SteamUser.GetAuthSessionTicket(Ticket, 1024, out pcbTicket): ticket status = " + handle +
		          " -- ticket size = " + ticketLength);

		return hexString;
	}

	/// <summary>
	/// Only the Text component is toggled, so its GameObject must already be active for the message
	/// to appear; the same holds for the other failure texts below.
	/// </summary>
	IEnumerator ShowDLCCharacterNameSubmitText(string textToDisplay)
	{
		dlcConfirmationUIText.text = textToDisplay;
		dlcConfirmationUIText.enabled = true;
		yield return new WaitForSeconds(5);
		dlcConfirmationUIText.enabled = false;
	}

	IEnumerator ShowAuthenticationFailedText()
	{
		steamAuthenticationFailedUIText.enabled = true;
		yield return new WaitForSeconds(5);
		steamAuthenticationFailedUIText.enabled = false;
	}

	IEnumerator ShowDLCCharacterNameProhibitedText ()
	{
		dlcNameProhibitedUIText.enabled = true;
		yield return new WaitForSeconds(3);
		dlcNameProhibitedUIText.enabled = false;
	}

	IEnumerator ShowConnectionToServerFailedText ()
	{
		dlcNameServerFailedUIText.enabled = true;
		yield return new WaitForSeconds(4);
		dlcNameServerFailedUIText.enabled = false;
	}

	IEnumerator ShowDLCDatabaseAccessFailedText ()
	{
		sqlDatabaseAccessFailedUIText.enabled = true;
		yield return new WaitForSeconds(4);
		sqlDatabaseAccessFailedUIText.enabled = false;
	}

	/// <summary>
	/// Swaps the email input widgets for the success popup, then after six seconds hides the popup
	/// text, the movie and its background. The input widgets stay hidden unless the catcher check
	/// runs again.
	/// </summary>
	IEnumerator ShowEmailAddressSubmittedText ()
	{
		// The object has to be activated as well as the Text enabled, because the catcher check
		// deactivated it.
		EmailAddressSubmittedPopupUI.gameObject.SetActive(true);
		EmailAddressSubmittedPopupUI.enabled = true;
		EmailCatcherInputFieldUI.gameObject.SetActive(false);
		EmailCatcherTextLabelUI.gameObject.SetActive(false);
		EmailCatchersubmitButtonUI.gameObject.SetActive(false);

		yield return new WaitForSeconds(6);

		EmailAddressSubmittedPopupUI.enabled = false;
		freeGameMovieDisplayImageBackground.gameObject.SetActive(false);
		freeGameMovieDisplayVideoPlayer.gameObject.SetActive(false);
	}

	IEnumerator ShowInvalidEmailAddressText ()
	{
		// Activated because the catcher check deactivated it; afterwards the object stays active
		// and only the Text is disabled again.
		InvalidEmailAddressPopupUI.gameObject.SetActive(true);
		InvalidEmailAddressPopupUI.enabled = true;
		yield return new WaitForSeconds(4);
		InvalidEmailAddressPopupUI.enabled = false;
	}

	/// <summary>
	/// Rejects names that contain a blocked term, then rejects blank names, and only then submits
	/// the name as typed; spaces are replaced later in AttemptToAddDLCNameToOurServer.
	/// </summary>
	public void OnDLCNameSubmitButtonPressed ()
	{
		Debug.Log("DLC Character name submit button pressed.");

		var capturedDLCCharacterName = dlcCharacterNameInputUI.text;
		var lowerCasedCapturedDLCCharacterName = capturedDLCCharacterName.ToLower();

		// The name is lowercased and tested by substring, so a blocked term is caught in any
		// letter case and anywhere inside a longer word.
		if (lowerCasedCapturedDLCCharacterName.Contains("nigger") || lowerCasedCapturedDLCCharacterName.Contains("nigga")
		    || lowerCasedCapturedDLCCharacterName.Contains("niggah") || lowerCasedCapturedDLCCharacterName.Contains("kike")
		    || lowerCasedCapturedDLCCharacterName.Contains("chink") || lowerCasedCapturedDLCCharacterName.Contains("spic")
		    || lowerCasedCapturedDLCCharacterName.Contains("faggot") || lowerCasedCapturedDLCCharacterName.Contains("fag")
		    || lowerCasedCapturedDLCCharacterName.Contains("kkk") || lowerCasedCapturedDLCCharacterName.Contains("niglet")
		    || lowerCasedCapturedDLCCharacterName.Contains("wetback") || lowerCasedCapturedDLCCharacterName.Contains("negro")
		    || lowerCasedCapturedDLCCharacterName.Contains("fagot")) 
		{
			Debug.Log("Name is innapropriate! Contains a racial slur!!!");
			StartCoroutine(ShowDLCCharacterNameProhibitedText());
			return;
		}

		// This runs after the blocklist, so a name of only spaces is dropped with no popup.
		if (capturedDLCCharacterName.Trim() == string.Empty)
		{
			Debug.Log("Name field is empty!!!");
			return;
		}

		StartCoroutine(AttemptToAddDLCNameToOurServer(capturedDLCCharacterName));
	}

	/// <summary>
	/// Pops the current GUI selection layer when the field gains focus; OnTextInputFieldDeSelect
	/// pushes a main-menu system-input layer back, so the two calls need to come in pairs.
	/// </summary>
	public void OnTextInputFieldSelect()
	{
		Debug.Log("Selected DLC input field!  We should Disable keyboard control of the main menu here.");
		GUIInputManager.PopSelectionLayer();
	}

	public void OnTextInputFieldDeSelect()
	{
		Debug.Log("Deselected DLC input field! We should Reenable keyboard control of the main menu here.");
		GUIInputManager.PushSelectionLayer(GUIManager.MainMenu, GUIPopup.SystemInputOnly);
	}

	/// <summary>
	/// Accepts any text that contains both "@" and "."; "a@b" fails the second check and shows the
	/// invalid-address popup, while "a.b@c" passes.
	/// </summary>
	public void OnEmailAddressSubmitButtonPressed ()
	{
		Debug.Log("DLC Character name submit button pressed.");

		var capturedEmailAddress = EmailCatcherInputFieldUI.text;

		if (capturedEmailAddress.Contains("@") == false)
		{
			Debug.LogWarning("submitted email address doesn't have the @ sign!");
			StartCoroutine(ShowInvalidEmailAddressText());
			return;
		}
		else if (capturedEmailAddress.Contains(".") == false)
		{
			Debug.LogWarning("submitted email address doesn't have a . !");
			StartCoroutine(ShowInvalidEmailAddressText());
			return;
		}

		StartCoroutine(AttemptToAddEmailAddressToOurServer(capturedEmailAddress));
	}

	public void OnDEBUG_EmailCheckerButtonPressed ()
	{
		StartCoroutine(CheckForShouldDisplayEmailCatcher());
	}

	/// <summary>
	/// Does nothing in the editor; otherwise opens the Steam overlay at the expansion pack's store
	/// page with the add-to-cart flag and hides the popup.
	/// </summary>
	public void OnBringMeToSteamStoreToPurchaseDLCButtonPressed()
	{
		if (Application.isEditor)
			return;

		// activate the Steam store page
		Steamworks.SteamFriends.ActivateGameOverlayToStore(Manager<SteamManager>.Instance.GetAppIdForDLC(SteamManager.DLCs.ExpansionPack), Steamworks.EOverlayToStoreFlag.k_EOverlayToStoreFlag_AddToCartAndShow);
		dlcExpansionGameobject.SetActive(false);
	}
}
