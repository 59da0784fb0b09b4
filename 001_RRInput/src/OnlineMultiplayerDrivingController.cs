/*
 * The actor controller of a bike driven from another computer. The bike's sideways motion comes from the network
 * (through SetVelocity); its vertical speed is the one last seen on the position-sync box, so jumps and falls carry on.
 */
using UnityEngine;

public class OnlineMultiplayerDrivingController : RRActorController
{
    private float latestYVelocity;

    public void SetLatestYVelocity(float yVelocity)
    {
        latestYVelocity = yVelocity;
    }

    private void FixedUpdate()
    {
        if (sphere == null)
        {
            return;
        }
        Vector3 velocity = sphere.velocity;
        velocity.y = latestYVelocity;
        sphere.velocity = velocity;
    }
}
