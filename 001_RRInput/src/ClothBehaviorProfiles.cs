/*
 * Switches the attached Cloth's world velocity and acceleration scales between the values it had
 * at Awake and those of a serialized profile chosen by a trigger, currently only the garage.
 * Initialize snapshots the base values and indexes the profiles by trigger. Scene events from
 * RROverseer then apply the garage profile when the garage scene initializes, and restore the base
 * values when it tears down. The component's own enabled flag tracks whether a profile is active,
 * and that flag gates the per-frame transform-motion clearing in LateUpdate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(Cloth))]
public class ClothBehaviorProfiles : MonoBehaviour
{
    private enum Trigger
    {
        InGarage
    }

    /// <summary>
    /// Holds a trigger plus the Cloth settings to use while it holds; a scale whose toggle is off
    /// leaves the Cloth's current value in place when the profile is applied.
    /// </summary>
    [Serializable]
    private class Profile
    {
        public Trigger trigger;
        public bool ignoreTransformMovement;
        public ToggledFloat worldVelocityScale;
        public ToggledFloat worldAccelerationScale;
    }

    /// <summary>
    /// Pairs a value with an on/off flag; ApplyGarageProfile writes value into the Cloth only when
    /// enabled is true.
    /// </summary>
    public abstract class ToggledValue<T>
    {
        [Tooltip("Disabled options will overwrite existing options when this profile is applied.")]
        public bool enabled;
        public T value;

        public ToggledValue(bool enabled, T value)
        {
            this.enabled = enabled;
            this.value = value;
        }
    }

    [Serializable]
    public class ToggledFloat : ToggledValue<float>
    {
        /// <summary>
        /// Values built by this constructor always start enabled.
        /// </summary>
        public ToggledFloat(float value) : base(true, value)
        { }
    }

    [SerializeField, Tooltip("Disabled options will overwrite existing options when this profile is applied.")]
    private List<Profile> profiles;

    private Cloth cloth;
    private Profile baseProfile;
    private Profile currentProfile;
    private Dictionary<Trigger, Profile> triggerProfileDict;

    private Cloth Cloth
    {
        // Caches the Cloth on first use; RequireComponent ensures the GameObject has one.
        get { return cloth == null ? (cloth = GetComponent<Cloth>()) : cloth; }
    }

    void Initialize()
    {
        // Starts disabled so that LateUpdate, which reads currentProfile, does not run before a
        // profile is applied.
        enabled = false;

        baseProfile = new Profile();
        baseProfile.ignoreTransformMovement = false;
        baseProfile.worldAccelerationScale = new ToggledFloat(Cloth.worldAccelerationScale);
        baseProfile.worldVelocityScale = new ToggledFloat(Cloth.worldVelocityScale);

        triggerProfileDict = new Dictionary<Trigger, Profile>(profiles.Count);
        // Walks the list backwards, so when two entries share a trigger, the one earlier in the
        // list overwrites the later one and wins.
        for (int i = profiles.Count - 1; i >= 0; --i)
        {
            triggerProfileDict[profiles[i].trigger] = profiles[i];
        }
    }

    void RestoreBaseProfile()
    {
        // Restore the base profile.
        currentProfile = null;
        // Disabling stops LateUpdate, which would otherwise dereference the now-null
        // currentProfile.
        enabled = false;

        Cloth.worldAccelerationScale = baseProfile.worldAccelerationScale.value;
        Cloth.worldVelocityScale = baseProfile.worldVelocityScale.value;
    }

    void ApplyGarageProfile()
    {
        // Find profile.
        Profile garageProfile = null;
        triggerProfileDict.TryGetValue(Trigger.InGarage, out garageProfile);
        if (garageProfile != null)
        {
            // Apply the profile.
            if (currentProfile != null)
            {
                // Going back to the base values first means any scale the new profile leaves
                // disabled ends up at its base value rather than at a previous profile's.
                RestoreBaseProfile();
            }

            currentProfile = garageProfile;
            enabled = true;

            if (currentProfile.worldAccelerationScale.enabled)
            {
                Cloth.worldAccelerationScale = currentProfile.worldAccelerationScale.value;
            }

            if (currentProfile.worldVelocityScale.enabled)
            {
                Cloth.worldVelocityScale = currentProfile.worldVelocityScale.value;
            }
        }
    }

    void Awake()
    {
        Initialize();
        // Covers the case where the garage is already the current scene when this component wakes,
        // without waiting for the next InitializingScene event.
        InitializingSceneHandler();
        RROverseer.TearingDownScene += TearingDownSceneHandler;
        RROverseer.InitializingScene += InitializingSceneHandler;
    }

    void OnDestroy()
    {
        // Removes the handlers added in Awake, so the events stop calling into this destroyed
        // component.
        RROverseer.TearingDownScene -= TearingDownSceneHandler;
        RROverseer.InitializingScene -= InitializingSceneHandler;
    }

    void LateUpdate()
    {
        if (currentProfile.ignoreTransformMovement)
        {
            Cloth.ClearTransformMotion();
        }
    }

    void TearingDownSceneHandler()
    {
        // Only undoes the profile when leaving the garage and the active profile is the garage
        // one.
        if (RRScene.Garage.IsCurrent() && currentProfile != null && currentProfile.trigger == Trigger.InGarage)
        {
            RestoreBaseProfile();
        }
    }

    void InitializingSceneHandler()
    {
        if (RRScene.Garage.IsCurrent())
        {
            ApplyGarageProfile();
        }
    }

}
