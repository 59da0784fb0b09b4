using UnityEngine;

[RequireComponent(typeof(WeaponBase))]
public class DLCWeaponModelSwap : MonoBehaviour
{
	public SteamManager.DLCs dlcNeeded;
	public GameObject replacementPhysicalObject;

	/// <summary>
	/// We're looking to see whether the user does or doesn't have the correct DLC
	/// to swap our weapon's model.
	/// </summary>
	public bool ShouldSwapModel()
	{
		return SteamManager.DoesUserOwnDLC(dlcNeeded);
	}
}
