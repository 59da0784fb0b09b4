using System.Collections.Generic;

/// <summary>
/// Orders participants front to back along the road (by their RoadPosition). Those without a road position go last.
/// </summary>
public class ParticpantRoadPositionComparer : IComparer<RRParticipant>
{
    public int Compare(RRParticipant x, RRParticipant y)
    {
        RoadPosition xPosition = x != null ? x.RoadPosition : null;
        RoadPosition yPosition = y != null ? y.RoadPosition : null;
        if (xPosition == null || yPosition == null)
        {
            return (xPosition == null ? 1 : 0) - (yPosition == null ? 1 : 0);
        }

        return xPosition.CompareTo(yPosition);
    }
}
