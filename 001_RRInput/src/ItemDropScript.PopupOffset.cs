using UnityEngine;

// The part of ItemDropScript that its other piece uses: where the drop popups appear, relative to the recipient's vehicle.
public partial class ItemDropScript : MonoBehaviour {
	[Tooltip("Where the popups for the dropped items appear, in the recipient vehicle's local space")]
	[SerializeField]
	private Vector3 popupIndicatorInitialPositionOffset = new Vector3(0f, 1.1f, 0f);
}
