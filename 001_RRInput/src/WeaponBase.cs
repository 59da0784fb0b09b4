/*
 * Holds the Inspector setup and runtime wiring shared by a rider's weapons: inventory slot, stow
 * spot, damage kind, icons, model and deflect colliders. RRActuateWeapon must run after
 * associatedActor is assigned. It turns the deflect colliders off, caches their meshes for gizmo
 * drawing, actuates any combat controllers on the same object, and for local offline players may
 * swap in a replacement model and icons. RRDeactuateWeapon reverses the controller step, and
 * IsWeaponRRActuated stops either call from running twice.
 * TogglePowershieldMaterialsAndSubstanceTags adds or removes an extra material and swaps both
 * deflect colliders' substance tags.
 */
using System;
using System.Linq;
using UnityEngine;
using BradaNo.Tools;


public abstract class WeaponBase : MonoBehaviour
{
#region enums

    [Tooltip("Each weapon belongs in a specific slot in our HUD.  For instance, swords and tasers should always go in slot zero.  Blunts should always be slot one.  Guns and grappling hooks should be slot two.  C4 and pipe bombs should be slot three.")]
    public WeaponHUDInventoryLocation hudInventoryLocation;

	/// <summary>
	/// Explicit values keep the serialized data stable if members are reordered.
	/// </summary>
	public enum WeaponHUDInventoryLocation
	{
		SLOT_ZERO = 0,
		SLOT_ONE = 1,
		SLOT_TWO = 2,
		SLOT_THREE = 3
	};

	
	[Tooltip("Where this weapon will be stowed, when not in use.")]
	public WeaponStowSpots weaponStowSpot = WeaponStowSpots.NONE;
	public enum WeaponStowSpots
	{
		NONE = 0,
		BACK = 1,
		RIGHT_HIP = 2,
		LEFT_HIP = 3,
		ON_BIKE = 4,
		ON_HAND = 5
	};
	
	
	/// <summary>
	/// Other is 0, so a typeOfWeapon left unset in the Inspector reads as Other.
	/// </summary>
	public enum WeaponType
	{
		Other = 0,
		Sledge = 1,
		Katana = 2,
		C4Explosive = 3,
		Bat = 4,
		Axe = 5,
		Wrench = 6
	};

    [Tooltip("Determines what percentage of this weapon's damage will be inflicted to its target.  For example, a Sharp type weapon will only do a small percentage of its damage to a target wearing a helmet.")]
    public WeaponDamageType weaponDamageType;

	/// <summary>
	/// None is 0 and so is the default for weaponDamageType; Start warns when it is still None.
	/// </summary>
	public enum WeaponDamageType
	{
		None = 0,
        Stun = 1,
        Sharp = 2,
        Blunt = 3,
        Bullets = 4,
        Explosive = 5,
        Axe = 6,
		ThanosSnap = 7
	};
	
#endregion
	

#region set in Inspector

	[SerializeField]
	private LocalizedString weaponName;
	/// <summary>
	/// Reads the localized text on every access; Start treats a null or empty result as a missing
	/// name.
	/// </summary>
	public string WeaponName {get {return weaponName.Value;} }

    [Tooltip("The icon that will appear in our HUD, to show that this weapon is currently in the hands of the player.")]
	public Sprite HUDIconSelected;

    [Tooltip("The icon that will appear in our HUD, to show that this weapon is currently in our inventory but isn't selected.")]
	public Sprite HUDIconUnselected;
	
	[Tooltip("The icon that will appear in the multiplayer weapon selection screen.")]
	public SpriteReference multiplayerSprite;

	[Tooltip("The icon that will appear on the Unlocked Screen when the weapon is made available to use in online play.")]
	public SpriteReference lockedSprite;
	
#region Weapon Objects

	[SerializeField]
    [Tooltip("The actual 3d model that will be held in the player's hand.")]
	private GameObject PhysicalWeaponObject;

    [SerializeField]
    [Tooltip("The collider that will be activated when the physical weapon object is dropped on the ground, when the rider is knocked off his bike.")]
	private Collider PhysicalWeaponDroppedCollider;
	
    [Tooltip("The rigidbody that will be set to nonkinematic when the physical weapon object is dropped on the ground, when the rider is knocked off his bike.")]
	public Rigidbody PhysicalWeaponDroppedRigidbody;

    [Tooltip("The sound that plays when we select the weapon from our inventory")]
	public AudioSource WeaponSelectedAudioSource;
	/// <summary>
	/// Second name for the same AudioSource; both read WeaponSelectedAudioSource.
	/// </summary>
	public AudioSource WeaponSelectAudioSource {get{return WeaponSelectedAudioSource;}}

	
	
	[Tooltip("If this is true, a player's rearview mirror will automatically popup when this weapon is selected")]
	public bool autoRearViewMirror;

#endregion

#region Weapon Colliders

    [Tooltip("The collider that our weapon will use for deflections on the left side")]
	public Collider leftSideDeflectCollider;
    [Tooltip("The collider that our weapon will use for deflections on the right side")]
	public Collider rightSideDeflectCollider;


    [SerializeField]
    [Tooltip("This field is only used for collecting stats on our weapon kills for the post-mission readout.  It is used for Steam Achievements.")]
	private WeaponType typeOfWeapon;
	public WeaponType TypeOfWeapon {get {return typeOfWeapon;}}

	/// <summary>
	/// Returns the current model, which RRActuateWeapon may replace, so a reference taken before
	/// actuation can point at the hidden original.
	/// </summary>
	public GameObject PhysicalWeapon {get {return PhysicalWeaponObject;} }
	
	public Collider PhysicalWeaponDroppedOnGroundCollider { get { return PhysicalWeaponDroppedCollider;} }

	/// <summary>
	/// The base version turns off only the two deflect colliders, skipping either one when it is
	/// unassigned, and overrides can extend it. RRActuateWeapon calls it so a weapon starts with no
	/// active deflect area.
	/// </summary>
	public virtual void DisableAttackAndDeflectWeaponColliders ()
	{
		if (leftSideDeflectCollider != null) {
			leftSideDeflectCollider.enabled = false;	
		}

		if (rightSideDeflectCollider != null) {
			rightSideDeflectCollider.enabled = false;	
		}	
	}

	/// <summary>
	/// Relays a hit on a deflect collider to the owning actor's melee combat script, so
	/// associatedActor must already be assigned at runtime.
	/// </summary>
	public void OurDeflectColliderWasHit (Collider otherColliderThatWasHit)
	{
		associatedActor.UnchangingElements.myMeleeCombatScript.CollisionOnOurDeflectCollider (otherColliderThatWasHit);
	}

	/// <summary>
	/// Does nothing unless a left deflect collider is assigned, and the right one is then assumed
	/// present too. Turning on appends the power shield material and replaces both colliders'
	/// TAGSubstance with TAGSubstancePowershieldedWeapon, remembering the left tag's concrete type.
	/// Turning off drops the last material and restores that type, so it expects a prior call with
	/// true. For example, three materials become four when turned on and three again when turned
	/// off.
	/// </summary>
	public virtual void TogglePowershieldMaterialsAndSubstanceTags (bool powershieldToggle)
	{
		if (leftSideDeflectCollider == null) {
			return;
		}
		
		if (powershieldToggle) {
			MeshRenderer myMeshRenderer = PhysicalWeapon.GetComponent<MeshRenderer>();
			// The renderer takes a whole new array, so the existing materials are copied into one
			// with an extra slot, and the shield goes in the last slot.
			Material[] extraMaterials = new Material[myMeshRenderer.materials.Length + 1];

			for (int i = 0; i < myMeshRenderer.materials.Length; i++) {
				extraMaterials [i] = myMeshRenderer.materials [i];
			}
			extraMaterials [extraMaterials.Length - 1] = Manager<RROverseer>.Instance.GeneralData.PowerShieldMaterial;			
			myMeshRenderer.materials = extraMaterials;
			
			TAGSubstance originalDeflectColliderSubstanceTag = leftSideDeflectCollider.GetComponent<TAGSubstance>();
			// GetType gives the concrete subclass, so the off path can re-add that exact tag kind
			// rather than the base TAGSubstance.
			originalDeflectColliderSubstanceTagType = originalDeflectColliderSubstanceTag.GetType();
			UnityEngine.Object.Destroy (leftSideDeflectCollider.GetComponent<TAGSubstance>());
			UnityEngine.Object.Destroy (rightSideDeflectCollider.GetComponent<TAGSubstance>());
			leftSideDeflectCollider.gameObject.AddComponent<TAGSubstancePowershieldedWeapon>();
			rightSideDeflectCollider.gameObject.AddComponent<TAGSubstancePowershieldedWeapon>();
		} 
		else {
			MeshRenderer myMeshRenderer = PhysicalWeapon.GetComponent<MeshRenderer>();
			// Copies every material except the last, so the shield that the on path appended is
			// the one dropped.
			Material[] extraMaterials = new Material[myMeshRenderer.materials.Length - 1];
			for (int i = 0; i < extraMaterials.Length; i++) {
				extraMaterials [i] = myMeshRenderer.materials [i];
			}
			myMeshRenderer.materials = extraMaterials;

			UnityEngine.Object.Destroy (leftSideDeflectCollider.GetComponent<TAGSubstance>());
			UnityEngine.Object.Destroy (rightSideDeflectCollider.GetComponent<TAGSubstance>());
			// Both sides get the type read from the left collider when shielding began.
			leftSideDeflectCollider.gameObject.AddComponent (originalDeflectColliderSubstanceTagType);
			rightSideDeflectCollider.gameObject.AddComponent (originalDeflectColliderSubstanceTagType);
		}
	}

#endregion

#region Other

    [ReadOnly]
    public int weaponLevelInGroup = 0;

#endregion

#endregion
	
	
#region monobehaviour
	
	/// <summary>
	/// Checks the Inspector setup and reports a missing name, model or damage type separately,
	/// calling RRUtility.ErrorPause after each warning.
	/// </summary>
	protected virtual void Start ()
	{
		if (string.IsNullOrEmpty (WeaponName)) {
			PDLogger.LogWarningFormat (this, "Asset-Weapon does not have a weaponName assigned.\nWeapon: '{0}'", name);
			RRUtility.ErrorPause();
		}
		
		if (PhysicalWeaponObject == null) {
			PDLogger.LogWarningFormat (this, "Asset-Weapon is missing physical object.\nWeapon: '{0}'", WeaponName);
			RRUtility.ErrorPause();
		}
		
		if (weaponDamageType == WeaponDamageType.None) {
			PDLogger.LogWarningFormat (this, "Asset-Weapon does not have a weapon damage type assigned.\nWeapon: '{0}'", WeaponName);
			RRUtility.ErrorPause();
		}
		
    }

    /// <summary>
    /// Filled by SetupReferencesForDeflectCollidersGizmoDraw and read only by
    /// DrawEnabledDeflectColliders; they stay null until the weapon is actuated.
    /// </summary>
    private Transform leftSideDeflectColliderTransform;
    private Mesh leftSideDeflectColliderMesh;
    private Transform rightSideDeflectColliderTransform;
    private Mesh rightSideDeflectColliderMesh;
	
#endregion
	

#region debug draw
	
	protected virtual void OnDrawGizmos ()
	{
		// We don't want to draw the weapons' colliders when they are in the asset library, null associatedActor seems to use that as a flag.
		if (associatedActor != null) {
			DrawEnabledDeflectColliders();
		}
	}

	/// <summary>
	/// Caches each assigned collider's MeshFilter mesh and transform, so every assigned deflect
	/// collider needs a MeshFilter on the same object.
	/// </summary>
	protected void SetupReferencesForDeflectCollidersGizmoDraw ()
	{
	    if (leftSideDeflectCollider != null) {
	        leftSideDeflectColliderMesh = leftSideDeflectCollider.GetComponent<MeshFilter>().mesh;
	        leftSideDeflectColliderTransform = leftSideDeflectCollider.transform;
	    }

	    if (rightSideDeflectCollider != null) {
	        rightSideDeflectColliderMesh = rightSideDeflectCollider.GetComponent<MeshFilter>().mesh;
	        rightSideDeflectColliderTransform = rightSideDeflectCollider.transform;
	    }
	}

    /// <summary>
    /// Draws a wire mesh only for colliders that are currently enabled, so the scene view shows
    /// when a deflect area is live. It places the cached mesh using the transform's position,
    /// rotation and local scale.
    /// </summary>
    private void DrawEnabledDeflectColliders ()
	{
		// If we're online and we're the server rider, then we shouldn't be drawing the weapons and their deflect colliders, because the server rider doesn't actually use weapons.		
		if (OnlineMultiplayerController.onlineModeOn && OnlineMultiplayerController.Instance.thisComputerIsServer) {
			return;
		}
		
        if ((leftSideDeflectCollider != null) && leftSideDeflectCollider.enabled)
        {
            Gizmos.DrawWireMesh(leftSideDeflectColliderMesh,leftSideDeflectColliderTransform.position, leftSideDeflectColliderTransform.rotation, leftSideDeflectColliderTransform.localScale);
        }

        if ((rightSideDeflectCollider != null) && rightSideDeflectCollider.enabled)
        {
            Gizmos.DrawWireMesh(rightSideDeflectColliderMesh,rightSideDeflectColliderTransform.position, rightSideDeflectColliderTransform.rotation, rightSideDeflectColliderTransform.localScale);
        }			
	}

#endregion
	
#region RRActuation
#region variables, properties, etc

	/// <summary>
	/// Guards RRActuateWeapon and RRDeactuateWeapon so that each runs its body once per change
	/// between the two states.
	/// </summary>
	public bool IsWeaponRRActuated { get; private set; }
	[NonSerialized]
	public RRActor associatedActor;
	private Type originalDeflectColliderSubstanceTagType;
	
#endregion

#region functions
	
	/// <summary>
	/// Colliders are disabled, gizmo references cached and the flag set before the player check, so
	/// non-player and online weapons are still fully actuated. Everything after that check,
	/// including the ThanosWeapon and player-profile hookups, runs only for a local player outside
	/// online mode.
	/// </summary>
	public virtual void RRActuateWeapon()
	{
		if (IsWeaponRRActuated) {
			return;
		}	

		DisableAttackAndDeflectWeaponColliders();
		SetupReferencesForDeflectCollidersGizmoDraw();

		// A weapon may carry a player controller, an AI controller, both or neither; each one
		// present is actuated.
		PlayerCombatController myPlayerCombatScriptForThisWeapon = this.GetComponent<PlayerCombatController>();
		if (myPlayerCombatScriptForThisWeapon != null) {
			myPlayerCombatScriptForThisWeapon.RRActuatePlayerCombatController();
		}

		AICombatControllerBase myAICombatScriptForThisWeapon = this.GetComponent<AICombatControllerBase>();
		if (myAICombatScriptForThisWeapon != null) {
			myAICombatScriptForThisWeapon.RRActuateAICombatController();
		}


		IsWeaponRRActuated = true;

		// Only local players outside online play get their weapon models swapped.
		if (!associatedActor.IsPlayer || OnlineMultiplayerController.onlineModeOn) {
			return;
		}

		var dlcSwap = GetComponent<DLCWeaponPrefabSwap>();
		// Short-circuit evaluation means ShouldSwapModel is called only when a DLCWeaponPrefabSwap
		// is attached.
		if (dlcSwap && dlcSwap.ShouldSwapModel ()) {
			GameObject dlcWeapon = (GameObject)Instantiate (dlcSwap.replacementPrefab.PhysicalWeaponObject, Vector3.zero, Quaternion.identity);
			// Passing false keeps the zero position and identity rotation as local values, so the
			// new model sits at the weapon object's origin.
			dlcWeapon.transform.SetParent(gameObject.transform, false); // Sets dlc weapon's parent to same gameobject as weapon script
			// The original model is only hidden, not destroyed.
			PhysicalWeaponObject.gameObject.SetActive(false);
			PhysicalWeaponObject = dlcWeapon;
			// The dropped rigidbody now points at the new model and is null if that model has no
			// Rigidbody.
			PhysicalWeaponDroppedRigidbody = dlcWeapon.GetComponent<Rigidbody>();
			StunningMeleeWeapon stunningWeapon = this as StunningMeleeWeapon;
			// The search includes inactive children, so a discharge effect that starts disabled is
			// still found.
			if(stunningWeapon)
				stunningWeapon.nonContactDischarge = PhysicalWeaponObject.GetComponentInChildren<ParticleSystem>(true);
			
			// Update our weapon select ui
			HUDIconSelected = dlcSwap.replacementPrefab.HUDIconSelected;
			HUDIconUnselected = dlcSwap.replacementPrefab.HUDIconUnselected;

			// Until the weapon is selected, its graphics will not update.
			associatedActor.AssociatedPlayer.rrHUD.UpdateWeaponsInventoryDisplay (associatedActor.UnchangingElements.myWeaponSelectScript.IDofWeaponListCurrentlySelected);

		}

		// When a ThanosWeapon is present, this object's ThanosSnapCombatController is registered
		// with the rider.
		if(GetComponent<ThanosWeapon>())
		{
			associatedActor.RiderAttributes.thanosGauntletCombatController = GetComponent<ThanosSnapCombatController>();
		}

		// For this profile, a ThrowableMeleeWeapon on this object becomes the rider's shield
		// weapon script.
		if(associatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.CAPTAIN_AMERICA)
		{
			ThrowableMeleeWeapon throwableWeapon = GetComponent<ThrowableMeleeWeapon>();
			if(throwableWeapon)
			{
				associatedActor.RiderAttributes.captainAmericaShieldWeaponScript = throwableWeapon;
			}
		}
	}

	/// <summary>
	/// Stops this component's coroutines, disables it and deactuates any attached combat
	/// controllers. It leaves colliders, materials and a swapped model as they are.
	/// </summary>
	public void RRDeactuateWeapon()
	{
		if (!IsWeaponRRActuated) {
			return;
		}
		
		this.StopAllCoroutines();

		// We cannot delete our weapon scripts because we need them in the weapon switching animations, so we just deactivate them.
		this.enabled = false;
		
		PlayerCombatController myPlayerCombatScriptForThisWeapon = this.GetComponent<PlayerCombatController>();
		if (myPlayerCombatScriptForThisWeapon != null) {
			myPlayerCombatScriptForThisWeapon.RRDeactuatePlayerCombatController();
		}
		
		AICombatControllerBase myAICombatScriptForThisWeapon = this.GetComponent<AICombatControllerBase>();
		if (myAICombatScriptForThisWeapon != null) {
			myAICombatScriptForThisWeapon.RRDeactuateAICombatController();
		}

		IsWeaponRRActuated = false;
	}

	
#endregion
#endregion
	
}
