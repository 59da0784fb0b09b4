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

	static AutoAimTargetManager AimAssist { get { return Me.AssociatedPlayer.rrCamera.GetComponentInChildren<AutoAimTargetManager>(); } }

	/// <summary>The rider's animator plays the swing he started until its event turns the blade on.</summary>
	static Collider SwingReaches(RRActor rider)
	{
		var weapon = (MeleeWeaponBase)Weapons(rider).currentWeaponSelected;
		Collider blade = Melee(rider).currentAttackSide == MeleeCombatScript.AttackSide.LEFT ? weapon.leftSideMeleeCollider : weapon.rightSideMeleeCollider;
		Assert.True(Fresh.RunFramesUntil(() => blade.enabled, 60));
		return blade;
	}

	/// <summary>The player swings with the attack key.</summary>
	static Collider Swing()
	{
		Fresh.Type("Mouse0");
		return SwingReaches(Me);
	}

	/// <summary>The swing's animation plays to its end and the animator goes back to riding.</summary>
	static void EndSwing()
	{
		Assert.True(Fresh.RunFramesUntil(() => Me.RiderAnim.Animator.GetCurrentAnimatorStateInfo(0).IsName("Riding"), 60));
	}

	/// <summary>The enemy rides beside the player, on his right, within his kick range.</summary>
	static void EnemyAlongside()
	{
		Enemy.Bike.transform.position = Me.Bike.transform.position + Me.Bike.transform.right * 2f;
		Engine.TriggerEnter(Me.UnchangingElements.GetComponentInChildren<KickRangeAndCarOnBikeTriggerScript>(), Enemy.Bike.GetComponent<Collider>());
	}

	/// <summary>The enemy rides ahead of the player, who aims his camera at the enemy's bike with the mouse.</summary>
	static void EnemyAhead(float distance)
	{
		Enemy.Bike.transform.position = Me.Bike.transform.position + Me.Bike.transform.forward * distance;
		Camera camera = Me.AssociatedPlayer.rrCamera.Camera;
		for (int frame = 0; frame < 600; frame++)
		{
			float above = camera.WorldToScreenPoint(Enemy.Bike.GetComponent<Collider>().bounds.center).y - camera.pixelHeight / 2f; // the bike over the crosshair
			if (Mathf.Abs(above) < 2f) break;
			Input.SetAxis("Mouse Horizontal", Mathf.Clamp(above / 100f, -0.2f, 0.2f)); // the camera binding's second axis pitches it
			Player.Frame();
		}
		Input.SetAxis("Mouse Horizontal", 0f);
	}

	/// <summary>The enemy, with the player in his melee range, swings at him.</summary>
	static Collider EnemySwings()
	{
		Engine.TriggerEnter(Melee(Enemy).meleeRangeDetectionScript, Me.Bike.GetComponent<Collider>());
		Player.RunFrames(2);
		return SwingReaches(Enemy);
	}

	/// <summary>The player deflects with the deflect key: his weapon's guard comes up on the enemy's side.</summary>
	static Collider Deflect()
	{
		Fresh.Type("LeftShift");
		WeaponBase weapon = Weapons(Me).currentWeaponSelected;
		return Melee(Me).currentAttackSide == MeleeCombatScript.AttackSide.LEFT ? weapon.leftSideDeflectCollider : weapon.rightSideDeflectCollider;
	}

	/// <summary>The player picks up the weapon of that name and draws it with the key of its slot.</summary>
	static WeaponBase Draw(string name)
	{
		Weapons(Me).AttemptToAcquireNewWeapon(BradaNo.Tools.Manager<RROverseer>.Instance.GeneralData.AllWeapons.First(w => w.WeaponName == name));
		for (int i = 0; i < 4 && Weapons(Me).currentWeaponSelected.WeaponName != name; i++) Fresh.Type("Alpha" + (1 + (int)Weapons(Me).allWeaponsInInventory.First(w => w != null && w.WeaponName == name).hudInventoryLocation));
		Fresh.Type("wait 60"); // the weapon is drawn
		return Weapons(Me).currentWeaponSelected;
	}

	[Fact]
	public void ThePlayerStartsWithHisWeaponsAndTheSelectKeysAndTheScrollWheelChangeTheWeapon()
	{
		Fresh.Run(() =>
		{
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
			{
				var save = SavedDataManager.CurrentProfileSave;
				if (save != null) { save.startWithGun = save.startWithSword = true; save.startwithC4Rank = 1; } // the upgrades bought
			};
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTimeMission));
			WeaponSelector weapons = Weapons(Me);

			Assert.Equal(new[] { "Machete", "defaultPlayerWeapon", "Pistol", "C4" }, weapons.allWeaponsInInventory.Where(w => w != null).Select(w => w.WeaponName));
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
			EndSwing();
			Assert.False(Melee(Me).currentlyPerformingMeleeWeaponAttack);
			Assert.False(blade.enabled);
		});
	}

	[Fact]
	public void AKickTowardsARiderInKickRangeKnocksHisBikeAside()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTimeMission));
			EnemyAlongside();
			Engine.TriggerEnter(Me.UnchangingElements.GetComponentInChildren<KickZone>(), Enemy.Bike.GetComponent<Collider>());
			Assert.True(Enemy.AIBikeController.IsAIInKickingZone);

			Fresh.Type("LeftControl");
			Assert.Equal(MeleeCombatScript.AttackSide.RIGHT, Melee(Me).currentAttackSide);
			Assert.True(Melee(Me).currentlyKicking);
			Assert.True(Fresh.RunFramesUntil(() => Melee(Me).kickRightCollider.enabled, 60));
			Engine.TriggerEnter(Melee(Me).kickRightCollider, Enemy.Bike.GetComponent<Collider>());
			Player.RunFrames(3);

			Assert.True(Enemy.Bike.IsBeingKicked);
			Assert.True(Vector3.Dot(Enemy.Bike.Rigidbody.velocity, Me.Bike.transform.right) > 0f);
		});
	}

	[Fact]
	public void ADeflectInTimeBlocksTheHitAndStunsTheAttacker()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTimeMission));
			EnemyAlongside();
			float health = Me.HealthTracker.CurrentHealth;

			Collider guard = Deflect();
			Assert.True(Melee(Me).CurrentlyDeflecting);
			Assert.True(guard.enabled);
			Collider blade = EnemySwings();
			Assert.True(blade.enabled);
			Engine.TriggerEnter(blade, guard);
			Engine.TriggerEnter(guard, blade);
			Engine.TriggerEnter(blade, Me.RiderAttributes.mainHeadCollider);

			Assert.Equal(health, Me.HealthTracker.CurrentHealth);
			Assert.Equal(RRActor.CapabilityState.STUNNED_CANT_ATTACK_AND_AI_CANT_DEFLECT, Enemy.currentCapabilityState);
		});
	}

	[Fact]
	public void ADeflectTooLateLetsTheHitThrough()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTimeMission));
			EnemyAlongside();
			float health = Me.HealthTracker.CurrentHealth;

			Deflect();
			Fresh.Type("wait 40");
			Assert.False(Melee(Me).CurrentlyDeflecting);
			Engine.TriggerEnter(EnemySwings(), Me.RiderAttributes.mainHeadCollider);

			Assert.True(Me.HealthTracker.CurrentHealth < health);
		});
	}

	[Fact]
	public void AGrabHoldsTheOtherRidersBikeBesideThePlayersUntilHeLetsGo()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTimeMission));
			EnemyAlongside();

			Fresh.Type("Q");
			Assert.True(Me.RiderAttributes.RightGrabCollider.enabled);
			Engine.TriggerEnter(Me.RiderAttributes.RightGrabCollider, Enemy.RiderAttributes.mainBodyCollider);
			Assert.Equal(MeleeCombatScript.GrabMoveState.OTHER_RIDER_GRABBED, Melee(Me).CurrentGrabMoveState);
			Assert.Equal(RRActor.CapabilityState.GRABBED_BY_OTHER_RIDER, Enemy.currentCapabilityState);
			Me.Bike.transform.position += Vector3.forward * 10f; // the player rides on
			Player.RunFrames(2);
			Assert.Equal(Me.Bike.transform.position + Me.Bike.transform.right, Enemy.Bike.transform.position);

			Fresh.Type("Q");
			Assert.Equal(RRActor.CapabilityState.NORMAL, Enemy.currentCapabilityState);
		});
	}

	[Fact]
	public void AFullCritMeterAndAnAttackKeyHeldDownMakeACriticalHitThatEmptiesTheMeter()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTimeMission));
			Collider head = Enemy.RiderAttributes.mainHeadCollider;
			Enemy.actorAISettings.chanceToDeflectAttackPerHitPercent = new[] { 0f }; // he counters no blow, however many come
			for (int hit = 0; hit < 5; hit++)
			{
				Engine.TriggerEnter(Swing(), head);
				EndSwing();
			}
			GeneralCombatController combat = Me.UnchangingElements.myGeneralCombatScript;
			Assert.True(combat.CriticalAttackMeterFull);
			float health = Enemy.HealthTracker.CurrentHealth;

			Input.SetKey(KeyCode.Mouse0, true); // held down
			Player.Frame();
			Collider blade = SwingReaches(Me);
			Assert.True(Fresh.RunFramesUntil(() => Melee(Me).CurrentMeleeWeaponCritAttackState == MeleeCombatScript.CriticalAttackState.CRIT_ATTACK_ACTIVE, 60));
			Engine.TriggerEnter(blade, head);
			Input.SetKey(KeyCode.Mouse0, false);

			Assert.Equal(health - 20f * 1.75f, Enemy.HealthTracker.CurrentHealth);
			Assert.False(combat.CriticalAttackMeterFull);
		});
	}

	[Fact]
	public void AShotUsesARoundAndTheAimAssistSteersItIntoTheRiderItPicked()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTimeMission));
			PlayerCombatController gun = Draw("Pistol").GetComponent<PlayerCombatController>();
			EnemyAhead(56f);
			float health = Enemy.HealthTracker.CurrentHealth;

			Fresh.Type("Mouse0", "wait 30");
			Assert.Equal(gun.StartingRounds - 1, gun.RemainingRounds);
			Assert.Equal(health, Enemy.HealthTracker.CurrentHealth); // straight ahead the shot meets his bike

			Engine.TriggerEnter(AimAssist, Enemy.RiderAttributes.mainBodyCollider);
			Fresh.Type("Mouse0", "wait 10");
			Assert.Equal(gun.StartingRounds - 2, gun.RemainingRounds);
			Assert.Equal(health - 5f, Enemy.HealthTracker.CurrentHealth);
		});
	}

	[Fact]
	public void AnAutomaticGunFiresWhileTheTriggerIsHeldUntilItRunsOutAndAnEmptyGunIsDropped()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTimeMission));
			PlayerCombatController rifle = Draw("Rifle").GetComponent<PlayerCombatController>();

			Input.SetKey(KeyCode.Mouse0, true);
			Player.RunFrames(30);
			Assert.InRange(rifle.RemainingRounds, 1, rifle.StartingRounds - 2);
			Player.RunFrames(60);
			Input.SetKey(KeyCode.Mouse0, false);
			Assert.Equal(0, rifle.RemainingRounds);
			Assert.True(rifle.IsWeaponEmpty);

			Fresh.Type("Alpha1", "wait 40", "Alpha3", "wait 40");
			Assert.DoesNotContain(Weapons(Me).allWeaponsInInventory, w => w != null && w.WeaponName == "Rifle");
			Assert.NotEqual("Rifle", Weapons(Me).currentWeaponSelected.WeaponName);
		});
	}

	[Fact]
	public void AGrenadeThatHitsCloseExplodesAndBlowsTheRidersInItsRadiusOffTheirBikes()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTimeMission));
			Draw("Grenade launcher");
			EnemyAhead(15f);
			float health = Enemy.HealthTracker.CurrentHealth;

			Fresh.Type("Mouse0", "wait 10");

			Assert.Equal(health - 60f, Enemy.HealthTracker.CurrentHealth);
			Assert.True(Enemy.Bike.IsKnockedOffBike);
		});
	}

	[Fact]
	public void TheGrapplingHooksTetherPullsTheBikesTogetherAndItsHitKillsABeatenRiderWhoCrashes()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTimeMission));
			Draw("Grappling hook");
			EnemyAhead(56f);

			float mySpeed = Me.Bike.Rigidbody.velocity.z;
			Fresh.Type("wait 6"); // the same frames without a tether
			float myGain = Me.Bike.Rigidbody.velocity.z - mySpeed;
			mySpeed = Me.Bike.Rigidbody.velocity.z;
			Fresh.Type("Mouse0", "wait 5"); // straight ahead the hook catches his bike
			Assert.True(Me.Bike.Rigidbody.velocity.z - mySpeed > myGain);
			Fresh.Type("Mouse0", "wait 30"); // let go

			Enemy.HealthTracker.SetCurrentHealth(1f);
			Enemy.Bike.transform.position -= Me.Bike.transform.right * 0.6f; // a little aside: only the aim assist finds him
			Engine.TriggerEnter(AimAssist, Enemy.RiderAttributes.mainBodyCollider);
			Fresh.Type("Mouse0", "wait 5");
			Assert.False(Enemy.HealthTracker.isAlive);
			Assert.True(Enemy.Bike.IsKnockedOffBike);
		});
	}

	[Fact]
	public void TheStunBatonsJabStunsTheRiderItTouches()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTimeMission));
			var baton = (StunningMeleeWeapon)Draw("Stun baton");
			PlayerCombatController charges = baton.GetComponent<PlayerCombatController>();
			EnemyAlongside();

			Fresh.Type("Mouse0");
			Assert.True(Fresh.RunFramesUntil(() => baton.leftSideMeleeCollider.enabled, 60));
			Engine.TriggerEnter(baton.leftSideMeleeCollider, Enemy.RiderAttributes.mainBodyCollider);

			Assert.Equal(RRActor.CapabilityState.STUNNED_CANT_ATTACK_NOR_DEFLECT_NOR_DRIVE, Enemy.currentCapabilityState);
			Assert.Equal(charges.StartingRounds - 1, charges.RemainingRounds);
		});
	}

	[Fact]
	public void AThrownShieldHitsTheRiderItMeetsAndComesBack()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTimeMission));
			var shield = (ThrowableMeleeWeapon)Draw("Shield");
			EnemyAhead(30f);
			float health = Enemy.HealthTracker.CurrentHealth;

			Fresh.Type("Q", "Mouse0");
			Assert.Equal(ThrowableMeleeWeapon.ThrowableWeaponState.DOING_THROW_ANIMATION, shield.currentThrowableWeaponState);
			Assert.True(Fresh.RunFramesUntil(() => shield.currentThrowableWeaponState == ThrowableMeleeWeapon.ThrowableWeaponState.FLYING_THROUGH_AIR_AWAYFROM_PLAYER, 60));
			Engine.TriggerEnter(shield.colliderForWhenFlyingThroughAir_dealingDamage, Enemy.RiderAttributes.mainBodyCollider);

			Assert.Equal(health - 20f, Enemy.HealthTracker.CurrentHealth);
			Assert.True(Fresh.RunFramesUntil(() => shield.currentThrowableWeaponState == ThrowableMeleeWeapon.ThrowableWeaponState.MELEE, 120));
		});
	}

	[Fact]
	public void ADroppedPipeBombExplodesWhenItsFuseRunsOutAndBlowsTheRidersNearItOffTheirBikes()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTimeMission));
			PlayerCombatController bombs = Draw("Pipe bomb").GetComponent<PlayerCombatController>();
			EnemyAlongside();
			float health = Enemy.HealthTracker.CurrentHealth, myHealth = Me.HealthTracker.CurrentHealth;

			Fresh.Type("Mouse0");
			Assert.True(Fresh.RunFramesUntil(() => bombs.RemainingRounds == bombs.StartingRounds - 1, 60)); // the drop animation lets it go

			Me.Bike.transform.position += Me.Bike.transform.forward * 30f; // the player rides on, the bomb lies behind
			Fresh.Type("wait 150");

			Assert.Equal(health - 60f, Enemy.HealthTracker.CurrentHealth);
			Assert.True(Enemy.Bike.IsKnockedOffBike);
			Assert.Equal(myHealth, Me.HealthTracker.CurrentHealth);
		});
	}

	[Fact]
	public void C4AttachedToARidersBikeExplodesAfterItsFuseAndHurtsHim()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTimeMission));
			PlayerCombatController c4 = Draw("C4").GetComponent<PlayerCombatController>();
			EnemyAlongside();
			float health = Enemy.HealthTracker.CurrentHealth;

			Fresh.Type("Mouse0");
			Collider sticky = c4.GetComponent<Collider>();
			Assert.True(Fresh.RunFramesUntil(() => sticky.enabled, 60)); // the attach animation reaches out
			Engine.TriggerEnter(sticky, Enemy.Bike.GetComponent<Collider>());
			Assert.Equal(c4.StartingRounds - 1, c4.RemainingRounds);
			Me.Bike.transform.position += Me.Bike.transform.forward * 30f;
			Enemy.Bike.transform.position += Me.Bike.transform.forward * 60f; // both ride on, the bomb on his bike
			Fresh.Type("wait 150");

			Assert.True(Enemy.HealthTracker.CurrentHealth < health);
		});
	}

	[Fact]
	public void ARiderWhoseSwingIsDeflectedByAPlayerWhoDisarmsDropsHisWeapon()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTimeMission));
			EnemyAlongside();
			Me.AssociatedPlayer.stats.currentChanceOfDisarmingEnemy = 1f; // as the disarming skill gives
			WeaponBase enemyWeapon = Weapons(Enemy).currentWeaponSelected;

			Engine.TriggerEnter(EnemySwings(), Deflect());

			Assert.Null(Weapons(Enemy).currentWeaponSelected);
			Assert.False(enemyWeapon.PhysicalWeaponDroppedRigidbody.isKinematic);
		});
	}
}
