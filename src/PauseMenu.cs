/*
 * Pause overlay. Enabling it freezes time and hides the pause and help buttons, the countdown and
 * the help menu. Disabling it restarts time and the countdown unless the player is quitting.
 * RestartGame saves the score, pushes achievements, restores the buttons and calls
 * GameManager.Reset before closing. QuitToMain saves the same way and then loads the main menu
 * level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GooglePlayGames;

public class PauseMenu : MonoBehaviour
{
    private bool mustQuit;
    public string mainMenuLevel;
    public GameObject pauseButton;
    public GameObject helpButton;
    public GameObject countdown;
    public GameObject helpMenu;

    public Toggle musicToggle;
    public Toggle soundToggle;

    GameManager gameManager;

    // Start is called before the first frame update
    public void Start()
    {
        // Toggles start from the values GameManager loaded from preferences in Awake.
        gameManager = FindObjectOfType<GameManager>();
        musicToggle.isOn = gameManager.musicEnabled;
        soundToggle.isOn = gameManager.soundEnabled;
    }

    // Zeroes the time scale while the menu overlay is open.
    public void OnEnable()
    {
        Time.timeScale = 0f;
        pauseButton.SetActive(false);
        countdown.SetActive(false);
        helpMenu.SetActive(false);
        helpButton.SetActive(false);
    }

    // Gives the user the chance to reset the timer scale and move back into the game.
    public void OnDisable()
    {
        // A quit skips this, so no countdown starts while the main menu loads.
        if (!mustQuit)
        {
            Time.timeScale = 1f;
            countdown.SetActive(true);
        }
    }

    public void RestartGame()
    {
        FindObjectOfType<ScoreManager>().Save();
        FindObjectOfType<AchievementManager>().Push();
        pauseButton.SetActive(true);
        helpButton.SetActive(true);
        // GameManager.Reset restarts time. Closing the menu next triggers OnDisable, which starts
        // the countdown for the new run.
        gameManager.Reset();
        this.gameObject.SetActive(false);
    }

    public void ShowLeaderBoard()
    {
        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
        }
    }

    public void QuitToMain()
    {
        // Has to be set before the deactivation below, because that call runs OnDisable at once.
        mustQuit = true;
        FindObjectOfType<ScoreManager>().Save();
        FindObjectOfType<AchievementManager>().Push();
        this.gameObject.SetActive(false);
        Application.LoadLevel(mainMenuLevel);
    }
}
