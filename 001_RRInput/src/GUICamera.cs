using BradaNo.Tools;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Handles the blurring and freezing of the GUI camera.
/// </summary>
public class GUICamera : MonoBehaviour
{
	[SerializeField]
	private Camera cachedCamera;
	[SerializeField]
	private Camera blurCameraPrefab;
	[SerializeField]
	private CameraBlurAnimator blurAnimator;
    [SerializeField]
    private Shader flippedBlitShader;

	private Camera blurCamera;
    private RenderTexture blurredGameView;
	private RenderTexture frozenGameView;
	
	private Material flippedBlitMaterial;

	private int blurStartFrame;
	private AnimatedFloat frozenAlpha;

	public enum State
    {
        Unblurred,
        Blurred,
        Frozen
    }

	public bool IsRRInitialized { get; private set; }

	/// <summary>
	/// Initializes the GUI Camera.
	/// </summary>
	/// <returns></returns>
	public bool RRInitialize()
	{
		if (IsRRInitialized)
		{
			return true;
		}

		if (blurCameraPrefab == null)
		{
			PDLogger.LogError(this, "A blur camera has not been assigned to the GUI camera");
			return false;
		}
		
		CurrentState = State.Unblurred;
		CurrentBlurFactor = 0.0f;
		flippedBlitMaterial = new Material(flippedBlitShader);

		// We use this animated float to allow us to gracefully fade the frozen image
		// if it's at full alpha, then it just replaces the inverted image pass.
		// otherwise, the GUI camera will blend between the two
		frozenAlpha = new AnimatedFloat(1.0f, (alpha) =>
		{
			flippedBlitMaterial.SetFloat("_Alpha", alpha);
			
			// Special case: just drawing the frozen image, just go back to normal
			if (alpha == 0.0f)
			{
				DisableFreezing();
			}
		});
		
		blurCamera = Instantiate(blurCameraPrefab);
		blurCamera.transform.parent = transform.parent;
		blurCamera.transform.localPosition = transform.localPosition;
		blurCamera.transform.SetSiblingIndex(0);
		blurCamera.name = blurCameraPrefab.name;
		blurCamera.clearFlags = CameraClearFlags.Nothing;
		blurCamera.cullingMask = 0;
		blurCamera.depth = 3;
		blurCamera.nearClipPlane = 0.01f;
		blurCamera.farClipPlane = 1.0f;
        blurCamera.gameObject.hideFlags = HideFlags.DontSave;
		blurCamera.gameObject.SetActive(false);

		Camera.enabled = true;
		
		IsRRInitialized = true;
		return true;
	}

	/// <summary>
	/// Tears down and destroy all of the resources the GUI Camera has created. 
	/// </summary>
	/// <returns></returns>
	public bool RRTeardown()
	{
		if (!IsRRInitialized)
		{
			return true;
		}
		
		Camera.enabled = false;
		DisableFreezing();
		DisableBlurring();
		
		Destroy(blurCamera.gameObject);
		Destroy(flippedBlitMaterial);

		IsRRInitialized = false;
		return true;
	}

	private void OnDestroy()
	{
		RRTeardown();
	}

	/// <summary>
	/// The current state of the GUI Camera's blur.
	/// </summary>
	public State CurrentState { get; private set; }

	public float CurrentBlurFactor { get; private set; }

	public Camera Camera
    {
        get
        {
            if (cachedCamera == null)
            {
                cachedCamera = GetComponent<Camera>();
            }
            return cachedCamera;
        }
    }
		
	/// <summary>
	/// Start blurring the game view.
	/// </summary>
	/// <param name="duration">The duration of the blur animation. Default is 1 second.</param>
	/// <param name="blurFactor">The final blur factor, from 0 to 1 inclusive of the animation. Default is 1.</param>
	/// <param name="callingFromInspector">(Internal) Whether the method is being called from the inspector or not. Used to support call from Editor.</param>
	public void StartBlurringGameView(float duration = 1.0f, float blurFactor = 1.0f, bool callingFromInspector = false)
    {
        PDLogger.LogAlways("Starting Blur Game View");
        if (blurredGameView == null)
        {
			blurredGameView = RenderTexture.GetTemporary(Camera.pixelWidth, Camera.pixelHeight, 0, RenderTextureFormat.ARGB32,
				callingFromInspector ? RenderTextureReadWrite.Linear : RenderTextureReadWrite.Default);
            blurredGameView.name = "Blurred Game View";
            blurredGameView.hideFlags = HideFlags.HideAndDontSave;
            blurredGameView.anisoLevel = 0;
        }

        CurrentState = State.Blurred;
        CurrentBlurFactor = blurFactor;

        CommandBuffer cmdBuffer = new CommandBuffer();
        cmdBuffer.name = "Save Blurred Game View";
        cmdBuffer.Blit(BuiltinRenderTextureType.CameraTarget, blurredGameView);
        
        blurCamera.RemoveAllCommandBuffers();
        blurCamera.AddCommandBuffer(CameraEvent.AfterEverything, cmdBuffer);
        blurCamera.gameObject.SetActive(true);
        blurAnimator.Animate(blurCameraPrefab, blurCamera, duration, blurFactor, null);

		// Update the GUI camera so that it goes from a black-surfaced camera to displaying the blurred camera
        Camera.RemoveAllCommandBuffers();
		
		// Disabling/Re-Enabling forces the camera internals to be re-validated
		// When initializing the blur shader, it calls validatestate on it's destination textures, which creates a new RT
		// because the old ones were deleted. This forces it to re-validate next frame.
		Camera.enabled = false;
		Camera.enabled = true;
		
		blurStartFrame = Time.frameCount;
        PDLogger.LogAlways("Start Blur Game View Complete");
    }

	/// <summary>
    /// Freezes the most recent frame of the blurred game view, allowing it to be re-used for multiple frames.
    /// </summary>
    public void FreezeBlurredImage()
    {
        if (CurrentState != State.Blurred)
        {
            PDLogger.LogWarning(this, "Attempting to freeze blur camera image, but blurring is not active");
            return;
        }

        CurrentState = State.Frozen;

		// Blur Camera doesn't render without at least one active state change
		if (Time.frameCount == blurStartFrame)
		{
			PDLogger.LogWarning(this, "Freezing the blur camera image on the same frame that blurring was started.");
			blurCamera.Render();
		}
		
        blurCamera.gameObject.SetActive(false);

        if (frozenGameView == null)
        {
            frozenGameView = RenderTexture.GetTemporary(blurredGameView.width, blurredGameView.height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
            frozenGameView.name = "Frozen Game View";
            frozenGameView.hideFlags = HideFlags.HideAndDontSave;
            frozenGameView.anisoLevel = 0;
        }

		frozenAlpha.Value = 1.0f;
        Graphics.Blit(blurredGameView, frozenGameView);

        CommandBuffer cmdBuffer = new CommandBuffer();
        cmdBuffer.name = "Clear with Frozen Game View";
        cmdBuffer.Blit(frozenGameView, BuiltinRenderTextureType.CameraTarget, flippedBlitMaterial); 
        Camera.RemoveAllCommandBuffers();
        Camera.AddCommandBuffer(CameraEvent.BeforeForwardOpaque, cmdBuffer);
    }

	/// <summary>
	/// Sets state back to Blurred from Frozen mode
	/// </summary>
	/// <param name="duration"></param>
	public void UnfreezeBlurredImage(float duration = 0.7f)
	{
		if (CurrentState != State.Frozen)
		{
			PDLogger.LogWarning(this, "Attempting to unfreeze blur camera image, but image is not currently frozen");
			return;
		}
		
		CurrentState = State.Blurred;
		
		blurCamera.gameObject.SetActive(true);
		
		// Disabling/Re-Enabling forces the camera internals to be re-validated
		// When initializing the blur shader, it calls validatestate on it's destination textures, which creates a new RT
		// because the old ones were deleted. This forces it to re-validate next frame.
		Camera.enabled = false;
		Camera.enabled = true;
		
		// Animate the freezing alpha to allow us to gracefully hop into this state.
		frozenAlpha.Duration = duration;
		frozenAlpha.Target = 0;
	}

	/// <summary>
	/// Stop blurring the game view.
	/// </summary>
	/// <param name="duration">The duration of the unblur animation. Default is 1 second.</param>
	public void StopBlurringGameView(float duration = 1.0f)
    {
		// DANGER
		// This code is some custom neer-do-well :(
		// This fixes a bug where when the body memory is about to reload the journal screen
		// we fade to black but also re-enable the blur screen. Before we can complete the fade-to-black animation 
		// the memory occurs and logic is ran to load the scene and gather all of the data from the memory. 
		// Because the game doesn't pause the blur is still active after the memory is gone and you see the blur in front of the scene.
		if (GUIManager.LoadingScreen.isShowing && GUIManager.LoadingScreen.CurrentHint == LoadingScreen.HintType.FadeToBlack)
		{
			DisableFreezing();
			DisableBlurring();
			return;
		}
		
		// Otherwise business as usual                
		Debug.Log("Stop Blur Game View");
		if (CurrentState == State.Unblurred)
		{
			PDLogger.LogWarning(this, "Attempting to stop the blur camera, but blurring is not active");
			return;
		}

		if (CurrentState == State.Frozen)
		{
			UnfreezeBlurredImage(duration);
		}

        CurrentState = State.Unblurred;
        CurrentBlurFactor = 0.0f;
		
        blurCamera.RemoveAllCommandBuffers();

		blurAnimator.Animate(blurCameraPrefab, blurCamera, duration, 0.0f, DisableBlurring);
		PDLogger.LogAlways("Stop Blur Game View Complete");
    }

	private void DisableFreezing()
	{
		Camera.RemoveAllCommandBuffers();
		RenderTexture.ReleaseTemporary(frozenGameView);
		frozenGameView = null;
	}

	private void DisableBlurring()
	{
		blurCamera.RemoveAllCommandBuffers();
		blurCamera.gameObject.SetActive(false);
		
		RenderTexture.ReleaseTemporary(blurredGameView);
		blurredGameView = null;
	}
}
