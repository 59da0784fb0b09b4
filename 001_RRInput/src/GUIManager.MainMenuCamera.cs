using UnityEngine;

// The part of GUIManager that its other piece uses: the GUI camera's pose at start, put back whenever the main menu scene begins.
public partial class GUIManager
{
	private Vector3 mainMenuInitialCameraPosition;
	private Quaternion mainMenuInitialCameraRotation = Quaternion.identity;
}
