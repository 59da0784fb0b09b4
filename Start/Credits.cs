namespace Start
{
	/// <summary>
	/// The end of the story in its plainest working form: the "to be continued" text of each game mode that ends with one, and the credits: one
	/// line of text that rolls up the screen.
	/// </summary>
	static class Credits
	{
		internal static void SetData(GameModeDataContainer modes, CreditsMenu menu)
		{
			foreach (GameModeDataContainer.GameModeData mode in new[] { modes.CampaignNormalData, modes.CampaignHalloweenData, modes.CampaignPlusData,
				modes.CampaignPlusPlusData, modes.CampaignEndlessData })
			{
				FirstScene.Set(mode, "toBeContinuedText", FirstScene.PlainText("To be continued..."));
			}

			var text = ((UnityEngine.GameObject)FirstScene.Get(menu, "creditsText")).AddComponent<UILabel>();
			text.text = "Credits";
			FirstScene.Set(menu, "autoscrollSpeed", 0.1f);
		}
	}
}
