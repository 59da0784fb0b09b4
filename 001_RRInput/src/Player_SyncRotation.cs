/*
 * Syncs an online rider's lean (the bike's cosmetic roll). The owning computer writes it each frame; the others
 * read syncPlayerRotationZ and ease toward it.
 */
using UnityEngine.Networking;

[NetworkSettings(channel = 1, sendInterval = 0.1f)]
public partial class Player_SyncRotation : NetworkBehaviour
{
    [SyncVar]
    public float syncPlayerRotationZ;
}
