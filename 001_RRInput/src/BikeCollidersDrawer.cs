/*
 * Draws editor gizmos for the bike's colliders so their sizes and positions can be checked in the
 * Scene view. OnDrawGizmos runs every editor repaint and hands off to a single drawing routine.
 * The wheel spheres are drawn in world space, then the box collider in this object's local space,
 * and the gizmo matrix is changed only for that last step.
 */
using UnityEngine;

public class BikeCollidersDrawer : MonoBehaviour {
	[Tooltip("The main collider of our unchanging elements")]
	public BoxCollider mainBikeCollider;
	[Tooltip("The front wheel collider of our bike")]
	public WheelCollider frontWheelCollider;
	[Tooltip("The rear wheel collider of our bike")]
	public WheelCollider rearWheelCollider;
	[Tooltip("The collider that prevents our front wheel from passing through the terrain.")]
	public SphereCollider frontWheelSphereCollider;
	[Tooltip("The collider that represents our fake rear wheel.")]
	public SphereCollider rearWheelSphereCollider;

	private void OnDrawGizmos()
	{
		DrawMainBikeColliders();
	}

	private void DrawMainBikeColliders()
	{
		// The front block runs only when the sphere collider is assigned. The solid yellow sphere
		// marks the terrain-blocking sphere, and the magenta wire sphere marks where the wheel
		// collider currently puts its wheel.
		if ((bool)frontWheelSphereCollider)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere(frontWheelSphereCollider.transform.position, frontWheelSphereCollider.radius);
			// GetWorldPose gives the wheel's simulated position, including suspension travel, so
			// the magenta sphere can sit away from the collider's own transform.
			frontWheelCollider.GetWorldPose(out var frontWheelPosition, out var frontWheelRotation);
			Gizmos.color = Color.magenta;
			Gizmos.DrawWireSphere(frontWheelPosition, frontWheelCollider.radius);
		}
		if ((bool)rearWheelSphereCollider)
		{
			// The look of the rear sphere shows its state: solid yellow while the collider is
			// enabled, a white wire outline while it is disabled.
			if (rearWheelSphereCollider.enabled)
			{
				Gizmos.color = Color.yellow;
				Gizmos.DrawSphere(rearWheelSphereCollider.transform.position, rearWheelSphereCollider.radius);
			}
			else
			{
				Gizmos.color = Color.white;
				Gizmos.DrawWireSphere(rearWheelSphereCollider.transform.position, rearWheelSphereCollider.radius);
			}
			rearWheelCollider.GetWorldPose(out var rearWheelPosition, out var rearWheelRotation);
			Gizmos.color = Color.magenta;
			Gizmos.DrawWireSphere(rearWheelPosition, rearWheelCollider.radius);
		}
		if ((bool)mainBikeCollider)
		{
			// This is set last because it changes the space for every later gizmo call.
			// BoxCollider center and size are local values, so the cube is drawn in this
			// transform's space to match position, rotation and scale.
			Gizmos.matrix = base.transform.localToWorldMatrix;
			// Translucent yellow, a quarter opaque, so the wheel gizmos stay visible through the
			// box.
			Gizmos.color = new Color(1f, 0.92f, 0.016f, 0.25f);
			Gizmos.DrawCube(mainBikeCollider.center, mainBikeCollider.size);
		}
	}
}
