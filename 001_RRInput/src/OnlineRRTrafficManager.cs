/*
 * Traffic in an online game. The server drives the cars; at a set interval it sends each pooled car's current road
 * node (or the off-track mark for a car it took off the road) and clients move their copies to match. The server's
 * console sets the density (metres between cars; 0 clears the road), the most cars at once and the update interval.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings(channel = 1, sendInterval = 0.5f)]
public partial class OnlineRRTrafficManager : NetworkBehaviour
{
    public static OnlineRRTrafficManager Instance { get; private set; }

    /// <summary>Node index sent for a car that is not on the track.</summary>
    public readonly uint indexToSetCarsToWhenTheyAreOffTheTrack = 9999;

    /// <summary>The current road node of each pooled car, by pool index, as the server last sent it.</summary>
    public List<uint> syncCarCurrentNodeList = new List<uint>();

    public float speedOfMultiplayerCars = 20f;
    public int maxNumberOfCarsAllowedOnTrack = 20;
    public int howOftenEachCarSendsUpdateInSeconds = 1;

    [SyncVar]
    public int syncMetersBetweenCars = 60;

    private float timeOfLastUpdate;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>Metres between cars on the road; 0 takes every car off.</summary>
    public void SetTrafficToNewDensity(int metersBetweenCars)
    {
        NetworksyncMetersBetweenCars = Mathf.Max(0, metersBetweenCars);
        SendCarNodes_server();
    }

    private void Update()
    {
        if (!OnlineMultiplayerController.onlineModeOn || !OnlineMultiplayerController.Instance.thisComputerIsServer)
        {
            return;
        }
        if (Time.time - timeOfLastUpdate < howOftenEachCarSendsUpdateInSeconds)
        {
            return;
        }
        SendCarNodes_server();
    }

    /// <summary>Sends the node of every pooled car; cars past the allowed number, or all of them when density is 0, are off the track.</summary>
    void SendCarNodes_server()
    {
        timeOfLastUpdate = Time.time;
        MultiplayerCarSync[] cars = FindObjectsOfType<MultiplayerCarSync>();
        int allowed = syncMetersBetweenCars == 0 ? 0 : maxNumberOfCarsAllowedOnTrack;
        foreach (MultiplayerCarSync carSync in cars)
        {
            int index = carSync.myIndexWithinCarPool;
            if (index < 0)
            {
                continue;
            }
            RRCar car = carSync.GetComponent<RRCar>();
            uint node = indexToSetCarsToWhenTheyAreOffTheTrack;
            if (index < allowed && car != null && car.IsCarRRActuated && car.roadPosition != null)
            {
                node = (uint)Mathf.Max(0, car.roadPosition.PrevNodeIndex);
            }
            CallRpcSetCarNode(index, node);
        }
    }

    [ClientRpc]
    void RpcSetCarNode(int carIndex, uint node)
    {
        while (syncCarCurrentNodeList.Count <= carIndex)
        {
            syncCarCurrentNodeList.Add(indexToSetCarsToWhenTheyAreOffTheTrack);
        }
        syncCarCurrentNodeList[carIndex] = node;
    }
}
