using System;
using System.Collections.Generic;
using System.Linq;

namespace Start
{
	/// <summary>
	/// The story's data in its plainest working form: one speaker with his HUD portrait, and one dialogue set that every mission of a level
	/// names, with a segment of each kind (a mission beginning, won, failed, a kill, ...), each one line of subtitle over
	/// two seconds of blank audio.
	/// </summary>
	static class Story
	{
		internal const string DialogueSet = "Mission dialogue";
		const int Speaker = 1;

		internal static void SetData(StoryDataContainer story)
		{
			var speaker = new StoryCharacter();
			FirstScene.Set(speaker, "id", Speaker);
			FirstScene.Set(speaker, "hudPortraitAnimatorController", new UnityEngine.AnimatorOverrideController { name = "Speaker portrait" });
			((List<StoryCharacter>)FirstScene.Get(story, "characters")).Add(speaker);

			var set = new StoryDialogueSet();
			FirstScene.Set(set, "id", DialogueSet);
			FirstScene.Set(set, "container", story);
			var segments = (List<StorySegment>)FirstScene.Get(set, "segments");
			foreach (StorySegment.DialogueSetType type in Enum.GetValues(typeof(StorySegment.DialogueSetType)))
			{
				var segment = new StorySegment(story, DialogueSet);
				FirstScene.Set(segment, "type", type);
				FirstScene.Set(segment, "title", type.ToString());
				FirstScene.Set(segment, "audio", UnityEngine.AudioClip.Create(type.ToString(), 2 * 44100, 1, 44100, false)); // two seconds of silence
				var line = new StorySubtitle(story, 0f, 2f);
				FirstScene.Set(line, "speakerID", Speaker);
				FirstScene.Set(line, "text", type.ToString());
				((List<StorySubtitle>)FirstScene.Get(segment, "subtitles")).Add(line);
				segments.Add(segment);
			}
			((List<StoryDialogueSet>)FirstScene.Get(story, "dialogueSets")).Add(set);
		}
	}
}
