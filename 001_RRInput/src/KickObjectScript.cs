/*
 * Forwards each trigger contact of the kick collider to the melee combat script with this
 * transform and the touched object; with no reference it warns and pauses.
 */
using UnityEngine;

public class KickObjectScript : MonoBehaviour
{
    [SerializeField]
    MeleeCombatScript meleeCombatScript;

    void OnTriggerEnter(Collider other)
    {
        if (meleeCombatScript == null) 
        {
            BradaNo.Tools.PDLogger.LogWarning(this, "Melee combat reference not setup for our kick collider!");
            RRUtility.ErrorPause();
            return;
        }
        meleeCombatScript.KickedSomething(transform, other.gameObject);
    }
}
