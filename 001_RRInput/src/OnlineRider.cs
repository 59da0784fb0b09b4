using System;
using UnityEngine;

[Serializable]
public class OnlineRider : IUnlockable
{
    [SerializeField]
    private SpriteReference sprite;
    [SerializeField]
    private RRRiderAttributes riderPrefab;
    [SerializeField, Tooltip("Optional")]
    private Helmet helmetPrefab;
    [SerializeField]
    private LocalizedString riderDescription;
    [SerializeField]
    private LockCondition lockCondition;

    public string ItemName
    {
        get { return riderPrefab.Name; }
    }
    public SpriteReference Sprite
    {
        get { return sprite; }
    }
    public RRRiderAttributes RiderPrefab
    {
        get { return riderPrefab; }
    }
    public Helmet HelmetPrefab
    {
        get { return helmetPrefab; }
    }
    /// <summary>What the rider class is good at, shown in the join menu.</summary>
    public LocalizedString RiderDescrption
    {
        get { return riderDescription; }
    }
    public LockCondition LockCondition
    {
        get { return lockCondition; }
    }
}
