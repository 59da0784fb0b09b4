/*
 * Holds a rider's per-character data and binds its hit colliders to an actor. RRInitializeRider
 * binds once: it hooks both HP colliders to the actor's health tracker and the bike's rigidbody,
 * and points the grab hands at the shared melee combat script. It can also prepare weapon
 * placeholders. RRTeardown only clears the flag, so initialization can run again. The head
 * collider can be switched off and comes back 0.3 seconds after a helmet is knocked off. The
 * powershield methods swap substance tags and append a shield material, and their restore
 * counterparts undo exactly what was saved or appended, so they are meant to be called in pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BradaNo.Tools;
using BradaNo.Tools.Presentation;
using BradaNo.Tools.Input;

public partial class RRRiderAttributes : MonoBehaviour
{
	#region Player Profiles

	/// <summary>
	/// "NOTE:  IF YOU CHANGE THESE CONSTANTS, CHANGE THEM TO MATCH
	///  THEIR INDEXES IN THE PROFILE SELECT MENU IN THE GRR SCENE!"
	/// </summary>
	public enum PlayerProfile
	{
		//IF YOU CHANGE THESE UINTS, CHANGE THEM TO MATCH THEIR INDEXES IN THE PROFILE SELECT MENU IN THE GRR SCENE!
		VANILLA_0,
		VANILLA_1,
		VANILLA_2,
		VANILLA_3,
		NO_GUNS,
		SHOVEL_KNIGHT,
		HALLOWEEN,
		NO_SKILL_TREE,
		ONLY_GUNS,
		STUN_MAN,
		ONE_HEALTH_GROWING,
		NO_HEALTH_GAIN,
		NO_HEALTH,
		INFINITE_NITRO_AND_JUMP,
		SANTA,
		CRY_BABY_ONE_ARM,
		NO_DROPS_MAN,
		HANS,
		ZOMBIE,
		CAPTAIN_AMERICA,
		PC_MASTER_RACE,
		THANOS,
		SPEEDRACER
	}

	#endregion

	[PDHeader("Player-Specific")]
	[Tooltip("When this rider is used by a player, the value here will dictate the player's special characteristics.")]
	public PlayerProfile playerProfile;
	[Tooltip("When this rider is selected by a player, these weapon icons will appear in the garage.  This should probably be a list of weapon prefabs themselves, but dana refuses to make use of these to assign the actual weapons that the player actor will actually use, so might as well keep them as sprites to avoid confusion.")]
	public Sprite[] playerProfileWeaponIcons;

	[PDHeader("Settings")]
	[SerializeField, RiderGUID]
	// The GUID of our rider.  A character's GUID helps us identify its database entry, without having to rely on memory addresses or other volatile references.
	private string riderGUID = null;

	[SerializeField, Tooltip("If this rider becomes selectable, this name will appear in the GUI.")]
	private LocalizedString riderName;

	[SerializeField, Tooltip("A description of this rider. Will be used for rider selection.")]
	private LocalizedString description;

    [Tooltip("If this player is selectable in multiplayer, this is the sprite that will be shown in the selection menu")]
    public SpriteReference multiplayerSprite;

    [SerializeField, ActorVoiceSelector] 
	private int voiceID;



	[PDHeader("References")]
	[Tooltip("The collider on the left hand that's activated when we launch a grab move.")]
	public Collider LeftGrabCollider;
	[Tooltip("The collider on the right hand that's activated when we launch a grab move.")]
	public Collider RightGrabCollider;
	[Tooltip("The attach point for helmets. The helmet our rider is wearing will become this object's child.")]
	public Transform HelmetAttach;
	[Tooltip("This is the main body collider used for allowing our rider to take damage from bullets and melee weapons. It is NOT involved in ragdolling.")]
	public Collider mainBodyCollider;
	[Tooltip("This is the head collider used for allowing our rider to take damage from bullets and melee weapons in the head (when not wearing a helmet). It is NOT involved in ragdolling.")]
	public Collider mainHeadCollider;
	[Tooltip("This is the highlighter script that is used to indicate critical strikes")]
	public HighlightableObject highlighter;
	[Tooltip("A reference to the main mesh renderer of our rider")]
	public SkinnedMeshRenderer bodyMeshRenderer;
	public RagdollBones bones;

	public Transform leftFoot;
	public Transform rightFoot;

	#region Weapon Attachment Points

	#region Hips

	[Tooltip("The attach point of the left-handed weapon. The left handed weapon will become its child.")]
	[PDHeader("Weapon Attach Points")]
	public Transform LeftHandWeaponAttach;
	[Tooltip("The attach point of the right-handed weapon. The right handed weapon will become its child.")]
	public Transform RightHandWeaponAttach;

	#endregion

	#region Spine

	[Tooltip("The attach point, on our rider's back, where he'll stow weapons when he's not using them.")]
	public Transform SpineWeaponAttach;

	#endregion

	#region Thighs

	[Tooltip("The attach point, on our rider's left hip, where he'll stow weapons when he's not using them.")]
	public Transform LeftHipWeaponAttach;
	[Tooltip("The attach point, on our rider's right hip, where he'll stow weapons when he's not using them.")]
	public Transform RightHipWeaponAttach;

	#endregion

	#region Forearms

	public Transform ShieldAttachPoint;

	#endregion

	#endregion

	public OnlineMultiplayerController.OnlineStartingWeapons onlineStartingWeapons;
	public OnlineMultiplayerController.OnlineClassBonuses onlineClassBonuses;

	//Substances and WoundedMaterialsScript
	private System.Type originalBodySubstanceType;
	/// <summary>
	/// Concrete TAGSubstance subclasses removed by the powershield, kept so
	/// RestoreOriginalSubstanceTags can add back the same types.
	/// </summary>
	private System.Type originalHeadSubstanceType;
	private System.Type originalHelmetSubstanceType;

	/// <summary>
	/// Shield mesh spawned on a helmetless head by AddPowerShieldToHelmetlessHead;
	/// RemovePowershieldMaterials destroys it only when no helmet is worn.
	/// </summary>
	private MeshRenderer powershieldHeadMesh;
	#region Specials

	#region CAP

	public Animator hairAnimator;

	#endregion

	#region THANICS

	public GameObject thanosHandForGarageDisplayScreen;
	public Material theranosHideHandMaterial;

	[HideInInspector]
	public ThanosSnapCombatController thanosGauntletCombatController;

	#endregion

	[HideInInspector]
	public ThrowableMeleeWeapon captainAmericaShieldWeaponScript;

	#endregion

	public bool DEBUG_IsOptimized;
	public bool DEBUG_OptimizeWeaponPlaceholders;

	public int VoiceID
	{
		get { return voiceID; }
	}

	#region Initialization

    /// <summary>
    /// Set at the end of RRInitializeRider and cleared by RRTeardown; while it is true, further
    /// init calls return without binding to a new actor.
    /// </summary>
    public bool IsRiderRRInitialized { get; private set; }
    public void RRInitializeRider(RRActor actor)
    {
        if (IsRiderRRInitialized)
            return;

		// Stored first so the player check below and the powershield helpers can reach the actor's
		// helmet and flags.
		AssociatedActor = actor;

		// Setup this actor's HP Colliders for belonging to the actor.
		// (NOTE:  If your rider is missing references to these colliders,
		// please manually assign them in the prefab.)
		if (mainBodyCollider != null)
		{
			// Only the body collider gets the actor on its TAGRiderBodyArea, and the code expects
			// that component whenever the collider is assigned.
			mainBodyCollider.GetComponent<TAGRiderBodyArea>().associatedActor = actor;

			var hpCollider = mainBodyCollider.GetComponent<HPColliderScript>();
			if (hpCollider != null)
			{
				hpCollider.RRInitializeHpCollider(actor.HealthTracker);
			}
			else
			{
				PDLogger.LogWarning(this, $"The main body collider on rider {name} is missing its AttackableColliderScript!");
			}
		}
		else
		{
			PDLogger.LogWarning(this, $"Can't find the main body collider on rider {name}");
		}

		if (mainHeadCollider != null)
		{
			var hpCollider = mainHeadCollider.GetComponent<HPColliderScript>();
			if (hpCollider != null)
			{
				hpCollider.RRInitializeHpCollider(actor.HealthTracker);
			}
			else
			{
				PDLogger.LogWarning(this, $"The main head collider on rider {name} is missing its AttackableColliderScript!");
			}
		}
		else
		{
			PDLogger.LogWarning(this, $"Can't find the main head collider on rider {name}");
		}

		// Setup the references to our Rigidbody and MeleeCombatScript.
		SetBikeRigidbodyForBodyColliderImpactEffects(actor.Bike.Rigidbody);
		// Both grab colliders must be assigned and carry a GrabHandCollider, and their grabs are
		// sent to the actor's shared melee combat script.
		var combatScript = actor.UnchangingElements.myMeleeCombatScript;
		LeftGrabCollider.GetComponent<GrabHandCollider>().SetMeleeCombatScript(combatScript);
		RightGrabCollider.GetComponent<GrabHandCollider>().SetMeleeCombatScript(combatScript);

		DEBUG_DoOptimizeWeaponPlaceholders();

		if (AssociatedActor.IsPlayer)
		{
			// Keeps the player's skinned mesh updating even while off camera, while other actors
			// keep the renderer's own setting.
			this.bodyMeshRenderer.updateWhenOffscreen = true;
		}

		IsRiderRRInitialized = true;
	}

	public bool RRTeardown()
	{
		// Always returns true: an uninitialized rider is a no-op, and otherwise only the flag is
		// cleared so RRInitializeRider can bind again.
		if (!IsRiderRRInitialized)
			return true;

		IsRiderRRInitialized = false;
		return true;
	}

	public string GUID
	{
		get { return riderGUID; }
	}

	public string Name
	{
		get { return riderName.Value; }
	}

	public string Description
	{
		get { return description.Value;  }
	}

	#endregion

	public RRActor AssociatedActor { get; private set; }

	public void DeactivateHeadCollider()
	{
		mainHeadCollider.gameObject.SetActive(false);
	}

	/// <summary>
	/// Gives the bike's rigidbody, not a rider body, to whichever HP colliders are assigned as
	/// their impact reference; each one is expected to carry an HPColliderScript.
	/// </summary>
	public void SetBikeRigidbodyForBodyColliderImpactEffects(Rigidbody referenceRigidbody)
	{
		if (mainBodyCollider != null)
		{
			mainBodyCollider.GetComponent<HPColliderScript>().associatedRigidbody = referenceRigidbody;
		}

		if (mainHeadCollider != null)
		{
			mainHeadCollider.GetComponent<HPColliderScript>().associatedRigidbody = referenceRigidbody;
		}
	}

	public Collider[] GetAllAutoAimHelperCollidersOnRider()
	{
		// Without includeInactive this finds helpers only on this object and its active children,
		// and it skips helpers without a Collider, so the array can be shorter than the helper
		// count.
		var colliders = GetComponentsInChildren<AutoAimHelperScript>();
		var collidersList = new List<Collider>(colliders.Length);
		for (int i = 0; i < colliders.Length; i++)
		{
			var coll = colliders[i].GetComponent<Collider>();
			if (coll != null)
				collidersList.Add(coll);
		}
		return collidersList.ToArray();
	}

	public IEnumerator WaitThenReactivateHeadCollider()
	{
		// Started from Helmet.ArmorDestroyed on the helmet's component, so the coroutine belongs
		// to the helmet and finishes only while that helmet stays active.
		yield return new WaitForSeconds(.3f);
		if (mainHeadCollider != null)
		{
			mainHeadCollider.gameObject.SetActive(true);
		}
	}

	// DEBUG
	void OnDrawGizmos()
	{
		// Treats the head collider as a SphereCollider and draws it only while it is active and
		// enabled.
		if (mainHeadCollider.gameObject.activeInHierarchy && mainHeadCollider.enabled)
		{
			Gizmos.DrawWireSphere(mainHeadCollider.transform.position, (mainHeadCollider as SphereCollider).radius);
		}

		// Each weapon attach helper then draws its own gizmo.
		WeaponAttachL.OnDrawGizmos();
		WeaponAttachR.OnDrawGizmos();
		WeaponAttachSpine.OnDrawGizmos();
		WeaponAttachHipR.OnDrawGizmos();
		WeaponAttachHipL.OnDrawGizmos();
		WeaponAttachLeftForearm.OnDrawGizmos();
	}

	// Specials

	#region Captain America

	public void ReplaceSubstanceTagsWithPowershieldSubstanceTag()
	{
		// First replace all substance components inside our main colliders with a powershield substance tag
		// and remember which component wass removed so we can add it back when we deactivate the powershield
		var substance = mainBodyCollider.GetComponent<TAGSubstance>();
		// The concrete type is read before Destroy so the matching restore can add back the same
		// subclass; Destroy removes the old tag at the end of the frame, after the powershield tag
		// is added.
		originalBodySubstanceType = substance.GetType();
		GameObject.Destroy(substance);
		mainBodyCollider.gameObject.AddComponent<TAGSubstancePowershield>();

		substance = mainHeadCollider.GetComponent<TAGSubstance>();
		originalHeadSubstanceType = substance.GetType();
		GameObject.Destroy(substance);
		mainHeadCollider.gameObject.AddComponent<TAGSubstancePowershield>();

		// Also do the same with our helmet, in case it has a substance component on it. However, we cannot assume that there will always be a helmet,
		// so we need to do this check
		if (AssociatedActor.helmet != null)
		{
			substance = this.AssociatedActor.helmet.GetComponent<TAGSubstance>();
			// The helmet's type is saved only when a helmet is worn; otherwise the field keeps its
			// previous value.
			originalHelmetSubstanceType = substance != null ? substance.GetType() : null;
			if (substance != null)
				GameObject.Destroy(substance);
			this.AssociatedActor.helmet.gameObject.AddComponent<TAGSubstancePowershield>();
		}
	}

	public void RestoreOriginalSubstanceTags()
	{
		// Removes whichever TAGSubstance is present, which is the powershield tag after a replace,
		// and adds back the saved types; the replace must have run first, or the saved types are
		// still null.
		GameObject.Destroy(this.mainBodyCollider.GetComponent<TAGSubstance>());
		GameObject.Destroy(this.mainHeadCollider.GetComponent<TAGSubstance>());
		this.mainBodyCollider.gameObject.AddComponent(originalBodySubstanceType);
		this.mainHeadCollider.gameObject.AddComponent(originalHeadSubstanceType);

		// The helmet tag is restored only while the actor still references a helmet.
		if (AssociatedActor.helmet != null)
		{
			GameObject.Destroy(this.AssociatedActor.helmet.GetComponent<TAGSubstance>());
			if (originalHelmetSubstanceType != null)
				this.AssociatedActor.helmet.gameObject.AddComponent(originalHelmetSubstanceType);
		}
	}

	public void AddPowerShieldMaterialToRiderBody()
	{
		// Builds an array one slot longer, copies the current materials and puts the shield last;
		// for example, materials 0–2 become 0–3 with the shield at index 3.
		Material[] tempMaterialArray = new Material[this.bodyMeshRenderer.materials.Length + 1];
		for (int i = 0; i < tempMaterialArray.Length - 1; i++)
			tempMaterialArray[i] = this.bodyMeshRenderer.materials[i];

		tempMaterialArray[tempMaterialArray.Length - 1] = RROverseer.Instance.GeneralData.PowerShieldMaterial;

		this.bodyMeshRenderer.materials = tempMaterialArray;

	}

	public void AddPowerShieldMaterialToRiderHelmet()
	{
		// Needs the actor to have a helmet with a MeshRenderer, and the shield goes in a new last
		// slot just as on the body.
		var helmetMeshRenderer = AssociatedActor.helmet.GetComponent<MeshRenderer>();
		Material[] tempMaterialArray = new Material[helmetMeshRenderer.materials.Length + 1];
		for (int i = 0; i < tempMaterialArray.Length - 1; i++)
			tempMaterialArray[i] = helmetMeshRenderer.materials[i];

		tempMaterialArray[tempMaterialArray.Length - 1] = RROverseer.Instance.GeneralData.PowerShieldMaterial;

		helmetMeshRenderer.materials = tempMaterialArray;
	}

	public void AddPowerShieldToHelmetlessHead()
	{
		// Spawns a new shield head mesh from the shared general data, parents it to HelmetAttach
		// and copies that point's position and rotation, so it sits where a helmet would.
		powershieldHeadMesh = GameObject.Instantiate(RROverseer.Instance.GeneralData.PowerShieldHeadMesh);
		powershieldHeadMesh.material = RROverseer.Instance.GeneralData.PowerShieldMaterial;
		powershieldHeadMesh.transform.SetParent(this.HelmetAttach);
		powershieldHeadMesh.transform.position = this.HelmetAttach.position;
		powershieldHeadMesh.transform.rotation = this.HelmetAttach.rotation;
	}

	/// <summary>
	/// Undoes the add methods by dropping the last material slot, so it relies on the shield still
	/// being the final slot; for example, four body materials become the first three.
	/// </summary>
	public void RemovePowershieldMaterials()
	{
		// Remove the powershield from the body
		Material[] tempMaterialArray = new Material[this.bodyMeshRenderer.materials.Length - 1];
		for (int i = 0; i < tempMaterialArray.Length; i++)
			tempMaterialArray[i] = this.bodyMeshRenderer.materials[i];
		this.bodyMeshRenderer.materials = tempMaterialArray;

		// Remove it from our helmet, (if we're wearing it).
		if (this.AssociatedActor.helmet != null)
		{
			// When a helmet is worn, its last slot is dropped the same way; otherwise the
			// helmetless shield mesh, if one was spawned, is destroyed.
			var helmetMeshRenderer = AssociatedActor.helmet.GetComponent<MeshRenderer>();
			tempMaterialArray = new Material[helmetMeshRenderer.materials.Length - 1];
			for (int i = 0; i < tempMaterialArray.Length; i++)
				tempMaterialArray[i] = helmetMeshRenderer.materials[i];
			helmetMeshRenderer.materials = tempMaterialArray;
		}
		else if (powershieldHeadMesh != null)
		{
			GameObject.Destroy(this.powershieldHeadMesh.gameObject);
		}
	}

	#endregion

	#region FIREMAN

	public ParticleSystem CritKickEffect_LeftLeg { get; private set; }
	public ParticleSystem CritKickEffect_RightLeg { get; private set; }

	public void SetupCriticalKickEffects()
	{
		// Two separate instances of the shared crit-kick particle system, one per foot, are kept
		// in the two properties.
		CritKickEffect_LeftLeg = Instantiate(RROverseer.Instance.GeneralData.CritKickPartSystem);
		CritKickEffect_RightLeg = Instantiate(RROverseer.Instance.GeneralData.CritKickPartSystem);

		if (leftFoot != null)
		{
			// With the foot present, the effect sits at the foot's origin with a fixed local
			// rotation; without it, the effect is parented to the rider root and keeps its spawned
			// world pose.
			CritKickEffect_LeftLeg.transform.SetParent(leftFoot);
			CritKickEffect_LeftLeg.transform.localPosition = Vector3.zero;
			CritKickEffect_LeftLeg.transform.localEulerAngles = new Vector3(-70f, 180f, 180f);
		}
		else
		{
			PDLogger.LogWarningFormat(this, "Rider '{0}' is missing reference to left foot", this.name);
			CritKickEffect_LeftLeg.transform.SetParent(this.transform);
		}

		if (rightFoot != null)
		{
			CritKickEffect_RightLeg.transform.SetParent(rightFoot);
			CritKickEffect_RightLeg.transform.localPosition = Vector3.zero;
			CritKickEffect_RightLeg.transform.localEulerAngles = new Vector3(-70f, 180f, 180f);
		}
		else
		{
			PDLogger.LogWarningFormat(this, "Rider '{0}' is missing reference to right foot", this.name);
			CritKickEffect_RightLeg.transform.SetParent(this.transform);
		}
	}
	#endregion

	#region PDAttachmentPoints [Validation]

	void OnValidate()
	{
		// Editor validation: each attach helper gets its attach transform and a reference bone
		// found by name under the rider root; the forearm helper uses the LeftForeArm child rather
		// than ShieldAttachPoint.
		WeaponAttachL.OnValidate(this.LeftHandWeaponAttach, null);
		WeaponAttachR.OnValidate(this.RightHandWeaponAttach, null);
		WeaponAttachSpine.OnValidate(this.SpineWeaponAttach, this.transform.FindChild("Spine1"));
		WeaponAttachHipL.OnValidate(LeftHipWeaponAttach, this.transform.FindChild("Hips"));
		WeaponAttachHipR.OnValidate(RightHipWeaponAttach, this.transform.FindChild("Hips"));
		WeaponAttachLeftForearm.OnValidate(this.transform.FindChild("LeftForeArm"), this.transform.FindChild("LeftArm"));
	}

	private void DEBUG_DoOptimizeWeaponPlaceholders()
	{
		// Called during RRInitializeRider; when the flag is off it does nothing, and otherwise it
		// initializes all six attach helpers.
		if (this.DEBUG_OptimizeWeaponPlaceholders)
		{
			WeaponAttachL.Initialize();
			WeaponAttachR.Initialize();
			WeaponAttachSpine.Initialize();
			WeaponAttachHipR.Initialize();
			WeaponAttachHipL.Initialize();
			WeaponAttachLeftForearm.Initialize();
		}
	}

	#endregion
}
