/*
 * Pairs a race participant with its place, and orders participants by comparing their road
 * positions, so sorting a list of these follows progress along the road.
 */
using System;

[Serializable]
public class RaceParticipantState : IComparable<RaceParticipantState>
{
    public readonly RRParticipant participant;
    /// <summary>
    /// Stays -1 until a place is assigned.
    /// </summary>
    public int racePosition = -1;

    public RaceParticipantState(RRParticipant participant)
    {
        this.participant = participant;
    }

    #region IComparable<RaceParticipantState> Members
    public int CompareTo(RaceParticipantState other)
    {
        // Delegates entirely to the RoadPosition comparison; other must not be null.
        return participant.RoadPosition.CompareTo(other.participant.RoadPosition);
    }
    #endregion
}
