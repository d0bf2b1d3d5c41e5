/*
 * Spawns an endless row of pooled platforms ahead of the player, using this object's transform as
 * a cursor that marks the right edge of the last platform placed. Each frame that the cursor is
 * behind generationPoint, Update picks a random pool, gap and height, moves the cursor to the new
 * platform's centre and activates a pooled platform there. It may then add a spike, a coin group
 * or a powerup on or above that platform before moving the cursor to the platform's right edge.
 * Spike placement depends on state carried from the previous platform, and powerups depend on the
 * time of the last powerup spawn.
 */
using System;
using UnityEngine;

public class PlatformGenerator : MonoBehaviour
{
    public GameObject thePlatform;
    public Transform generationPoint;
    public Transform destructionPoint;
    private float platformWidth;
    public float distanceBetweenMin;
    public float distanceBetweenMax;
    private int platformSelector;
    
    /// <summary>
    /// Half-extents are taken from these per pool, indexed like theObjectPools.
    /// </summary>
    private float[] platformWidths;

    private float[] platformHeights;

    public ObjectPooler[] theObjectPools;
    private float minHeight;
    public Transform maxHeightPoint;
    private float maxHeight;

    private CoinGenerator theCoinGenerator;
    public float randomCoinThreshold;
    public float randomSpikeThreshold;
    public ObjectPooler spikePool;

    public ObjectPooler powerupPool;
    public float powerupThreshold;

    public int powerupMinimumCooldown;

    /// <summary>
    /// Stays true until the first platform has been spawned, so that platform never gets a spike.
    /// </summary>
    public bool firstPlatform = true;
    /// <summary>
    /// Prevents spikes on two platforms in a row.
    /// </summary>
    bool lastPlatformHadSpike;
    
    /// <summary>
    /// Time.time of the last powerup; powerupMinimumCooldown is compared against the seconds since
    /// then.
    /// </summary>
    public float lastPowerupTime = 0f;
    // Start is called before the first frame update
    void Start()
    {
        platformWidths = new float[theObjectPools.Length];
        platformHeights = new float[theObjectPools.Length];

        // Widths and heights come from each pool prefab's BoxCollider2D size, so every pool's
        // prefab needs one.
        for (int i = 0; i < theObjectPools.Length; i++)
        {
            platformWidths[i] = theObjectPools[i].pooledObject.GetComponent<BoxCollider2D>().size.x;
            platformHeights[i] = theObjectPools[i].pooledObject.GetComponent<BoxCollider2D>().size.y;
        }

        // Heights are drawn between the generator's own starting y and maxHeightPoint's y.
        minHeight = transform.position.y;
        maxHeight = maxHeightPoint.position.y;
        theCoinGenerator = FindObjectOfType<CoinGenerator>();
    }

    private void OnDrawGizmos()
    {
        // Draws editor markers at the generation and destruction points.
        Gizmos.color = Color.white;
        Gizmos.DrawCube(generationPoint.position, new Vector3(1, 20, 1));
        Gizmos.color = Color.red;
        Gizmos.DrawCube(destructionPoint.position, new Vector3(1, 20, 1));
    }

    // Update is called once per frame
    void Update()
    {
        if (transform.position.x < generationPoint.position.x)
        {
            float distanceBetween = 0;
            // Starting at 0 forces at least one draw, and draws repeat until the gap is at least
            // 1.25 units in either direction.
            while (distanceBetween > -1.25f && distanceBetween < 1.25f)
            {
                distanceBetween = UnityEngine.Random.Range(distanceBetweenMin, distanceBetweenMax);
            }

            platformSelector = UnityEngine.Random.Range(0, theObjectPools.Length);

            float heightOffset = 0;
            // heightOffset starts at 0 and is redrawn while it lies within 1.25 units of the
            // cursor's current y.
            while (heightOffset > transform.position.y - 1.25f && heightOffset < transform.position.y + 1.25f)
            {
                heightOffset = UnityEngine.Random.Range(minHeight, maxHeight);
            }
            
            // Moves the cursor from the previous right edge by half the new width plus the gap,
            // reaching the new centre; for example, cursor x 10, width 6 and gap 3 give a centre
            // at 16.
            transform.position = new Vector3(transform.position.x + (platformWidths[platformSelector] / 2) + distanceBetween, heightOffset, transform.position.z);
            
            GameObject platform = theObjectPools[platformSelector].GetPooledObject();
            platform.transform.position = transform.position;
            platform.transform.rotation = transform.rotation;
            platform.SetActive(true);
            
            var platformRight = platformWidths[platformSelector] / 2;
            var platformTop = platformHeights[platformSelector] / 2;

            if (platform.name.ToLower().Contains("large") && !firstPlatform && !lastPlatformHadSpike && UnityEngine.Random.Range(0f,100f) < randomSpikeThreshold) 
            {
                   GameObject spike = spikePool.GetPooledObject();
                   
                   float spikeWidth = spike.GetComponentInChildren<Renderer>().bounds.size.x;
                   float spikeHeight = spike.GetComponentInChildren<Renderer>().bounds.size.y;
                   
                   // Keeps the whole spike on the top surface: a platform width of 10 and a spike
                   // width of 2 give an x offset in [-4, 4].
                   float spikeX = UnityEngine.Random.Range(-platformRight+(spikeWidth/2),platformRight-(spikeWidth/2));
                   
                   // Sits the spike's base 0.15 below the platform top and offsets it by 1 in z.
                   Vector3 spikePosition = new Vector3(spikeX,platformTop+(spikeHeight/2)-.15f,1f);
                   spike.transform.position = transform.position + spikePosition;
                   spike.transform.rotation = transform.rotation;
                   spike.SetActive(true);
                   lastPlatformHadSpike = true;
            } 
            else 
            {
                lastPlatformHadSpike = false;
            }
            
            // Coins go only on platforms without a spike, one unit above the top at the platform
            // centre.
            if (!lastPlatformHadSpike && UnityEngine.Random.Range(0f,100f)<randomCoinThreshold) 
            {
                theCoinGenerator.SpawnCoins(new Vector3(transform.position.x,transform.position.y + (platformTop+1), transform.position.z));
                lastPlatformHadSpike = false;
            }

            // A powerup needs both the percent roll and more than powerupMinimumCooldown seconds
            // since the last one.
            if(UnityEngine.Random.Range(0f,100f) < powerupThreshold && Time.time - lastPowerupTime > powerupMinimumCooldown) 
            {
                lastPowerupTime = Time.time;
                GameObject powerup = powerupPool.GetPooledObject();
                // x can reach half the gap past either edge, and y lies from 2.7 above the top up
                // to 4.5 above the centre.
                powerup.transform.position = transform.position + new Vector3(UnityEngine.Random.Range(-platformRight-distanceBetween/2,platformRight+distanceBetween/2),UnityEngine.Random.Range(2.7f+platformTop,4.5f),0f);
                powerup.GetComponent<Powerups>().Randomize();
                powerup.SetActive(true);
            }

            // Leaves the cursor at the new platform's right edge (19 in the example above), where
            // the next gap is measured from.
            transform.position = new Vector3(transform.position.x + (platformRight), transform.position.y, transform.position.z);
            if (firstPlatform)
            {
                firstPlatform = false;
            }
        }
    }
}
