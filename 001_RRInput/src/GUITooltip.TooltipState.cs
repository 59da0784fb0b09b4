using UnityEngine;

// The part of GUITooltip that its other piece uses: what a tooltip shows and where.
public partial class GUITooltip : MonoBehaviour
{
	private struct TooltipState
	{
		public Vector3 worldPosition;
		public BoxCollider collider;
		public UIWidget widget;
		public string primaryText;
		public Side side;
	}

	private TooltipState currentTooltip;
	private TooltipState? queuedTooltip;
	private TooltipState tempTooltip;
}
