/*
 * Death screen: both actions first save the high score and report destroyed spikes, then either
 * reset the game in place or load the level named by mainMenuLevel.
 */
using UnityEngine;

public class DeathMenu : MonoBehaviour
{
    public string mainMenuLevel;

    // Freezes play while open; GameManager.Reset restores the time scale.
    void OnEnable()
    {
        Time.timeScale = 0f;
    }

    public void RestartGame()
    {
        FindObjectOfType<ScoreManager>().Save();
        FindObjectOfType<AchievementManager>().Push();
        FindObjectOfType<GameManager>().Reset();
    }

    public void QuitToMain()
    {
        FindObjectOfType<ScoreManager>().Save();
        FindObjectOfType<AchievementManager>().Push();
        Application.LoadLevel(mainMenuLevel);
    }
}
