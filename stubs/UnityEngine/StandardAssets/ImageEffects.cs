// Stand-in for the Standard Assets image effects (UnityStandardAssets.ImageEffects, .CinematicEffects): camera
// components whose settings the game reads and copies; nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
	using UnityEngine;

	public class PostEffectsBase : MonoBehaviour { }

	public class CameraMotionBlur : PostEffectsBase
	{
		public float velocityScale = 0.375f;
	}

	public class ColorCorrectionCurves : PostEffectsBase
	{
		public float saturation = 1f;
		// The game's copy of this effect remembers the saturation it started with.
		public float InitialSaturation = 1f;
	}

	public class DepthOfField : PostEffectsBase { }
	public class SunShafts : PostEffectsBase { }
}

namespace UnityStandardAssets.CinematicEffects
{
	using UnityEngine;

	public class TonemappingColorGrading : MonoBehaviour
	{
		public struct EyeAdaptationSettings { public bool enabled; }
		public struct TonemappingSettings { public bool enabled; }
		public struct ColorGradingSettings { public bool enabled; }
		public struct LUTSettings { public bool enabled; }

		public EyeAdaptationSettings eyeAdaptation;
		public TonemappingSettings tonemapping;
		public ColorGradingSettings colorGrading;
		public LUTSettings lut;
	}
}
