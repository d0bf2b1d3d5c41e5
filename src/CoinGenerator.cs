using UnityEngine;

public class CoinGenerator : MonoBehaviour
{
    public ObjectPooler coinPool;
    public float distanceBetweenCoins;

    /// <summary>
    /// Sets a row of three coins centred on startPosition.
    /// </summary>
    public void SpawnCoins(Vector3 startPosition)
    {
        for (int i = -1; i <= 1; i++)
        {
            GameObject coin = coinPool.GetPooledObject();
            coin.transform.position = startPosition + new Vector3(i * distanceBetweenCoins, 0f, 0f);
            coin.SetActive(true);
        }
    }
}
