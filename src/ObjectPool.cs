/*
 * Keeps a list of deactivated clones of one prefab for reuse. Init must run before GetObject or
 * GetObjectAt, since both read the list it creates.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool
{
    private GameObject pooledObject;
    private List<GameObject> pool;
    public int pooledAmount = 10;
    public bool willGrow = true;

    public ObjectPool()
    {
    }

    public int GetSize()
    {
        return pooledAmount;
    }

    /// <summary>
    /// Without a size, the default pooledAmount of 10 clones is created.
    /// </summary>
    public void Init(GameObject newObj)
    {
        pool = new List<GameObject>();
        pooledObject = newObj;
        for (int ii = 0; ii < pooledAmount; ++ii)
        {
            GameObject clone = (GameObject) GameObject.Instantiate(newObj);
            clone.SetActive(false);
            pool.Add(clone);
        }
    }

    public void Init(GameObject newObj, int reserveSize)
    {
        pool = new List<GameObject>();
        pooledAmount = reserveSize;
        pooledObject = newObj;
        for (int ii = 0; ii < pooledAmount; ++ii)
        {
            GameObject clone = (GameObject)GameObject.Instantiate(newObj);
            clone.SetActive(false);
            pool.Add(clone);
        }
    }

    public GameObject GetObject()
    {
        // The first clone not active in the hierarchy counts as free; returning it does not
        // activate it, so two calls before activation give the same object.
        for (int ii = 0; ii < pool.Count; ++ii)
        {
            if (!pool[ii].activeInHierarchy)
            {
                return pool[ii];
            }
        }
        // When every clone is active, a new one is appended if willGrow is set; otherwise null is
        // returned.
        if (willGrow)
        {
            GameObject clone = (GameObject)GameObject.Instantiate(this.pooledObject);
            clone.SetActive(false);
            pool.Add(clone);
            return clone;
        }

        return null;
    }

    public GameObject GetObjectAt(int index)
    {
        // The bound is pooledAmount, which growth in GetObject does not raise, so indices reach
        // only the clones made by Init.
        if((index < 0) || (index >= pooledAmount))
        {
            Debug.Log("Invalid index range in objectpool! Returning NULL");
            return null;
        }
        return pool[index];
    }
}
