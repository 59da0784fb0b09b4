/*
 * Spawns the horn prefab from the overseer's taunt data as a child of this object and gives its
 * AudioSource to the car, so the car has a horn sound to play. Each missing piece (overseer, taunt
 * data, car reference, prefab, prefab AudioSource) stops setup early, with a warning for all
 * except a missing overseer.
 */
using UnityEngine;
using BradaNo.Tools;

public class AddHonkAudioSourceAsChild : MonoBehaviour
{
    [SerializeField] RRCar car;

    void Start()
    {
        if (Manager<RROverseer>.Instance == null)
        {
            return;
        }

        if (Manager<RROverseer>.Instance.TauntData == null)
        {
            PDLogger.LogWarningFormat(this, "TauntData is inaccessible.\nParent Name: '{0}'", transform.parent.name);
            return;
        }

        if (car == null)
        {
            PDLogger.LogWarningFormat(this, "AddHonkAudioSourceAsChild is missing car reference.\nParent Name: '{0}'", transform.parent.name);
            return;
        }
        
        GameObject horn = Manager<RROverseer>.Instance.TauntData.CarHornPrefab;
        if (horn == null)
        {
            PDLogger.LogWarning(this, "TauntData does not contain a CarHornPrefab.");
            return;
        }

        if (horn.GetComponent<AudioSource>() == null)
        {
            PDLogger.LogWarning(horn, "TauntData CarHornPrefab does not have an audio source.");
            return;
        }

        GameObject hornObject = Instantiate(horn);
        gameObject.AddChild(hornObject, true);
        // The prefab check above means the clone already has an AudioSource, so this call finds
        // that one.
        car.carHornAudioSource = hornObject.GetOrAddComponent<AudioSource>();
    }
}
