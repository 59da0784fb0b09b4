using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
public class ForceableMissionAttribute : PropertyAttribute
{
    public ForceableMissionAttribute()
    {
    }
}
