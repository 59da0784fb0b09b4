/*
 * A trigger box beside or around an online player's bike (left, right, or the box that stands for another player's
 * bike on this computer). It knows whose bike it belongs to through that player's position sync.
 */
using UnityEngine;

public class MultiplayerTriggerBox : MonoBehaviour
{
    public Player_SyncPosition myPlayer_SyncPositionScript;
}
