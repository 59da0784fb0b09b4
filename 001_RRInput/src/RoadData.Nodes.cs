using System;
using System.Collections.Generic;
using UnityEngine;

// The part of RoadData that its other piece, AlternatePathData and the road's users read: the generated nodes and the markers they are built from.
public partial class RoadData
{
	// The road's nodes in driving order, built from the markers by GenerateRoadNodes.
	[HideInInspector]
	public RoadNode[] nodes;

	// The markers' world positions in marker order.
	[HideInInspector]
	[SerializeField]
	protected Vector3[] markerPositions;

	// markerPositions with a phantom point before the first and after the last, for the spline through them.
	[NonSerialized]
	protected List<Vector3> markerPositionsEx;
}
