using System;
using UnityEngine;

/// <summary>
/// Names a mission without holding it: the scene it is in and its ID there, with what menus show of it before the
/// scene is loaded (name, description, preview, lock). RRSceneManager turns it back into the mission.
/// </summary>
[Serializable]
public class MissionReference
{
    public static readonly MissionReference Empty = new MissionReference(RRScene.Unknown, -1, default(LocalizedString), default(LocalizedString));

    [SerializeField]
    private RRScene scene;

    [SerializeField, MissionID]
    private int missionID;

    [SerializeField]
    private LocalizedString name;

    [SerializeField]
    private LocalizedString description;

    [SerializeField]
    private Texture levelPreviewScreen;

    [SerializeField]
    private LockCondition lockCondition;

    [Tooltip("Quick race only: the weapon group level the players' weapons start at (0 keeps them as they are).")]
    [SerializeField]
    private int quickRaceWeaponLevel;

    public MissionReference(RRScene scene, int missionID, LocalizedString name, LocalizedString description)
    {
        this.scene = scene;
        this.missionID = missionID;
        this.name = name;
        this.description = description;
    }

    public RRScene Scene { get { return scene; } }
    public int MissionID { get { return missionID; } }
    public LocalizedString Name { get { return name; } }
    public LocalizedString Description { get { return description; } }
    public Texture LevelPreviewScreen { get { return levelPreviewScreen; } }
    public LockCondition LockCondition { get { return lockCondition; } }
    public int QuickRaceWaaponLevel { get { return quickRaceWeaponLevel; } }
}
