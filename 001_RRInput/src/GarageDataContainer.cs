/*
 * Holds garage selection data as a ScriptableObject: bike and rider layers, debug picks, and the
 * single-player and multiplayer lists of bikes, riders and weapons, along with maximum stat
 * values. OnEnable turns any null list into an empty one, creates the working lists, and publishes
 * read-only views of the base lists. ReconcileBikeList and ReconcileOnlineBikeList then rebuild
 * the bike views by adding special bikes whose lock condition is open. They depend on the working
 * lists that OnEnable creates, so they must run after it. OnValidate reports missing bike or rider
 * prefabs in the editor.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BradaNo.Tools;
using System.Collections.ObjectModel;
using BradaNo.Tools.Presentation;

public class GarageDataContainer : ScriptableObject
{
    [SerializeField, LayerField] private int bikeLayer = 0;
    [SerializeField, LayerField] private int riderLayer = 0;
    public int BikeLayer { get { return bikeLayer; } }
    public int RiderLayer { get { return riderLayer; } }

    [Header("FOR TESTING USE")]
    [Tooltip("Will be used if the appropriate RRDebug setting is turned on.")]
    [SerializeField] public GarageRider debugRider = null;
    [Tooltip("Will be used if the appropriate RRDebug setting is turned on.")]
    [SerializeField] public GarageBike debugBike = null;

    [Header("IN-GAME USE")]
    [Tooltip("Bikes that will be available for players to select")]
    [SerializeField] private List<GarageBike> selectableBikes = null;
    [Tooltip("Bikes that are not available for every player by default.  These include DLC or promotional bikes.")]
    [SerializeField] List<GarageBike> SpecialBikes = null;
    /// <summary>
    /// Wraps selectableBikes alone until ReconcileBikeList runs; after that it wraps finalBikeList.
    /// </summary>
    public ReadOnlyCollection<GarageBike> SelectableBikes
    {
        get; private set;
    }
    List<GarageBike> finalBikeList;
    /// <summary>
    /// Rebuilds the list from scratch on each call, so calling it again does not add duplicates.
    /// Base bikes come first, then each unlocked special bike in list order. For example, 3 base
    /// bikes and 2 specials with one unlocked give 4 entries. Views already taken from
    /// finalBikeList wrap the same list, so they also see the rebuilt contents.
    /// </summary>
    public void ReconcileBikeList()
    {
        finalBikeList.Clear();
        finalBikeList.AddRange(selectableBikes);
        foreach (GarageBike bike in SpecialBikes)
        {
            if (!bike.LockCondition.IsLocked)
            {
                finalBikeList.Add(bike);
            }
        }
        SelectableBikes = finalBikeList.AsReadOnly();
    }

    [SerializeField]
    public List<GarageRider> selectableRiders = null;
    public ReadOnlyCollection<GarageRider> SelectableRiders
    {
        get; private set;
    }

    [Tooltip("Bikes that will be available for players to select in multiplayer")]
    [SerializeField] List<OnlineBike> multiplayerBikes = null;
    [SerializeField] List<OnlineBike> specialMultiplayerBikes = null;
    public ReadOnlyCollection<OnlineBike> MultiplayerBikes
    {
        get; private set;
    }
    /// <summary>
    /// Working lists that back the multiplayer views; they are created in OnEnable and refilled by
    /// ReconcileOnlineBikeList.
    /// </summary>
    List<OnlineBike> finalOnlineBikeList;
    List<OnlineBike> finalTotalOnlineBikeList;
    List<OnlineBike> allBikes;
    public ReadOnlyCollection<OnlineBike> AllMultiplayerBikes
    {
        get; private set;
    }
    /// <summary>
    /// Produces two views. MultiplayerBikes holds the base bikes plus only the unlocked specials,
    /// and AllMultiplayerBikes holds the base bikes plus every special whatever its lock state. For
    /// example, 4 base bikes and 3 specials with 1 unlocked give 5 and 7 entries.
    /// </summary>
    public void ReconcileOnlineBikeList()
    {
        finalOnlineBikeList.Clear();
        finalOnlineBikeList.AddRange(multiplayerBikes);
        foreach (OnlineBike bike in specialMultiplayerBikes)
        {
            if (!bike.LockCondition.IsLocked)
            {
                finalOnlineBikeList.Add(bike);
            }
        }

        MultiplayerBikes = finalOnlineBikeList.AsReadOnly();

        finalTotalOnlineBikeList.Clear();
        finalTotalOnlineBikeList.AddRange(multiplayerBikes);
        finalTotalOnlineBikeList.AddRange(specialMultiplayerBikes);
        AllMultiplayerBikes = finalTotalOnlineBikeList.AsReadOnly();
    }

    [Tooltip("Riders that will be available for players to select in multiplayer")]
    [SerializeField] List<OnlineRiderAllTeams> multiplayerRiders = null;
    public ReadOnlyCollection<OnlineRiderAllTeams> MultiplayerRiders
    {
        get; private set;
    }

    [Tooltip("Weapons that will be available for players to choose in multiplayer")]
    [SerializeField] List<OnlineWeapon> multiplayerWeapons = null;
    public ReadOnlyCollection<OnlineWeapon> MultiplayerWeapons
    {
        get; private set;
    }

    /// <summary>
    /// Replacing null lists with empty ones lets the views and the reconcile loops run on assets
    /// with unset fields.
    /// </summary>
    private void OnEnable()
    {
        if (selectableBikes == null)
        {
            selectableBikes = new List<GarageBike>();
        }
        SelectableBikes = selectableBikes.AsReadOnly();
        if (SpecialBikes == null)
        {
            SpecialBikes = new List<GarageBike>();
        }
        finalBikeList = new List<GarageBike>();

        if (selectableRiders == null)
        {
            selectableRiders = new List<GarageRider>();
        }
        SelectableRiders = selectableRiders.AsReadOnly();

        if (multiplayerRiders == null)
        {
            multiplayerRiders = new List<OnlineRiderAllTeams>();
        }
        MultiplayerRiders = multiplayerRiders.AsReadOnly();

        if (multiplayerBikes == null)
        {
            multiplayerBikes = new List<OnlineBike>();
        }
        MultiplayerBikes = multiplayerBikes.AsReadOnly();
        finalOnlineBikeList = new List<OnlineBike>();
        finalTotalOnlineBikeList = new List<OnlineBike>();
        // Until ReconcileOnlineBikeList runs, this view holds only the base bikes and leaves out
        // every special bike.
        AllMultiplayerBikes = multiplayerBikes.AsReadOnly();

        if (multiplayerWeapons == null)
        {
            multiplayerWeapons = new List<OnlineWeapon>();
        }
        MultiplayerWeapons = multiplayerWeapons.AsReadOnly();
    }

    /// <summary>
    /// Counts bike and rider entries whose prefab reference is unset. If any are found, it logs an
    /// error naming this asset and calls RRUtility.ErrorPause.
    /// </summary>
    private void OnValidate()
    {
        float numErrors = 0;
        numErrors += selectableBikes.Count(b => b.BikePrefab == null);
        numErrors += selectableRiders.Count(r => r.RiderPrefab == null);
        if (numErrors > 0)
        {
            string errorMessage = string.Format("Found null bikes or riders in {0}. Check for missing references and remove null entries. Something might have been unintentionally broken and the garage will not work until it is addressed.", name);
            PDLogger.LogError(this, errorMessage);
            RRUtility.ErrorPause();
        }
    }

    /// <summary>
    /// Matches by prefab reference and returns the first hit, or the type's default if no weapon in
    /// MultiplayerWeapons uses that prefab.
    /// </summary>
    public OnlineWeapon GetOnlineWeaponFromBase(WeaponBase weapBase)
    {
        return MultiplayerWeapons.FirstOrDefault(w => weapBase == w.WeaponPrefab);
    }

    public int MaxMeleeDamage;
    public int MaxGunDamage;
    public int MaxAmmo;
    public float MaxRange;
    public float MaxFireRate;

    /// <summary>
    /// One multiplayer rider entry, pairing the rider used on the red team with the one used on the
    /// blue team.
    /// </summary>
    [System.Serializable]
    public class OnlineRiderAllTeams
    {
        public OnlineRider RedRider;
        public OnlineRider BlueRider;
    }
}
