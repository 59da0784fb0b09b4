using UnityEngine;

/// <summary>
/// A singleton scriptable object holding the taunts' assets.
/// </summary>
public class TauntDataContainer : ScriptableObject
{
    [SerializeField]
    [Tooltip("Horn added to each car (AddHonkAudioSourceAsChild); needs an AudioSource.")]
    private GameObject carHornPrefab;

    public GameObject CarHornPrefab
    {
        get { return carHornPrefab; }
    }
}
