/*
 * Runs a "get ready", then a numeric countdown, then a "go" message, and fires a callback when the
 * count reaches zero. Show seeds a float timer with the countdown plus get-ready length, and
 * Update lowers it each frame, stepping an integer counter down one whole second at a time and
 * changing the text as it goes. The overlay hides itself once the timer passes minus the go
 * duration. While active it follows gameplay start and end events to pause or resume Update, and
 * teardown hides it and detaches those handlers.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class MissionCountdownOverlay : GUIOverlay
{
	[SerializeField]
	private LocalizedString getReadyText;

	[SerializeField]
	private LocalizedString goText;

	[SerializeField]
	private GUIAnimatedText countdownAnimator;

	private const float defaultGetReadyDuration = 2f;

	private const int defaultCountdownDuration = 3;

	private const float defaultGoDuration = 3f;

	private const float durationMultiplier = 1f;

	/// <summary>
	/// Seconds left until "go"; it runs below zero while the go text stays on screen.
	/// </summary>
	private float timeRemaining;

	/// <summary>
	/// Whole-second step last acted on; it starts at the ceiling of timeRemaining and drops by one
	/// each time the timer crosses the next lower integer.
	/// </summary>
	private int currentTimeStep;

	/// <summary>
	/// Kept true from Show until Hide, so event handlers and Disable can tell a running countdown
	/// apart from an idle overlay.
	/// </summary>
	private bool isActive;

	private float getReadyDuration = defaultGetReadyDuration;

	private int countdownDuration = defaultCountdownDuration;

	private float goDuration = defaultGoDuration;

	private System.Action onCountdownComplete;

	private void Update()
	{
		this.timeRemaining -= Time.deltaTime * durationMultiplier;
		// Example with get-ready 2 and countdown 3: the timer starts at 5 and the step at 5.
		// Crossing 4 lowers the step to 4, which is above the countdown, so "get ready" stays.
		// Crossing 3, 2 and 1 shows "3", "2", "1", and crossing 0 shows the go text. Only one step
		// is taken per frame.
		if (this.timeRemaining <= (float)(this.currentTimeStep - 1))
		{
			this.currentTimeStep--;
			if (this.currentTimeStep > 0)
			{
				if (this.currentTimeStep <= this.countdownDuration)
				{
					this.countdownAnimator.SetText(this.currentTimeStep.ToString(), true);
				}
			}
			else if (this.currentTimeStep == 0)
			{
				this.countdownAnimator.SetText(this.goText.Value, true);
				// goDuration is left alone here because the hide check below still needs it.
				this.getReadyDuration = defaultGetReadyDuration;
				this.countdownDuration = defaultCountdownDuration;
				if (this.onCountdownComplete != null)
				{
					this.onCountdownComplete();
				}
			}
		}
		// Steps below zero match neither branch above, so only this check ends the overlay.
		if (this.timeRemaining < -this.goDuration)
		{
			this.countdownAnimator.Hide();
			this.Hide();
		}
	}

	public void Show(float getReadyDuration, int countdownDuration, float goDuration, System.Action onCountdownComplete)
	{
		this.getReadyDuration = getReadyDuration;
		this.countdownDuration = countdownDuration;
		this.goDuration = goDuration;
		this.onCountdownComplete = onCountdownComplete;
		this.Show();
	}

	[ContextMenu("Show (Debug)")]
	public override void Show()
	{
		base.Show();
		this.countdownAnimator.SetText(this.getReadyText.Value, false);
		this.timeRemaining = (float)this.countdownDuration + this.getReadyDuration;
		this.currentTimeStep = Mathf.CeilToInt(this.timeRemaining);
		base.enabled = true;
		this.isActive = true;
		// These subscriptions are removed only in Disable, and only once isActive is false.
		RROverseer.GameplayModeStartingAction += GameplayModeStartingHandler;
		RROverseer.GameplayModeEndingAction += GameplayModeEndingHandler;
		RROverseer.TearingDownGameplayAction += TeardownGameplayHandler;
	}

	protected override void Hide()
	{
		// Puts every duration back to its default, so a later parameterless Show runs the default
		// 2 + 3 + 3 second sequence.
		base.Hide();
		this.getReadyDuration = defaultGetReadyDuration;
		this.countdownDuration = defaultCountdownDuration;
		this.goDuration = defaultGoDuration;
		base.enabled = false;
		this.onCountdownComplete = null;
		this.isActive = false;
	}

	public override void Disable()
	{
		// A running countdown keeps its subscriptions. Hide must come first to clear isActive
		// before this does anything.
		if (!this.isActive)
		{
			base.Disable();
			RROverseer.GameplayModeStartingAction -= GameplayModeStartingHandler;
			RROverseer.GameplayModeEndingAction -= GameplayModeEndingHandler;
			RROverseer.TearingDownGameplayAction -= TeardownGameplayHandler;
		}
	}

	private void GameplayModeStartingHandler()
	{
		// The guard keeps mode changes from re-enabling Update on an overlay that is not counting
		// down.
		if (this.isActive)
		{
			base.enabled = true;
		}
	}

	private void GameplayModeEndingHandler()
	{
		if (this.isActive)
		{
			base.enabled = false;
		}
	}

	private void TeardownGameplayHandler()
	{
		if (this.isActive)
		{
			// Hide runs first because Disable ignores the call while isActive is still true.
			this.Hide();
			this.Disable();
		}
	}
}
