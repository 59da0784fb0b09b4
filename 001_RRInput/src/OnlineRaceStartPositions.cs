/*
 * Holds scene references to red and blue team start points and a race start point; it has no
 * logic.
 */
using UnityEngine;

public class OnlineRaceStartPositions : MonoBehaviour {
    public Transform[] redTeamStartPositions;
    public Transform[] blueTeamStartPositions;
	public Transform raceStartPosition;
}
