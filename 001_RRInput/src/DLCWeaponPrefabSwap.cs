using UnityEngine;

[RequireComponent(typeof(WeaponBase))]
public class DLCWeaponPrefabSwap : MonoBehaviour
{
	public SteamManager.DLCs dlcNeeded;
	public WeaponBase replacementPrefab;

	/// <summary>
	/// We're looking to see whether the user does or doesn't have the correct DLC
	/// to swap our weapon prefab.
	/// </summary>
	public bool ShouldSwapModel()
	{
		return SteamManager.DoesUserOwnDLC(dlcNeeded);
	}
}
