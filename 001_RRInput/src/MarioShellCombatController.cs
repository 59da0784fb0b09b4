/*
 * Lets a player throw homing shells. While a shell is held, pressing Fire or either attack input
 * starts ThrowTheShell, which spawns a copy of the held model, plays the release animation and,
 * after half a second, calls ReleaseCopyOfPhysicalWeaponInHand. That release spends a round,
 * attaches a MarioShellWeapon to the freed rigidbody, picks a target among eligible AI riders and
 * hands the shell its type, owner and this controller. currentShellState moves from HELD_IN_HAND
 * to DOING_DROP_ANIMATION to WAITING_AFTER_DROP, and Update returns it to HELD_IN_HAND one second
 * after the drop while rounds remain.
 */
using System.Collections;
using System.Collections.Generic;
using BradaNo.Tools;
using UnityEngine;

public class MarioShellCombatController : PlayerExpendablesCombatController
{
	
	/// <summary>
	/// Copied onto each released shell; BLUE_SHELL targets the race leader, and any other type
	/// targets the AI rider nearest the first player's bike.
	/// </summary>
	public MarioShellWeapon.ShellType shellType;
	public CurrentShellState currentShellState;
	[Tooltip("Use if the each shell should aim at a specific transform")]
	public bool heatSeaking;
	public Transform transformToHeatSeakTo;
	public DroppableWeapon marioShellDroppableWeapon;
	
	/// <summary>
	/// Time.time of the most recent release, compared in Update against a one-second cooldown
	/// before the next shell appears.
	/// </summary>
	float momentOfDropOfPreviousShell;

        public override void StartupWeapon()
        {
            base.StartupWeapon();
	        
            // Caches the DroppableWeapon on this same object; ThrowTheShell, Update and each
            // shell's damage call later read marioShellDroppableWeapon.
            if(GetComponent<DroppableWeapon>()) //This conditional shouldn't be necessary once inherited classes of combat script are created.
            {
                marioShellDroppableWeapon = GetComponent<DroppableWeapon>();
            }
            else
            {
                PDLogger.LogWarning(this, "Setup-We have a droppable weapon combat script assigned to a weapon that isn't a Droppable Weapon (doesn't have the DroppableWeapon script assigned to it)");
                RRUtility.ErrorPause();
            }
        }

        void Update()
        {
            // Unity runs a coroutine up to its first yield inside StartCoroutine, so ThrowTheShell
            // switches the state to DOING_DROP_ANIMATION before this frame ends, and a held button
            // cannot start a second throw on later frames.
            if (currentShellState == CurrentShellState.HELD_IN_HAND)
            {
                if (actorController.Fire.Pressed ||
                    actorController.AttackLeft.Pressed ||
                    actorController.AttackRight.Pressed)
                {
                    StartCoroutine(ThrowTheShell());
                }
            }
            else if (currentShellState == CurrentShellState.WAITING_AFTER_DROP)
            {
                // With no rounds left the controller stays in WAITING_AFTER_DROP, so no further
                // shell is shown or thrown.
                if (RemainingRounds <= 0)
                {
                    return;
                }
                float waitTimeBeforeNextShellIsReadyToThrow = 1f;
                // Example: a release at Time.time 10.0 makes the next shell ready on the first
                // frame after 11.0; with the half-second animation wait, that is about 1.5 s after
                // the button press.
                if (Time.time - momentOfDropOfPreviousShell > waitTimeBeforeNextShellIsReadyToThrow)
                {
                    // The state resets whether or not this weapon is selected; only the visible
                    // model depends on the selection check below.
                    currentShellState = CurrentShellState.HELD_IN_HAND;
                    if (weaponSelector.currentWeaponSelected == marioShellDroppableWeapon) //Need this check since we want navigation to be priority, but also want the shell to pop back into existence quickly after dropped as well
                    {
                        marioShellDroppableWeapon.PhysicalWeapon.SetActive(true);
                        ShiftPhysicalWeaponToAppropriateHand(MeleeCombatScript.AttackSide.RIGHT);
                    }
                }
            }
        }

        public override Rigidbody ReleaseCopyOfPhysicalWeaponInHand()
        {
            momentOfDropOfPreviousShell = Time.time;
            // Without a copy in hand nothing is spawned or spent, but the cooldown timestamp and
            // state below are still updated.
            if (currentCopyOfPhysicalWeaponInHand != null)
            {
                // A round is spent only when a copy is actually released.
                DecrementRoundsRemaining();
	            
                Rigidbody newExpendableRigidbody = base.ReleaseCopyOfPhysicalWeaponInHand();
                
                // The homing and explosion behaviour is added to the released rigidbody at
                // runtime, one MarioShellWeapon per throw.
                MarioShellWeapon currentMarioShellWeapon =
                    newExpendableRigidbody.gameObject.AddComponent<MarioShellWeapon>();

                //Find the enemy the shell should lock onto
                AIBikeController aiControllerToHit = null;
                bool foundTarget = false;
                List<AIBikeController> possibleTargets = new List<AIBikeController>();
                foreach (AIBikeController aiController in AIBikeController.AllInstances)
                {
                    // Candidates are AI riders that are active and enabled, alive, still on their
                    // bike and not a player.
                    if (!aiController.isActiveAndEnabled || !aiController.Actor.HealthTracker.isAlive ||
                        aiController.Actor.Bike.IsKnockedOffBike || aiController.Actor.IsPlayer)
                    {
                        continue;
                    }
                    possibleTargets.Add(aiController);
                }

                if (possibleTargets.Count > 0)
                {
                    foundTarget = true;
                    // The target is fixed here at release time.
                    if (shellType == MarioShellWeapon.ShellType.BLUE_SHELL)
                    {
                        //Blue shells go for whoever is in first place
                        RaceMission raceMission = RRGameMode.Current.CurrentMission as RaceMission;
                        // The blue branch reads the leader from the current RaceMission rather
                        // than from possibleTargets; the list only decides whether any target is
                        // set.
                        RRParticipant firstPlaceParticipant = raceMission.FindFirstPlaceParticipant();
                        RRActor firstPlaceActor = firstPlaceParticipant as RRActor;
                        aiControllerToHit = firstPlaceActor.AIBikeController;
                    }
                    else
                    {
                        //Other shells go for the closest enemy
                        float closestSqrDistance = float.MaxValue;
                        // Starting from the first candidate guarantees a target even if no squared
                        // distance beats float.MaxValue.
                        aiControllerToHit = possibleTargets[0];
                        foreach (AIBikeController possibleTarget in possibleTargets)
                        {
                            // Squared distances skip the square root but keep the same ordering;
                            // distance is measured from the first player's bike, not from the
                            // shell.
                            float sqrDistance = Vector3.SqrMagnitude(possibleTarget.bikeScript.bikeTransform.position -
                                                                     RRGameMode.Current.Players[0].actor.Bike.bikeTransform.position);
                            if (sqrDistance < closestSqrDistance)
                            {
                                closestSqrDistance = sqrDistance;
                                aiControllerToHit = possibleTarget;
                            }
                        }
                    }
                }

                if (foundTarget)
                {
                    // With no candidates the shell gets no target, and its Update then returns
                    // early every frame.
                    currentMarioShellWeapon.SetActorToHit(aiControllerToHit.Actor);
                }

                currentMarioShellWeapon.SetUpShellWeapon(shellType, newExpendableRigidbody, associatedPlayer.actor, this);
            }

            momentOfDropOfPreviousShell = Time.time;
            currentShellState = CurrentShellState.WAITING_AFTER_DROP;
            // Returns null in every path, whatever the base call produced.
            return null;
        }


        protected IEnumerator ThrowTheShell()
        {
	        //Quickly disable and re-enable weapon to make it reset direction and position
            marioShellDroppableWeapon.PhysicalWeapon.SetActive(true);
	        // The copy is taken while the model is briefly active, so it starts from the hand
	        // pose; the held model is then hidden until Update shows it again.
	        currentCopyOfPhysicalWeaponInHand = CreateExpendableCopyOfPhysicalWeapon();
	        marioShellDroppableWeapon.PhysicalWeapon.SetActive(false);

            currentShellState = CurrentShellState.DOING_DROP_ANIMATION;
            riderAnimScript.LetGoOfDroppableWeapon();
            // The half-second wait lets the let-go animation play before the shell is released and
            // the cooldown begins.
            yield return new WaitForSeconds(.5f);
            ReleaseCopyOfPhysicalWeaponInHand();
        }

        public enum CurrentShellState
        {
	        /// <summary>
	        /// Being held in the rider's hand
	        /// </summary>
            HELD_IN_HAND,
	        /// <summary>
	        /// The specific animation for the rider to release the thrown weapon
	        /// </summary>
            DOING_DROP_ANIMATION,
            /// <summary>
            /// Cooldown after a release; Update leaves it after one second, but only while rounds
            /// remain.
            /// </summary>
            WAITING_AFTER_DROP
        }
}
