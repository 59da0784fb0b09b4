/*
 * The two team lists of the online join menu: the names of the players who joined each team, refreshed every
 * second while the menu is open, and how many are on each (the menu refuses a full team).
 */
using System.Collections;
using UnityEngine;

public class MultiplayerJoinTeamList : MonoBehaviour
{
    [SerializeField]
    private UILabel[] blueTeamNameLabels;
    [SerializeField]
    private UILabel[] redTeamNameLabels;
    [SerializeField]
    private float secondsBetweenRefreshes = 1f;

    private Coroutine refreshing;

    public int BlueTeamCount { get; private set; }
    public int RedTeamCount { get; private set; }

    public void Initialize()
    {
        BlueTeamCount = RedTeamCount = 0;
        Fill(blueTeamNameLabels, 0, null);
        Fill(redTeamNameLabels, 0, null);
    }

    public void StartRefreshing()
    {
        if (refreshing != null)
        {
            StopCoroutine(refreshing);
        }
        refreshing = StartCoroutine(Refresh());
    }

    private void OnDisable()
    {
        refreshing = null;
    }

    IEnumerator Refresh()
    {
        while (isActiveAndEnabled && OnlineMultiplayerController.onlineModeOn)
        {
            int blue = 0, red = 0;
            foreach (RRActor actor in OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.Values)
            {
                if (actor == null || actor.IsOnlineAI || actor.myMultiplayerActorControllerScript == null || !actor.myMultiplayerActorControllerScript.syncPlayerHasJoinedGame)
                {
                    continue;
                }
                MultiplayerActorController player = actor.myMultiplayerActorControllerScript;
                if (player.myTeam == OnlineMultiplayerController.MultiplayerTeam.BLUE_TEAM)
                {
                    Fill(blueTeamNameLabels, blue++, player.syncSteamUsername);
                }
                else if (player.myTeam == OnlineMultiplayerController.MultiplayerTeam.RED_TEAM)
                {
                    Fill(redTeamNameLabels, red++, player.syncSteamUsername);
                }
            }
            BlueTeamCount = blue;
            RedTeamCount = red;
            for (int i = blue; i < blueTeamNameLabels.Length; i++) Fill(blueTeamNameLabels, i, null);
            for (int i = red; i < redTeamNameLabels.Length; i++) Fill(redTeamNameLabels, i, null);
            yield return new WaitForSeconds(secondsBetweenRefreshes);
        }
        refreshing = null;
    }

    static void Fill(UILabel[] labels, int index, string playerName)
    {
        if (index >= labels.Length)
        {
            return;
        }
        if (playerName == null)
        {
            for (int i = index; i < labels.Length; i++)
            {
                labels[i].text = string.Empty;
            }
            return;
        }
        labels[index].text = playerName;
    }
}
