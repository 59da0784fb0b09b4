/*
 * Tag name strings as constants; being const, each value is compiled into the code that uses it.
 */
using UnityEngine;

public class Tags : MonoBehaviour
{
    public const string player = "Player";
    public const string gameController = "GameController";
    public const string fader = "Fader";
    public const string enemy = "Enemy";
    public const string road = "Road";
    public const string terrain = "Terrain";
    public const string triggerZone = "TriggerZone";
}
