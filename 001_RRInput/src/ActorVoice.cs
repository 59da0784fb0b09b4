/*
 * Gives one actor voice exactly one taunt set per defined trigger. OnEnable discards stored sets
 * with an unknown trigger number, adds an empty set for each trigger still missing, builds a
 * trigger-keyed lookup and then refreshes every set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

[Serializable]
public class ActorVoice
{
    [SerializeField, HideInInspector] 
    private int id;
    [SerializeField] 
    private string name;
    [SerializeField]
    private List<ActorTauntSet> tauntSets;

    public ActorVoice(int id)
    {
        this.id = id;
        // For id 3 the default name is 'Voice 3'.
        name = "Voice " + this.id;
        tauntSets = new List<ActorTauntSet>();
        OnEnable();
    }

    public int ID { get { return id; } }
    public string Name { get { return name; } }
    public ReadOnlyCollection<ActorTauntSet> TauntSets { get; private set; }
    public Dictionary<ActorTauntSet.TriggerType, ActorTauntSet> TauntSetsDict { get; private set; }

    public void OnEnable()
    {
        tauntSets.RemoveAll(ts => !Enum.IsDefined(typeof(ActorTauntSet.TriggerType), ts.Trigger)); 
        var triggers = (ActorTauntSet.TriggerType[])Enum.GetValues(typeof(ActorTauntSet.TriggerType));
        for (var i = 0; i < triggers.Length; i++)
        {
            if (tauntSets.Exists(m => m.Trigger == triggers[i]) == false)
            {
                tauntSets.Add(new ActorTauntSet(triggers[i]));
            }
        }
        TauntSets = tauntSets.AsReadOnly();
        TauntSetsDict = new Dictionary<ActorTauntSet.TriggerType, ActorTauntSet>();
        for (var i = 0; i < tauntSets.Count; i++)
        {
            // Dictionary.Add throws if two stored sets share a trigger, so the list must hold each
            // trigger once.
            TauntSetsDict.Add(tauntSets[i].Trigger, tauntSets[i]);
        }
        for (var i = 0; i < tauntSets.Count; i++)
        {
            // Runs after the lookup is built, so each set's Taunts and sum are refreshed.
            tauntSets[i].OnEnable();
        }
    }
}
