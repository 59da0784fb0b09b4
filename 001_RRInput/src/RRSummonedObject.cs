/*
 * Stores the inspector settings for summoning a vehicle: whether summoning starts on its own after
 * a wait, how long that wait is, the gap between summons, which participant to spawn and how many.
 * The class only keeps these values and returns them through getters; no summoning logic runs in
 * it.
 */
using UnityEngine;

public class RRSummonedObject : MonoBehaviour
{
    [SerializeField]
    [Tooltip("If this is true, this summoner will automatically start summoning its objects, after the scene starts running.")]
    private bool autoStartSummoningAfterASetTime = false;
    [SerializeField]
    [Tooltip("If we want this summoner to summon its objects after a set duration from the scene start time, this is how long it will wait.")]
    private float timeToWaitBeforeAutoSummon;
    [SerializeField]
    [Tooltip("How much time we'll wait between 'summoning' each object in our list")]
    public float timeBetweenSummons;
    [SerializeField]
    [Tooltip("How much time we'll wait between 'summoning' each object in our list")]
    private RRParticipant vehicleToSpawn;
    [SerializeField]
    [Tooltip("How many of this vehicle are we going to summon")]
    private float howManyToSummon;

    /// <summary>
    /// Getters for all properties
    /// </summary>
    public bool AutoStartSummoningAfterASetTime
    {
        get { return autoStartSummoningAfterASetTime; }
    }

    /// <summary>
    /// The count is stored as a float, so callers read it as a float value.
    /// </summary>
    public float HowManyToSummon
    {
        get { return howManyToSummon; }
    }

    public RRParticipant VehicleToSpawn
    {
        get { return vehicleToSpawn; }
    }

    public float TimeBetweenSummons
    {
        get { return timeBetweenSummons; }
    }

    public float TimeToWaitBeforeAutoSummon
    {
        get { return timeToWaitBeforeAutoSummon; }
    }
}
