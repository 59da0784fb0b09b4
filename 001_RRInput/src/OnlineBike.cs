using System;
using UnityEngine;

[Serializable]
public class OnlineBike : IUnlockable
{
    [SerializeField]
    private SpriteReference sprite;
    [SerializeField]
    private RRBikeAttributes bikePrefab;
    [SerializeField]
    private LockCondition lockCondition;

    public string ItemName
    {
        get { return bikePrefab.Name; }
    }
    public SpriteReference Sprite
    {
        get { return sprite; }
    }
    public RRBikeAttributes BikePrefab
    {
        get { return bikePrefab; }
    }
    public LockCondition LockCondition
    {
        get { return lockCondition; }
    }
}
