/*
 * Moves toward target at speed units per second each frame. Clearing target on disable means a
 * reactivated object starts without a target.
 */
using UnityEngine;

public class Magnetized : MonoBehaviour
{
    public GameObject target;
    public float speed;

    private void OnDisable()
    {
        target = null;
    }

    void LateUpdate()
    {
        if (target != null)
        {
            transform.position = Vector2.MoveTowards(transform.position, target.transform.position, speed * Time.deltaTime);
        }
    }
}
