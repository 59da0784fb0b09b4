using System.Collections.Generic;
using System.Collections.ObjectModel;
using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// Drives the HUD bar that shows, for each player, how far he and the mission's tracked participants have come along
/// the road from the mission's start to its end.
/// </summary>
public class MissionProgressBar : MonoBehaviour
{
    [Tooltip("Anchored X position of the bar's start on the HUD.")]
    [SerializeField]
    private float progressBarLeftEdge = -200f;

    [Tooltip("Width of the bar on the HUD, start to end.")]
    [SerializeField]
    private float progressBarWidth = 400f;

    [Tooltip("Icon shown for a tracked participant once it is dead. If empty, its alive icon stays.")]
    [SerializeField]
    private Sprite deadParticipantIcon;

    private const int NodeSearchWindow = 20;

    private readonly List<RRParticipant> participants = new List<RRParticipant>();
    private readonly List<int> participantNodes = new List<int>();
    private readonly List<int> playerNodes = new List<int>();
    private RoadNode[] roadNodes;
    private float startDistance;
    private float endDistance;
    private bool isActuated;

    public void AddParticipant(RRParticipant participant)
    {
        if (participant == null || participants.Contains(participant))
        {
            return;
        }

        participants.Add(participant);
        participantNodes.Add(-1);
        if (isActuated)
        {
            ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
            for (int i = 0; i < players.Count; i++)
            {
                players[i].rrHUD.CreateNewEnemyIconForProgressBar(participant);
            }
        }
    }

    public void RRActuateProgressBar(Vector3 start, Vector3 end)
    {
        RRSceneManager sceneManager = Manager<RRSceneManager>.Instance;
        roadNodes = sceneManager != null && sceneManager.mainRoad != null ? sceneManager.mainRoad.nodes : null;
        if (roadNodes == null || roadNodes.Length == 0)
        {
            PDLogger.LogWarning(this, "No main road to measure mission progress along; the progress bar stays hidden.");
            return;
        }

        startDistance = roadNodes[ClosestNode(start, -1)].distanceFromStart;
        endDistance = roadNodes[ClosestNode(end, -1)].distanceFromStart;

        ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
        playerNodes.Clear();
        for (int i = 0; i < players.Count; i++)
        {
            RRHUD hud = players[i].rrHUD;
            hud.DisplayMissionProgressBar();
            hud.DisplayPlayerMarkerOnProgressBar();
            playerNodes.Add(ClosestNode(players[i].actor.VehicleTransform.position, -1));
            hud.ForceSetPlayerMarkerOnProgressBar(AnchoredPosition(playerNodes[i]));
            for (int j = 0; j < participants.Count; j++)
            {
                hud.CreateNewEnemyIconForProgressBar(participants[j]);
            }
        }

        isActuated = true;
        enabled = true;
    }

    public void RRDeactuateProgressBar()
    {
        isActuated = false;
        enabled = false;
        participants.Clear();
        participantNodes.Clear();
        playerNodes.Clear();
    }

    private void Update()
    {
        if (!isActuated || RRGameMode.Current == null)
        {
            return;
        }

        ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
        for (int i = 0; i < participants.Count; i++)
        {
            RRParticipant participant = participants[i];
            if (participant == null)
            {
                continue;
            }

            participantNodes[i] = ClosestNode(participant.VehicleTransform.position, participantNodes[i]);
            bool isDead = participant.HealthTracker != null && !participant.HealthTracker.isAlive;
            Sprite icon = isDead && deadParticipantIcon != null ? deadParticipantIcon : participant.progressBarIconAlive;
            float position = AnchoredPosition(participantNodes[i]);
            for (int p = 0; p < players.Count; p++)
            {
                players[p].rrHUD.UpdateEnemyIconForProgressBar(i, icon, position, participant as RRActor);
            }
        }

        for (int p = 0; p < players.Count && p < playerNodes.Count; p++)
        {
            playerNodes[p] = ClosestNode(players[p].actor.VehicleTransform.position, playerNodes[p]);
            players[p].rrHUD.UpdatePlayerMarkerOnProgressBar(AnchoredPosition(playerNodes[p]));
        }
    }

    private float AnchoredPosition(int nodeIndex)
    {
        float length = endDistance - startDistance;
        float progress = Mathf.Abs(length) < 0.001f ? 0f : (roadNodes[nodeIndex].distanceFromStart - startDistance) / length;
        return progressBarLeftEdge + progressBarWidth * Mathf.Clamp01(progress);
    }

    /// <summary>
    /// The road node nearest to <paramref name="position"/>: searched near <paramref name="lastNode"/> when known,
    /// otherwise along the whole road.
    /// </summary>
    private int ClosestNode(Vector3 position, int lastNode)
    {
        int first = 0;
        int last = roadNodes.Length - 1;
        if (lastNode >= 0)
        {
            first = Mathf.Max(0, lastNode - NodeSearchWindow);
            last = Mathf.Min(roadNodes.Length - 1, lastNode + NodeSearchWindow);
        }

        int closest = first;
        float closestSqrDistance = float.MaxValue;
        for (int i = first; i <= last; i++)
        {
            float sqrDistance = (roadNodes[i].position - position).sqrMagnitude;
            if (sqrDistance < closestSqrDistance)
            {
                closestSqrDistance = sqrDistance;
                closest = i;
            }
        }

        return closest;
    }
}
