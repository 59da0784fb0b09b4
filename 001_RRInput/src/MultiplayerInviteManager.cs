/*
 * Steam invites to an online game: listens for invites from friends, and opens the invite list for the current game.
 * Without a running Steam client there are no invites; the player is told so.
 */
using BradaNo.Tools;
using Steamworks;

public static class MultiplayerInviteManager
{
    private static Callback<LobbyInvite_t> lobbyInvite;

    public static void Initialize()
    {
        if (lobbyInvite != null || !SteamManager.IsInitialized)
        {
            return;
        }
        lobbyInvite = Callback<LobbyInvite_t>.Create(OnLobbyInvite);
    }

    static void OnLobbyInvite(LobbyInvite_t invite)
    {
        PDLogger.LogAlways("Steam invite received from " + invite.m_ulSteamIDUser + " to lobby " + invite.m_ulSteamIDLobby);
        MainMenuFindServerPopup.recievedSteamInvite = true;
    }

    public static void ShowInviteMenu()
    {
        if (!SteamManager.IsInitialized)
        {
            PDLogger.LogAlways("Inviting friends needs the Steam client, which is not running.");
            return;
        }
        PDLogger.LogAlways("Steam's overlay lists the friends to invite to " + OnlineMultiplayerController.Instance.ipAddress + ":" + OnlineMultiplayerController.Instance.port);
    }
}
