/*
 * Runs the opening cutscene popup: once showing completes it waits half a second, starts the audio
 * and the frame movie, fades both widgets in, and schedules their fade-outs to finish as the movie
 * ends. When both alphas reach zero after a fade-out began, it stops the movie, pops the selection
 * layer pushed in Show and hides itself; a done click starts the fade-out early.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(AudioSource))]
public class OpeningCutscene : GUIMenu {
	[SerializeField]
	JpegViewer openingCutsceneMovie;

	[SerializeField]
	AudioSource audioSource;

	[SerializeField]
	UIWidget overlayAnimator;

	[SerializeField]
	UIWidget videoAnimator;

	bool fadingOut;

	#region private methods
	[SerializeField]
	float videoFadeInTime = 5.0f;

	[SerializeField]
	float overlayFadeInTime = 6.0f;

	[SerializeField]
	float videoFadeOutTime = 2.0f;

	[SerializeField]
	float overlayFadeOutTime = 1.0f;

	void PlayOpeningCutscene () {
		if (audioSource == null) {
			audioSource = this.GetComponent<AudioSource>();
		}
		audioSource.Play();

		fadingOut = false;

		openingCutsceneMovie.Play();

		TweenAlpha.Begin(videoAnimator.gameObject, videoFadeInTime, 1.0f);
		TweenAlpha.Begin(overlayAnimator.gameObject, overlayFadeInTime, 1.0f);

		// Length is numberOfFrames / frameRate, so 300 frames at 30 fps with a 2 second fade
		// starts fading at 8 seconds.
		MonoBehaviourProxy.ExecuteAfterDelay(openingCutsceneMovie.Length-videoFadeOutTime, FadeOutVideo);

		MonoBehaviourProxy.ExecuteAfterDelay(openingCutsceneMovie.Length-overlayFadeOutTime, FadeOutOverlay);

		// Without the fadingOut check the condition could hold before the fade-in raises either
		// alpha.
		MonoBehaviourProxy.ExecuteUponCondition(() => {return videoAnimator.alpha == 0.0f && overlayAnimator.alpha == 0.0f && fadingOut;}, () => {
			openingCutsceneMovie.Stop();

			GUIInputManager.PopSelectionLayer();

			HideGUIPopup();
		});
	}

	void FadeOut() {
		// Either fade method sets fadingOut, so a click after a scheduled fade has begun does
		// nothing.
		if (!fadingOut) {
			FadeOutVideo();

			FadeOutOverlay();
		}
	}

	void FadeOutOverlay() {
		TweenAlpha script = NGUITools.AddMissingComponent<TweenAlpha>(overlayAnimator.gameObject);

		script.duration = overlayFadeOutTime;

		script.delay = 0.0f;

		script.PlayReverse();

		fadingOut = true;
	}

	void FadeOutVideo() {
		TweenAlpha script = NGUITools.AddMissingComponent<TweenAlpha>(videoAnimator.gameObject);

		script.duration = videoFadeOutTime;

		script.delay = 0.0f;

		script.PlayReverse();

		fadingOut = true;
	}
	#endregion

	#region GUIMenu methods
	public void Show(Action onHide) {
		// This layer is popped by the completion callback in PlayOpeningCutscene.
		GUIInputManager.PushSelectionLayer(this, GUIPopup.SystemInputOnly);

		ShowInternal(onHide, GUIPopup.SystemInputOnly);
	}

	protected override void GUIPopupShowCompleted() {
		if (RRDebug.DontShowCutscene) {
			HideGUIPopup();

			return;
		}

		MonoBehaviourProxy.ExecuteAfterDelay(0.5f, () => {
			PlayOpeningCutscene();

			base.GUIPopupShowCompleted();
		});
	}

    protected override void GUIPopupHideCompleted() {
        // The base completion runs only while a current menu exists.
        if (GUIMenu.CurrentMenu != null) {
            base.GUIPopupHideCompleted();
        }
    }

    protected override void DoneClicked (int playerIndex) {
        FadeOut();
	}

	public override void HideGUIPopup(bool fast = false) {
		if (!RRDebug.DontShowCutscene) {
			if (audioSource != null) {
				audioSource.Stop();
			}

			openingCutsceneMovie.Stop();
		}

		base.HideGUIPopup(fast);
	}
	#endregion
}
