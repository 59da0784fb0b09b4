using UnityEngine;

// This class just stores the weapon group level of each weapon group
// This applies only to human-controlled actors in quick race mode
public class QuickRacePlayerWeaponLevels : MonoBehaviour {
	[Tooltip("This actor's current level within each weapon group (determines what weapon will drop when an enemy is killed. Applies to player-controlled actors only.")]
	public WeaponGroupLevel[] weaponGroupLevels;
}
