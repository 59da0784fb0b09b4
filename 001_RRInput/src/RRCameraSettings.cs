using UnityEngine;

/// <summary>
/// The render settings that go with a scene camera: its lights, ambient light and fog, lightmaps, reflection, rain and
/// whether cars drive with their headlights on. Applied when the camera becomes active.
/// </summary>
public class RRCameraSettings : MonoBehaviour
{
	[SerializeField] private SceneLighting sceneLighting;
	[Tooltip("Whether it rains where this camera looks")]
	public bool usingRain;
	[SerializeField] private bool carHeadlightsOn;
	[Tooltip("The tint of the rain clouds over cars; none when its alpha is 0")]
	[SerializeField] private Color carRainColor = Color.clear;

	[Header("Render Settings")]
	[SerializeField] private Color ambientLight = Color.white;
	[SerializeField] private bool fog;
	[SerializeField] private Color fogColor = Color.white;
	[SerializeField] private float fogDensity;
	[SerializeField] private Cubemap reflectionCubemap;
	[SerializeField] private Texture2D[] lightmapColors = new Texture2D[0];
	[SerializeField] private Texture2D[] lightmapDirections = new Texture2D[0];

	public SceneLighting SceneLighting { get { return sceneLighting; } }
	public bool CarHeadlightsOn { get { return carHeadlightsOn; } }
	public Color CarRainColor { get { return carRainColor; } }

	public void ApplyRenderSettings()
	{
		RenderSettings.ambientLight = ambientLight;
		RenderSettings.fog = fog;
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogDensity = fogDensity;
	}

	public void ApplyLightmap()
	{
		var lightmaps = new LightmapData[lightmapColors.Length];
		for (int i = 0; i < lightmaps.Length; i++)
		{
			lightmaps[i] = new LightmapData
			{
				lightmapColor = lightmapColors[i],
				lightmapDir = i < lightmapDirections.Length ? lightmapDirections[i] : null
			};
		}
		LightmapSettings.lightmaps = lightmaps;
	}

	public void ApplyReflectionCubemap()
	{
		RenderSettings.customReflection = reflectionCubemap;
	}

	public void ApplyCameraQualitySettings(RRCamera rrCamera)
	{
		QualitySettingsManager.ApplyCameraQualitySettings(rrCamera);
	}

	public void UnloadLightmaps()
	{
		LightmapSettings.lightmaps = new LightmapData[0];
	}
}
