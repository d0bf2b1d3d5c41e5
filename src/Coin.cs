using UnityEngine;

public class Coin : MonoBehaviour
{
    public int scoreToGive;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<PlayerController>() != null)
        {
            FindObjectOfType<ScoreManager>().AddScore(scoreToGive);
            // Hidden rather than destroyed, so it goes back to its pool.
            gameObject.SetActive(false);
        }
    }
}
