using UnityEngine;

namespace Start
{
	/// <summary>The tutorials: the overseer holds the script that shows their popups while a mission is played.</summary>
	static class Tutorials
	{
		internal static void SetData(RROverseer overseer)
		{
			GameObject tutorials = FirstScene.Child(overseer.gameObject, typeof(TutorialsScript).Name);
			FirstScene.Fill(tutorials.AddComponent<TutorialsScript>(), tutorials, 1);
		}
	}
}
