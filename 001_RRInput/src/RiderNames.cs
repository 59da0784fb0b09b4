/*
 * Supplies names for riders by picking a random entry from an inspector-set list of non-gang
 * names, and can grow or replace that list with names fetched from a web service. The fetch
 * coroutine first gets a Steam session ticket as hex text and sends it with the user's Steam ID in
 * a query string. It then reads a reply made of a success token followed by pipe-separated names.
 * Null removal in NonGangMemberNames runs only on its first read, so names added after that read
 * are not filtered.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using BradaNo.Tools;
using RUL;

public class RiderNames : MonoBehaviour
{

    #region Fields

    [Tooltip("The names of enemies that aren't associated with a particular gang.")]
    [SerializeField]
    private string[] riderNames;

    [Tooltip("A random name from this list will be given to each enemy in the sigma gang.")]
    public string[] sigmaNames;

    [Tooltip("A random name from this list will be given to each enemy in the phantom gang.")]
    public string[] phantomNames;

    [Tooltip("A random name from this list will be given to each enemy in the reapear gang.")]
    public string[] reaperNames;

    [Tooltip("A random name from this list will be given to each enemy in the jackal gang - the gang that the player belongs to.")]
    public string[] jackalNames;
    /// <summary>
    /// Returned by RequestSteamValidationTicketToProveOwnership when Steam gives an invalid handle,
    /// and compared by value in the coroutine to stop the request.
    /// </summary>
    const string invalidAuthKeyString = "INVALID AUTH TICKET";

    [Tooltip("A random name from this list will be given to every police enemy.")]
    public string[] copNames;

    /// <summary>
    /// Set on the first read of NonGangMemberNames so that null entries are stripped only once per
    /// instance.
    /// </summary>
    private bool didSanitizeArray;

    #endregion

    #region Properties

    private string[] NonGangMemberNames
    {
        get
        {
            if (!didSanitizeArray)
            {
                didSanitizeArray = true;
                riderNames = riderNames.RemoveNullEntries();
            }
            return riderNames;
        }
    }
    #endregion

    #region Constants

    /// <summary>
    /// Server lists at least this long replace riderNames and shorter ones are appended: 50 names
    /// are appended, 51 replace.
    /// </summary>
    private const int MinRiderNamesFromSQLDatabaseForReplace = 51;
    private const string RiderNamesFromServerSuccessMsg = "CHARACTER_NAME_RETRIEVE_SUCCESS";

    #endregion

    #region Methods

    public string RandomNonGangAssociatedNames
    {
        // Goes through NonGangMemberNames, so the first read also strips null entries before
        // picking.
        get { return NonGangMemberNames.RandElement(); }
    }

    public IEnumerator AttemptToPullRiderNamesOffOfServer()
    {
        // On the machine hosting an online session, the coroutine ends without contacting the
        // server.
        if (OnlineMultiplayerController.onlineModeOn && OnlineMultiplayerController.Instance.thisComputerIsServer)
            yield break;

        string steamID = Steamworks.SteamUser.GetSteamID().ToString();

        string authToken = RequestSteamValidationTicketToProveOwnership();

        if (authToken == invalidAuthKeyString)
        {
            Debug.LogError("Couldn't verify this user's ownership of road redemption because we couldn't get a valid authentication ticket from Steam to check in the first place!  Aborting attempt to get rider names from server.");
            yield break;
        }

        string url = "https://ridernames.example/roadRedemption/GetRiderNamesFromServer.php?steamID=" + steamID + "&authTicket=" + authToken;

        WWW returnObj;
        returnObj = new WWW(url);

        yield return returnObj;

        if (returnObj.error != null)
        {
            // The logged URL is cut before "&authTicket=" so the ticket text is not written to the
            // log.
            Debug.LogError("Website connection error for rider names server: " + returnObj.error + "       for " + url.Substring(0, url.IndexOf("&authTicket=")));
            Debug.LogError("Aborting attempt to pull rider names from server.  No worries.");
        }
        else
        {
            if (returnObj.text == "UNABLE_TO_VERIFY_RR_OWNERSHIP" || returnObj.text == "UNABLE_TO_VERIFY_STEAM_USER")
            {
                Debug.LogError("Unable to authenticate user as a Steam user and/or owner of Road Redemption.  Aborting attempt to pull rider names from server");
            }
            else if (returnObj.text == "DATABASE_CONNECT_FAIL" || returnObj.text == "UNABLE_TO_SELECT_DATABASE")
            {
                Debug.LogError("we could not access our SQL database with all of the rider names. Aborting attempt to pull rider names from server");
            }
            else
            {
                // Contains matches the token anywhere, but the Remove below drops the token's
                // length plus one character from the start of the reply. For the token, one
                // separator character, then "Ann|Bo", the remainder "Ann|Bo" splits into two
                // names.
                if (returnObj.text.Contains(RiderNamesFromServerSuccessMsg))
                {

                    string success;
                    success = returnObj.text.Remove(0, RiderNamesFromServerSuccessMsg.Length + 1);
                    string[] arrSuccessTokens;
                    arrSuccessTokens = success.Split('|');
                    

                    // Appending resizes riderNames and copies the server names after the existing
                    // ones, so 10 local names plus 20 server names give 30 entries.
                    if(arrSuccessTokens.Length < MinRiderNamesFromSQLDatabaseForReplace)
                    {
                        int originalArrayLength = riderNames.Length;
                        System.Array.Resize(ref riderNames, originalArrayLength + arrSuccessTokens.Length); 
                        System.Array.Copy(arrSuccessTokens, 0, riderNames, originalArrayLength, arrSuccessTokens.Length);

                        Debug.Log("Generic rider names appended with those on server!");
                    } else { 
                        riderNames = arrSuccessTokens;

                        Debug.Log("Generic rider names replaced by those on server!");

                         
                    } 
                }
                else
                {
                    Debug.LogError("Something went wrong with our attempt to pull rider names from our server.  www.text: " + returnObj.text);
                    Debug.LogError("Aborting attempt to pull rider names from server");
                }
            }

        }
        // Reached after every outcome of the request, so the WWW object is released whether or not
        // names were taken.
        returnObj.Dispose();
        yield break;
    }

    private string RequestSteamValidationTicketToProveOwnership()
    {
        Debug.Log("Requesting a session authorization ticket from Steam.");
        uint pcbTicket;
        // Fixed 1024-byte buffer; pcbTicket receives how many of these bytes the ticket actually
        // fills.
        byte[] Ticket = new byte[1024];
        var hAuthTicket = Steamworks.SteamUser.GetAuthSessionTicket(Ticket, 1024, out pcbTicket);

        if (hAuthTicket == Steamworks.HAuthTicket.Invalid)
        {
            Debug.Log("Invalid Steam Session Ticket.  User could not be properly verified as a Steam user.");
            return invalidAuthKeyString;
        }
        // Only the first pcbTicket bytes are converted, and BitConverter's dashed output such as
        // "0A-FF" becomes "0AFF", two hex characters per byte.
        string tickString = System.BitConverter.ToString(Ticket, 0, (int)pcbTicket).Replace("-", string.Empty);
        Debug.Log("Results of SteamUser.GetAuthSessionTicket(Ticket, 1024, out pcbTicket): ticket status = " + hAuthTicket + " -- ticket size = " + pcbTicket);

        return tickString;
    }

    #endregion
}
