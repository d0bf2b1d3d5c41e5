/*
 * Pulls objects toward this one, for the Vixen fox only. Each physics step collects the colliders
 * on the magnetized layers within radius and sets their Magnetized target to this object.
 * Magnetized then moves them toward it.
 */
using UnityEngine;

public class Magnet : MonoBehaviour
{
    public float radius;
    public LayerMask magnetized;

    // Start is called before the first frame update
    void Start()
    {
        // Disabling stops FixedUpdate, and it also hides the gizmo.
        if (FindObjectOfType<GameManager>().foxType != FoxType.Vixen)
        {
            this.enabled = false;
        }
    }

    void FixedUpdate()
    {
        Collider2D[] collided = Physics2D.OverlapCircleAll(transform.position, radius, magnetized);
        if (collided != null)
        {
            foreach (Collider2D collider in collided)
            {
                collider.GetComponent<Magnetized>().target = gameObject;
            }
        }
    }

    private void OnDrawGizmos()
    {
        if (this.enabled)
        {
            Gizmos.color = Color.grey;
            Gizmos.DrawWireSphere(transform.position, radius);
        }
    }
}
