/*
 * Grants nitro, jump-jet fuel or health when the base pickup class calls GiveResourceToPlayer,
 * then shows a colored popup and hands back to the base. Offline the inspector amount is used
 * directly. Online the amount is recomputed from the player's race position, and nitro is scaled
 * by the local actor's class bonus. The pickup's position is then sent to the server for
 * verification. A JUMPJET pickup on an actor without jump jets first creates, sets up and actuates
 * an empty pack.
 */
using UnityEngine;
using BradaNo.Tools.Presentation;
using System.Text;

public class ResourcePickup : PickupBase
{
    [Tooltip("The type of resource for this particular pickup")]
    [PDHeader("Resource Pickup")]
    public PickupType pickupType;

    public enum PickupType
    {
        NITRO,
        JUMPJET,
        HEALTH,
        WEAPON_DURABILITY
    }

    public int amountOfResourceToAdd;
    CodeStage.AntiCheat.ObscuredTypes.ObscuredInt amountOfResourceToAdd_online;
    CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat multiplierForNonHelmetedPlayers_online;

    /// <summary>
    /// Reads and writes the plain int offline and the ObscuredInt online. Writes made while
    /// granting a pickup, including clamps, go back into that field, so offline they change this
    /// pickup's serialized amount.
    /// </summary>
    int AmountOfResourceToAdd
    {
        get 
        {
            if (OnlineMultiplayerController.onlineModeOn) 
            { return amountOfResourceToAdd_online;}
            else 
            { return amountOfResourceToAdd;}
        }
        set 
        {
            if (OnlineMultiplayerController.onlineModeOn) 
            { amountOfResourceToAdd_online = value;}
            else 
            { amountOfResourceToAdd = value;}
        }
    }

    const string plusSign = "+";
    const string jumpJetFuelText = " Jumpjet Fuel";
    const string NitroText = " Nitro";
    const string HealthText = " Health";

    #region Setup
    void Start()
    {
        // Online pickups register with the controller's pickup list.
        if (OnlineMultiplayerController.onlineModeOn) 
        { SetUpPickupForOnline();}
    }
    #endregion

    #region Online
    void SetUpPickupForOnline()
    {
        OnlineMultiplayerController.Instance.resourcePickups.Add(this);
    }
    #endregion

    protected override void GiveResourceToPlayer(RRPlayer player)
    {
        if (OnlineMultiplayerController.onlineModeOn)
        {
            // The synced position plus one is treated as a 1-based place. First place gets 10, and
            // any other place p gets 5 + 7p; second gets 19 and third gets 26.
            int syncRacePosition = player.actor.myMultiplayerActorControllerScript.syncRacePosition + 1;
            if (syncRacePosition == 1)
            { AmountOfResourceToAdd = 10;}
            else 
            { AmountOfResourceToAdd = 5 + syncRacePosition * 7;}

            if (pickupType == PickupType.NITRO)
            { AmountOfResourceToAdd = Mathf.FloorToInt((float)AmountOfResourceToAdd * OnlineMultiplayerController.Instance.localActorOnThisComputer.RiderAttributes.onlineClassBonuses.nitroGain);}

            //Check that the pickup is within an acceptable range of where it should be... IE we're not cheating...
            CodeStage.AntiCheat.ObscuredTypes.ObscuredVector3 pickupPosition = gameObject.transform.position;
            // The obscured copy is cast back to a plain Vector3 for the server command.
            OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.CallCmdTellServerIHitAResourcePickupForVerification((Vector3)pickupPosition);
        }
        StringBuilder newPopupString = new StringBuilder();
        Color popupColor = Color.black;
        switch (pickupType)
        {
            case PickupType.NITRO:
                // Never grants more than the player's maximum nitro, truncated to an int.
                if (AmountOfResourceToAdd > player.stats.actualMaxNitro) 
                { AmountOfResourceToAdd = (int)player.stats.actualMaxNitro;}
                player.stats.AddToNitro(AmountOfResourceToAdd);

                //just for displaying in the resource pickup popup text...
                newPopupString.Append(plusSign);
                newPopupString.Append(AmountOfResourceToAdd);
                newPopupString.Append(NitroText);
                popupColor = Color.cyan;
                break;
            case PickupType.JUMPJET:
                if (player.actor.jumpJets == null)
                {
                    // SetupJumpJets fills a player's tank. ResetJumpJetFuel(0) then empties it for
                    // the local actor, so this pickup's amount becomes the starting fuel; for
                    // example, 26 gives 0.26.
                    JumpJetsScript newJumpJets = (JumpJetsScript)Instantiate(BradaNo.Tools.Manager<RROverseer>.Instance.GeneralData.JumpJetsPrefab);
                    newJumpJets.SetupJumpJets(player.actor);
                    player.actor.jumpJets = newJumpJets;
                    player.actor.jumpJets.RRActuate();
                    player.actor.jumpJets.ResetJumpJetFuel(0);
                    BradaNo.Tools.Manager<TutorialsScript>.Instance.DisplayJumpJetsTutorial();
                }
                // 100 is a full tank on AddToJumpJetFuel's percent scale, so the popup never shows
                // more than that.
                if (AmountOfResourceToAdd > 100) 
                { AmountOfResourceToAdd = 100;}
                player.actor.jumpJets.AddToJumpJetFuel(AmountOfResourceToAdd);

                //just for displaying in the resource pickup popup text...
                newPopupString.Append(plusSign);
                newPopupString.Append(AmountOfResourceToAdd);
                newPopupString.Append(jumpJetFuelText);
                popupColor = Color.green; 
                break;
            case PickupType.HEALTH:
                //Players with no health gain don't actually gain health because they have no health gain! Whaaaat?!?! Yeah it's not a bug...
                if (player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.NO_HEALTH_GAIN || player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.HANS || player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.ZOMBIE)
                {
                    // These profiles still get a popup, but with a fixed zero amount and no health
                    // change.
                    newPopupString.Append("+0 Health");
                    popupColor = Color.red;
                }
                else
                {
                    player.health.AddToCurrentHealth(AmountOfResourceToAdd);

                    //just for displaying in the resource pickup popup text...
                    newPopupString.Append(plusSign);
                    newPopupString.Append(AmountOfResourceToAdd);
                    newPopupString.Append(HealthText);
                    popupColor = Color.red;
                }
                break;
            default:
                // WEAPON_DURABILITY lands here, so it logs an error and still shows an empty black
                // popup below.
                BradaNo.Tools.PDLogger.LogErrorFormat(this, "Unimplemented {0}: {1}", pickupType.GetType(), pickupType);
                break;
        }

        //Keep this line and everything below it for both single and multiplayer... We should create a popup showing the player what they picked up...
        PopupNumberCanvas.CreateNewPopup(player.actor.VehicleTransform.position + Vector3.up, player.actor, newPopupString.ToString(), popupColor);
        // The base implementation runs after the popup for every pickup type.
        base.GiveResourceToPlayer(player);
    }



}
