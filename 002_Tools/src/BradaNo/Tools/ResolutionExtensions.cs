/*
 * Compares, describes and picks screen resolutions. FindBestSupportedResolution looks for an exact
 * width and height match among Screen.resolutions. Failing that, it retries with the narrowest
 * listed resolution that is wider than the target.
 */
using UnityEngine;

namespace BradaNo.Tools {

public static class ResolutionExtensions {
	
	public static bool IsEquivalent(this Resolution resolutionA, Resolution resolutionB)
	{
		return resolutionA.height == resolutionB.height && resolutionA.width == resolutionB.width && resolutionA.refreshRate == resolutionB.refreshRate;
	}

	public static string ToStringDescription(this Resolution resolution)
	{
		return string.Format( "{0}x{1} {2}Hz", resolution.width, resolution.height, resolution.refreshRate );
	}

	public static Resolution FindBestSupportedResolution(Resolution targetResolution)
	{
		Resolution[] validResolutions = Screen.resolutions;

		if( validResolutions.Length == 0 )
		{
			// With no listed resolutions, a default-constructed Resolution is returned.
			return new Resolution();
		}
		
		int highestSupportedRefreshRate = -1;
		int indexForSupportedValue = -1;
		
		// The search starts at the last entry, so that entry is used when no listed width exceeds
		// the target.
		int indexOfSmallestGreaterResolution = validResolutions.Length - 1;
		
		for( int i = 0; i < validResolutions.Length; i++ )
		{
			Resolution element = validResolutions[i];
			
			if( element.height == targetResolution.height && element.width == targetResolution.width && element.refreshRate > highestSupportedRefreshRate )
			{
				highestSupportedRefreshRate = validResolutions[i].refreshRate;
				indexForSupportedValue = i;
			}
			
			float sizeDelta = validResolutions[indexOfSmallestGreaterResolution].width - targetResolution.width;
			float newDelta = element.width - targetResolution.width;
			if( newDelta > 0 && newDelta < sizeDelta )
			{
				indexOfSmallestGreaterResolution = i;
			}
		}
		
		if( indexForSupportedValue > -1 )
		{
			return validResolutions[indexForSupportedValue];
		}
		else
		{
			// The retry target comes from the list itself, so the second pass finds an exact match
			// and returns its highest refresh rate. For target 1000x700 with 800x600, 1024x768 and
			// 1280x720 listed, 1024x768 wins: it is 24 wider, against 280.
			return FindBestSupportedResolution( validResolutions[indexOfSmallestGreaterResolution] );
		}
	}

}

}
