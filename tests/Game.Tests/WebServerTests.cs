using System;
using System.Linq;
using Steamworks;
using Xunit;

public class WebServerTests
{
	static T Part<T>(UnityEngine.Component owner, string name) where T : UnityEngine.Component
	{
		return owner.GetComponentsInChildren<T>(true).Single(part => part.name == name);
	}

	[Fact]
	public void TheOnlineButtonDoesWhatTheWebServerAnswers()
	{
		Fresh.Run(() => Fresh.WithWebServer(server =>
		{
			Fresh.BootToMainMenu();
			GUIInteractable online = Part<GUIInteractable>(GUIManager.MainMenu, "onlineModeButton");
			UILabel label = Part<UILabel>(GUIManager.MainMenu, "onlineTextLabel");
			Fresh.RunFramesUntil(() => online.IsClickable);
			Assert.True(online.IsClickable);

			string[,] closed = { { "FALSE", "ONLINE (down for maintenance)" }, { "SOON", "ONLINE (coming soon)" }, { "HIDE", "SPEEDRUN MODE (coming soon)" }, { "OPTIONS", "VIDEO OPTIONS" } };
			for (int i = 0; i < closed.GetLength(0); i++)
			{
				server.Online = closed[i, 0];
				// The main menu asks again each time it shows: open Options (the seventh button) and go back.
				Fresh.Type("DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "Space", "wait 60", "Escape", "wait 60");
				Fresh.RunFramesUntil(() => label.text == closed[i, 1]);
				Assert.Equal(closed[i, 1], label.text);
				Assert.Equal(server.Online == "OPTIONS", online.IsClickable);
			}
			Fresh.Type("DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "Space", "wait 60");
			Assert.Same(GUIManager.VideoOptionsMenu, GUIMenu.CurrentMenu);
		}));
	}

	[Fact]
	public void ANameForTheNameACharacterDLCIsSubmittedThenChangedAndComesBackAsARiderName()
	{
		Fresh.WithWebServer(server =>
		{
			Fresh.Run(() =>
			{
				SteamAPI.signedInInTests = true;
				SteamApps.ownedInTests.Add(625500); // the name-a-character DLC
				Fresh.BootToMainMenu();
				DLCandEmailGUI gui = DLCandEmailGUI.Instance;
				Assert.True(gui.DLCsubmitButtonUI.gameObject.activeSelf);

				gui.dlcCharacterNameInputUI.text = "Big Al";
				gui.OnDLCNameSubmitButtonPressed();
				Fresh.RunFramesUntil(() => gui.dlcConfirmationUIText.text != "");
				Assert.Equal("Name submitted!", gui.dlcConfirmationUIText.text);

				gui.dlcCharacterNameInputUI.text = "Al";
				gui.OnDLCNameSubmitButtonPressed();
				Fresh.RunFramesUntil(() => gui.dlcConfirmationUIText.text != "Name submitted!");
				Assert.Equal("Name changed!", gui.dlcConfirmationUIText.text);
			});
			Assert.Equal("Al", server.CharacterNames[SteamUser.GetSteamID().ToString()]);

			// At the next start, signed in, the game pulls the names kept from the rider-names page.
			Fresh.Run(() =>
			{
				SteamAPI.signedInInTests = true;
				Fresh.BootToMainMenu();
				var field = typeof(RiderNames).GetField("riderNames", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
				Func<string[]> riderNames = () => (string[])field.GetValue(BradaNo.Tools.Manager<RROverseer>.Instance.RiderNames);
				Fresh.RunFramesUntil(() => riderNames().Length > 0);
				Assert.Equal(new[] { "Al" }, riderNames());
			});
		});
	}

	[Fact]
	public void AnEmailAddressGivenToTheEmailCatcherIsKept()
	{
		Fresh.Run(() => Fresh.WithWebServer(server =>
		{
			Fresh.BootToMainMenu();
			DLCandEmailGUI gui = DLCandEmailGUI.Instance;
			Fresh.RunFramesUntil(() => gui.EmailCatchersubmitButtonUI.gameObject.activeSelf);

			gui.EmailCatcherInputFieldUI.text = "rider@example.com";
			gui.OnEmailAddressSubmitButtonPressed();
			Fresh.RunFramesUntil(() => gui.EmailAddressSubmittedPopupUI.gameObject.activeSelf);
			Assert.True(gui.EmailAddressSubmittedPopupUI.enabled);
			Assert.False(gui.EmailCatcherInputFieldUI.gameObject.activeSelf);
			Assert.Equal("rider@example.com", server.Emails[SteamUser.GetSteamID().ToString()]);
		}));
	}
}
