using System.Collections.ObjectModel;

// The part of RoadPosition that its other piece and RaceMission use: the nodes of the road it follows.
public partial class RoadPosition
{
	private readonly RoadNode[] roadNodes;

	public ReadOnlyCollection<RoadNode> RoadNodes { get; private set; }
}
