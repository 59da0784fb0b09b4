/*
 * Holds the weighted taunt clips for one actor trigger. OnEnable drops entries with no clip,
 * totals their relative frequencies and orders them from highest to lowest weight, then exposes
 * them through a read-only view. Read Taunts and SumOfFrequencies only after OnEnable has run; the
 * constructor calls it once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

[Serializable]
public class ActorTauntSet
{
    /// <summary>
    /// Values are stored as integers and are not contiguous, so ActorVoice removes stored sets
    /// whose number no longer matches a member.
    /// </summary>
    public enum TriggerType
    {
        EnemyNearby = 0,
        OutgoingAttackLanded = 6,
        OutgoingGrabAttempted = 7,
        IncomingAttackLanded = 8,
        FriendDied = 9,
        EnemyDied = 10,
        OutgoingAttackDeflected = 11,
        IncomingAttackDeflected = 12,
        OutgoingAttackDodged = 13,
        IncomingAttackDodged = 14,
        OutgoingCriticalLanded = 15,
        PlayerWonMission = 16,
        PlayerLostMission = 17,
        FriendlyNearby = 18,
        ActorDied = 19,
    }
    
    [SerializeField, Tooltip("When overridden, you can make this trigger occur more or less often than the global 'default'. This can be used to add 'personality' to individual voices.")]  
    private bool overridGlobalTriggerFrequency;
    [SerializeField, Range(0, 100)]  
    private int localTriggerFrequency = 100;
    [SerializeField] 
    private TriggerType trigger;
    [SerializeField] 
    private List<Taunt> taunts;

    public ActorTauntSet(TriggerType trigger)
    {
        this.trigger = trigger;
        if (taunts == null)
            taunts = new List<Taunt>();
        OnEnable();
    }

    public bool OverrideGlobalTriggerFrequency { get { return overridGlobalTriggerFrequency; } }
    public int LocalTriggerFrequency { get { return localTriggerFrequency; } }
    public TriggerType Trigger { get { return trigger; } }
    public ReadOnlyCollection<Taunt> Taunts { get; private set; }
    public int SumOfFrequencies { get; private set; }

    public void OnEnable()
    {
        taunts.RemoveAll(t => t.Clip == null);
        
        RefreshFrequencySum();
        SortTaunts();
        // Wrapped only after sorting, because SortTaunts may replace the list and the view must
        // point at the final one.
        Taunts = new ReadOnlyCollection<Taunt>(taunts);
    }

    private void RefreshFrequencySum()
    {
        SumOfFrequencies = 0;
        for (var i = 0; i < taunts.Count; i++)
        {
            // Example: weights 50, 30 and 20 give a sum of 100.
            SumOfFrequencies += taunts[i].RelativeFrequency;
        }
    }

    private void SortTaunts()
    {
        var isSorted = true;
        for (var i = 1; i < taunts.Count; i++)
        {
            // Ties count as sorted, so the list is replaced only when some weight exceeds the one
            // before it.
            isSorted &= taunts[i].RelativeFrequency <= taunts[i - 1].RelativeFrequency;
        }

        if (isSorted) return;
        taunts = taunts.OrderByDescending(t => t.RelativeFrequency).ToList();
    }
}
