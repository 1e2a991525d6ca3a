/*
 * Spawns a bullet each time fireRate seconds have passed. With usePool set, the object is taken
 * from the pool manager and enabled at the pool parent's position and rotation. Otherwise
 * bulletPrefab is instantiated at the spawner's position.
 */
using UnityEngine;
using TorriVik;

namespace TorriVik.PoolManager_Demo
{
    public class BulletSpawner : MonoBehaviour
    {
        public GameObject bulletPrefab;

        public float fireRate;

        public bool usePool;

        float nextFire;

        void Update()
        {
            if (Time.time > nextFire)
            {
                // Schedules the next shot fireRate seconds from now. A rate of 0 fires on every
                // frame where time has advanced.
                nextFire = Time.time + fireRate;

                if (usePool)
                {
                    spawnBullet();
                }
                else
                {
                    Instantiate(bulletPrefab, transform.position, Quaternion.identity);
                }
            }
        }

        void spawnBullet()
        {
            // Takes pooled item type 0 or 1 with roughly equal chance.
            PoolObjects item = PoolManager.Instance.GetObjectFromPool
                (PoolManager.Instance.itemsToPool[Random.value > 0.5 ? 0 : 1]);

            PoolManager.Instance.EnableObjectFromPool(item, PoolManager.Instance.parentGameObject.transform.position,
                PoolManager.Instance.parentGameObject.transform.rotation);
        }
    }
}
