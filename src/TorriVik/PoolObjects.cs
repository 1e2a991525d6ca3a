using System;
using UnityEngine;

namespace TorriVik
{
    /// <summary>
    /// Marks an object that PoolManager hands out and takes back. active tells the pool whether
    /// the object is in use.
    /// </summary>
    public class PoolObjects : MonoBehaviour
    {
        public bool active;
        /// <summary>
        /// Names the pool holder the object returns to when disabled. Empty keeps the object where
        /// it is (HandCardManager clears it for its group layouts, which stay in the hand).
        /// </summary>
        public string tagNameForParent = "Pool";

        private Transform poolHolder;

        public void ActivatePoolObject()
        {
            active = true;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The pool disables each new object right after making it under its holder, so the
        /// first call records that holder.
        /// </summary>
        public void DisablePoolObject()
        {
            if (poolHolder == null)
                poolHolder = transform.parent;
            active = false;
            gameObject.SetActive(false);
            if (!string.IsNullOrEmpty(tagNameForParent) && poolHolder != null && transform.parent != poolHolder)
                transform.SetParent(poolHolder, false);
        }
    }

    /// <summary>
    /// One pool in PoolManager's list: the prefab, how many copies to make up front and where.
    /// </summary>
    [Serializable]
    public class PoolObjectItem
    {
        public string itemName;
        public PoolObjects objectToPool;
        public int poolAmount;
        public Transform parentHolder;
    }
}
