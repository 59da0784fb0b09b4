using System;
using UnityEngine;

[Serializable]
public class OnlineWeapon : IUnlockable
{
    [SerializeField]
    private SpriteReference sprite;
    [SerializeField]
    private WeaponBase weaponPrefab;
    [SerializeField]
    private LockCondition lockCondition;

    public string ItemName
    {
        get { return weaponPrefab.WeaponName; }
    }
    public SpriteReference Sprite
    {
        get { return sprite; }
    }
    public WeaponBase WeaponPrefab
    {
        get { return weaponPrefab; }
    }
    public LockCondition LockCondition
    {
        get { return lockCondition; }
    }
}
