/*
 * Stores a reference to an RRParticipant; holds no logic.
 */
using UnityEngine;

public class DEBUGHudEnemyIconActorReference : MonoBehaviour
{
	public RRParticipant associatedRRParticipant;
}
