using UnityEngine;
using System.Collections;

/// <summary> A simple class that will check the game mode and activate a list of objects and deactivate a list of objects if the game mode is of type Halloween.  Otherwise, it does nothing. </summary>
public class HalloweenModeToggler : MonoBehaviour
{
    [Tooltip("A list of game objects that we want to ACTIVATE if the current game mode is type 'halloween'")]
    [SerializeField] private GameObject[] objectsToActivateIfHalloween;

    [Tooltip("A list of game objects that we want to DEACTIVATE if the current game mode is type 'halloween'"), SerializeField]
    private GameObject[] objestsToDeactivateIfHalloween;

	/// <summary>Enumerates the Start method from this monobehavior</summary>
	/// <returns>An enumerator that allows foreach to be used to query the items returned by the Start method of this script.</returns>
	IEnumerator Start()
	{
		//wait for game mode to be set
		while(RRGameMode.Current == null)
		{
			yield return null;
		}

        if (RRGameMode.Current.GameType == RRGameMode.Type.Campaign_Halloween)
        {
            DeactivateNonHalloweenStuff();

            ActivateHalloweenStuff();
        }
    }

    void DeactivateNonHalloweenStuff()
    {
        for (int i = 0; i < objestsToDeactivateIfHalloween.Length; i++)
        {
            if (objestsToDeactivateIfHalloween[i] != null)
            {
                objestsToDeactivateIfHalloween[i].SetActive(false);
            }
        }
    }

    void ActivateHalloweenStuff()
    {
        for (int i = 0; i < objectsToActivateIfHalloween.Length; i++)
        {
            if (objectsToActivateIfHalloween[i] != null)
            {
                objectsToActivateIfHalloween[i].SetActive(true);
            }
        }
    }
}
