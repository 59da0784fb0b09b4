/*
 * Serializable subtitle entry holding a speaker ID, start and end times compared against the
 * segment's audio time, text and the owning container. Speaker resolves the ID through the
 * container on every read.
 */
using System;
using UnityEngine;

[Serializable]
public class StorySubtitle
{
	[SerializeField]
	private int speakerID;
	[SerializeField]
	private float startTime;
	[SerializeField]
	private float endTime;
	[SerializeField]
	private string text;
	[SerializeField]
	private StoryDataContainer container;

	public StorySubtitle(StoryDataContainer container, float startTime, float endTime)
	{
		this.container = container;		
		speakerID = -1;
		this.startTime = startTime;
		this.endTime = endTime;
		text = string.Empty;
	}

	

	public int SpeakerID
	{
		get
		{
			return speakerID;
		}
	}

	public float StartTime
	{
		get
		{
			return startTime;
		}
	}

	/// <summary>
	/// StoryMissionHelper treats an EndTime of 0 as having no end time.
	/// </summary>
	public float EndTime
	{
		get
		{
			return endTime;
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
	}

	public StoryCharacter Speaker
	{
		get
		{
			return container.GetCharacter(speakerID);
		}
	}
}
