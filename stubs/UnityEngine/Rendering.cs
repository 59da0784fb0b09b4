// Stand-in for the engine's rendering types (UnityEngine): cameras (with a plain pinhole projection), renderers,
// materials, shaders, meshes, textures, lights, world text meshes, LOD groups, quality settings, the screen and
// displays, the cursor and canvases. Nothing is drawn: they keep the values set on them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public int targetDisplay { get; set; }
		public RenderTexture targetTexture { get; set; }
		public float[] layerCullDistances { get; set; } = new float[32];
		public bool layerCullSpherical { get; set; }
		/// <summary>The viewport in normalised screen coordinates.</summary>
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		int targetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		int targetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * targetWidth, r.y * targetHeight, r.width * targetWidth, r.height * targetHeight); }
			set { rect = new Rect(value.x / targetWidth, value.y / targetHeight, value.width / targetWidth, value.height / targetHeight); }
		}
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }

		// Half the view's height and width at distance 1 (perspective) or in world units (orthographic).
		float halfHeight { get { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		/// <summary>Viewport point: x, y in 0..1 across the camera's view, z the distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float scale = orthographic || p.z == 0f ? 1f : p.z;
			float hh = halfHeight;
			return new Vector3(0.5f + p.x / (scale * hh * aspect) * 0.5f, 0.5f + p.y / (scale * hh) * 0.5f, p.z);
		}
		Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float scale = orthographic ? 1f : position.z;
			float hh = halfHeight;
			var p = new Vector3((position.x - 0.5f) * 2f * scale * hh * aspect, (position.y - 0.5f) * 2f * scale * hh, position.z);
			return transform.position + transform.rotation * p;
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return ViewportToWorldPoint(new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z));
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(near, far - near);
		}

		public void ResetWorldToCameraMatrix() { }
		public void Render() { }
		readonly List<CommandBuffer> commandBuffers = new List<CommandBuffer>();
		public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer) { commandBuffers.Add(buffer); }
		public void RemoveAllCommandBuffers() { commandBuffers.Clear(); }
	}

	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		bool instanced;

		public bool enabled { get; set; } = true;
		public bool isVisible { get { return false; } }
		public bool isPartOfStaticBatch { get { return false; } }
		public bool receiveShadows { get; set; } = true;
		public bool useLightProbes { get; set; } = true;
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
		/// <summary>Centred on the object, one unit wide: nothing knows the mesh's extent here.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
		}
		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = value == null ? new Material[0] : (Material[])value.Clone(); instanced = false; } }

		/// <summary>The renderer's own copies of its materials, made on first use as the engine does.</summary>
		public Material material { get { return materials.FirstOrDefault(); } set { sharedMaterial = value; instanced = true; } }
		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
					instanced = true;
				}
				return (Material[])shared.Clone();
			}
			set { sharedMaterials = value; instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
		public bool updateWhenOffscreen { get; set; }
		/// <summary>Copies the shared mesh's data into the given mesh (no skinning here).</summary>
		public void BakeMesh(Mesh mesh) { mesh.CopyFrom(sharedMesh); }
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];
		float startWidth = 1f, endWidth = 1f;
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public class TrailRenderer : Renderer
	{
		public void Clear() { }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();
		/// <summary>A shader object with the name (shaders aren't loaded here).</summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name)
		{
			int id;
			if (!propertyIds.TryGetValue(name, out id)) propertyIds[name] = id = propertyIds.Count + 1;
			return id;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<int, object> properties = new Dictionary<int, object>();
		readonly HashSet<string> keywords = new HashSet<string>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			properties = new Dictionary<int, object>(source.properties);
			keywords = new HashSet<string>(source.keywords);
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return Get<Texture>(Shader.PropertyToID("_MainTex")); } set { properties[Shader.PropertyToID("_MainTex")] = value; } }

		T Get<T>(int id) { object value; return properties.TryGetValue(id, out value) && value is T ? (T)value : default(T); }
		public void SetColor(string name, Color value) { properties[Shader.PropertyToID(name)] = value; }
		Color GetColor(string name) { object value; return properties.TryGetValue(Shader.PropertyToID(name), out value) ? (Color)value : Color.white; }
		public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
		public void SetFloat(int nameID, float value) { properties[nameID] = value; }
		public void SetInt(string name, int value) { SetFloat(name, value); }
		public void SetTextureScale(string name, Vector2 value) { properties[Shader.PropertyToID(name + "_ST")] = value; }
		public void EnableKeyword(string keyword) { keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
		public bool SetPass(int pass) { return true; }
	}

	public class Mesh : Object
	{
		int[][] submeshes = { new int[0] };

		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Vector2[] uv3 { get; set; } = new Vector2[0];
		public Vector2[] uv4 { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Bounds bounds { get; set; }
		public bool isReadable { get { return true; } }
		public int vertexCount { get { return vertices.Length; } }
		public int subMeshCount { get { return submeshes.Length; } set { Array.Resize(ref submeshes, Math.Max(1, value)); for (int i = 0; i < submeshes.Length; i++) if (submeshes[i] == null) submeshes[i] = new int[0]; } }
		public int[] triangles { get { return submeshes.SelectMany(s => s).ToArray(); } set { submeshes = new[] { value ?? new int[0] }; } }
		public int[] GetTriangles(int submesh) { return (int[])submeshes[submesh].Clone(); }
		public void SetTriangles(int[] triangles, int submesh) { submeshes[submesh] = triangles == null ? new int[0] : (int[])triangles.Clone(); }
		/// <summary>Skinning data: the bones each vertex follows, and the bones' bind poses.</summary>
		public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
		public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];

		public void Clear()
		{
			vertices = new Vector3[0]; normals = new Vector3[0]; uv = uv2 = uv3 = uv4 = new Vector2[0]; colors = new Color[0]; boneWeights = new BoneWeight[0];
			submeshes = new[] { new int[0] };
		}
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(new Bounds(v, Vector3.zero));
			bounds = b;
		}
		internal void CopyFrom(Mesh source)
		{
			if (source == null) { Clear(); return; }
			vertices = (Vector3[])source.vertices.Clone(); normals = (Vector3[])source.normals.Clone();
			uv = source.uv; uv2 = source.uv2; uv3 = source.uv3; uv4 = source.uv4; colors = source.colors;
			submeshes = source.submeshes.Select(s => (int[])s.Clone()).ToArray();
			boneWeights = source.boneWeights; bindposes = source.bindposes;
			bounds = source.bounds;
		}
	}

	/// <summary>The (up to four) bones a mesh vertex follows and how much.</summary>
	public struct BoneWeight
	{
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
		public float weight0, weight1, weight2, weight3;
	}

	public class MeshFilter : Component
	{
		Mesh instance;
		public Mesh sharedMesh { get; set; }
		/// <summary>The filter's own copy of its mesh, made on first use.</summary>
		public Mesh mesh
		{
			get
			{
				if (instance == null || sharedMesh != instance)
				{
					instance = new Mesh { name = sharedMesh == null ? "" : sharedMesh.name + " Instance" };
					instance.CopyFrom(sharedMesh);
					sharedMesh = instance;
				}
				return instance;
			}
			set { sharedMesh = instance = value; }
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public int anisoLevel { get; set; } = 1;
	}

	public class Texture2D : Texture { }

	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }
	public enum RenderTextureReadWrite { Default, Linear, sRGB }

	public class RenderTexture : Texture
	{
		bool created;
		readonly int depth;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		public bool Create() { created = true; return true; }
		public bool IsCreated() { return created; }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default)
		{
			return new RenderTexture(width, height, depthBuffer);
		}
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public class Sprite : Object { }
	public class Font : Object { }
	public class Gradient { }

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public int cullingMask { get; set; } = -1;
	}

	public class LensFlare : Behaviour
	{
		public float brightness { get; set; } = 1f;
	}

	/// <summary>Text placed in the world (a debug label); it keeps its text.</summary>
	public class TextMesh : Component
	{
		public string text { get; set; }
	}

	public struct LOD
	{
		public float screenRelativeTransitionHeight;
		public Renderer[] renderers;
		public LOD(float screenRelativeTransitionHeight, Renderer[] renderers) { this.screenRelativeTransitionHeight = screenRelativeTransitionHeight; this.renderers = renderers; }
	}

	public class LODGroup : Component
	{
		LOD[] lods = new LOD[0];
		public bool enabled { get; set; } = true;
		public int lodCount { get { return lods.Length; } }
		public LOD[] GetLODs() { return (LOD[])lods.Clone(); }
		public void SetLODs(LOD[] lods) { this.lods = (LOD[])lods.Clone(); }
	}

	public class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
	}

	public class QualitySettings
	{
		static int level = 5;
		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = Mathf.Clamp(index, 0, names.Length - 1); }
		public static int masterTextureLimit { get; set; }
		public static int pixelLightCount { get; set; } = 4;
		public static float shadowDistance { get; set; } = 150f;
		public static int vSyncCount { get; set; } = 1;
	}

	public static class Screen
	{
		static readonly Resolution[] modes =
		{
			Mode(1280, 720), Mode(1366, 768), Mode(1600, 900), Mode(1920, 1080), Mode(2560, 1440), Mode(3840, 2160)
		};
		static Resolution Mode(int width, int height) { return new Resolution { width = width, height = height, refreshRate = 60 }; }

		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; } = true;
		public static Resolution[] resolutions { get { return (Resolution[])modes.Clone(); } }
		/// <summary>The desktop's mode.</summary>
		public static Resolution currentResolution { get { return Mode(1920, 1080); } }

		public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public class Display
	{
		public static Display[] displays = { new Display() };

		public bool active { get; private set; } = true;
		public int systemWidth { get { return 1920; } }
		public int systemHeight { get { return 1080; } }
		public int renderingWidth { get; private set; } = 1920;
		public int renderingHeight { get; private set; } = 1080;
		public void Activate() { active = true; }
		public void SetRenderingResolution(int w, int h) { renderingWidth = w; renderingHeight = h; }
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
		public float planeDistance { get; set; } = 100f;
		public RenderMode renderMode { get; set; }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}

	public class CanvasRenderer : Component
	{
		public float GetAlpha() { return alpha; }
		public void SetAlpha(float alpha) { this.alpha = alpha; }
		float alpha = 1f;
	}
}

namespace UnityEngine
{
	// The scene's render settings, lightmaps and reflection: kept as set; nothing is rendered.
	public static class RenderSettings
	{
		public static Color ambientLight { get; set; }
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static Cubemap customReflection { get; set; }
	}

	public sealed class Cubemap : Texture { }

	public sealed class LightmapData
	{
		public Texture2D lightmapColor { get; set; }
		public Texture2D lightmapDir { get; set; }
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
	}
}
