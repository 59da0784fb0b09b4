using UnityEngine;

public class PlayerBikeProfile : MonoBehaviour {
    [Tooltip("How much this bike will cost to unlock")]
    public float xpCostToUnlock;
    
    //Many of the following properties are exposed on more than one hierarchy level to aide with upgrades and ease of use.
    //Moreover, the only reason we expose all of them like this is to streamline "upgrading" bikes to fancier and fancier stats through
    //level features
    
    //Always update these when the min and max values are changed
    public const float MinPossibleAcceleration = 500;
    public const float MaxPossibleAcceleration = 1200;
    public const float MinPossibleMaxSpeed = 5;
    public const float MaxPossibleMaxSpeed = 200;
    public const float MinPossibleMaxSpeedNitroSupplement = 2;
    public const float MaxPossibleMaxSpeedNitroSupplement = 100;
    public const float MaxPossibleGrip = 1;
    public const float MinPossibleSteering = 30;
    public const float MaxPossibleSteering = 65;
    public const float MaxPossibleDurability = 85; 
    
    [Tooltip("The top speed the bike can have in meters/sec when it's used by a player")]
    [Range(MinPossibleMaxSpeed, MaxPossibleMaxSpeed)]
    public float PlayerMaxSpeed = MaxPossibleMaxSpeed * 0.5f; 
    [Tooltip("This many meters/second are added to our bike's top speed when we use nitro.  Basically it's a measure of nitro's affect on this particular bike.")]
    [Range(MinPossibleMaxSpeedNitroSupplement, MaxPossibleMaxSpeedNitroSupplement)]
    public float PlayerMaxSpeedNitroSupplement = 20;      //+20 m/s -> more to go fast
    [Tooltip("The higher this number is, the faster the player can accelerate")]
    [Range(MinPossibleAcceleration, MaxPossibleAcceleration)]
    public float PlayerAccelerationBoost = 3000f;
    
    [Range(MinPossibleSteering, MaxPossibleSteering)]
    [Tooltip("This will determine how much the bike can steer when driven by a player PLAYER. Higher values mean more steering ability.")]
    public float PlayerSteerMultiplier = 80f; //coded to (65 for Brawler, 80 for Scout, and 80 for Brute)
    [Tooltip("This will determine how much the bike can steer while holding the handbrake, when driven by a steer when driven by a player PLAYER. Higher values mean more steering ability.  This value is ADDED to the normal steer value to determine the total steer value")]
    public float PlayerHandbrakeSteerSupplement = 80f; //(65 for Brawler, 80 for Scout, and 80 for Brute
    
    //Grip could be the variable name because it's lower=more predictable, but it's only with drifting as it drifts more when lower.
    //So I can't do the upgrade path stuff without adding yet another variable, perceived grip
    [Tooltip("This will determine how much the bike drifts when riden by a PLAYER. The closer this value is to 1, the LESS the bike will drift.")]
    public float PlayerMinHandBrakeSideFriction = 0.96f; //(.99 for Brawler, .98 for Scout, and .96 for Brute)
    
    //Durability vs severeness of hit.
    [Tooltip("This will determine how much damage the player takes when he crashes his bike into a car, tree, etc. Note: Skill tree upgrades will be added on top of this number.")]
    public float PlayerBaseHPLossOnCrash = 30;
    [Tooltip("This will determine how much damage the player takes when he falls into a death zone. Note: Skill tree upgrades will be added on top of this number.")]
    public float PlayerBaseHPLossOnDeathZone = 30;
    /// <summary>Scout:2, Brawler: 2 Brute: 2</summary>
    [Tooltip("The bike's front wheel's sideways friction stiffness.  This won't affect any of the numerically displayed stat")]
    public float PlayerFrontWheelSidewaysFrictionStiffness = 2;
    /// <summary>Scout:2, Brawler: 2 Brute: 2</summary>
    [Tooltip("The bike's rear wheel's sideways friction.  This won't affect any of the numerically displayed stat")]
    public float PlayerRearWheelSidewaysFrictionStiffness = 2;

    public float Grip
    {
        get { 
            return PlayerMinHandBrakeSideFriction; 
        }
    }
    public float Durability
    {
        get { 
            float halfTotalMaxDurabilityLoss = 0.5f * (PlayerBaseHPLossOnDeathZone + PlayerBaseHPLossOnCrash);
            //Shift it
            float result = 100f-halfTotalMaxDurabilityLoss;
            return result;
        }
    }
}
