/*
 * Copies physics and layout settings from the rider this component sits on to each rider in
 * ridersWeAreCopyingTo. Both hierarchies are flattened into GameObject arrays and their objects
 * are paired by equal name. Each pair gets joint values, local position, Rigidbody values, and
 * matching collider types and values copied from source to target. Collider types are aligned
 * before their values are copied, so a newly added collider receives the source values in the same
 * pass. The result is only logged, with a count of riders processed.
 */
using BradaNo.Tools;
using UnityEngine;

public class RiderGenerator_CopySettings : MonoBehaviour
{
	[SerializeField]
	private RRRiderAttributes[] ridersWeAreCopyingTo;

	public void UpdateRiderPrefab()
	{
		// This rider is the source of all copied values.
		RRRiderAttributes riderWeAreUsingAsHolder = GetComponent<RRRiderAttributes>();

		if (riderWeAreUsingAsHolder == null)
		{
			PDLogger.Log("Nothing could be copied because no RRRiderAttributes script could be found on this object. Make sure this script is on a rider.");
			return;
		}

		int numberOfSuccessfulUpdates = 0;

		GameObject[] sourceObjects = BuildListOfGameObjectsOfRider(riderWeAreUsingAsHolder);

		for (int riderWeAreCopyingToIndex = 0; riderWeAreCopyingToIndex < ridersWeAreCopyingTo.Length; riderWeAreCopyingToIndex++)
		{
			RRRiderAttributes riderWeAreCopyingTo = ridersWeAreCopyingTo[riderWeAreCopyingToIndex];

			if (riderWeAreCopyingTo == null)
			{
				continue;
			}

			// Counted before any object is matched, so a target sharing no names with the source
			// still counts as updated.
			numberOfSuccessfulUpdates++;

			// Rebuilt for each target, while sourceObjects is built once and reused.
			GameObject[] targetObjects = BuildListOfGameObjectsOfRider(ridersWeAreCopyingTo[riderWeAreCopyingToIndex]);

			foreach (GameObject targetObject in targetObjects)
			{
				// Every source object is checked against each target object, so if the source has
				// several objects with one name, the target receives each in turn and the last
				// one's values stay.
				for (int sourceIndex = 0; sourceIndex < sourceObjects.Length; sourceIndex++)
				{
					GameObject sourceObject = sourceObjects[sourceIndex];

					if (sourceObject.name != targetObject.name)
					{
						continue;
					}

					// MakeSureCollidersAreSameType runs before the three collider copies, which
					// return early when either side lacks that collider type.
					CopyCharacterJointAttributes(sourceObject, targetObject);
					CopyFixedJointAttributes(sourceObject, targetObject);
					CopyLocalPosition(sourceObject, targetObject);
					CopyRigidbodyAttributes(sourceObject, targetObject);
					MakeSureCollidersAreSameType(sourceObject, targetObject);
					CopySphereColliderAttributes(sourceObject, targetObject);
					CopyCapsuleColliderAttributes(sourceObject, targetObject);
					CopyBoxColliderAttributes(sourceObject, targetObject);
				}
			}
		}

		PDLogger.Log("Desired values copied from our rider to " + numberOfSuccessfulUpdates + " other riders.");
	}

	private static GameObject[] BuildListOfGameObjectsOfRider(RRRiderAttributes rider)
	{
		// GetComponentsInChildren includes the rider's own transform and, by default, only active
		// children, so inactive parts are neither copied from nor copied to.
		Transform[] transformsFromRider1 = rider.transform.GetComponentsInChildren<Transform>();
		GameObject[] gameObjectList1 = new GameObject[transformsFromRider1.Length];

		for (int i = 0; i < transformsFromRider1.Length; i++)
		{
			gameObjectList1[i] = transformsFromRider1[i].gameObject;
		}

		return gameObjectList1;
	}

	/// <summary>
	/// Copies only when both objects already have a FixedJoint; no joint is added or removed, and
	/// the connected body is left as it was.
	/// </summary>
	private static void CopyFixedJointAttributes(GameObject copyingFrom, GameObject copyingTo)
	{
		FixedJoint fixedJoint1 = copyingFrom.GetComponent<FixedJoint>();
		FixedJoint fixedJoint2 = copyingTo.GetComponent<FixedJoint>();

		if (!fixedJoint1 || !fixedJoint2)
		{
			return;
		}

		fixedJoint2.breakForce = fixedJoint1.breakForce;

		//Copy over joint node attributes
		fixedJoint2.breakTorque = fixedJoint1.breakTorque;
		fixedJoint2.enableCollision = fixedJoint1.enableCollision;
		fixedJoint2.enablePreprocessing = fixedJoint1.enablePreprocessing;
	}

	/// <summary>
	/// Follows the same rule as for fixed joints: both sides must have a CharacterJoint, and the
	/// connected body is not copied.
	/// </summary>
	private static void CopyCharacterJointAttributes(GameObject copyingFrom, GameObject copyingTo)
	{
		CharacterJoint joint1 = copyingFrom.GetComponent<CharacterJoint>();
		CharacterJoint joint2 = copyingTo.GetComponent<CharacterJoint>();

		if (!joint1 || !joint2)
		{
			return;
		}

		//Copy over character joint attributes
		joint2.anchor = joint1.anchor;
		joint2.autoConfigureConnectedAnchor = joint1.autoConfigureConnectedAnchor;
		joint2.connectedAnchor = joint1.connectedAnchor;
		joint2.swingAxis = joint1.swingAxis;
		joint2.twistLimitSpring = joint1.twistLimitSpring;
		joint2.lowTwistLimit = joint1.lowTwistLimit;
		joint2.highTwistLimit = joint1.highTwistLimit;
		joint2.swingLimitSpring = joint1.swingLimitSpring;
		joint2.swing1Limit = joint1.swing1Limit;
		joint2.swing2Limit = joint1.swing2Limit;
		joint2.enableProjection = joint1.enableProjection;
		joint2.projectionDistance = joint1.projectionDistance;
		joint2.projectionAngle = joint1.projectionAngle;

		//Copy over joint node attributes
		joint2.breakForce = joint1.breakForce;
		joint2.breakTorque = joint1.breakTorque;
		joint2.enableCollision = joint1.enableCollision;
		joint2.enablePreprocessing = joint1.enablePreprocessing;
	}

	/// <summary>
	/// Applied to every name-matched pair, including the root when the names agree.
	/// </summary>
	private static void CopyLocalPosition(GameObject copyingFrom, GameObject copyingTo)
	{
		copyingTo.transform.localPosition = copyingFrom.transform.localPosition;
	}

	private static void CopyRigidbodyAttributes(GameObject copyingFrom, GameObject copyingTo)
	{
		Rigidbody rigidbodyAttachedToObject1 = copyingFrom.GetComponent<Rigidbody>();
		Rigidbody rigidbodyAttachedToObject2 = copyingTo.GetComponent<Rigidbody>();

		// Unlike the joints, a Rigidbody missing on the target is added, but one the source lacks
		// is left on the target.
		if (!rigidbodyAttachedToObject1)
		{
			return;
		}

		if (rigidbodyAttachedToObject2 == null)
		{
			rigidbodyAttachedToObject2 = copyingTo.AddComponent<Rigidbody>();
		}

		rigidbodyAttachedToObject2.mass = rigidbodyAttachedToObject1.mass;
		rigidbodyAttachedToObject2.drag = rigidbodyAttachedToObject1.drag;
		rigidbodyAttachedToObject2.angularDrag = rigidbodyAttachedToObject1.angularDrag;
		rigidbodyAttachedToObject2.useGravity = rigidbodyAttachedToObject1.useGravity;
		rigidbodyAttachedToObject2.isKinematic = rigidbodyAttachedToObject1.isKinematic;
		rigidbodyAttachedToObject2.interpolation = rigidbodyAttachedToObject1.interpolation;
		rigidbodyAttachedToObject2.collisionDetectionMode = rigidbodyAttachedToObject1.collisionDetectionMode;
		rigidbodyAttachedToObject2.constraints = rigidbodyAttachedToObject1.constraints;
	}

	/// <summary>
	/// For sphere, box and capsule colliders in turn, the target gains the type if the source has
	/// it and loses it if not; other collider types are untouched. A source with several of these
	/// types gives the target several too.
	/// </summary>
	private static void MakeSureCollidersAreSameType(GameObject copyingFrom, GameObject copyingTo)
	{
		if (copyingFrom.GetComponent<SphereCollider>())
		{
			if (copyingTo.GetComponent<SphereCollider>() == null)
			{
				copyingTo.AddComponent<SphereCollider>();
			}
		}
		else
		{
			if (copyingTo.GetComponent<SphereCollider>())
			{
				// DestroyImmediate removes the collider at once, so the copy steps that follow in
				// the same pass no longer find it; plain Destroy would defer removal.
				DestroyImmediate(copyingTo.GetComponent<SphereCollider>());
			}
		}

		if (copyingFrom.GetComponent<BoxCollider>())
		{
			if (copyingTo.GetComponent<BoxCollider>() == null)
			{
				copyingTo.AddComponent<BoxCollider>();
			}
		}
		else
		{
			if (copyingTo.GetComponent<BoxCollider>())
			{
				DestroyImmediate(copyingTo.GetComponent<BoxCollider>());
			}
		}

		if (copyingFrom.GetComponent<CapsuleCollider>())
		{
			if (copyingTo.GetComponent<CapsuleCollider>() == null)
			{
				copyingTo.AddComponent<CapsuleCollider>();
			}
		}
		else
		{
			if (copyingTo.GetComponent<CapsuleCollider>())
			{
				DestroyImmediate(copyingTo.GetComponent<CapsuleCollider>());
			}
		}
	}

	private static void CopySphereColliderAttributes(GameObject copyingFrom, GameObject copyingTo)
	{
		SphereCollider sphereColliderAttachedToObject1 = copyingFrom.GetComponent<SphereCollider>();
		SphereCollider sphereColliderAttachedToObject2 = copyingTo.GetComponent<SphereCollider>();

		if (!sphereColliderAttachedToObject1 || !sphereColliderAttachedToObject2)
		{
			return;
		}

		sphereColliderAttachedToObject2.isTrigger = sphereColliderAttachedToObject1.isTrigger;
		// sharedMaterial is assigned, so both colliders reference the same physic material asset
		// rather than a copy.
		sphereColliderAttachedToObject2.sharedMaterial = sphereColliderAttachedToObject1.sharedMaterial;

		sphereColliderAttachedToObject2.center = sphereColliderAttachedToObject1.center;
		sphereColliderAttachedToObject2.radius = sphereColliderAttachedToObject1.radius;
	}

	private static void CopyCapsuleColliderAttributes(GameObject copyingFrom, GameObject copyingTo)
	{
		CapsuleCollider capsuleColliderAttachedToObject1 = copyingFrom.GetComponent<CapsuleCollider>();
		CapsuleCollider capsuleColliderAttachedToObject2 = copyingTo.GetComponent<CapsuleCollider>();

		if (!capsuleColliderAttachedToObject1 || !capsuleColliderAttachedToObject2)
		{
			return;
		}

		capsuleColliderAttachedToObject2.isTrigger = capsuleColliderAttachedToObject1.isTrigger;
		capsuleColliderAttachedToObject2.sharedMaterial = capsuleColliderAttachedToObject1.sharedMaterial;

		capsuleColliderAttachedToObject2.center = capsuleColliderAttachedToObject1.center;
		capsuleColliderAttachedToObject2.radius = capsuleColliderAttachedToObject1.radius;
		capsuleColliderAttachedToObject2.height = capsuleColliderAttachedToObject1.height;
		capsuleColliderAttachedToObject2.direction = capsuleColliderAttachedToObject1.direction;
	}

	private static void CopyBoxColliderAttributes(GameObject copyingFrom, GameObject copyingTo)
	{
		BoxCollider boxColliderAttachedToObject1 = copyingFrom.GetComponent<BoxCollider>();
		BoxCollider boxColliderAttachedToObject2 = copyingTo.GetComponent<BoxCollider>();

		if (!boxColliderAttachedToObject1 || !boxColliderAttachedToObject2)
		{
			return;
		}

		boxColliderAttachedToObject2.isTrigger = boxColliderAttachedToObject1.isTrigger;
		boxColliderAttachedToObject2.sharedMaterial = boxColliderAttachedToObject1.sharedMaterial;

		boxColliderAttachedToObject2.center = boxColliderAttachedToObject1.center;
		boxColliderAttachedToObject2.size = boxColliderAttachedToObject1.size;
	}

}
