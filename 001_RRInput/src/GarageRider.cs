/*
 * Serializable garage entry pairing a rider prefab with its sprite, an optional helmet prefab and
 * a lock condition; ItemName comes from the rider prefab.
 */
using System;
using UnityEngine;

[Serializable]
public class GarageRider : IUnlockable
{
    [SerializeField]
    private SpriteReference sprite;
    [SerializeField]
    private RRRiderAttributes riderPrefab;
    [SerializeField, Tooltip("Optional")] 
    private Helmet helmetPrefab;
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
        // May be null when no helmet was assigned, so callers check before use.
        get { return helmetPrefab; }
    }
    public LockCondition LockCondition
    {
        get { return lockCondition; }
    }
}
