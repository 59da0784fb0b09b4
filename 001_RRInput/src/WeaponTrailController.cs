using UnityEngine;
using System.Collections;
using BradaNo.Tools;

public class WeaponTrailController : MonoBehaviour
{
    #region MemberFields
        /// <summary>
        /// The weapontrail object associated with this weapon, when we are NOT doing a crit attack
        /// </summary>
    [Tooltip("The weapontrail object associated with this weapon, when we are NOT doing a crit attack")]
        public WeaponTrail nonCritAttackWeaponTrail;

        /// <summary>
        /// The weapontrail object associated with this weapon, that comes on when we ARE doing a crit attack
        /// </summary>
    [Tooltip("The weapontrail object associated with this weapon, that comes on when we ARE doing a crit attack")]
        public WeaponTrail critAttackWeaponTrail;
        
        // the weapontrail that we use by default, if we're just drawing a trail, and having it follow our object
        private WeaponTrail currentWeaponTrail;

        private const float TrailSectionLifetime = .14f;//.14sec

        private Transform myActorForTrailToFollow;
        private bool drawTrail = false;

        private bool freeStanding = true;
    #endregion



    #region Public
        public void SetActorToFollow(Transform actorToFollow)
        {
            myActorForTrailToFollow = actorToFollow;
            freeStanding = false;

            //disable ourselves, because by default we don't want a weapontrail controller to be active until initialized, which will be called whenthe weapon is dynamically retrieved.
            this.enabled = false;
        }

    #endregion

    #region Private
        private void Awake()
        {
            //self-destruct if our non-crit weapontrail object doesn't exist
            if (this.nonCritAttackWeaponTrail == null)
            {
                Debug.LogWarning("No weapon trail object is referenced by weapon " + this.gameObject.name + ".Destroying weapon trail controller");
                RRUtility.ErrorPause();
                Destroy(this);
                return;
            }
            //self-destruct if our crit weapontrail object doesn't exist
            if (this.critAttackWeaponTrail == null)
            {
                Debug.LogWarning("No critical weapon trail object is referenced by weapon " + this.gameObject.name + ".Destroying weapon trail controller");
                RRUtility.ErrorPause();
                Destroy(this);
            }

            //set the current weaponTrail to the crit weapon trail, by default
            currentWeaponTrail = critAttackWeaponTrail;

            //initialize the normal weapon trail, for when we want to draw a non-crit attack weapontrail.
            nonCritAttackWeaponTrail.Initialize();
            nonCritAttackWeaponTrail.gameObject.SetActive(false);
        }

        void Update ( )
        {
            if (false == freeStanding)
            {
                if (myActorForTrailToFollow != null)
                {
                    // handle the drawing of the actual trail
                    if (drawTrail && currentWeaponTrail != null)
                    {
                        currentWeaponTrail.Itterate (Time.time, myActorForTrailToFollow.position );
                    }
                    currentWeaponTrail.UpdateTrailMesh (Time.time, myActorForTrailToFollow.position );
                }
                else
                {
                    drawTrail = false;
                }
            }
        }

        public void StartDrawingCritAttackTrail()
        {
            if (critAttackWeaponTrail == null)
            {
                BradaNo.Tools.PDLogger.LogWarning(this, "Our weapon doesn't have a crit attack weapon trail object!");
            }
            else
            {
                nonCritAttackWeaponTrail.ClearTrail();
                drawTrail = true;
                currentWeaponTrail = critAttackWeaponTrail;
                currentWeaponTrail.SetTrailSectionLifeTime(TrailSectionLifetime);
            }
        }

        public void StartDrawingNonCritAttackTrail()
        {
            if (drawTrail == false)
            {
                drawTrail = true;
                currentWeaponTrail = nonCritAttackWeaponTrail;
                currentWeaponTrail.SetTrailSectionLifeTime(TrailSectionLifetime);
            }
        }


        //allows the existing weapontrail to complete its lifetime before ceasing to draw anymore
        public IEnumerator StopDrawingTrailAfterWaitingSegmentLifetime()
        {
            if(RRGameMode.IsCurrentPlaythroughInitialized == false)
            {
                yield break;
            }
            drawTrail = false;

            yield return new WaitForSeconds(0.154f);
            if(RRGameMode.IsCurrentPlaythroughInitialized == false)
            {
                yield break;
            }
            this.enabled = false;
        }

        //stops a weapontrail without allowing the existing section to decay first
        public void StopDrawingTrailImmediately ()
        {
            drawTrail = false;
            currentWeaponTrail.ClearTrail ();
            this.enabled = false;
        }
    #endregion
}
