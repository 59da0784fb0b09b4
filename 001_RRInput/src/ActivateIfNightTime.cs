using UnityEngine;
using BradaNo.Tools;

/// <summary> A simple class that registers itself so that the RRSceneManager has a syncronized way of keeping track of our saved no-longer necessary because we have a day/night cycle. </summary>
public class ActivateIfNightTime : MonoBehaviour
{
	[Tooltip("A list of all of the children of this game object that we want to activate if it's night-time.")]
    public GameObject[] childrenToActivateIfNight;

	void Start()
	{
		//register this if there are children to activate and the scene manager exists
		if (childrenToActivateIfNight.Length > 0 && Manager<RRSceneManager>.Instance != null)
		{
            Manager<RRSceneManager>.Instance.RegisterNightOnlyObject(this);
		}
	}

    /// <summary>A method that should be called by the RRSceneManager after the camera that's currently used for the scene changes.  Will activate them if currentCameraIsNighttime.</summary>
    public void ActivateChildrenIfNight(bool currentCameraIsNighttime)
    {
        //If we need to activate everything.
        if (currentCameraIsNighttime)
        {
            for (int i = 0; i < childrenToActivateIfNight.Length; i++)
            {
                childrenToActivateIfNight[i].SetActive(true);
            }
        }
        //Else, we need to deactivate everything that's already active.
        else
        {
            for (int i = 0; i < childrenToActivateIfNight.Length; i++)
            {
                if (childrenToActivateIfNight[i].activeSelf)
                {
                    childrenToActivateIfNight[i].SetActive(false);
                }
            }
        }
    }
}
