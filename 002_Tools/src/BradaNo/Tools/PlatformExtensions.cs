/*
 * Sorts a RuntimePlatform value into desktop operating system families. From that it derives which
 * display and input features are offered.
 */
using System;
using UnityEngine;

namespace BradaNo.Tools {
public static class PlatformExtensions {
	
	public static bool IsWindows(this RuntimePlatform platform)
	{
		return platform == RuntimePlatform.WindowsPlayer || platform == RuntimePlatform.WindowsEditor;
	}

	public static bool IsWindows32(this RuntimePlatform platform)
	{
		
		// The 32-bit test reads the running system's SystemInfo.operatingSystem string, not the
		// platform argument. Any description without "64" counts as 32-bit.
		return IsWindows( platform ) && SystemInfo.operatingSystem.Contains( "64" ) == false;
	}

	public static bool IsOSX(this RuntimePlatform platform)
	{
		return platform == RuntimePlatform.OSXPlayer || platform == RuntimePlatform.OSXEditor;
	}

	public static bool IsLinux(this RuntimePlatform platform)
	{
		// Only the Linux player is matched, so no Linux editor value counts as desktop here.
		return platform == RuntimePlatform.LinuxPlayer;
	}

	public static bool IsDesktop(this RuntimePlatform platform)
	{
		return IsWindows( platform ) || IsOSX( platform ) || IsLinux( platform );
	}

	public static bool SupportsResolutionChanging(this RuntimePlatform platform)
	{
		// Application.isEditor describes the running process, so inside the editor these two
		// return false whatever platform is passed.
		return !Application.isEditor && IsDesktop( platform );
	}

	public static bool SupportsWindowedMode(this RuntimePlatform platform)
	{
		return !Application.isEditor && IsDesktop( platform );
	}
	
	public static bool SupportsKeyboard(this RuntimePlatform platform)
	{
		return IsDesktop( platform );
	}

	public static bool SupportsSteam(this RuntimePlatform platform)
	{
		return IsDesktop( platform );
	}
	
}

}
