/*
 * Boot of the scene that shows a modal message on its own (for instance why the player was kicked from an online
 * game). The static infoForKickMessage carries the kick to explain; KickReason holds the reason codes a kick is sent with.
 */
using UnityEngine;

public class RRModalSceneBoot : MonoBehaviour
{
    public class KickReasons
    {
        /// <summary>Kicked by the server's operator from its console.</summary>
        public readonly int KickedBecauseServerType = (int)OnlineMultiplayerController.ReasonsForKickByServer.SERVER_COMMAND_LINE;
    }

    public class KickMessageInfo
    {
        public readonly KickReasons KickReason = new KickReasons();
    }

    public static KickMessageInfo infoForKickMessage = new KickMessageInfo();
}
