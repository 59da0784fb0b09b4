using System;
using System.Collections;
using BradaNo.Tools;
using I2.Loc;
using UnityEngine;

/// <summary>
/// The loading screen: a fade to black or a hint, shown while RROverseer changes scenes. Show fades it in over the
/// given time and calls back when it covers the screen; Hide fades it out, first waiting for the player to continue
/// when the hint asks for it.
/// </summary>
public class LoadingScreen : GUIMenu
{
	public enum HintType
	{
		Random,
		FadeToBlack,
		NoLoadingScreen,
		MissionStats,
		All,
		OrangeRaiders,
		Swing,
		Multiplayer
	}

	/// <summary>
	/// One hint: the localization term of its text, and whether the player must press continue after reading it.
	/// </summary>
	[Serializable]
	public class HintData
	{
		public HintType type = HintType.Random;
		public string textTerm;
		public bool waitForUserInput;
	}

	[SerializeField] private UILabel hintLabel;
	[SerializeField] private float missionStatsDuration = 3f;

	private Action onShown;
	private Action onHidden;
	private HintData shownHint;

	public bool isShowing { get; private set; }
	/// <summary>True while the mission stats are still being presented.</summary>
	public bool isLoading { get; private set; }
	public bool IsWaitingForUserInput { get; private set; }
	public HintType CurrentHint { get; private set; }

	public void Show(HintType hintType, float fadeTime, Action onShown = null)
	{
		this.onShown = onShown;
		CurrentHint = hintType;
		isShowing = true;
		IsWaitingForUserInput = false;
		shownHint = ChooseHint(hintType);
		if (hintLabel != null)
		{
			hintLabel.text = shownHint == null || string.IsNullOrEmpty(shownHint.textTerm) ? string.Empty : LocalizationManager.GetTranslation(shownHint.textTerm);
		}
		if (hintType == HintType.MissionStats)
		{
			StartCoroutine(PresentMissionStats());
		}
		panelAlpha.Duration = fadeTime;
		ShowInternal(null, GUIPopup.SystemInputOnly);
	}

	public void Hide(float fadeTime, Action onHidden = null)
	{
		this.onHidden = onHidden;
		if (shownHint != null && shownHint.waitForUserInput)
		{
			IsWaitingForUserInput = true;
			StartCoroutine(HideAfterUserInput(fadeTime));
			return;
		}
		HideNow(fadeTime);
	}

	public void CallContinueClicked()
	{
		IsWaitingForUserInput = false;
	}

	protected override void Update()
	{
		base.Update();
		GUIInputManager.InputData input = GUIInputManager.CurrentInput;
		if (IsWaitingForUserInput && input != null && input.actions != null && input.actions.Affirmative != null && input.actions.Affirmative.Pressed)
		{
			CallContinueClicked();
		}
	}

	protected override void GUIPopupShowCompleted()
	{
		base.GUIPopupShowCompleted();
		if (onShown != null)
		{
			Action shown = onShown;
			onShown = null;
			shown();
		}
	}

	protected override void GUIPopupHideCompleted()
	{
		base.GUIPopupHideCompleted();
		isShowing = false;
		if (onHidden != null)
		{
			Action hidden = onHidden;
			onHidden = null;
			hidden();
		}
	}

	private HintData ChooseHint(HintType hintType)
	{
		if (hintType == HintType.FadeToBlack || hintType == HintType.NoLoadingScreen || hintType == HintType.MissionStats)
		{
			return null;
		}
		GeneralDataContainer data = RROverseer.Instance == null ? null : RROverseer.Instance.GeneralData;
		if (data == null)
		{
			return null;
		}
		var hints = hintType == HintType.Multiplayer ? data.MultiplayerLoadingScreenHints : data.LoadingScreenHints;
		if (hints == null || hints.Count == 0)
		{
			return null;
		}
		if (hintType == HintType.Random || hintType == HintType.All || hintType == HintType.Multiplayer)
		{
			return hints[UnityEngine.Random.Range(0, hints.Count)];
		}
		for (int i = 0; i < hints.Count; i++)
		{
			if (hints[i].type == hintType)
			{
				return hints[i];
			}
		}
		return null;
	}

	private IEnumerator PresentMissionStats()
	{
		isLoading = true;
		yield return new WaitForSecondsRealtime(missionStatsDuration);
		isLoading = false;
	}

	private IEnumerator HideAfterUserInput(float fadeTime)
	{
		while (IsWaitingForUserInput)
		{
			yield return null;
		}
		HideNow(fadeTime);
	}

	private void HideNow(float fadeTime)
	{
		panelAlpha.Duration = fadeTime;
		HideGUIPopup();
	}
}
