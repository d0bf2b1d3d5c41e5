/*
 * Spawns scenery from a fixed pool of maxPoolSize copies of the first prefab. Each LateUpdate
 * checks how far generationPoint has moved past the last spawned object in x. Once the gap reaches
 * requiredDistanceFromSpawn, it moves the next inactive copy to generationPoint plus
 * positionOffset and activates it. Reset only sets a flag, so the pool is rearranged in the next
 * LateUpdate.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParallaxObjectSpawner : MonoBehaviour
{
    public List<PlatformDestroyer> spawnObjectPrefabs;
    public List<PlatformDestroyer> objectPool = null;
    public Transform generationPoint;
    public Vector3 positionOffset;

    public float requiredDistanceFromSpawn;
    public Transform lastSpawnedTransform;

    bool _flaggedForReset = false;

    public int maxPoolSize = 10;

    // Start is called before the first frame update
    void Start()
    {
        AllocateObjects();
    }
    public void AllocateObjects()
    {
        // Only the last copy starts active, so lastSpawnedTransform has a position for LateUpdate
        // to measure from.
        for (int i = 0; i < maxPoolSize; i++)
        {
            PlatformDestroyer newObject = Instantiate(spawnObjectPrefabs[0], generationPoint.position + positionOffset, Quaternion.identity);
            newObject.transform.parent = transform;

            Vector3 newPosition = newObject.transform.position;
            // Every spawn puts z at 1, here and in LateUpdate.
            newPosition.z = 1f;
            newObject.transform.position = newPosition;

            newObject.gameObject.SetActive(false);
            objectPool.Add(newObject);

            if (i == maxPoolSize - 1)
            {
                lastSpawnedTransform = newObject.transform;
                newObject.gameObject.SetActive(true);
            }
        }
    }

    public void Reset()
    {
        // The work is deferred to the next LateUpdate instead of running immediately.
        _flaggedForReset = true;
    }

    void LateUpdate()
    {
        if (_flaggedForReset)
        {
            for (int i = 0; i < objectPool.Count; i++)
            {
                PlatformDestroyer bushToMove = objectPool[0];
                bushToMove.gameObject.SetActive(false);
                if (i == maxPoolSize - 1)
                {
                    Vector3 newObjPosition = generationPoint.position + positionOffset;
                    newObjPosition.z = 1f;
                    bushToMove.transform.position = newObjPosition;
                    lastSpawnedTransform = bushToMove.transform;
                    bushToMove.gameObject.SetActive(true);
                }
            }
            // Cleared so each Reset call is handled only once.
            _flaggedForReset = false;
        }

        // Example: generation x 30, last spawn x 18, required distance 10, so the gap of 12 spawns
        // an object. If no copy is inactive, nothing spawns and the check repeats next frame.
        float distanceToMove = generationPoint.transform.position.x - lastSpawnedTransform.position.x;
        if (distanceToMove >= requiredDistanceFromSpawn)
        {
            foreach (PlatformDestroyer obj in objectPool)
            {
                if (!obj.gameObject.activeSelf)
                {
                    Vector3 newObjPosition = generationPoint.position + positionOffset;
                    newObjPosition.z = 1f;
                    obj.transform.position = newObjPosition;
                    lastSpawnedTransform = obj.transform;
                    obj.gameObject.SetActive(true);
                    break;
                }
            }
        }
    }
}
