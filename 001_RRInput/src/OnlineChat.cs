/*
 * The chat of an online game: the messages everyone sees and the ones only this computer's team sees. The lists keep
 * the latest messages; chatIsShowing is true while the player types, so game keys don't act on what he writes.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnlineChat : MonoBehaviour
{
    [SerializeField]
    private int messagesKept = 20;

    public bool chatIsShowing;

    private readonly List<string> universalChatMessages = new List<string>();
    private readonly List<string> teamChatMessages = new List<string>();

    public void AddToListOfUniversalChatMessages(string chatMessage, int team)
    {
        Add(universalChatMessages, chatMessage, team);
    }

    /// <summary>A team message; it is kept only on the computers of that team.</summary>
    public void AddToListOfTeamChatMessages(string chatMessage, int team)
    {
        OnlineMultiplayerController online = OnlineMultiplayerController.Instance;
        if (online.localActorOnThisComputerMultiplayerActorControllerScript == null
            || (int)online.localActorOnThisComputerMultiplayerActorControllerScript.myTeam != team)
        {
            return;
        }
        Add(teamChatMessages, chatMessage, team);
    }

    void Add(List<string> messages, string chatMessage, int team)
    {
        messages.Add(chatMessage);
        if (messages.Count > messagesKept)
        {
            messages.RemoveAt(0);
        }
        OnlineMultiplayerController online = OnlineMultiplayerController.Instance;
        Color color = !online.teamsAreOn ? Color.white
            : (OnlineMultiplayerController.MultiplayerTeam)team == OnlineMultiplayerController.MultiplayerTeam.BLUE_TEAM ? online.blueTeamColor : online.redTeamColor;
        online.AddGUITextMessage_client(chatMessage, color);
    }
}
