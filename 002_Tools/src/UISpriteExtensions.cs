/*
 * Bundles an NGUI atlas with a sprite name so one extension call assigns both to a sprite, atlas
 * first.
 */
using System;
using UnityEngine;

[Serializable]
public class SpriteReference
{
    public UIAtlas atlas;
    public string name;
}

public static class UISpriteExtensions
{
    public static void Set(this UISprite sprite, SpriteReference spriteReference)
    {
        sprite.atlas = spriteReference.atlas;
        sprite.spriteName = spriteReference.name;
    }
}
