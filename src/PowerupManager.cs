/*
 * Times the shield and the magnet on scaled time. ActivatePowerup starts or restarts a timer at
 * powerupLength, and Update counts each one down. The shield simply lapses, and callers check
 * IsShieldActive. The magnet's end, and Reset, go through EndMagnet, which needs a GameManager in
 * the scene to read the fox type.
 */
using UnityEngine;

/// <summary>
/// Each power-up lasts powerupLength seconds. While the magnet lasts, the player's Magnet works for
/// any fox; afterwards only the Vixen keeps it.
/// </summary>
public class PowerupManager : MonoBehaviour
{
    public float powerupLength;
    public Magnet playerMagnet;

    private float shieldTimeLeft;
    private float magnetTimeLeft;

    void Update()
    {
        if (shieldTimeLeft > 0)
        {
            shieldTimeLeft -= Time.deltaTime;
        }

        if (magnetTimeLeft > 0)
        {
            magnetTimeLeft -= Time.deltaTime;
            // True only in the frame the timer crosses zero, since the outer check fails after
            // that, so EndMagnet runs once per magnet.
            if (magnetTimeLeft <= 0)
            {
                EndMagnet();
            }
        }
    }

    public bool IsShieldActive()
    {
        return shieldTimeLeft > 0;
    }

    public void BreakShield()
    {
        shieldTimeLeft = 0;
    }

    public void ActivatePowerup(bool shield)
    {
        if (shield)
        {
            shieldTimeLeft = powerupLength;
        }
        else
        {
            magnetTimeLeft = powerupLength;
            playerMagnet.enabled = true;
        }
    }

    public void Reset()
    {
        BreakShield();
        magnetTimeLeft = 0;
        EndMagnet();
    }

    void EndMagnet()
    {
        playerMagnet.enabled = FindObjectOfType<GameManager>().foxType == FoxType.Vixen;
    }
}
