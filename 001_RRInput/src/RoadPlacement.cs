using System;
using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// A very straightforward data structure; it defines the lane and position index of an object on a road.
/// It can update the objects transform when it moves.
/// </summary>
[Serializable]
public partial class RoadPlacement
{
	#region Public Fields
	[RoadSelector(RoadSelection.All)]
	public string roadGUID;
	public int laneIndex;
	public int nodeIndex;
	[NonSerialized]
	public RoadData targetRoad;

	[HideInInspector]
	public RRMission restrictToMission;
	[HideInInspector]
	public bool restrictToRoad;
	[HideInInspector]
	public bool hideLanes; // Used for ez road editor.
	[HideInInspector]
	public bool flipDirection; // Used for drag racing.
	[HideInInspector]
	public bool ignoreReversedRoad;
	#endregion

	#region Constructors
	public RoadPlacement()
	{
	}
	public RoadPlacement(RoadData targetRoad, int nodeIndex = 0, int laneIndex = 0, UnityEngine.Object context = null)
	{
		Set(targetRoad, nodeIndex, laneIndex, context);
	}
	#endregion

	#region Public

	/// <summary>
	/// Will also generate the world position.
	/// </summary>
	/// <param name="context"></param>
	/// <returns></returns>
	public bool Validate(UnityEngine.Object context)
	{
		if (context.IsPrefab())
		{
			roadGUID = null;
			targetRoad = null;
			return false;
		}

		// It is NOT an error for us to attempt to validate every road; they might not need it.
		if (Manager<RRSceneManager>.Instance == null && !OnlineMultiplayerController.onlineModeOn)
		{
			Debug.LogFormat(context, "RoadPlacement cannot find scene manager.\nRoad GUID: '{0}', Object: '{1}'.", roadGUID, context.NullSafeName());
			return false;
		}

		// Check if the road placement is valid
		if (string.IsNullOrEmpty(roadGUID))
		{
			Debug.LogErrorFormat(context, "RoadPlacement has no roadGUID.\nObject: '{0}'.", context.NullSafeName());
			return false;
		}

		if (targetRoad == null)
		{
			targetRoad = Manager<RRSceneManager>.Instance != null ? Manager<RRSceneManager>.Instance.GetRoad(roadGUID) : null;
			if (targetRoad == null)
			{
				Debug.LogErrorFormat(context, "RoadPlacement could not find targetRoad.\nRoad GUID: '{0}', Object: '{1}'.  Disable 'useRoadPlacement' on this object to make this error go away.", roadGUID, context.NullSafeName());
				return false;
			}
		}

		if (!targetRoad.isGenerated)
		{
			Debug.LogWarningFormat(context, "Road has not yet been generated.\nRoad: '{0}', Object: '{1}'.", targetRoad.roadName, context.NullSafeName());
			return false; // This isn't an error, since there are a bunch of roads that were auto-generated at runtime, and the overhead of creating all the markers at least once to fix this is unnecessary.
		}

		// Check road index
		if (nodeIndex < 0 || nodeIndex >= targetRoad.nodes.Length)
		{
			Debug.LogErrorFormat(context, "RoadPlacement nodeIndex is out of range.\nIndex: {0}, Road: '{1}', Nodes: '{2}', Object: '{3}'.", nodeIndex, targetRoad.roadName, targetRoad.nodes.Length, context.NullSafeName());
			return false;
		}

		// Check lane index
		int numLanes;
		bool usingAlternateRoad;
		if (restrictToMission != null &&
			restrictToMission.mainRoadReplacement != null)
		{
			usingAlternateRoad = true;

			MainRoadReplacement rr = restrictToMission.mainRoadReplacement;
			numLanes = rr.leftLaneOffsets.Length + rr.rightLaneOffsets.Length + 1;
		}
		else
		{
			usingAlternateRoad = false;
			numLanes = targetRoad.NumberOfLanes + 1;
		}

		if (laneIndex < 0 || laneIndex >= numLanes)
		{
			string message = usingAlternateRoad ? "You're using an alternate road for this object's mission!" : string.Empty;
			Debug.LogErrorFormat(context, "RoadPlacement laneIndex is out of range.\nIndex: {0}, Road: '{1}', Object: '{2}'. {3}", laneIndex, targetRoad.roadName, context.NullSafeName(), message);
			return false;
		}

		return true;
	}
	public bool UpdateWorldPlacement(UnityEngine.Object context)
	{
		if (!Validate(context))
		{
			return false;
		}

		// targetRoad isn't null at this point
		int nodeIndex = targetRoad.isReversed &&
			!ignoreReversedRoad ? targetRoad.nodes.Length - this.nodeIndex - 1 : this.nodeIndex;

		var mission = restrictToMission;

		if (mission == null && RRGameMode.Current != null)
		{
			mission = RRGameMode.Current.CurrentMission;
		}
		bool missionIsReversed = mission != null && mission.IsMissionReversed;
		bool isReversedNow = (targetRoad.isReversed ^ missionIsReversed) && !ignoreReversedRoad;

		// Override the current road direction if necessary. We have toggled this to appease quarter mile.
		Vector3 direction = flipDirection ^ isReversedNow ? -targetRoad.nodes[nodeIndex].direction : targetRoad.nodes[nodeIndex].direction;

		if (restrictToMission != null &&
			restrictToMission.mainRoadReplacement != null &&
			targetRoad == Manager<RRSceneManager>.Instance.mainRoad)
		{
			worldPlacement.position = targetRoad.GetWorldPosition(nodeIndex, laneIndex, restrictToMission.mainRoadReplacement);
		}
		else
		{
			worldPlacement.position = targetRoad.GetWorldPosition(nodeIndex, laneIndex);
		}

		worldPlacement.rotation = Quaternion.LookRotation(direction, targetRoad.nodes[nodeIndex].normal);
		return true;
	}
	public bool Set(int nodeIndex, UnityEngine.Object context)
	{
		return Set(targetRoad, nodeIndex, laneIndex, context);
	}
	public bool Set(int nodeIndex, int laneIndex, UnityEngine.Object context)
	{
		return Set(targetRoad, nodeIndex, laneIndex, context);
	}
	public bool Set(RoadData targetRoad, UnityEngine.Object context)
	{
		return Set(targetRoad, nodeIndex, laneIndex, context);
	}
	public bool Set(RoadData targetRoad, int nodeIndex, UnityEngine.Object context)
	{
		return Set(targetRoad, nodeIndex, laneIndex, context);
	}
	public bool Set(RoadData targetRoad, int nodeIndex, int laneIndex, UnityEngine.Object context)
	{
		this.nodeIndex = nodeIndex;
		this.laneIndex = laneIndex;
		this.targetRoad = targetRoad;
		roadGUID = targetRoad.guid;

		return UpdateWorldPlacement(context);
	}

	public bool SetClamped(int nodeIndex, UnityEngine.Object context)
	{
		return SetClamped(targetRoad, nodeIndex, laneIndex, context);
	}
	public bool SetClamped(int nodeIndex, int laneIndex, UnityEngine.Object context)
	{
		return SetClamped(targetRoad, nodeIndex, laneIndex, context);
	}
	public bool SetClamped(RoadData targetRoad, UnityEngine.Object context)
	{
		return SetClamped(targetRoad, nodeIndex, laneIndex, context);
	}
	public bool SetClamped(RoadData targetRoad, int nodeIndex, UnityEngine.Object context)
	{
		return SetClamped(targetRoad, nodeIndex, laneIndex, context);
	}
	public bool SetClamped(RoadData targetRoad, int nodeIndex, int laneIndex, UnityEngine.Object context)
	{
		nodeIndex = Mathf.Clamp(nodeIndex, 0, targetRoad.nodes.Length - 1);
		laneIndex = Mathf.Clamp(laneIndex, 0, targetRoad.NumberOfLanes);

		return Set(targetRoad, nodeIndex, laneIndex, context);
	}

	public RoadPlacement Copy()
	{
		return (RoadPlacement)MemberwiseClone();
	}
	#endregion
}
