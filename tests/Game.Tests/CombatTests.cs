using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Fighting in a level: the weapon inventory, melee swings, kicks, deflects and grabs, guns and the other weapons.</summary>
public class CombatTests
{
	static RRActor Me { get { return RRGameMode.Current.Players.Single().actor; } }
	static RRActor Enemy { get { return Object.FindObjectsOfType<RRActor>().First(a => a.allegiance == RRParticipant.Allegiance.EnemyTeam); } }
	static WeaponSelector Weapons(RRActor rider) { return rider.UnchangingElements.myWeaponSelectScript; }
	static MeleeCombatScript Melee(RRActor rider) { return rider.UnchangingElements.myMeleeCombatScript; }

	/// <summary>The rider swings with the attack key; his animator enters the swing and the swing's event turns its collider on.</summary>
	static Collider Swing(string key = "Mouse0")
	{
		Fresh.Type(key);
		string side = Melee(Me).currentAttackSide == MeleeCombatScript.AttackSide.LEFT ? "Left" : "Right";
		Me.RiderAnim.Animator.Play("Swing " + side);
		Engine.AnimationEvent(Me, "OnWeaponSwing" + side + "ColliderEnable");
		var weapon = (MeleeWeaponBase)Weapons(Me).currentWeaponSelected;
		return side == "Left" ? weapon.leftSideMeleeCollider : weapon.rightSideMeleeCollider;
	}

	/// <summary>The swing's animation ends and the animator goes back to riding.</summary>
	static void EndSwing()
	{
		Engine.AnimationEvent(Me, Melee(Me).currentAttackSide == MeleeCombatScript.AttackSide.LEFT ? "OnEndSwingWeaponLeftAnim" : "OnEndSwingWeaponRightAnim");
		Me.RiderAnim.Animator.Play("Riding");
	}

	[Fact]
	public void ThePlayerStartsWithHisWeaponsAndTheSelectKeysAndTheScrollWheelChangeTheWeapon()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTimeMission));
			WeaponSelector weapons = Weapons(Me);

			Assert.Equal(new[] { "Machete", "defaultPlayerWeapon", "Pistol", "Pipe bomb" }, weapons.allWeaponsInInventory.Where(w => w != null).Select(w => w.WeaponName));
			Assert.Equal("defaultPlayerWeapon", weapons.currentWeaponSelected.WeaponName);
			Fresh.Type("Alpha3");
			Assert.Equal("Pistol", weapons.currentWeaponSelected.WeaponName);
			Fresh.Type("Alpha1");
			Assert.Equal("Machete", weapons.currentWeaponSelected.WeaponName);
			Input.SetAxis("Mouse Scrollwheel", 1f);
			Player.Frame();
			Input.SetAxis("Mouse Scrollwheel", 0f);
			Assert.Equal("defaultPlayerWeapon", weapons.currentWeaponSelected.WeaponName);
		});
	}

	[Fact]
	public void AnAttackKeySwingsTheWeaponAndItsColliderDamagesTheRiderItHits()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTimeMission));
			float health = Enemy.HealthTracker.CurrentHealth;

			Collider blade = Swing();

			Assert.True(Melee(Me).currentlyPerformingMeleeWeaponAttack);
			Assert.True(blade.enabled);
			Engine.TriggerEnter(blade, Enemy.RiderAttributes.mainHeadCollider);
			Assert.Equal(health - 20f, Enemy.HealthTracker.CurrentHealth);
			Me.RiderAnim.Animator.Play("Riding"); // the animator leaves the swing: the swing is over
			Player.Frame();
			Assert.False(Melee(Me).currentlyPerformingMeleeWeaponAttack);
			Assert.False(blade.enabled);
		});
	}
}
