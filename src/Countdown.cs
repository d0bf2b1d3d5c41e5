/*
 * Freezes play for countdownLength seconds whenever it is enabled, showing the seconds left
 * rounded up, so 2.4 shows 3. It counts on unscaled time because the scale is 0, then restores
 * scale 1, shows the pause and help buttons and hides itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class Countdown : MonoBehaviour
{
    public Text countdownText;
    public GameObject pauseButton;
    public GameObject helpButton;
    public float countdownLength = 3f;

    private float timeLeft;

    void OnEnable()
    {
        timeLeft = countdownLength;
        Time.timeScale = 0f;
        countdownText.text = Mathf.CeilToInt(timeLeft).ToString();
    }

    void Update()
    {
        timeLeft -= Time.unscaledDeltaTime;
        if (timeLeft > 0)
        {
            countdownText.text = Mathf.CeilToInt(timeLeft).ToString();
            return;
        }

        Time.timeScale = 1f;
        pauseButton.SetActive(true);
        helpButton.SetActive(true);
        gameObject.SetActive(false);
    }
}
