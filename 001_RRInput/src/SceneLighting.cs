using UnityEngine;

/// <summary>
/// The lights of a part of a scene, switched on with the camera that looks at it.
/// </summary>
public class SceneLighting : MonoBehaviour
{
	public void SetLightingState(bool isActive)
	{
		gameObject.SetActive(isActive);
	}

	/// <summary>Switches the lights off and on again, so that they pick up a changed cookie texture.</summary>
	public void RefreshLightCookie()
	{
		foreach (Light light in GetComponentsInChildren<Light>())
		{
			light.enabled = false;
			light.enabled = true;
		}
	}
}
