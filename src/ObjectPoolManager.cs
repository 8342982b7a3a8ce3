/*
 * Gathers the pool components under this object into a lookup by pool name in Awake, and serves
 * pooled objects through static calls that go to the single Instance. TryGetNextObject reports
 * false with a null object when the name is unknown, and AllDisable deactivates the objects of
 * every pool.
 */
using System.Collections.Generic;
using UnityEngine;
using EZObjectPools;

public class ObjectPoolManager : MonoBehaviour
{
    public Dictionary<string, EZObjectPool> objectPoolTable;

    static ObjectPoolManager sInstance = null;
    public static ObjectPoolManager Instance
    {
        get { return sInstance; }
        private set { }
    }

    /// <summary>
    /// Needs Awake to have run; before that Instance or its table is null.
    /// </summary>
    public static bool ContainsKeyTable(string name)
    {
        return Instance.objectPoolTable.ContainsKey(name);
    }

    public static bool TryGetNextObject(string name, Vector3 pos, Quaternion rot, out GameObject obj)
    {
        if (ContainsKeyTable(name))
        {
            return Instance.objectPoolTable[name].TryGetNextObject(pos, rot, out obj);
        }
        else
        {
            obj = null;
            return false;
        }
    }
    
    
    // Use this for initialization
    private void Awake()
    {
        sInstance = this;

        objectPoolTable = new Dictionary<string, EZObjectPool>();

        EZObjectPool[] eopArray = GetComponentsInChildren<EZObjectPool>();

        for (int i = 0; i < eopArray.Length; i++)
        {
            // Dictionary.Add throws if two child pools share a PoolName.
            objectPoolTable.Add(eopArray[i].PoolName, eopArray[i]);
        }
    }

    public void AllDisable()
    {
        foreach (KeyValuePair<string, EZObjectPools.EZObjectPool> entry in objectPoolTable)
        {
            entry.Value.AllInActive();
        }
    }
}
