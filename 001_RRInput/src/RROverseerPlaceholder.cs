/*
 * Stands in for the overseer in a scene: on waking it spawns the overseer prefab at its own
 * position and rotation unless an overseer instance is already registered, then destroys its own
 * game object.
 */
using BradaNo.Tools;
using UnityEngine;

public class RROverseerPlaceholder : Manager<RROverseerPlaceholder>
{
    [SerializeField]
    [Tooltip("The overseer prefab that we'll instantiate (if conditions are right)")]
    private RROverseer overseerPrefab;

    public RROverseer OverseerPrefab { get { return overseerPrefab; } }

    protected override bool Awake()
    {
        if (!base.Awake())
            return false;

        InstantiateOverseer();
        return true;
    }

    private void OnValidate()
    {
        Manager<RROverseerPlaceholder>.Instance = this;
    }

    private void InstantiateOverseer()
    {
        // We can only have 1 overseer.
        if (Manager<RROverseer>.Instance == null)
        {
            UnityEngine.Debug.Log("Instantiating a new overseer");
            Instantiate(overseerPrefab, transform.position, transform.rotation);
        }

        // Runs whether or not a new overseer was spawned, so the placeholder is removed in both
        // cases.
        Destroy(gameObject);
    }
}
