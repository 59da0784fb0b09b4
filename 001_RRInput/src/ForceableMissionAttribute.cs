/*
 * Marker attribute with no data, allowed once per class or field.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field, AllowMultiple = false)]
public class ForceableMissionAttribute : PropertyAttribute
{
    public ForceableMissionAttribute()
    {
    }
}
