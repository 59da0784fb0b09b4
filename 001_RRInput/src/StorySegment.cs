/*
 * Serializable data for one dialogue segment: its GUID, title, dialogue type, chapter and track,
 * audio clip, subtitles, start delay and owning container. Each constructor assigns a fresh GUID
 * and either a chapter index or a dialogue set ID, then calls OnEnable. OnEnable sorts the
 * subtitles by start time and exposes them through a read-only view. NumberOfTimesPlayed and
 * DisplayName are auto-properties without SerializeField, so Unity does not save them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StorySegment : IComparable<StorySegment>
{
	[SerializeField]
	public string guid;
	[SerializeField] 
	private string title;
	[SerializeField] 
	private DialogueSetType type;
	[SerializeField] 
	private int chapterIndex;
	[SerializeField]
	private string dialogueSetId;
	[SerializeField]
	private int trackIndex;
	[SerializeField]
	private AudioClip audio;
	[SerializeField]
	private List<StorySubtitle> subtitles;
	[SerializeField]
	private float timeDelay;
	[SerializeField]
	private StoryDataContainer container;

	public StorySegment(StoryDataContainer container, int chapterID)
	{
		this.container = container;
		guid = Guid.NewGuid().ToString();
		dialogueSetId = new Guid().ToString();
		chapterIndex = chapterID;
		trackIndex = -1;
		subtitles = new List<StorySubtitle>();
		timeDelay = 0.0f;
		title = "New Segment";
		OnEnable();
	}

    public StorySegment(StoryDataContainer container, string dialogueSetId)
    {
        this.container = container;
        guid = Guid.NewGuid().ToString();
        this.dialogueSetId = dialogueSetId;
        chapterIndex = -1;
        trackIndex = -1;
        subtitles = new List<StorySubtitle>();
        timeDelay = 0.0f;
        title = "New Segment";
        OnEnable();
    }

	public string GUID
	{
		get
		{
			return guid;
		}
	}

	public string Title
	{
		get
		{
			return title;
		}
	}

	public DialogueSetType Type
	{
		get
		{
			return type;
		}
	}

	public int ChapterIndex
	{
		get
		{
			return chapterIndex;
		}
	}

	public string DialogueSetId
	{
		get
		{
			return dialogueSetId;
		}
	}

	public int TrackIndex
	{
		get
		{
			return trackIndex;
		}
	}

	public AudioClip Audio
	{
		get
		{
			return audio;
		}
	}

	/// <summary>
	/// Assigned only by OnEnable, so this is null on any instance where OnEnable has not run.
	/// </summary>
	public System.Collections.ObjectModel.ReadOnlyCollection<StorySubtitle> Subtitles
	{
		get;
		protected set;
	}

	public float TimeDelay
	{
		get
		{
			return timeDelay;
		}
	}

	public int NumberOfTimesPlayed
	{
		get;
		set;
	}

	/// <summary>
	/// Maps 0 to "A" and 2 to "C"; negative values give "-".
	/// </summary>
	public static string TrackIndexToString(int trackIndex)
	{
		return trackIndex >= 0 ? ((char)('A' + trackIndex)).ToString() : "-";
	}

	public string GUIString
	{
		get
		{
			// For chapter 3 and track 1 this gives "3B".
			return chapterIndex + TrackIndexToString(TrackIndex);
		}
	}

	public string DisplayName { get; set; }

	/// <summary>
	/// A null other sorts after this one. DisplayName is compared when this segment has one,
	/// otherwise Title.
	/// </summary>
	public int CompareTo(StorySegment other)
	{
		if(other == null)
		{
			return -1;
		}
		if(DisplayName == null)
		{
			return Title.CompareTo(other.Title);
		}
		return DisplayName.CompareTo(other.DisplayName);
	}

	public void OnEnable()
	{
		// Sorts the serialized list in place. The read-only view wraps that same list, and
		// subtitle playback relies on this order.
		subtitles.Sort((a, b) => a.StartTime.CompareTo(b.StartTime));
		Subtitles = subtitles.AsReadOnly();
	}

	public enum DialogueSetType
	{
		MissionBeginning = 0,
		MissionEndingWin,
		MissionEndingFail,
		KillActor,
		KillAdvancedCar,
		KillParticipant,
		DamageAlly,
		PlayerDied,
		DamageBoss,
		SecondToLastTakedownTargetKilled
	};
}
