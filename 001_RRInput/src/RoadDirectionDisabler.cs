/*
 * Once a mission exists, shows or hides this object according to whether the mission runs forward
 * or reversed. It then disables itself, so the check runs only once.
 */
using UnityEngine;

public class RoadDirectionDisabler : MonoBehaviour
{
	private void Update()
	{
		if (RRGameMode.Current != null && RRGameMode.Current.CurrentMission != null)
		{
			bool active = false;
			if (this.roadDirectionState == RoadDirectionDisabler.RoadDirectionDisablerState.ActiveOnFoward && !RRGameMode.Current.CurrentMission.IsMissionReversed)
			{
				active = true;
			}
			else if (this.roadDirectionState == RoadDirectionDisabler.RoadDirectionDisablerState.ActiveOnReverse && RRGameMode.Current.CurrentMission.IsMissionReversed)
			{
				active = true;
			}
			// ActiveOnFoward keeps the object only for forward missions, and ActiveOnReverse only
			// for reversed ones.
			base.gameObject.SetActive(active);
			base.enabled = false;
		}
	}

	[SerializeField]
	private RoadDirectionDisabler.RoadDirectionDisablerState roadDirectionState;

	public enum RoadDirectionDisablerState
	{
		ActiveOnReverse,
		ActiveOnFoward
	}
}
