using UnityEngine;

// The part of MissionDetailsMenu that its other piece uses: where the title, description and grid sat before the map-less layout moved them.
public partial class MissionDetailsMenu
{
	private Vector3 originalTitlePosition;
	private Vector3 originalDescriptionPosition;
	private Vector3 originalGridPosition;
}
