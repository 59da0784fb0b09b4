// Stand-in for the Post-processing Stack v1 (UnityEngine.PostProcessing): a profile of effect models whose settings
// structs are read, changed and written back; GraphicsUtils.Destroy for the project's MaterialFactory. Nothing is drawn.
namespace UnityEngine.PostProcessing
{
	public static class GraphicsUtils
	{
		public static void Destroy(Object obj)
		{
			if (obj != null) Object.Destroy(obj);
		}
	}

	public abstract class PostProcessingModel
	{
		public bool enabled { get; set; }
	}

	public class AmbientOcclusionModel : PostProcessingModel
	{
		public enum SampleCount { Lowest = 3, Low = 6, Medium = 10, High = 16 }
		public struct Settings
		{
			public SampleCount sampleCount;
			public bool highPrecision;
		}
		public Settings settings { get; set; } = new Settings { sampleCount = SampleCount.Medium };
	}

	public class AntialiasingModel : PostProcessingModel
	{
		public enum FxaaPreset { ExtremePerformance, Performance, Default, Quality, ExtremeQuality }
		public struct FxaaSettings
		{
			public FxaaPreset preset;
		}
		public struct Settings
		{
			public FxaaSettings fxaaSettings;
		}
		public Settings settings { get; set; } = new Settings { fxaaSettings = new FxaaSettings { preset = FxaaPreset.Default } };
	}

	public class DepthOfFieldModel : PostProcessingModel
	{
		public struct Settings
		{
			public float aperture;
		}
		public Settings settings { get; set; } = new Settings { aperture = 5.6f };
	}

	public class BloomModel : PostProcessingModel { }

	public class PostProcessingProfile : ScriptableObject
	{
		public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
		public AntialiasingModel antialiasing = new AntialiasingModel();
		public BloomModel bloom = new BloomModel();
		public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
	}

	public class PostProcessingBehaviour : MonoBehaviour
	{
		public PostProcessingProfile profile;
	}
}
