/*
 * Credits screen: showing resets the text to its recorded start position, fades in, then scrolls
 * the text every frame. Going back fades out before hiding, and the base hide completion runs only
 * after a fade-in.
 */
using System;
using UnityEngine;
using BradaNo.Tools;

public partial class CreditsMenu : GUIMenu
{
	[SerializeField]
	UISprite obfuscator;
	[SerializeField]
	GameObject creditsText;
	[SerializeField]
	float autoscrollSpeed;

	bool rollCredits;
	float localY;

	public void Show (Action onHide)
	{
		this.creditsText.transform.localPosition = this.startingCreditsPosition;

		ShowInternal (onHide, GUIPopup.SystemInputOnly);
	}

	protected override void AttemptInitializeGUIPopup ()
	{
		startingCreditsPosition = this.creditsText.transform.localPosition;
		this.localY = this.creditsText.transform.localPosition.y;
		rollCredits = false;

		base.AttemptInitializeGUIPopup ();
	}

	protected override void Update ()
	{
		base.Update ();

		if (rollCredits) {
			// Speed is scaled by frame time and 500, so a speed of 0.1 at 0.016 s per frame moves
			// the text up by 0.8 units per frame.
			this.localY += autoscrollSpeed * Time.deltaTime * 500;
			// X and Z are forced to 0 here, whatever the starting position held.
			this.creditsText.transform.localPosition = new Vector3(0,this.localY,0);
		}
	}

	protected override void GUIPopupShowCompleted ()
	{
      GUIManager.FadeIn (0.5f, () => {
        this.rollCredits = true;
          base.GUIPopupShowCompleted();
			});
	}

	protected override void GUIPopupHideCompleted ()
	{
        if (GUIMenu.CurrentMenu != null)
        {
            GUIManager.FadeIn(0.5f, () => 
            {
                  base.GUIPopupHideCompleted();
            });
        }
	}

	protected override void BackClicked (int playerIndex)
	{
      // The popup is hidden only after the 0.5 s fade-out has finished.
      GUIManager.FadeOut (0.5f, () => HideGUIPopup ());
	}
}
