using UnityEngine;

/// <summary>
/// Follows the player's movement along x. While the player is inactive, as after death or during
/// the Crystal fox's revive, the camera waits and then catches up.
/// </summary>
public class CameraController : MonoBehaviour
{
    public PlayerController thePlayer;

    private float lastPlayerX;
    private Vector3 startPosition;

    void Start()
    {
        startPosition = transform.position;
        lastPlayerX = thePlayer.transform.position.x;
    }

    void Update()
    {
        if (thePlayer.gameObject.activeSelf)
        {
            float distanceToMove = thePlayer.transform.position.x - lastPlayerX;
            transform.position = transform.position + new Vector3(distanceToMove, 0, 0);
            lastPlayerX = thePlayer.transform.position.x;
        }
    }

    public void Reset()
    {
        transform.position = startPosition;
        lastPlayerX = thePlayer.transform.position.x;
    }
}
