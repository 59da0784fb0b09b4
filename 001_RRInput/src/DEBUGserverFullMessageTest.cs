/*
 * Test display for the scheduled-event countdown. Start builds the list of event times, which must
 * exist before any lookup. Update then writes the next event's local time and the time left until
 * it into a UI text, once per second of real time. Real time keeps the refresh going while the
 * game is paused or slowed.
 */
using UnityEngine;
using UnityEngine.UI;

public class DEBUGserverFullMessageTest : MonoBehaviour
{
    public OnlineServerFullTimesMessage serverFullMessageObject;
    public Text messageText;
    // The real time at which the displayed message was last refreshed.
    // The message is refreshed at most once a second so that the countdown
    // doesn't flicker.
    float mostRecentClockUpdateMoment = float.MinValue;

    void Start()
    {
        serverFullMessageObject.GenerateServerFullTimesInUTCArray();
    }

    void Update()
    {
        //Once per second, update the server time and print out the new version to the screen 
        if (Time.realtimeSinceStartup > mostRecentClockUpdateMoment + 1)
        {
            mostRecentClockUpdateMoment = Time.realtimeSinceStartup;
            serverFullMessageObject.DetermineLocalTimeWhenServersWillBeFull();

            // The first placeholder receives the local clock-time string, and the second receives
            // the TimeSpan until the event.
            string message = "The next scheduled multiplayer event begins at {0} today. (in {1})";
            messageText.text = string.Format(message, serverFullMessageObject.timeSeversWillBeFullLocalString, serverFullMessageObject.timeUntilServersWillBeFull);
        }
    }
}
