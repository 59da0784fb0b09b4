using UnityEngine;

public class AssassinPhysicsRope : MonoBehaviour{
	public Rigidbody[] jointRigidbodies; 	// All the link Rigidbodies in the rope excluding the one that's attached to the player...so 10 if 11 links...necessary for when the assassin is thrown off the bridge.
	public FixedJoint jointToAttachToPlayer; // The one attached to the player 
	public Rigidbody linkToAttachAssassinCorpse; // If the player triggers the summoner after the assassin is already dead, then the corpse would be attached onto the bottom of the rope link 
}
