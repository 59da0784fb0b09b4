using UnityEngine;

public abstract class MeleeWeaponBase : WeaponBase
{
	#region Variables
	[Tooltip("This is used for the AI's calculations as to when another actor is in attack range of our weapon")]
	public float weaponRange;

	[Tooltip("The collider that our weapon will use for attacks on the left side")]
	public Collider leftSideMeleeCollider;
	[Tooltip("The collider that our weapon will use for attacks on the right side")]
	public Collider rightSideMeleeCollider;
	#endregion

	#region Variables (Debug)
	/*These variables are used only to draw gizmos to quickly
	 * find out where our meelee attack colliders are going to operate from*/
	private Mesh leftSideMeleeColliderMesh;
	private Transform leftSideMeleeColliderTransform;

	private Mesh rightSideMeleeColliderMesh;
	private Transform rightSideMeleeColliderTransform;
	#endregion

	#region Variables
	private System.Type originalAttackColliderSubstanceTagType;
	#endregion

	#region Methods
	protected override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Called when one of our melee attack colliders hits something; the collision is handed over to our actor's melee combat script.
	/// </summary>
	public void OurMeleeWeaponAttackColliderHitSomething(Collider otherColliderThatWasHit)
	{
		//Check to make sure that our attack is being managed - we don't want to execute collision response code if we're running in a test scene or something.
		if (associatedActor.UnchangingElements.myMeleeCombatScript.IsMeleeCombatRRActuated == true)
		{
			associatedActor.UnchangingElements.myMeleeCombatScript.OurMeleeWeaponAttackCollision(otherColliderThatWasHit);
		}
	}

	public override void DisableAttackAndDeflectWeaponColliders()
	{
		base.DisableAttackAndDeflectWeaponColliders();

		//Disable our attack colliders, too.
		leftSideMeleeCollider.enabled = false;
		rightSideMeleeCollider.enabled = false;
	}

	/// <summary>
	/// Is our weapon able to be deflected at this time?
	/// </summary>
	public virtual bool CanBeDeflected()
	{
		//A weapon should never be able to deflect powershields if it's in its critical attack state - they must always make contact with the target in this state.
		if (associatedActor.UnchangingElements.myMeleeCombatScript.CurrentMeleeWeaponCritAttackState == MeleeCombatScript.CriticalAttackState.CRIT_ATTACK_ACTIVE)
		{ return false; }

		//Otherwise...
		return true;
	}

	//Overridden because we add a TAG that will be used only for the purposes of powershield, including a sparky effect if we contact another object.
	public override void TogglePowershieldMaterialsAndSubstanceTags(bool powershieldToggle)
	{
		base.TogglePowershieldMaterialsAndSubstanceTags(powershieldToggle);

		//We need to remove / add our TAGSubstance from our physical weapon references and our deflect objects when we get or receive a powershield.
		//Do this first if we're activating a powershield
		if (powershieldToggle == true)
		{

			//We're getting the type of our objects attack collider TAG - this will be the thing that we put back to on powershield.
			TAGSubstance deflectionColliderTag = leftSideDeflectCollider.GetComponent<TAGSubstance>();
			originalAttackColliderSubstanceTagType = deflectionColliderTag.GetType();

			//Destroy the old TAGs... we'll add new ones that are appropriate for Powershield.
			Destroy(leftSideMeleeCollider.GetComponent<TAGSubstance>());
			Destroy(rightSideMeleeCollider.GetComponent<TAGSubstance>());
			Destroy(GetComponent<TAGSubstance>());

			//Give our weapon the powershielded tag instead.
			leftSideMeleeCollider.gameObject.AddComponent<TAGSubstancePowershieldedWeapon>();
			rightSideMeleeCollider.gameObject.AddComponent<TAGSubstancePowershieldedWeapon>();
			gameObject.AddComponent<TAGSubstancePowershieldedWeapon>();
		}
		//If we're deactivating the powershield, give our weapon back its TAG
		else
		{
			//Remove the old TAG references (these may not exist but that's OK)
			Destroy(leftSideMeleeCollider.GetComponent<TAGSubstance>());
			Destroy(rightSideMeleeCollider.GetComponent<TAGSubstance>());
			Destroy(GetComponent<TAGSubstance>());

			//Give our objects their TAGs back
			gameObject.AddComponent(originalAttackColliderSubstanceTagType);
			leftSideMeleeCollider.gameObject.AddComponent(originalAttackColliderSubstanceTagType);
			rightSideMeleeCollider.gameObject.AddComponent(originalAttackColliderSubstanceTagType);
		}
	}

	private void SetupReferencesForMeleeAttackCollidersGizmoDraw()
	{
		//Left-Side
		if (leftSideMeleeCollider != null)
		{
			leftSideMeleeColliderMesh = leftSideMeleeCollider.GetComponent<MeshFilter>().mesh;
			leftSideMeleeColliderTransform = leftSideMeleeCollider.transform;
		}

		//Right-Side
		if (rightSideMeleeCollider != null)
		{
			rightSideMeleeColliderMesh = rightSideMeleeCollider.GetComponent<MeshFilter>().mesh;
			rightSideMeleeColliderTransform = rightSideMeleeCollider.transform;
		}
	}
	#endregion

	#region Methods (Gizmo Drawing)
	/// <summary>
	/// Overridden from WeaponBase because we also draw our enabled melee attack colliders.
	/// 
	/// Otherwise we just don't bother drawing calls if we don't have an associated actor.
	/// </summary>
	protected override void OnDrawGizmos()
	{
		//DON'T bother if we don't have an associated actor.
		if (associatedActor != null)
		{
			//This is regular old weapon collider drawing for the main weapon collider.
			base.OnDrawGizmos();

			//Weapon attack mesh drawing.
			SetupReferencesForMeleeAttackCollidersGizmoDraw();
			DrawEnabledMeleeWeaponAttackColliders();
		}
	}

	private void DrawEnabledMeleeWeaponAttackColliders()
	{
		if (leftSideMeleeCollider != null && leftSideMeleeCollider.enabled)
		{
			Gizmos.DrawWireMesh(leftSideMeleeColliderMesh, leftSideMeleeColliderTransform.position, leftSideMeleeColliderTransform.rotation, leftSideMeleeColliderTransform.localScale);
		}

		if (rightSideMeleeCollider != null && rightSideMeleeCollider.enabled)
		{
			Gizmos.DrawWireMesh(rightSideMeleeColliderMesh, rightSideMeleeColliderTransform.position, rightSideMeleeColliderTransform.rotation, rightSideMeleeColliderTransform.localScale);
		}
	}
	#endregion
}
