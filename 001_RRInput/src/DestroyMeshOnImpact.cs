/*
 * Breaks a prop apart when a moving, non-kinematic body enters its trigger. The intact renderers
 * are hidden, and each mesh found by BuildMeshArray is swapped for a pooled DestroyedMesh piece
 * from DestroyedMeshCreator. Active pieces across all instances share one static list, each with a
 * countdown. A coroutine returns each piece to the pool when its countdown reaches zero, and
 * OnDisable returns any pieces this instance still owns. When the pool for a mesh is empty, the
 * piece with the least time left is taken back and reused. BuildMeshArray must run before an
 * impact, or no pieces appear.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BradaNo.Tools;
using UnityEngine;

public partial class DestroyMeshOnImpact : MonoBehaviour
{
	/// <summary>
	/// Shared by every instance. Each entry is a piece currently shown, with its seconds remaining,
	/// so pieces can be reclaimed across objects when a pool runs dry.
	/// </summary>
	private static List<ActiveDestroyedMesh> activeDestroyedMeshes = new List<ActiveDestroyedMesh>();

	[SerializeField]
	private GameObject gameObjectToDetonate;

	[Tooltip("This prefab will be instantiated when this object is shattered. We'll put particle effects here, for instance.")]
	[SerializeField]
	private GameObject shatterEffectsPrefab;

	[Tooltip("Our shatterEffectsPrefab will be instantiated here when this object is shattered.")]
	[SerializeField]
	private Transform shatterEffectsPrefabCreatePoint;

	/// <summary>
	/// Seconds a shattered piece stays out before it goes back to the pool.
	/// </summary>
	private const float DelayBeforeDisablingPieces = 3f;

	/// <summary>
	/// Equals 0.07, the camera shake magnitude passed to DoShakeSimple.
	/// </summary>
	private const float CameraShakeAmount = 70f / 1000f;

	/// <summary>
	/// Set on the first qualifying impact so the shatter sequence runs only once.
	/// </summary>
	private bool hasExploded;

	[SerializeField]
	[Tooltip("If a player-controlled actor hits this object, his camera should shake when it explodes")]
	private bool shakePlayerCameraOnDetonate = true;

	[SerializeField]
	[Tooltip("Max size of object pool for this object type")]
	private int maxObjectPoolSize = 4;

	[SerializeField]
	[Tooltip("Starting size of object pool for this object type")]
	private int startingObjectPoolSize = 4;

	/// <summary>
	/// Only instances with a detonation target are added, in Awake.
	/// </summary>
	private static List<DestroyMeshOnImpact> instances = new List<DestroyMeshOnImpact>(50);

	public static ReadOnlyCollection<DestroyMeshOnImpact> Instances => instances.AsReadOnly();

	/// <summary>
	/// Null until BuildMeshArray runs.
	/// </summary>
	public ReadOnlyCollection<DestroyableMeshData> DestroyableMeshes { get; private set; }

	private void Awake()
	{
		if (gameObjectToDetonate == null)
		{
			PDLogger.LogError(this, "Asset-No destruction target has been assigned: " + name);
		}
		else
		{
			instances.Add(this);
		}
	}

	private void OnDestroy()
	{
		// Removal is skipped while the application quits.
		if (!RROverseer.IsApplicationQuitting)
		{
			instances.Remove(this);
		}
	}

	private void OnDisable()
	{
		if (RROverseer.IsSceneEnding)
		{
			return;
		}
		// Walks backward because ReturnDestroyedMeshToPool removes entries from this same list.
		for (int i = activeDestroyedMeshes.Count - 1; i >= 0; i--)
		{
			if (activeDestroyedMeshes[i].destroyMeshOnImpactScript == this)
			{
				ReturnDestroyedMeshToPool(activeDestroyedMeshes[i]);
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		// For vehicles the body comes from RRCarReferences, since the collider itself may not
		// carry it. Anything else must carry a Rigidbody on the collider.
		Rigidbody rigidbody = null;
		if ((bool)other.GetComponent<TAGVehicle>())
		{
			RRCarReferences carReferences = other.GetComponent<RRCarReferences>();
			if ((bool)carReferences)
			{
				rigidbody = carReferences.Rigidbody;
			}
		}
		else
		{
			rigidbody = other.GetComponent<Rigidbody>();
		}
		// Static and kinematic bodies do not shatter the object.
		if (!rigidbody || rigidbody.isKinematic)
		{
			return;
		}
		// Recorded before the exploded check, so it holds the latest impact even on a repeat
		// trigger.
		impactVelocity = rigidbody.velocity;
		if (!hasExploded)
		{
			hasExploded = true;
			DestroyOurDestructable(other, rigidbody);
		}
		else
		{
			PDLogger.LogWarning(this, "This object has exploded before. It shouldn't be possible to re-trigger it.");
		}
		// The impact effect is created on every qualifying entry, exploded or not, but only when
		// both sides have a TAGSubstance.
		TAGSubstance ourSubstance = GetComponent<TAGSubstance>();
		if (ourSubstance == null)
		{
			return;
		}
		TAGSubstance otherSubstance = other.GetComponent<TAGSubstance>();
		if (otherSubstance != null)
		{
			Manager<ImpactEffectsManager>.Instance.CreateImpactEffect(otherSubstance, ourSubstance, base.transform, base.transform.position, base.transform.rotation);
		}
	}

	/// <summary>
	/// Find and setup all non-lod mesh filter objects in the target object.
	/// </summary>
	public void BuildMeshArray()
	{
		// Picks the meshes to shatter, each unique shared mesh once, leaving out lower LOD levels
		// and statically batched renderers.
		MeshFilter[] meshFilters = gameObjectToDetonate.GetComponentsInChildren<MeshFilter>();
		List<DestroyableMeshData> destroyableMeshes = new List<DestroyableMeshData>();
		for (int i = 0; i < meshFilters.Length; i++)
		{
			MeshRenderer meshRenderer = meshFilters[i].GetComponent<MeshRenderer>();
			if (meshRenderer != null)
			{
				bool isLowerLodRenderer = false;
				LODGroup lodGroup = meshRenderer.GetComponentInParent<LODGroup>();
				if (lodGroup != null)
				{
					LOD[] lods = lodGroup.GetLODs();
					// Starts at index 1 so LOD0 renderers are kept. Any renderer listed in a lower
					// level is skipped, so the same object is not shattered several times.
					for (int j = 1; j < lods.Length && !isLowerLodRenderer; j++)
					{
						isLowerLodRenderer = lods[j].renderers.Contains(meshRenderer);
					}
				}
				if (isLowerLodRenderer)
				{
					continue;
				}
				// Static batching merges meshes, so this mesh could not be hidden on its own.
				if (meshRenderer.isPartOfStaticBatch)
				{
					PDLogger.LogError(meshFilters[i], "Asset-" + $"{typeof(DestroyMeshOnImpact)} does not work with objects marked for static batching: {meshFilters[i].name}");
					continue;
				}
			}
			Mesh sharedMesh = meshFilters[i].sharedMesh;
			// Mesh filters with no mesh, or a mesh already collected, are skipped. Two filters
			// sharing one mesh produce only one entry.
			if (!(sharedMesh != null) || destroyableMeshes.Any((DestroyableMeshData md) => md.mesh == sharedMesh))
			{
				continue;
			}
			Renderer renderer = meshFilters[i].GetComponent<Renderer>();
			GameObject meshObject = meshFilters[i].gameObject;
			// A mesh filter without a MeshRenderer still gets here, because the LOD and batching
			// checks apply only when a renderer exists.
			destroyableMeshes.Add(new DestroyableMeshData(sharedMesh, renderer, meshObject, maxObjectPoolSize, startingObjectPoolSize));
		}
		DestroyableMeshes = destroyableMeshes.AsReadOnly();
		if (DestroyableMeshes.Count == 0)
		{
			PDLogger.LogWarning(this, "Asset-There are no destroyable meshes on target object: " + gameObjectToDetonate.name);
		}
	}

	private void DestroyOurDestructable(Collider other, Rigidbody otherRigidbody)
	{
		if ((bool)shatterEffectsPrefab)
		{
			if ((bool)shatterEffectsPrefabCreatePoint)
			{
				Object.Instantiate(shatterEffectsPrefab, shatterEffectsPrefabCreatePoint.position, shatterEffectsPrefabCreatePoint.rotation);
			}
			else
			{
				PDLogger.LogWarning(this, "No transform point setup to create our shatterable particle effect.");
			}
		}
		if (shakePlayerCameraOnDetonate)
		{
			MakePlayerCameraShake(other, impactVelocity);
		}
		// Turning off this trigger collider stops any further trigger calls once the object has
		// shattered.
		GetComponent<Collider>().enabled = false;
		LODGroup lodGroup = GetComponent<LODGroup>();
		if ((bool)lodGroup)
		{
			lodGroup.enabled = false;
			// With an LOD group, every child renderer is hidden, not just the destroyable ones, so
			// no LOD level stays visible.
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			for (int i = 0; i < renderers.Length; i++)
			{
				renderers[i].enabled = false;
			}
		}
		if (DestroyableMeshes == null)
		{
			return;
		}
		for (int j = 0; j < DestroyableMeshes.Count; j++)
		{
			DestroyableMeshes[j].renderer.enabled = false;
		}
		for (int k = 0; k < DestroyableMeshes.Count; k++)
		{
			Mesh mesh = DestroyableMeshes[k].mesh;
			// Asks the creator for a free piece for this mesh. A null result is treated as no
			// piece available.
			DestroyedMesh destroyedMesh = DestroyedMeshCreator.Instance.GetDestroyedMeshContainer(mesh);
			if (destroyedMesh == null)
			{
				// No free piece: the active piece of the same mesh with the least time left is
				// taken back. If there is none, this mesh is left out.
				ActiveDestroyedMesh oldestDestroyedMesh = GetOldestDestroyedMesh(mesh);
				if (oldestDestroyedMesh == null)
				{
					continue;
				}
				if (oldestDestroyedMesh.destroyMeshOnImpactScript != null)
				{
					// A zero timer ends that piece's coroutine on its next step, and because the
					// piece has left the list, the coroutine does not return it a second time.
					oldestDestroyedMesh.timer = 0f;
				}
				ReturnDestroyedMeshToPool(oldestDestroyedMesh);
				activeDestroyedMeshes.Remove(oldestDestroyedMesh);
				destroyedMesh = DestroyedMeshCreator.Instance.GetDestroyedMeshContainer(mesh);
				if (destroyedMesh == null)
				{
					continue;
				}
			}
			destroyedMesh.transform.position = base.transform.position;
			destroyedMesh.transform.rotation = base.transform.rotation;
			Vector3 destroyedMeshScale = destroyedMesh.transform.localScale;
			Vector3 ourScale = base.transform.localScale;
			float scaleTolerance = 0.1f;
			// Scale is copied only when an axis differs by more than 10%. For example, pooled 1.05
			// against ours 1.0 gives 0.05, so the scale is kept; 1.2 gives 0.2, so it is replaced.
			if (Mathf.Abs(1f - destroyedMeshScale.x / ourScale.x) > scaleTolerance || Mathf.Abs(1f - destroyedMeshScale.y / ourScale.y) > scaleTolerance || Mathf.Abs(1f - destroyedMeshScale.z / ourScale.z) > scaleTolerance)
			{
				destroyedMesh.transform.localScale = base.transform.localScale;
			}
			// The pieces receive the recorded impact velocity and the hitting collider's position.
			destroyedMesh.Activate(impactVelocity, other.transform.position);
			ActiveDestroyedMesh item = new ActiveDestroyedMesh(mesh, destroyedMesh, DelayBeforeDisablingPieces, this);
			activeDestroyedMeshes.Add(item);
			StartCoroutine(ReturnDestroyedMeshToPoolCoroutine(item));
		}
	}

	/// <summary>
	/// Because every piece starts at the same delay, the smallest remaining timer marks the piece
	/// activated earliest. Returns null when no active piece uses this mesh.
	/// </summary>
	private ActiveDestroyedMesh GetOldestDestroyedMesh(Mesh originalMesh)
	{
		ActiveDestroyedMesh oldest = null;
		for (int i = 0; i < activeDestroyedMeshes.Count; i++)
		{
			ActiveDestroyedMesh candidate = activeDestroyedMeshes[i];
			if (candidate.originalMesh == originalMesh)
			{
				if (oldest == null)
				{
					oldest = candidate;
				}
				else if (oldest.timer > candidate.timer)
				{
					oldest = candidate;
				}
			}
		}
		return oldest;
	}

	private void MakePlayerCameraShake(Collider impactingCollider, Vector3 impactVelocity)
	{
		// Shakes the camera only when the collider belongs to an actor, that actor is the player,
		// and the player has a camera with a shake component.
		RRActorUnchangingElements unchangingElements = impactingCollider.GetComponent<RRActorUnchangingElements>();
		if (!(unchangingElements != null))
		{
			return;
		}
		RRActor actor = unchangingElements.actor;
		if (!actor.IsPlayer)
		{
			return;
		}
		RRCamera rrCamera = actor.AssociatedPlayer.rrCamera;
		if (!(rrCamera != null))
		{
			return;
		}
		CameraShakeScriptNoCoroutines cameraShake = rrCamera.CameraShake;
		if (cameraShake != null)
		{
			cameraShake.DoShakeSimple(5, Vector3.one, CameraShakeAmount, 67.3f, 0.4f);
		}
	}

	private IEnumerator ReturnDestroyedMeshToPoolCoroutine(ActiveDestroyedMesh thisDestroyedMesh)
	{
		// Counts down by frame time. The timer can also be set to zero elsewhere to end the wait
		// early.
		while (thisDestroyedMesh.timer > 0f)
		{
			yield return null;
			thisDestroyedMesh.timer -= Time.deltaTime;
		}
		// The piece may already have been returned by OnDisable or taken back for reuse, so it is
		// returned only if it is still listed.
		if (activeDestroyedMeshes.Contains(thisDestroyedMesh))
		{
			ReturnDestroyedMeshToPool(thisDestroyedMesh);
		}
	}

	private void ReturnDestroyedMeshToPool(ActiveDestroyedMesh activeDestroyedMesh)
	{
		Mesh originalMesh = activeDestroyedMesh.originalMesh;
		DestroyedMesh destroyedMesh = activeDestroyedMesh.destroyedMesh;
		// With no creator instance the piece is not handed back, but it is still removed from the
		// active list.
		if (DestroyedMeshCreator.Instance != null)
		{
			DestroyedMeshCreator.Instance.ReturnDestroyedMeshContainer(originalMesh, destroyedMesh);
		}
		activeDestroyedMeshes.Remove(activeDestroyedMesh);
	}

	private class ActiveDestroyedMesh
	{
		public readonly Mesh originalMesh;

		public readonly DestroyedMesh destroyedMesh;

		/// <summary>
		/// Seconds left before the piece is returned.
		/// </summary>
		public float timer;

		public DestroyMeshOnImpact destroyMeshOnImpactScript;

		public ActiveDestroyedMesh(Mesh originalMesh, DestroyedMesh destroyedMesh, float timer, DestroyMeshOnImpact thisScript)
		{
			this.originalMesh = originalMesh;
			this.destroyedMesh = destroyedMesh;
			this.timer = timer;
			destroyMeshOnImpactScript = thisScript;
		}
	}

	public class DestroyableMeshData
	{
		public readonly Mesh mesh;

		public readonly Renderer renderer;

		public readonly GameObject gameObject;

		/// <summary>
		/// These defaults of 4 apply when the three-argument constructor is used.
		/// </summary>
		public readonly int maxObjectPoolSize = 4;

		public readonly int startingObjectPoolSize = 4;

		public DestroyableMeshData(Mesh mesh, Renderer renderer, GameObject gameObject)
		{
			this.mesh = mesh;
			this.renderer = renderer;
			this.gameObject = gameObject;
		}

		public DestroyableMeshData(Mesh mesh, Renderer renderer, GameObject gameObject, int maxObjectPoolSize, int startingObjectPoolSize)
		{
			this.mesh = mesh;
			this.renderer = renderer;
			this.gameObject = gameObject;
			this.maxObjectPoolSize = maxObjectPoolSize;
			this.startingObjectPoolSize = startingObjectPoolSize;
		}
	}
}
