// Stand-in for the object-pool library's EZObjectPool: a fixed number of copies of a template,
// made with Instantiate and kept inactive under the pool; a request activates a free copy.
using System.Collections.Generic;
using UnityEngine;

namespace EZObjectPools
{
    public class EZObjectPool : MonoBehaviour
    {
        public GameObject Template;
        public string PoolName;
        public int PoolSize;

        private readonly List<GameObject> objects = new List<GameObject>();

        private void Awake()
        {
            for (int i = objects.Count; i < PoolSize; i++)
            {
                GameObject copy = Instantiate(Template, transform);
                copy.SetActive(false);
                objects.Add(copy);
            }
        }

        /// <summary>
        /// Activates the first inactive copy at the given place; false when every copy is in use.
        /// </summary>
        public bool TryGetNextObject(Vector3 position, Quaternion rotation, out GameObject obj)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                if (!objects[i].activeSelf)
                {
                    obj = objects[i];
                    obj.transform.position = position;
                    obj.transform.rotation = rotation;
                    obj.SetActive(true);
                    return true;
                }
            }
            obj = null;
            return false;
        }

        /// <summary>
        /// Returns every copy to the pool.
        /// </summary>
        public void AllInActive()
        {
            for (int i = 0; i < objects.Count; i++)
                objects[i].SetActive(false);
        }
    }
}
