/*
 * Runs the splash sequence. In the opening-splash scene it shows one screen and, after a fade-in,
 * loads the main menu scene. In the main menu it cycles through a list of panels, holding each for
 * ScreenDisplayDuration of unscaled time between fades, and then shows the main menu.
 */
using System.Collections.Generic;
using BradaNo.Tools;
using UnityEngine;

public class SplashScreenControl : MonoBehaviour
{
	[SerializeField] private List<UIPanel> SplashScreens;
    [SerializeField] private UIPanel OpeningSplashScreen;
	[SerializeField] private UISprite Background;
	[SerializeField] private float ScreenDisplayDuration;
	[SerializeField] private float FadeDuration;

	private int currentlyDisplayedIndex;
	private GUIInputManager.SelectionLayer mainMenuLayer;

	/// <summary>
	/// A value of -1 stops counting, and it is set to 0 only when a fade-in completes, so fades
	/// never count toward the display time.
	/// </summary>
	private float timer = -1f;

    public void Awake()
    {
        if(!RRScene.OpeningSplash.IsCurrent())
        {
            this.enabled = false;
            this.gameObject.SetActive(false);
        }
    }

    public void Initialize()
	{
		for (int i = 0; i < SplashScreens.Count; i++)
		{
			SplashScreens[i].gameObject.SetActive(false);
		}
		Background.enabled = true;
    }

    public void DisplayOpeningSplash()
    {
        OpeningSplashScreen.gameObject.SetActive(true);
        GUIManager.FadeIn(FadeDuration, () =>
        {
            Manager<RROverseer>.Instance.GoToSceneSync(RRScene.MainMenu, LoadingScreen.HintType.NoLoadingScreen);
        });
    }

	public void BeginSplashDisplayMainMenu()
	{
		currentlyDisplayedIndex = 0;
        OpeningSplashScreen.gameObject.SetActive(false);
		SplashScreens[0].gameObject.SetActive(true);
		GUIManager.FadeIn(FadeDuration, () =>
		{
			timer = 0f;
		});
	}

	void Update()
	{
		if (timer != -1f)
		{
			timer += Time.unscaledDeltaTime;
		}

		// The timer is reset before fading out, so the fade-out starts only once.
		if (timer > ScreenDisplayDuration)
		{
			timer = -1f;
			GUIManager.FadeOut(FadeDuration, ChangeState);
		}
	}

	void ChangeState()
	{
		SplashScreens[currentlyDisplayedIndex].gameObject.SetActive(false);
		currentlyDisplayedIndex++;
		// Past the last panel, the control hides itself, opens the main menu and drops the
		// background; otherwise the next panel fades in.
		if (currentlyDisplayedIndex >= SplashScreens.Count)
		{
			gameObject.SetActive(false);
			GUIManager.MainMenu.Show(false);
			timer = -1f;
			Background.enabled = false;
		}
		else
		{
			SplashScreens[currentlyDisplayedIndex].gameObject.SetActive(true);
			GUIManager.FadeIn(FadeDuration, () =>
			{
				timer = 0f;
			});
		}
	}
}
