/*
 * Flies toward target at speed units per second; once within 0.01 of it, it places the player
 * there, turns the player on and hides itself.
 */
using UnityEngine;

public class Spirit : MonoBehaviour
{
    public Vector2 target;
    public float speed;
    public PlayerController thePlayer;

    void Update()
    {
        transform.position = Vector2.MoveTowards(transform.position, target, speed * Time.deltaTime);
        if (Vector2.Distance(transform.position, target) < 0.01f)
        {
            thePlayer.transform.position = target;
            thePlayer.gameObject.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
