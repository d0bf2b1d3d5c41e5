/*
 * Creates pooledAmount inactive copies of one prefab as children. GetPooledObject hands out the
 * first inactive copy, and the caller activates it. An object goes back to the pool when it is
 * deactivated.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour
{
    public GameObject pooledObject;
    public int pooledAmount;

    List<GameObject> pooledObjects;

    // Start is called before the first frame update
    void Start()
    {
        pooledObjects = new List<GameObject>();
        for (int i = 0; i < pooledAmount; i++)
        {
            GameObject obj = Instantiate(pooledObject, transform);
            obj.SetActive(false);
            pooledObjects.Add(obj);
        }
    }

    public GameObject GetPooledObject()
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            if (!pooledObjects[i].activeInHierarchy)
            {
                return pooledObjects[i];
            }
        }

        // When every copy is in use the pool grows by one. For example, with pooledAmount 5 and
        // all 5 active, a sixth is created. The pool never shrinks.
        GameObject obj = Instantiate(pooledObject, transform);
        obj.SetActive(false);
        pooledObjects.Add(obj);
        return obj;
    }
}
