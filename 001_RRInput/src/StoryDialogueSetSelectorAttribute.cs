using System;
using UnityEngine;

/// <summary>
/// Marks a string field that holds a StoryDialogueSet ID, so the inspector offers the sets of the story data to pick from.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class StoryDialogueSetSelectorAttribute : PropertyAttribute
{
}
