/*
 * Fills a rider panel with the rider's name, description and weapon icons, hiding icon slots the
 * rider has no weapon for.
 */
using UnityEngine;
using BradaNo.Tools;

public class GUIRiderInfoPanel : MonoBehaviour
{
	[SerializeField]
	UILabel riderNameLabel;
	[SerializeField]
	UILabel riderDescriptionLabel;
	[SerializeField]
	GUIAnimator guiAnimator;
	[SerializeField]
	UISprite[] weaponIcons;

	public GUIAnimator GUIAnimator { get { return guiAnimator; } }

	public void SetDisplayedRider (RRRiderAttributes riderAttributes)
	{
		riderNameLabel.text = riderAttributes.Name;
		riderDescriptionLabel.text = riderAttributes.Description;
		// Slots map one to one onto the rider's weapon icons: with 4 slots and 2 icons, slots 2
		// and 3 have their parent deactivated.
		for (int i = 0; i < this.weaponIcons.Length; i++) {
			if (i < riderAttributes.playerProfileWeaponIcons.Length) {
				this.weaponIcons [i].transform.parent.gameObject.SetActive (true);
				this.weaponIcons [i].spriteName = riderAttributes.playerProfileWeaponIcons [i].name;
			} else {
				this.weaponIcons [i].transform.parent.gameObject.SetActive (false);
			}
		}
	}
}
