// Stand-in for the engine's UnityEngine.Rendering types: blend and shadow enums, and command buffers that only
// remember their name (nothing is drawn).
namespace UnityEngine.Rendering
{
	public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
	public enum BuiltinRenderTextureType { CurrentActive = 1, CameraTarget = 2 }
	public enum CameraEvent { BeforeDepthTexture, AfterDepthTexture, BeforeDepthNormalsTexture, AfterDepthNormalsTexture, BeforeGBuffer, AfterGBuffer, BeforeLighting, AfterLighting, BeforeFinalPass, AfterFinalPass, BeforeForwardOpaque, AfterForwardOpaque, BeforeImageEffectsOpaque, AfterImageEffectsOpaque, BeforeSkybox, AfterSkybox, BeforeForwardAlpha, AfterForwardAlpha, BeforeImageEffects, AfterImageEffects, AfterEverything }

	public struct RenderTargetIdentifier
	{
		readonly BuiltinRenderTextureType builtin;
		readonly Texture texture;
		RenderTargetIdentifier(BuiltinRenderTextureType builtin, Texture texture) { this.builtin = builtin; this.texture = texture; }
		public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) { return new RenderTargetIdentifier(type, null); }
		public static implicit operator RenderTargetIdentifier(Texture tex) { return new RenderTargetIdentifier(0, tex); }
	}

	public class CommandBuffer
	{
		public string name { get; set; } = "";
		public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) { }
		public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat) { }
	}
}
