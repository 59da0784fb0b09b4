/*
 * Keeps one car taunt set per defined car trigger. OnEnable removes sets with an undefined
 * trigger, creates any missing one, maps each trigger to its set and finally runs every set's
 * OnEnable, which is where newly created car sets get their Taunts view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

[Serializable]
public class CarVoice
{
    [SerializeField, HideInInspector] 
    private int id;
    [SerializeField] 
    private string name;
    [SerializeField]
    private List<CarTauntSet> tauntSets;

    public CarVoice(int id)
    {
        this.id = id;
        // Default name, for example 'Voice 2' for id 2.
        name = "Voice " + this.id;
        tauntSets = new List<CarTauntSet>();
        OnEnable();
    }

    public int ID { get { return id; } }
    public string Name { get { return name; } }
    public ReadOnlyCollection<CarTauntSet> TauntSets { get; private set; }
    public Dictionary<CarTauntSet.TriggerType, CarTauntSet> TauntSetsDict { get; private set; }

    public void OnEnable()
    {
        // Removing first keeps undefined numbers out of the lookup built below.
        tauntSets.RemoveAll(ts => !Enum.IsDefined(typeof(CarTauntSet.TriggerType), ts.Trigger)); 
        var triggers = (CarTauntSet.TriggerType[])Enum.GetValues(typeof(CarTauntSet.TriggerType));
        for (var i = 0; i < triggers.Length; i++)
        {
            if (tauntSets.Exists(m => m.Trigger == triggers[i]) == false)
            {
                tauntSets.Add(new CarTauntSet(triggers[i]));
            }
        }
        TauntSets = tauntSets.AsReadOnly();
        TauntSetsDict = new Dictionary<CarTauntSet.TriggerType, CarTauntSet>();
        for (var i = 0; i < tauntSets.Count; i++)
        {
            // Throws if the stored list repeats a trigger.
            TauntSetsDict.Add(tauntSets[i].Trigger, tauntSets[i]);
        }
        for (var i = 0; i < tauntSets.Count; i++)
        {
            tauntSets[i].OnEnable();
        }
    }
}
