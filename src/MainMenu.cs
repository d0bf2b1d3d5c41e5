/*
 * Handles the main menu buttons. Start caps the frame rate at 60, restarts time and loads the fox
 * selection from preferences. AfterLogin reloads it once GooglePlayManager finishes sign-in. The
 * leaderboard and achievements buttons work only for a signed-in user.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public string playGameLevel;
    public FoxSelection foxSelection;

    // Start is called before the first frame update
    public void Start()
    {
        Application.targetFrameRate = 60;
        // Time may still be frozen after returning from a paused game.
        Time.timeScale = 1f;

        foxSelection.RefreshFromPrefs();
    }

    public void AfterLogin()
    {
        foxSelection.RefreshFromPrefs();
    }

    public void PlayGame()
    {
        GameObject mainMenu = GameObject.Find("MainMenu");
        Text state = GameObject.Find("State").GetComponent<Text>();

        mainMenu.SetActive(false);
        state.text = "Loading...";
        // Loads the scene at build index 1; the playGameLevel field is not used here.
        SceneManager.LoadSceneAsync(1);
    }

    public void ShowLeaderBoard()
    {
        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
        }
    }

    public void ShowAchievements()
    {
        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
    }

    public void RateGame()
    {
        Application.OpenURL("market://details?id=com.example.foxrun");
    }
}
