/// <summary>
/// Holds one participant's finishing place and time for a race, set once through the constructor.
/// </summary>
public class RaceResult
{
    public RRParticipant participant;
    public int finishPosition;
    public float finishTime;

    public RaceResult(RRParticipant participant, int finishPosition, float finishTime)
    {
        this.participant = participant;
        this.finishPosition = finishPosition;
        this.finishTime = finishTime;
    }
}
