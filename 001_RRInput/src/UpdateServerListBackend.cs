/*
 * Every 30 seconds of game time, posts this server's player count, version number and port to a
 * backend script as form fields. It waits for the request to finish, then logs either the response
 * text or the error. Each upload runs in its own coroutine, so a slow request does not hold back
 * the next one.
 */
using BradaNo.Tools;
using System.Collections;
using UnityEngine;

public class UpdateServerListBackend : MonoBehaviour
{
    private float timeOfLastServerUpdate;
    private int howLongBetweenServerUpdates = 30;

    // Update is called once per frame
    void Update()
    {
        // timeOfLastServerUpdate starts at 0, so the first upload happens once Time.time passes
        // 30; an upload at 30.5 s means the next one comes after 60.5 s. Time.time follows the
        // time scale, so a paused game delays uploads.
        if (Time.time - howLongBetweenServerUpdates > timeOfLastServerUpdate)
        {
            timeOfLastServerUpdate = Time.time;
            StartCoroutine(UploadServerInfo());
        }
    }
    IEnumerator UploadServerInfo()
    {
        WWWForm postForm = new WWWForm();
		int numberOfPlayers = OnlineMultiplayerController.Instance.myCustomNetworkManagerScript.GetCurrentNumberOfPlayers();

		postForm.AddField ("user_number", numberOfPlayers);
		postForm.AddField ("version_number", OnlineMultiplayerController.currentVersionNumber);
        postForm.AddField("port_number", NetworkManager_Custom.portNumber);

        WWW upload = new WWW("http://203.0.113.10/rronline/userUpdateMultipleServers.php", postForm);

        // Yielding the WWW object suspends the coroutine until the request completes or fails.
        yield return upload;

        // A null error means the request succeeded, and text then holds the server's reply.
        if (upload.error == null)
        {
            PDLogger.LogAlways("Server updater-Upload done: " + upload.text);
        }
        else
        {
            PDLogger.LogFormat("Server updater-Error during upload.\nError: '{0}'\nText: '{1}'", upload.error, upload.text);
        }

        upload.Dispose();
    }
}
