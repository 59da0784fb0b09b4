/*
 * Keeps a set of scene objects of one component type for reuse. The given source object itself
 * becomes the first pooled entry, and clones are made from it on demand. Each object sits in
 * either the free or the used list. GetFree moves one from free to used, growing the pool up to an
 * optional cap. Recycle and RecycleAll reset each object, move it back under the pool's parent and
 * return it to free. Dispose destroys every clone but only resets the source.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BradaNo.Tools {
    public class GameObjectPool<T> : IDisposable
        where T: MonoBehaviour, IResetable {
        /// <summary>
        /// The source is pooled too: it is reset and handed out like any clone, and it is also the
        /// template every clone is instantiated from.
        /// </summary>
        private T sourceObject;
        /// <summary>
        /// Taken from the source object's parent; clones are created under it and recycled objects
        /// are moved back under it.
        /// </summary>
        private Transform poolParent;
        private List<T> used = new List<T>();
        private List<T> free = new List<T>();
        /// <summary>
        /// Null means PoolSize has no cap.
        /// </summary>
        private int? maxPoolSize;

        /// <summary>
        /// Manages an object pool containing instances of the unity GameObject passed in the constructor.
        /// </summary>
        /// <param name="sourceObject">Prefab or copy of the object you would like to pool.</param>
        /// <param name="initialPoolSize">The initial amount of objects.</param>
        /// <param name="maxPoolSize">The maximum amount of objects that can be created.</param>
        public GameObjectPool(T sourceObject, int initialPoolSize, int? maxPoolSize = null) {
            this.sourceObject = sourceObject;
            this.maxPoolSize = maxPoolSize;
            this.poolParent = sourceObject.transform.parent;

            // The source joins the free list here, so the pool already holds one object before any
            // clone is made.
            sourceObject.Reset();
            free.Add(sourceObject);

            if (maxPoolSize != null) {
                // Example: an initial size of 10 with a max of 4 becomes 4, which gives the source
                // plus three clones.
                if (maxPoolSize != null && initialPoolSize > maxPoolSize) {
                    initialPoolSize = maxPoolSize.Value;
                    Debug.LogWarning("You've specified a larger initial pool size than that the max size of the pool. Objects will only be created up to the pool size.");
                }
            }

            // Runs initialPoolSize - 1 times because the source already counts as one; an initial
            // size of 0 or 1 leaves only the source.
            for (int i = 0; i < initialPoolSize - 1; i++) {
                CreateNewPooledObject();
            }
        }

        /// <summary>
        /// The total amount of objects in the pool (not the total amount of objects available for use.)
        /// </summary>
        private int PoolSize {
            get {
                return used.Count + free.Count;
            }
        }

        /// <summary>
        /// Returns an object of type T from the object pool. Creates a new object if none are available.
        /// </summary>
        /// <returns></returns>
        public T GetFree() {
            // True only when a cap is set and the free and used counts together equal it.
            bool maxSizeReached = maxPoolSize != null && PoolSize == maxPoolSize && maxPoolSize != null;

            // With an empty free list the pool either grows by one clone or, at the cap, logs a
            // warning and returns null, so callers must handle null.
            if (free.Count == 0) {
                if (maxSizeReached) {
                    PDLogger.LogWarning(sourceObject, string.Format("Object pool is full for object {0}", sourceObject.name));
                    return null;
                }

                CreateNewPooledObject();
            }

            // Always takes the front of the free list; since Recycle inserts at the front, the
            // most recently recycled object is handed out next.
            T obj = free[0];
            free.RemoveAt(0);
            used.Add(obj);

            return obj;
        }

        /// <summary>
        /// Returns an object back to the pool, and sets the passed in "obj" to null to prevent mistakes.
        /// </summary>
        /// <param name="obj"></param>
        public void Recycle(ref T obj) {
            if(obj == null) {
                return;
            }

            // Only objects currently in the used list are accepted; recycling the same object
            // twice, or one from another pool, reaches the error branch and leaves the caller's
            // reference untouched.
            int index = used.IndexOf(obj);

            if (index != -1) {
                // If the object hasn't been put back where we must have put it, or wherever it was when we originally grabbed it.
                if (obj.transform.parent != poolParent) {
                    obj.transform.SetParent(poolParent);
                }

                // The object is reset before it is listed as free, so GetFree never hands out an
                // object still in its used state.
                obj.Reset();        
                used.RemoveAt(index);
                free.Insert(0, obj);
                // Clears the caller's variable through ref, so the recycled object can't be used
                // again by mistake.
                obj = null;
            }
            else {
                Debug.LogError("Attempting to recycle an object into a pool it's not being used by.");
            }
        }

        /// <summary>
        /// Recycles all objects in the pool.
        /// </summary>
        public void RecycleAll() {
            // Walks backward so RemoveAt(i) doesn't shift entries not yet visited; unlike Recycle,
            // these objects go to the end of the free list.
            for (int i = used.Count - 1; i >= 0; i--) {
                // If the object hasn't been put back where we must have put it, or wherever it was when we originally grabbed it.
                if (used[i].transform.parent != poolParent) {
                    used[i].transform.SetParent(poolParent);
                }

                used[i].Reset();
                free.Add(used[i]);
                used.RemoveAt(i);
            }
        }

        public void Dispose() {
            for (int i = used.Count - 1; i >= 0; i--) {
                // The source is skipped in both lists: it is reset at the end rather than
                // destroyed.
                if (used[i] != sourceObject) {
                    GameObject.Destroy(used[i].gameObject);
                }
            }
            used.Clear();

            for (int i = free.Count - 1; i >= 0; i--) {
                if (free[i] != sourceObject) {
                    GameObject.Destroy(free[i].gameObject);
                }
            }
            free.Clear();

            if (sourceObject != null) {
                sourceObject.Reset();
            }

            sourceObject = null;
            poolParent = null;
        }

        private void CreateNewPooledObject() {
            T newObj = GameObject.Instantiate(sourceObject);
            newObj.Reset();

            newObj.transform.SetParent(poolParent);
            // Clones start at the parent's origin with unit scale and no rotation, wherever the
            // source sits.
            newObj.transform.localPosition = Vector3.zero;
            newObj.transform.localScale = Vector3.one;
            newObj.transform.localRotation = Quaternion.identity;
            // The suffix is the pool size before this object is added. Example: with only the
            // source pooled, the first clone is named "<source> 1" and the next "<source> 2".
            newObj.name = sourceObject.name + " " + (used.Count + free.Count);
            free.Add(newObj);
        }
    }
}
