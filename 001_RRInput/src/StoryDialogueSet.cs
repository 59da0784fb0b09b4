using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

/// <summary>
/// The story dialogue of a mission: its own segments, and other sets whose segments it may fall back on. Sets are
/// kept in the StoryDataContainer and name each other by ID (a mission names its set the same way).
/// </summary>
[Serializable]
public class StoryDialogueSet
{
    [SerializeField]
    private string id;

    [SerializeField]
    private List<StorySegment> segments = new List<StorySegment>();

    [SerializeField]
    private List<string> otherDialogueSetIds = new List<string>();

    [SerializeField]
    private StoryDataContainer container;

    public string ID
    {
        get { return id; }
    }

    public ReadOnlyCollection<StorySegment> Segments
    {
        get { return segments.AsReadOnly(); }
    }

    public ReadOnlyCollection<StoryDialogueSet> OtherDialogueSets
    {
        get
        {
            List<StoryDialogueSet> others = new List<StoryDialogueSet>(otherDialogueSetIds.Count);
            for (int i = 0; i < otherDialogueSetIds.Count; i++)
            {
                StoryDialogueSet other = container != null ? container.GetDialogueSet(otherDialogueSetIds[i]) : null;
                if (other != null && other != this)
                {
                    others.Add(other);
                }
            }

            return others.AsReadOnly();
        }
    }

    public override string ToString()
    {
        return id;
    }
}
