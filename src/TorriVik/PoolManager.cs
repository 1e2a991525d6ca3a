/*
 * Keeps pools of pre-made copies of prefab objects so callers reuse inactive copies instead of
 * instantiating each time. Start builds one list per configured item, keyed by the prefab's
 * instance ID. Lookups by name go through itemsToPool to find the prefab, then through the
 * dictionary to find a free copy. Getting a copy and enabling it are separate steps:
 * GetObjectFromPool returns an inactive copy, and an EnableObjectFromPool overload positions,
 * parents and activates it. ResetPoolCards deactivates active card copies over several frames.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TorriVik
{
    public class PoolManager : SingletonMonoBehaviour<PoolManager>
    {
        [Tooltip("Place all needed items in this list that need pooling, but drag only the prefab objects. Make sure to check for 'Start Index' and 'End Index' integer numbers, otherwise an error will pop up.")]
        public List<PoolObjectItem> itemsToPool;
        /// <summary>
        /// Maps a prefab's GetInstanceID to every copy made from it; entries are added only by
        /// AddObjectToPoolDictionary, and the lists only grow.
        /// </summary>
        Dictionary<int, List<PoolObjects>> poolDictionary = new Dictionary<int, List<PoolObjects>>();
        [Tooltip("Place a main object as parent for the instantiated pool objects.")]
        public Transform parentGameObject;
        /// <summary>
        /// True only while ResetPoolCards is running, so other code can tell that a reset is in
        /// progress.
        /// </summary>
        public bool isPoolCardReset;

        void Start()
        {
            if (itemsToPool.Count == 0)
            {
                LoggerUtils.LogWarning("Please make sure that you set the list of poolable objects.", LogLevel.Normal);
                return;
            }

            foreach (PoolObjectItem item in itemsToPool)
            {
                if (item == null)
                {
                    LoggerUtils.LogWarning("PoolObjectItem object: " + item + " is null.", LogLevel.Normal);
                }
                else
                {
                    AddObjectToPoolDictionary(item);
                }
            }
        }

        public void AddObjectToPoolDictionary(PoolObjectItem item)
        {
            // The key is the prefab's instance ID, so two items naming the same prefab share one
            // pool and the second is rejected with the warning below; itemName plays no part in
            // the key.
            int myKey = item.objectToPool.GetInstanceID();
            if (!poolDictionary.ContainsKey(myKey))
            {
                List<PoolObjects> _objectList = new List<PoolObjects>();

                // Pre-fills the pool with poolAmount copies, each created inactive; a poolAmount
                // of zero or less leaves an empty list that grows on the first request.
                for (int index = 0; index < item.poolAmount; index++)
                {
                    InstantiateNewPoolObject(item.objectToPool, _objectList, item.parentHolder);
                }
                poolDictionary.Add(myKey, _objectList);
            }
            else
            {
                LoggerUtils.LogWarning("You've tried to add a new PoolObject to our dictionary, but it already contains the object.", LogLevel.Normal);
            }

        }

        /// <summary>
        /// Return a new item from the pool, optionally placed under a parent.
        /// </summary>
        /// <param name="key">the item from pool</param>
        /// <param name="inGameTrans">the items parent (optional)</param>
        public GameObject GetNewFromPool(string key, GameObject inGameTrans = null)
        {
            // The first itemsToPool entry whose itemName equals key supplies the prefab, so key
            // must match an entry.
            PoolObjectItem poolItemToGet = itemsToPool.Where(x => x.itemName == key).FirstOrDefault();
            // Without a parent the copy stays under its pool holder; with one it is moved to the
            // parent's position and rotation and reparented.
            if (inGameTrans == null)
            {
                return EnableObjectFromPool(GetObjectFromPool(poolItemToGet));
            }
            else
            {
                return EnableObjectFromPool(GetObjectFromPool(poolItemToGet), inGameTrans);
            }
        }

        /// <summary>
        /// Returns the object from the pool. Would help if you need a transform, for example: poolObject.transform.position = someVector. 
        /// </summary>
        /// <param name="key">string - set the name of the identifier of the pool object</param>
        /// <returns>a pool object == transform</returns>
        public PoolObjects GetObjectFromPool(string key)
        {
            // Uses the same name lookup as GetNewFromPool, but returns the copy still inactive and
            // unpositioned so the caller can set its transform before enabling it.
            PoolObjectItem poolItemToGet = itemsToPool.Where(x => x.itemName == key)
                                       .FirstOrDefault();
            return GetObjectFromPool(poolItemToGet);
        }

        public IEnumerator ResetPoolCards()
        {
            // Set before the first yield and cleared at the end, so it stays true across every
            // frame the reset spans.
            isPoolCardReset = true;
            LoggerUtils.LogError("RESET POOL CALLED");
            Debug.Log("<color=aqua>Calling RESET POOL CALLED ::::::</color>");
            int setTo0 = 0;
            foreach (KeyValuePair<int, List<PoolObjects>> item in poolDictionary)
            {
                foreach (var item2 in item.Value)
                {
                    // Copies in one list come from a single prefab, so when one lacks CardDesign
                    // the break skips the rest of that pool and the loop moves on to the next
                    // prefab.
                    if (item2.gameObject.GetComponent<CardDesign>())
                    {
                        if (item2.gameObject.active)
                        {
                            DisablePoolObjectItem(item2);
                            setTo0++;
                            // Disables five cards per frame: with 12 active cards it yields after
                            // the 5th and the 10th, then disables the last two without waiting.
                            if (setTo0 == 5)
                            {
                                LoggerUtils.Log("disable pool object", LogLevel.Verbose);
                                yield return new WaitForEndOfFrame();
                                setTo0 = 0;
                            }
                        }
                    }
                    else
                    {
                        break;
                    }

                }
            }
            Debug.Log("<color=aqua>Calling RESET POOL CALLED END ::::::</color>");
            isPoolCardReset = false;

        }

        public PoolObjects GetObjectFromPool(PoolObjectItem item)
        {
            // Assumes item is not null; its prefab's instance ID selects the pool.
            int myKey = item.objectToPool.GetInstanceID();

            if (poolDictionary.ContainsKey(myKey))
            {
                List<PoolObjects> _poolObjectToReturn = poolDictionary[myKey];

                // Linear scan that returns the first copy that is not active; its rotation is
                // zeroed, but it comes back still inactive, so the caller must enable it.
                for (int index = 0; index < _poolObjectToReturn.Count; index++)
                {
                    if (!_poolObjectToReturn[index].active)
                    {
                        _poolObjectToReturn[index].transform.eulerAngles = Vector3.zero;
                        return _poolObjectToReturn[index];
                    }

                }
                // Every copy is in use, so the pool grows by one and the new inactive copy at the
                // end of the list is returned; with 3 copies all active, a fourth is created at
                // index 3.
                InstantiateNewPoolObject(item.objectToPool, _poolObjectToReturn, item.parentHolder);
                return _poolObjectToReturn[_poolObjectToReturn.Count - 1];

            }
            else
            {
                LoggerUtils.LogError("You are trying to get a PoolObject that doesn't exist in our poolDictionary. Please make sure that you add the pool object before trying to get them.");
                // Callers receive null when the prefab was never registered.
                return null;
            }
        }

        private void InstantiateNewPoolObject(PoolObjects poolObjectToSpawn, List<PoolObjects> poolListToAdd, Transform parentHolder)
        {
            // The item's own parentHolder takes priority; when it is null, the manager-wide
            // parentGameObject is used.
            PoolObjects _object = Instantiate(poolObjectToSpawn, parentHolder == null ? parentGameObject : parentHolder);
            // Copies start inactive, and being inactive is what marks them free for
            // GetObjectFromPool.
            _object.DisablePoolObject();
            poolListToAdd.Add(_object);
        }


        public void DisablePoolObjectList(PoolObjects poolObject)
        {
            // The key must be the prefab itself, not a copy, since each copy has its own instance
            // ID and would miss the dictionary.
            int myKey = poolObject.GetInstanceID();

            if (poolDictionary.ContainsKey(myKey))
            {
                for (int index = 0; index < poolDictionary[myKey].Count; index++)
                {
                    poolDictionary[myKey][index].DisablePoolObject();
                    // Every copy is moved under the first configured item's parentHolder,
                    // whichever pool it belongs to; if that holder is null, the copy becomes a
                    // root object.
                    poolDictionary[myKey][index].transform.SetParent(itemsToPool[0].parentHolder);
                }
            }
            else
            {
                LoggerUtils.LogWarning("You've tried to disable all pool objects but you didn't add the current pool object to the dictionary. Pool object: " + poolObject.name, LogLevel.Normal);
            }

        }
        public void DisablePoolObjectItem(PoolObjects poolObject)
        {
            // Only deactivates the copy; it stays in its list and keeps its current parent and
            // transform.
            poolObject.DisablePoolObject();

        }

        public GameObject EnableObjectFromPool(PoolObjects poolObject)
        {
            GameObject _findObject = poolObject.gameObject;
            poolObject.ActivatePoolObject();
            // Moving it to the end of its parent's child order makes a UI element draw above its
            // siblings.
            _findObject.transform.SetAsLastSibling();
            return _findObject;
        }

        public GameObject EnableObjectFromPool(PoolObjects poolObject, Vector2 itemPosition, Quaternion itemRotation)
        {
            GameObject _findObject = poolObject.gameObject;
            var t = _findObject.transform;
            // Assigning a Vector2 to position sets z to 0.
            t.position = itemPosition;
            t.rotation = itemRotation;
            poolObject.ActivatePoolObject();

            return _findObject;
        }

        public GameObject EnableObjectFromPool(PoolObjects poolObject, Vector2 itemPosition, Quaternion itemRotation, GameObject myParent)
        {
            GameObject _findObject = poolObject.gameObject;
            var t = _findObject.transform;
            t.position = itemPosition;
            t.rotation = itemRotation;
            // SetParent keeps the world position just set, because by default it preserves world
            // space.
            t.SetParent(myParent.transform);
            poolObject.ActivatePoolObject();

            return _findObject;
        }

        public GameObject EnableObjectFromPool(PoolObjects poolObject, GameObject myParent)
        {
            GameObject _findObject = poolObject.gameObject;
            var t = _findObject.transform;
            // Copies the parent's world position and rotation before reparenting, so the copy
            // appears exactly at the parent's origin.
            t.position = myParent.transform.position;
            t.rotation = myParent.transform.rotation;
            t.SetParent(myParent.transform);
            poolObject.ActivatePoolObject();

            return _findObject;
        }
    }
}
