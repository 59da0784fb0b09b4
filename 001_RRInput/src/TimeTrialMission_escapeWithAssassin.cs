using System.Collections.ObjectModel;
using BradaNo.Tools.Presentation;
using UnityEngine;


/// <summary>
/// Extended mission used by the first time trial mission in Chapter 2.
/// When the mission runs out of time, the enemy bike (RRAdvancedCar inherits from RRTrafficBike) starts attacking the player with gunmen.
/// This class is used to customize the summoning castle which will release the gunmen and to replace the player bike with the boss bike.
/// </summary>
public class TimeTrialMission_escapeWithAssassin : TimeTrialMission
{
    [PDHeader("ESCAPE-WITH-ASSASSIN STUFF")]
    [Tooltip("This bike will replace the player's bike so we can make it seem like the player stole the assassin's bike")]
    public RRBikeAttributes bikeToReplacePlayersBike;

    [Tooltip("We'll add enemies to the summoner master to have them appear when time runs out.")]
    public RRSummonerMaster sceneSummonerMaster;
    
    private bool gunmenAddedToSummonerMaster;

    #region RRMission
    protected override bool AttemptRRInitializeMission()
    {
        //  first, we call the base AttemptRRInitializeMission. If that fails, we cannot proceed, and will return the failural value (false)

        if (!base.AttemptRRInitializeMission())
        {
            return false;
        }



        //  finally, we replace the player's bike so it can become the assassin's bike
        for (int i = 0; i < RRGameMode.Current.Players.Count; i++)
        {
            //  first, declare the player and players bike as variables for easy use. We have to declare the new bike for easy use too

            RRPlayer thisPlayer = RRGameMode.Current.Players[i];

            RRBikeAttributes existingBikeAttributes = thisPlayer.actor.BikeAttributes;

            RRBikeAttributes newBikeAttributes = Instantiate(bikeToReplacePlayersBike);

            //  Next, we destroy the old body, get the new body, parent it and make it centered

            Destroy(existingBikeAttributes.BodyMeshForGizmoDrawing.gameObject);

            existingBikeAttributes.BodyMeshForGizmoDrawing = newBikeAttributes.BodyMeshForGizmoDrawing;

            newBikeAttributes.BodyMeshForGizmoDrawing.transform.SetParent(existingBikeAttributes.transform);

            newBikeAttributes.BodyMeshForGizmoDrawing.transform.localPosition = Vector3.zero;

            newBikeAttributes.BodyMeshForGizmoDrawing.transform.localRotation = Quaternion.identity;



            //  Next, we destroy the old rear wheel, get the new one, parent it and clear any local rotation on it
            
            Destroy(existingBikeAttributes.rearWheelMesh.gameObject);

            existingBikeAttributes.rearWheelMesh = newBikeAttributes.rearWheelMesh;

            existingBikeAttributes.rearWheelMesh.transform.SetParent(existingBikeAttributes.transform);

            existingBikeAttributes.rearWheelMesh.transform.localRotation = Quaternion.identity;



            //  Next, we destroy the old handle bars and forks (From here on, called the handleBarsAndForksMesh). We get the old one
            //      parent so we can preserve it for the new one, then get the new one (along with its corresponding front wheel),
            //      parent it, and 0 out its local transform

            Transform handleBarsAndForksMeshParent = existingBikeAttributes.handleBarsAndForksMesh.transform.parent;

            Destroy(existingBikeAttributes.handleBarsAndForksMesh.gameObject);

            existingBikeAttributes.handleBarsAndForksMesh = newBikeAttributes.handleBarsAndForksMesh;

            existingBikeAttributes.frontWheelMesh = newBikeAttributes.frontWheelMesh;

            existingBikeAttributes.handleBarsAndForksMesh.transform.SetParent(handleBarsAndForksMeshParent);

            existingBikeAttributes.handleBarsAndForksMesh.transform.localPosition = Vector3.zero;

            existingBikeAttributes.handleBarsAndForksMesh.transform.localRotation = Quaternion.identity;



            //  Next, we replace the old nitro particles with the new one, and make sure its in the correct localPosition for each 
            //      nitro flame

            existingBikeAttributes.NitroParticlesPrefab = newBikeAttributes.NitroParticlesPrefab;

            existingBikeAttributes.NitroLocationLeft.localPosition = newBikeAttributes.NitroLocationLeft.localPosition;
            
            existingBikeAttributes.NitroLocationRight.localPosition = newBikeAttributes.NitroLocationRight.localPosition;


            //  Finally, if this bike had brake lights, we clean them up

            if (existingBikeAttributes.brakeLightLeft)
            {
                Destroy(existingBikeAttributes.brakeLightLeft.gameObject);
            }

            if (existingBikeAttributes.brakeLightRight)
            {
                Destroy(existingBikeAttributes.brakeLightRight.gameObject);
            }

            //  Next, we turn off the low poly bike body, and clean up the LOD Group and its corresponding data

            LODGroup existingBikeLODGroup = existingBikeAttributes.LodGroup;

            if (existingBikeLODGroup != null)
            {
                LOD[] currentLODs = existingBikeLODGroup.GetLODs();

                currentLODs[1].renderers[0].gameObject.SetActive(false);
            }

            Destroy(existingBikeLODGroup);

            // Finally, we destroy the newBikeAttributes, as they are now null and void

            Destroy(newBikeAttributes.gameObject);



            //  Finally, we setup our bike's wheels, nitroflames and powershield as the corresponding actor has these on
            //  SetupWheelsAndHandleBarMeshes is a method in RRBike, but there isn't a way to access the specific bike 
            //      attributes from that class, so we do it from the actor. Because handleBarsAndForks Mesh is part of the bikeAttributes
            //      we need to modify the bikeAttributes to have this method modify our new mesh.

            thisPlayer.actor.Bike.SetupWheelsAndHandleBarMeshes();

            thisPlayer.actor.Bike.SetupNitroFlames();

            thisPlayer.actor.actorStats.powerShieldOnBike = true;

            thisPlayer.actor.SetupPowershieldedBike();

            //  finally, we teach the bike that its a sport bike now

            thisPlayer.actor.BikeAttributes.riderPose = RRBikeAttributes.RiderPose.SportBike;

            thisPlayer.actor.RiderAnim.SetRiderPose(RRBikeAttributes.RiderPose.SportBike);
        }


        return true;
    }
    #endregion

    protected override void OutOfTime()
    {
        //  we want to make sure this data isn't repeatedly applied in case the time trial somehow re-initializes itself

        if (gunmenAddedToSummonerMaster)
        {
            return;
        }

        gunmenAddedToSummonerMaster = true;

        sceneSummonerMaster.totalMaxSummonableAliveAllowed = 20;

        // First we give a warning to the players that enemies are incoming

        ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;

        for (int i = 0; i < players.Count; i++)
        {
            players[i].rrHUD.UI_generalMissionBlinkingLabel.text = I2.Loc.ScriptLocalization.HUD.DangerEnemiesIncoming;

            players[i].rrHUD.NewBlinkingPopup(players[i].rrHUD.UI_generalMissionBlinkingLabel, 7f, true);//how long do we want to make it seem?
        }

          

        Debug.Log("summoning gunmen!", gameObject);
    }
}
