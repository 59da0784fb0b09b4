/*
 * Holds a player's bike and rider picks for a match and runs a coroutine that pins the local bike
 * in place before play. The coroutine exits at once if the actor or its controller is missing.
 * Otherwise it waits for local player setup, then every 0.02 s cancels sideways motion and
 * restores the start heading until input is allowed. stopBikeCoroutineIsRunning is true only while
 * that loop runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


public partial class MultiplayerActorController : RRNetworkBehaviour
{
    public class PlayerChoices
    {
        public int bikeChoice;
        public int riderChoice;
    }
	
    IEnumerator SyncBikeControllerSendRateCoroutine()
    {       
        if (associatedActor == null)
        {
            Debug.Log("associated actor is null");
            stopBikeCoroutineIsRunning = false;
            yield break;
        }

        if (associatedActor.ActorController == null)
        {
            Debug.Log("actor controller is null");
            stopBikeCoroutineIsRunning = false;
            yield break;
        }

        stopBikeCoroutineIsRunning = true;
        while (!OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp)
            yield return new WaitForSeconds(.02f);
        while (true)
        {
            if (associatedActor != null)
            {
                // Keeps only the vertical speed of associatedActor.Bike and clears X and Z on
                // bikeScript, so the bike can still fall but not roll away.
                bikeScript.Rigidbody.velocity = new Vector3(0, associatedActor.Bike.Rigidbody.velocity.y, 0);

                float angle = Vector3.Angle(new Vector3(myTransform.forward.x, 0, myTransform.forward.z), new Vector3(startingRotation.x, 0, startingRotation.z));
                // Compares headings on the flat plane only; drift past 2 degrees snaps forward
                // back to the starting direction.
                if(angle > 2)
                    myTransform.forward = new Vector3(startingRotation.x, myTransform.forward.y, startingRotation.z);
            }
            
            if (associatedActor == null || associatedActor.ActorController == null || associatedActor.ActorController.AllowInput == true)
            {
                stopBikeCoroutineIsRunning = false;
                break;
            }
            
            yield return new WaitForSeconds(.02f);
        }
    }
}
