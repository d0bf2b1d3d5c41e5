/*
 * Deactivates its object once it moves left of the scene object named PlatformDestructionPoint,
 * which it looks up at start.
 */
using UnityEngine;

public class PlatformDestroyer : MonoBehaviour
{
    public GameObject platformDestructionPoint;

    private void Start()
    {
        platformDestructionPoint = GameObject.Find("PlatformDestructionPoint");
    }

    private void Update()
    {
        if (transform.position.x < platformDestructionPoint.transform.position.x)
        {
            gameObject.SetActive(false);
        }
    }
}
