using System;
using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// Create a dropdown in this string to show the road names in the scene.  Verify that you are editing the string, not a separate GUID.
/// <para/> RoadSelectorAttributeDrawer.cs
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class RoadSelectorAttribute : PropertyAttribute
{
	public RoadSelection roadSelection;

	public RoadSelectorAttribute(RoadSelection roadSelection = RoadSelection.All)
	{
		this.roadSelection = roadSelection;
	}
}
