/*
 * Keeps a group of prop rigidbodies kinematic, with their solid colliders off, until a bike or
 * tag-team car enters this object's own collider; it then releases them to physics. A coroutine
 * checks every five seconds and puts each body back to kinematic once it is slow and this object's
 * position is off camera. After that, the trigger collider is turned back on. Awake must find at
 * least one body and one collider, or the component disables itself.
 */
using System.Collections;
using BradaNo.Tools;
using BradaNo.Tools.Presentation;
using UnityEngine;

public class MakeGroupNonKinematicOnCollide : MonoBehaviour
{
    [HelpBox("This script is for prototyping only. This is not for use in shipping content.", HelpBoxAttribute.MessageType.Warning)]
    [SerializeField]
    private Collider[] nonTriggerColliders;

    [SerializeField]
    private Rigidbody[] rigidbodiesToEnable;

    private const float TimeAfterCollisionToWaitUntilMakeKinematicAgain = 5;

    void Awake()
    {
        // Nulls are stripped first so the length checks and the loops below can index without null
        // tests.
        nonTriggerColliders = nonTriggerColliders.RemoveNullEntries();
        rigidbodiesToEnable = rigidbodiesToEnable.RemoveNullEntries();
        if (rigidbodiesToEnable.Length == 0 || nonTriggerColliders.Length == 0)
        {
            enabled = false;
            PDLogger.LogWarning(this, "Asset-This prop object is not properly configured with one or more Rigidbodies and one or more colliders");
            return;
        }

        enabled = true;

        for (int i = 0; i < rigidbodiesToEnable.Length; i++)
        {
            rigidbodiesToEnable[i].isKinematic = true;
        }

        for (int i = 0; i < nonTriggerColliders.Length; i++)
        {
            nonTriggerColliders[i].enabled = false;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Unity still sends trigger messages to disabled components, so a misconfigured prop is
        // filtered out here.
        if (!enabled)
        {
            return;
        }

        var newRigidbody = other.GetComponent<Rigidbody>();
        // The entering collider may sit on a child of the object holding the Rigidbody, so the
        // parent is tried next.
        if (newRigidbody == null && other.transform.parent != null)
        {
            newRigidbody = other.transform.parent.GetComponent<Rigidbody>();
        }

        var tagTeamCar = false;

        // A TAGVehicle counts only if it also has RRCarReferences, whose Rigidbody replaces any
        // found above.
        if (other.GetComponent<TAGVehicle>() != null)
        {
            var rrCarReferences = other.GetComponent<RRCarReferences>();

            if (rrCarReferences != null)
            {
                newRigidbody = rrCarReferences.Rigidbody;
                tagTeamCar = true;
            }
        }

        if (newRigidbody != null)
        {
            if (tagTeamCar || newRigidbody.GetComponent<RRBike>() != null)
            {
                for (int i = 0; i < rigidbodiesToEnable.Length; i++)
                {
                    if (rigidbodiesToEnable[i].isKinematic)
                    {
                        // The trigger is switched off so further entries cannot release the group
                        // again while it is loose.
                        GetComponent<Collider>().enabled = false;

                        for (int j = 0; j < nonTriggerColliders.Length; j++)
                        {
                            nonTriggerColliders[j].enabled = true;
                        }

                        rigidbodiesToEnable[i].isKinematic = false;

                        // One coroutine starts for each body released in this loop.
                        StartCoroutine(WaitAndThenMakeKinematicAgain());
                    }
                }
            }
        }
    }

    private IEnumerator WaitAndThenMakeKinematicAgain()
    {
        bool nonStationaryRigidbodyFound;
        do
        {
            yield return new WaitForSeconds(TimeAfterCollisionToWaitUntilMakeKinematicAgain);

            nonStationaryRigidbodyFound = false;
            for (int i = 0; i < rigidbodiesToEnable.Length; i++)
            {
                // A squared speed above 1 means the body moves faster than one unit per second, so
                // it is left loose for another wait.
                if (rigidbodiesToEnable[i].velocity.sqrMagnitude > 1f)
                {
                    nonStationaryRigidbodyFound = true;
                }
                else
                {
                    // A still body is only made kinematic while the prop's position is off camera;
                    // the shared solid colliders are switched off along with it.
                    if (RRUtility.IsPointNotOnCamera_Simple(transform.position))
                    {
                        for (int j = 0; j < nonTriggerColliders.Length; j++)
                        {
                            nonTriggerColliders[j].enabled = false;
                        }

                        rigidbodiesToEnable[i].isKinematic = true;
                    }
                    else
                    {
                        // A body that is still but in view counts as not settled, so the loop
                        // waits another five seconds.
                        nonStationaryRigidbodyFound = true;
                    }
                }
            }
        }
        while (nonStationaryRigidbodyFound);

        // Turns the trigger back on only after a full pass found every body settled and off
        // camera.
        GetComponent<Collider>().enabled = true;
    }
}
