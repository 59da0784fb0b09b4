/*
 * Keeps reusable instances of configured prefabs, keyed by prefab name, so gameplay can reuse
 * objects instead of creating new ones. Playthrough initialization registers each element and,
 * unless a debug flag is set, creates its amountToSpawn copies under this transform. Spawn takes a
 * stored instance, positions it and resets it, or instantiates a new one when the pool is empty or
 * the prefab is not registered. Despawn hands matching objects back to their list and destroys the
 * rest. Every pooled object the pool creates is recorded so teardown can destroy it, and
 * initialization must run first because Spawn and Despawn rely on the dictionary it fills.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using BradaNo.Tools;

public class RRSpawnPool : RRPlaythroughManagerBase<RRSpawnPool> {
    [Serializable]
    public class SpawnPoolElement {
        public GameObject prefabToSpawn;
        public int amountToSpawn;
        public bool keepEnabled;
        /// <summary>
        /// Holds the instances available for Spawn; it is runtime-only and is created or emptied at
        /// initialization.
        /// </summary>
        [NonSerialized] public List<GameObject> spawnableObjects;
    }

    [SerializeField, Tooltip("The road redemption spawn pool!")]
    private SpawnPoolElement[] spawnPoolElements;
    private Transform unpooledContainer;
    private Transform despawnContainer;

    /// <summary>
    /// Spawn and Despawn look up by object name, which is why every pooled instance is renamed to
    /// its prefab's name. Two elements with the same prefab name would make Add throw at
    /// initialization.
    /// </summary>
    private Dictionary<string, SpawnPoolElement> spawnPoolDictionary = new Dictionary<string, SpawnPoolElement>();
    /// <summary>
    /// Objects destroyed at teardown, including the PhysicalWeapon object of any WeaponBase, which
    /// is added next to its owner.
    /// </summary>
    private List<GameObject> spawnedObjects = new List<GameObject>(50);

    /// <summary>
    /// Unity Callback
    /// </summary>
    void OnLevelWasLoaded(int level) {
        // Drops the reference so the next unpooled Spawn builds a new container rather than
        // reusing the one from the previous level.
        unpooledContainer = null;
    }

    #region RRManagerBaseFuncs
    protected override bool AttemptToRRInitializeForPlaythrough() {
        if(despawnContainer == null) {
            despawnContainer = transform.AddNewChild("Despawned");
        }

        // Clearing lets a later playthrough initialize again without Add throwing on keys that
        // already exist.
        this.spawnPoolDictionary.Clear();

        for(int i = 0; i < spawnPoolElements.Length; i++) {
            SpawnPoolElement element = spawnPoolElements[i];
            // Elements with no prefab are never registered, so spawns of them go down the unpooled
            // path.
            if(element.prefabToSpawn != null) {
                if(element.spawnableObjects == null) {
                    element.spawnableObjects = new List<GameObject>(element.amountToSpawn);
                } else {
                    element.spawnableObjects.Clear();
                }

                this.spawnPoolDictionary.Add(element.prefabToSpawn.name, element);

                // With the flag set, the element is registered with an empty list, so each Spawn
                // instantiates on demand.
                if(RRDebug.DisableSpawnPoolInitSetup == false) {
                    for(int j = 0; j < element.amountToSpawn; j++) {
                        GameObject spawnedObject = UnityEngine.Object.Instantiate(element.prefabToSpawn);
                        spawnedObject.name = element.prefabToSpawn.name;

                        WeaponBase weaponComponent = spawnedObject.GetComponent<WeaponBase>();
                        if(weaponComponent != null) {
                            spawnedObjects.Add(weaponComponent.PhysicalWeapon.gameObject);
                        }

                        spawnedObjects.Add(spawnedObject);

                        RagdollController ragdollComponent = spawnedObject.GetComponent<RagdollController>();
                        if(ragdollComponent != null) {
                            ragdollComponent.RRInitialize();
                        }

                        spawnedObject.transform.parent = this.transform;
                        element.spawnableObjects.Add(spawnedObject);
                        // keepEnabled instances stay active while they sit in the pool.
                        if(element.keepEnabled == false) {
                            spawnedObject.SetActive(false);
                        }
                    }
                }
            }
        }

        return true;
    }

    protected override bool AttemptRRTeardownForPlaythrough() {
        for(int i = 0; i < spawnedObjects.Count; i++) {
            Destroy(spawnedObjects[i]);
        }
        spawnedObjects.Clear();

        return true;
    }
    #endregion

    private void DoSpecialRespawnFunctions(GameObject respawnedObject) {
        ParticleSystem partComponent = respawnedObject.GetComponent<ParticleSystem>();
        // Resets per-spawn state. A playOnAwake particle system is played again, light and flare
        // fades go back to their starting values, and a DestroyAfterTime timer is restarted as a
        // coroutine owned by this pool.
        if(partComponent != null && partComponent.playOnAwake == true) {
            partComponent.Play();
        }

        LightFadeScript lightfade = respawnedObject.GetComponent<LightFadeScript>();
        if(lightfade != null) {
            lightfade.ResetLightToInitIntensity();
        }

        LensFlareFadeOutScript lensFlareFade = respawnedObject.GetComponent<LensFlareFadeOutScript>();
        if(lensFlareFade != null) {
            lensFlareFade.ResetLensFlareToInitBrightness();
        }

        DestroyAfterTime destroyTimer = respawnedObject.GetComponent<DestroyAfterTime>();
        if(destroyTimer != null) {
            StartCoroutine(destroyTimer.DestroyAfterSeconds());
        }

        RagdollController ragdollController = respawnedObject.GetComponent<RagdollController>();
        if(ragdollController != null) {
            // A ragdoll is initialized again only when DEBUG_IsOptimized is true.
            if(ragdollController.DEBUG_IsOptimized == true) {
                ragdollController.RRInitialize();
            }
        }
    }

    /// <summary>
    /// The transform that will contain all our spawned objects
    /// </summary>
    public Transform SpawnPoolContainer {
        get {
            return this.transform;
        }
    }


    /// <summary>
    /// Used to spawn objects from our pool
    /// </summary>
    public UnityEngine.Object Spawn(UnityEngine.Object prefab, bool activate = true) {
        return Spawn(prefab, Vector3.zero, Quaternion.identity, activate);
    }

    /// <summary>
    /// prefab may be a GameObject or a component. The lookup uses its name, and the return type
    /// matches what was passed in.
    /// </summary>
    public UnityEngine.Object Spawn(UnityEngine.Object prefab, Vector3 position, Quaternion rotation, bool activate = true) {
        SpawnPoolElement element;
        this.spawnPoolDictionary.TryGetValue(prefab.name, out element);

        // Found the object type in our pool list
        if(element != null) {
            List<GameObject> prefabObjects = element.spawnableObjects;

            if(prefabObjects.Count > 0) {
                // Taking from the end makes removal cheap, so the most recently despawned instance
                // is reused first.
                GameObject respawnedObject = prefabObjects.Last();
                prefabObjects.RemoveAt(prefabObjects.Count - 1);

                if(respawnedObject != null) {
                    respawnedObject.transform.position = position;
                    respawnedObject.transform.rotation = rotation;

                    if(activate == true) {
                        respawnedObject.SetActive(true);
                    }

                    DoSpecialRespawnFunctions(respawnedObject);

                    // For a component prefab, the same component type is fetched from the pooled
                    // GameObject. For example, passing a RagdollController prefab returns that
                    // instance's RagdollController.
                    if(!(prefab is GameObject)) {
                        Component component = respawnedObject.GetComponent(prefab.GetType());
                        return component;
                    } else {
                        return respawnedObject;
                    }
                } else {
                    PDLogger.LogWarning(this, "null value in our spawn pool list of type " + prefab.name + ". Something in our spawn pool is being destroyed that shouldn't be!");
                    // The null entry has already been removed, so the retry moves on to the next
                    // entry. It ends at a live object or at an empty list.
                    return Spawn(prefab, position, rotation, activate);
                }
            }

            // Pool is empty, create a new one that can later be despawned into the pool
            UnityEngine.Object pooledInstance = UnityEngine.Object.Instantiate(prefab, position, rotation);
            // Unity gives clones a different name, so renaming keeps a later Despawn matching. The
            // instance joins the element's list only when it is despawned.
            pooledInstance.name = prefab.name;

            GameObject go;
            if(pooledInstance is MonoBehaviour) {
                go = ((pooledInstance as MonoBehaviour)).gameObject;
            } else if(pooledInstance is GameObject) {
                go = (pooledInstance as GameObject);
            } else {
                // Any other component type is returned without tracking, so teardown will not
                // destroy it.
                return pooledInstance;
            }

            WeaponBase weaponComponent = go.GetComponent<WeaponBase>();
            if(weaponComponent != null) {
                spawnedObjects.Add(weaponComponent.PhysicalWeapon.gameObject);
            }

            spawnedObjects.Add(go);

            return pooledInstance;
        } 
        
        // We are not handling this type of object in our spawn pool
        UnityEngine.Object instantiatedObject = UnityEngine.Object.Instantiate(prefab, position, rotation);

        // While online mode is on and no container exists, none is made, and unpooled objects are
        // parented to null, which leaves them at the scene root.
        if(unpooledContainer == null && OnlineMultiplayerController.onlineModeOn == false) {
            // Goes under the scene manager's dynamic container when one exists, otherwise under a
            // new root object.
            GameObject newContainer = (RRSceneManager.Instance != null) ? RRSceneManager.Instance.DynamicObjectContainer.AddNewChild("Unpooled") : new GameObject("Unpooled");
            unpooledContainer = newContainer.transform;
        }

        if(instantiatedObject is GameObject) {
            (instantiatedObject as GameObject).transform.parent = unpooledContainer;
        } else if(instantiatedObject is Component) {
            (instantiatedObject as Component).transform.parent = unpooledContainer;
        } else {
            // Anything that is neither a GameObject nor a Component is left unparented and only
            // logged.
            PDLogger.LogWarning(instantiatedObject, "Wtf are we trying to spawn? " + instantiatedObject.name);
        }

        return instantiatedObject;
    }

    /// <summary>
    /// Matching uses the name alone, so an object whose name differs from a registered prefab's is
    /// destroyed.
    /// </summary>
    public void Despawn(GameObject objectToDespawn) {
        SpawnPoolElement element;
        this.spawnPoolDictionary.TryGetValue(objectToDespawn.name, out element);

        if(element != null) {
            List<GameObject> prefabObjects = element.spawnableObjects;

            // Nothing checks for duplicates, so despawning the same object twice adds it to the
            // list twice.
            prefabObjects.Add(objectToDespawn);

            // Despawned objects go under the Despawned child rather than directly under this
            // transform, where initialization placed them.
            objectToDespawn.transform.parent = this.despawnContainer;

            if(element.keepEnabled == false) {
                objectToDespawn.SetActive(false);
            }
        } 
        else {
            // Unregistered objects, including anything spawned through the unpooled path, are
            // destroyed rather than kept.
            Destroy(objectToDespawn);
        }
    }
}
