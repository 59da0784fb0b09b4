/*
 * Abstract entry point for server search. FindServer passes the seat requirement and callback to
 * the platform override, and CreateServerFinder returns a SteamServerFinder.
 */
using System;
using UnityEngine;

public abstract class ServerFinder
{
	public MainMenuFindServerPopup mainMenuFindServerPopup;

	public void FindServer (int numberOfEmptySteatsNeeded, Action<FindServerResult> foundServerCallback)
	{
		FindServerOnPlatform (numberOfEmptySteatsNeeded, foundServerCallback);
	}

	static public ServerFinder CreateServerFinder ()
	{
		return new SteamServerFinder ();
	}

	protected abstract void FindServerOnPlatform (int numberOfEmptySteatsNeeded, Action<FindServerResult> foundServerCallback);
}
