using UnityEngine;

/// <summary>
/// A shield or, when not, a magnet; the Magnet component on the player does the magnet's work.
/// </summary>
public class Powerups : MonoBehaviour
{
    public bool shield;

    public void Randomize()
    {
        shield = Random.Range(0, 2) == 0;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<PlayerController>() != null)
        {
            FindObjectOfType<PowerupManager>().ActivatePowerup(shield);
            gameObject.SetActive(false);
        }
    }
}
