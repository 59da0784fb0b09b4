/*
 * Precomputes Animator parameter and state-tag IDs once, during static initialization, by hashing
 * each name with Animator.StringToHash, so callers can pass an int to Animator methods instead of
 * a string on every call. Every field is a static readonly int rather than a const, because the
 * hash is computed at runtime. The string literal, not the field name, is what ties a field to an
 * animator controller: it must match the parameter or tag name exactly, including case, or the ID
 * matches nothing in that controller.
 */
using UnityEngine;

public static class AnimHash
{
    #region Script Triggers And Bools

    /// <summary>
    /// The L and R names hash to different IDs, so each side is its own parameter and can be set
    /// independently of the other.
    /// </summary>
    public static readonly int DropDroppableWeaponL = Animator.StringToHash("DropDroppableWeaponL");
    public static readonly int DropDroppableWeaponR = Animator.StringToHash("DropDroppableWeaponR");

    /// <summary>
    /// The field is BikeSpeedFloat but the hashed name is just "BikeSpeed"; the Float, Bool and
    /// Trigger suffixes on field names play no part in the hash, so only the string has to match
    /// the controller.
    /// </summary>
    public static readonly int BikeSpeedFloat = Animator.StringToHash("BikeSpeed");
    public static readonly int BikeStopped = Animator.StringToHash("BikeStopped");
    public static readonly int ChopperStyleFloat = Animator.StringToHash("ChopperStyle");

    /// <summary>
    /// Four separate direction IDs; the field names match the hashed strings apart from the Trigger
    /// suffix.
    /// </summary>
    public static readonly int RightSideTrigger = Animator.StringToHash("RightSide");
    public static readonly int LeftSideTrigger = Animator.StringToHash("LeftSide");
    public static readonly int InFrontTrigger = Animator.StringToHash("InFront");
    public static readonly int InBackTrigger = Animator.StringToHash("InBack");

    /// <summary>
    /// Kick and KickSlow are distinct strings and so distinct IDs, not one parameter with two
    /// speeds.
    /// </summary>
    public static readonly int KickTrigger = Animator.StringToHash("Kick");
    public static readonly int KickSlowTrigger = Animator.StringToHash("KickSlow");
    public static readonly int HighAttackTrigger = Animator.StringToHash("HighAttack");
    public static readonly int StabStunBatonTrigger = Animator.StringToHash("StabStunBaton");
    public static readonly int DeflectTrigger = Animator.StringToHash("Deflect");
    public static readonly int CrouchTrigger = Animator.StringToHash("Crouch");
    /// <summary>
    /// Field and parameter names differ here: HeadSlamTrigger hashes "DoHeadSlam". When searching a
    /// controller for a parameter, search by the string, not by the field name.
    /// </summary>
    public static readonly int HeadSlamTrigger = Animator.StringToHash("DoHeadSlam");
    public static readonly int GrabTrigger = Animator.StringToHash("Grab");
    public static readonly int GrabAttemptFailedTrigger = Animator.StringToHash("GrabAttemptFailed");
    public static readonly int GrabHeldTrigger = Animator.StringToHash("GrabHeld");
    /// <summary>
    /// Also named differently: GrabReleasedTrigger hashes "ReleaseGrab", with the words in the
    /// opposite order.
    /// </summary>
    public static readonly int GrabReleasedTrigger = Animator.StringToHash("ReleaseGrab");
    /// <summary>
    /// Word order is swapped again: OnlineKickBool hashes "KickOnline" and OnlineAttackBool hashes
    /// "AttackOnline".
    /// </summary>
    public static readonly int OnlineKickBool = Animator.StringToHash("KickOnline");
    public static readonly int OnlineAttackBool = Animator.StringToHash("AttackOnline");

    /// <summary>
    /// Four speed tiers, Fast, Slow, VerySlow and Slowest, each hashed as its own ID.
    /// </summary>
    public static readonly int FastWeaponTrigger = Animator.StringToHash("FastWeapon");
    public static readonly int SlowWeaponTrigger = Animator.StringToHash("SlowWeapon");
    public static readonly int VerySlowWeaponTrigger = Animator.StringToHash("VerySlowWeapon");
    public static readonly int SlowestWeaponTrigger = Animator.StringToHash("SlowestWeapon");
    public static readonly int GunKickBackTrigger = Animator.StringToHash("GunKickBack");
    public static readonly int CockShotgunTrigger = Animator.StringToHash("CockShotgun");
    public static readonly int CockGrenadeLauncherTrigger = Animator.StringToHash("CockGrenadeLauncher");
    public static readonly int AttachStickyBombTrigger = Animator.StringToHash("AttachStickyBomb");

    public static readonly int ThanosRaiseGauntletBool = Animator.StringToHash("ThanosRaiseGauntlet");
    public static readonly int ThanosLowerGauntletTrigger = Animator.StringToHash("ThanosLowerGauntlet");
    public static readonly int ThanosSnapTrigger = Animator.StringToHash("ThanosSnap");
    /// <summary>
    /// Hashes "ThanosSnap_WhileShowing", not a name built from the field; the underscore and exact
    /// wording must be kept, since any changed character gives a different ID.
    /// </summary>
    public static readonly int ThanosSnapWhileGauntletIsRaisedTrigger = Animator.StringToHash("ThanosSnap_WhileShowing");

    /// <summary>
    /// This field has no type suffix, unlike most of its neighbours; the hash is the same either
    /// way.
    /// </summary>
    public static readonly int ReachUpToGrabThrowableWeaponFromAir = Animator.StringToHash("ReachUpToGrabThrowableWeaponFromAir");
    public static readonly int HoldUpThrowableWeaponInRightHandBool = Animator.StringToHash("HoldUpThrowableWeaponInRightHand");
    public static readonly int HoldUpThrowableWeaponInLeftHandBool = Animator.StringToHash("HoldUpThrowableWeaponInLeftHand");
    public static readonly int StopAimingUgandaShield = Animator.StringToHash("StopAimingUgandaShield");
    public static readonly int ThrowWeaponForwardsRightTrigger = Animator.StringToHash("ThrowWeaponForwardsRight");
    public static readonly int ThrowWeaponBackwardsRightTrigger = Animator.StringToHash("ThrowWeaponBackwardsRight");
    public static readonly int ThrowWeaponSidewaysRightTrigger = Animator.StringToHash("ThrowWeaponSidewaysRight");
    public static readonly int ThrowWeaponForwardsLeftTrigger = Animator.StringToHash("ThrowWeaponForwardsLeft");
    public static readonly int ThrowWeaponBackwardsLeftTrigger = Animator.StringToHash("ThrowWeaponBackwardsLeft");
    public static readonly int ThrowWeaponSidewaysLeftTrigger = Animator.StringToHash("ThrowWeaponSidewaysLeft");
    public static readonly int ThrowWeaponAcrossBodyLeftTrigger = Animator.StringToHash("ThrowWeaponAcrossBodyLeft");
    public static readonly int ThrowWeaponAcrossBodyRightTrigger = Animator.StringToHash("ThrowWeaponAcrossBodyRight");
    public static readonly int HoldDroppableTrigger = Animator.StringToHash("HoldDroppable");
    public static readonly int DropDroppableTrigger = Animator.StringToHash("DropDroppable");
    
    /// <summary>
    /// Hashes the short name "Horizontal"; CounterLean, by contrast, keeps the same name in field
    /// and string.
    /// </summary>
    public static readonly int HorizontalLeanFloat = Animator.StringToHash("Horizontal");
    public static readonly int CounterLeanFloat = Animator.StringToHash("CounterLean");

    public static readonly int GetAttackedHeadTrigger = Animator.StringToHash("AttackedHead");
    /// <summary>
    /// Hashing is case-sensitive, so "AttackedHead_smallReaction" must keep its lowercase s; it is
    /// a separate ID from "AttackedHead" above.
    /// </summary>
    public static readonly int GetAttackedHeadTriggerSmallreaction = Animator.StringToHash("AttackedHead_smallReaction");
    public static readonly int GetAttackedBodyTrigger = Animator.StringToHash("AttackedBody");
    public static readonly int GetShotTrigger = Animator.StringToHash("GetShot");
    public static readonly int GetKickedTrigger = Animator.StringToHash("Kicked");
    public static readonly int GetElectrocutedTrigger = Animator.StringToHash("GetElectrocuted");
    public static readonly int LookingBehindBool = Animator.StringToHash("LookingBehind");
    public static readonly int GetGrabbedTrigger = Animator.StringToHash("GetGrabbed");
    public static readonly int GetHeadSlammedTrigger = Animator.StringToHash("GetHeadSlammed");
    public static readonly int GetReleasedFromGrabTrigger = Animator.StringToHash("GetReleasedFromGrab");
    public static readonly int BreakGrabTrigger = Animator.StringToHash("BreakGrab");
    public static readonly int DeflectedTrigger = Animator.StringToHash("AttackDeflected");
    public static readonly int DeflectedPartialTrigger = Animator.StringToHash("AttackDeflectedPartial");
    public static readonly int FlinchFromShotSmallTrigger = Animator.StringToHash("FlinchFromShotSmall");
    public static readonly int FlinchFromShotBigTrigger = Animator.StringToHash("FlinchFromShotBig");
    public static readonly int JostleForwardTrigger = Animator.StringToHash("JostleForward");
    public static readonly int LandFromJumpTrigger = Animator.StringToHash("LandFromJump");
    public static readonly int StandOnBikeBool = Animator.StringToHash("StandOnBike");
    public static readonly int GrabBrokenTrigger = Animator.StringToHash("GrabBroken");
    public static readonly int RespawnTrigger = Animator.StringToHash("Respawn");

    public static readonly int DrawWeaponFromBackTrigger = Animator.StringToHash("DrawWeaponFromBack");
    public static readonly int DrawWeaponFromLeftHipTrigger = Animator.StringToHash("DrawWeaponFromLeftHip");
    public static readonly int DrawWeaponFromRightHipTrigger = Animator.StringToHash("DrawWeaponFromRightHip");
    public static readonly int DrawWeaponFromBikeTrigger = Animator.StringToHash("DrawWeaponFromBike");

    public static readonly int AimingGunBool = Animator.StringToHash("AimingGun");
    /// <summary>
    /// Hashed under the short names "AimX" and "AimY", which differ from the field names
    /// GunAimXFloat and GunAimYFloat.
    /// </summary>
    public static readonly int GunAimXFloat = Animator.StringToHash("AimX");
    public static readonly int GunAimYFloat = Animator.StringToHash("AimY");
    public static readonly int AimOnLeftHemiBool = Animator.StringToHash("AimOnLeftHemi");
    #endregion

    // --------------------- Hashes For Mecanim State Behaviours ------------//

    public static readonly int tagHashWeaponSwing = Animator.StringToHash("weaponSwing");
    /// <summary>
    /// Tag names are lowercase: "kick" here and "Kick" in KickTrigger hash to different IDs, so the
    /// tag and the trigger cannot be used in place of each other.
    /// </summary>
    public static readonly int tagHashKick = Animator.StringToHash("kick");

    #region Redundant Hash Values Temp
    // There's a file ("Acc_Man_RipRoar.controller") that still uses the old, redundant hashes.
    public static readonly int HighAttackFastR = Animator.StringToHash("HighAttackFastR");
    /// <summary>
    /// Each of the four speed tiers has an R and an L name, with extra Chopper variants only for
    /// VerySlow; all ten are hashed like the rest at static initialization.
    /// </summary>
    public static readonly int HighAttackFastL = Animator.StringToHash("HighAttackFastL");
    public static readonly int HighAttackSlowR = Animator.StringToHash("HighAttackSlowR");
    public static readonly int HighAttackSlowL = Animator.StringToHash("HighAttackSlowL");
    public static readonly int HighAttackVerySlowR = Animator.StringToHash("HighAttackVerySlowR");
    public static readonly int HighAttackVerySlowL = Animator.StringToHash("HighAttackVerySlowL");
    public static readonly int HighAttackSlowestR = Animator.StringToHash("HighAttackSlowestR");
    public static readonly int HighAttackSlowestL = Animator.StringToHash("HighAttackSlowestL");
    public static readonly int HighAttackVerySlowRChopper = Animator.StringToHash("HighAttackVerySlowRChopper");
    public static readonly int HighAttackVerySlowLChopper = Animator.StringToHash("HighAttackVerySlowLChopper");
    #endregion

}
