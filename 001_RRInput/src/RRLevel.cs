using System;
using UnityEngine;

/// <summary>
/// One level of a campaign: a scene, and the group of that scene's missions one mission is drawn from.
/// </summary>
[Serializable]
public class RRLevel
{
    [SerializeField]
    private RRScene scene;

    [SerializeField]
    private RRMission.Group missionGroup;

    public RRLevel(RRScene scene, RRMission.Group missionGroup)
    {
        this.scene = scene;
        this.missionGroup = missionGroup;
    }

    public RRScene Scene
    {
        get { return scene; }
    }

    public RRMission.Group MissionGroup
    {
        get { return missionGroup; }
    }
}
