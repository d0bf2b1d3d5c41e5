/*
 * Sets up each run from saved preferences and restores the scene to its starting state on restart.
 * Awake reads the chosen fox, music and sound settings from PlayerPrefs, and Start then shows
 * either the help menu or the countdown. Reset hides the death screen and returns every active
 * platform to its pool. It then resets the player, score, platform generator, camera, parallax
 * spawners and powerups, and restarts time. OnApplicationPause opens the pause menu when the app
 * loses focus.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public GameObject backgroundMusic;
    public Transform platformGenerator;
    /// <summary>
    /// Captured in Awake so Reset can move the platform generator back to where it began.
    /// </summary>
    Vector3 platformStartPoint;

    public PlayerController thePlayer;
    /// <summary>
    /// Filled afresh on each Reset, so it holds only the platforms that were active at that moment.
    /// </summary>
    PlatformDestroyer[] platformList;

    public ScoreManager theScoreManager;
    public PauseMenu pauseMenu;
    public GameObject countDown;
    public GameObject helpMenu;
    public DeathMenu theDeathScreen;
    public PowerupManager powerupManager;

    public FoxType foxType;
    public bool musicEnabled;
    public bool soundEnabled;

    void Awake()
    {
        platformStartPoint = platformGenerator.position;
        // PlayerPrefs.GetInt returns 0 for a missing key, so with no saved choice this is the
        // FoxType whose value is 0.
        foxType = (FoxType) PlayerPrefs.GetInt("SelectedFox");
        // A missing key counts as enabled; ToggleMusic writes the value back, so the key exists
        // from the first launch on.
        ToggleMusic(PlayerPrefs.HasKey("MusicEnabled") ? PlayerPrefs.GetInt("MusicEnabled") == 1 : true);
        ToggleSound(PlayerPrefs.HasKey("SoundEnabled") ? PlayerPrefs.GetInt("SoundEnabled") == 1 : true);
    }

    private void Start()
    {
        // The flag is saved before the menu opens, so the help menu appears only on the first run
        // and later runs go straight to the countdown.
        if (!PlayerPrefs.HasKey("HelpShown") || PlayerPrefs.GetInt("HelpShown") == 0)
        {
            PlayerPrefs.SetInt("HelpShown", 1);
            helpMenu.SetActive(true);
        }
        else
        {
            countDown.SetActive(true);
        }
    }

    public void Reset()
    {
        theDeathScreen.gameObject.SetActive(false);

        // FindObjectsOfType skips inactive objects, so this catches only platforms in play;
        // deactivating them lets the poolers hand them out again.
        this.platformList = FindObjectsOfType<PlatformDestroyer>();
        for (int i = 0; i < this.platformList.Length; i++)
        {
            this.platformList[i].gameObject.SetActive(false);
        }

        thePlayer.ResetGame();
        thePlayer.gameObject.SetActive(true);

        theScoreManager.ResetGame();
        platformGenerator.position = platformStartPoint;
        platformGenerator.GetComponent<PlatformGenerator>().firstPlatform = true;
        platformGenerator.GetComponent<PlatformGenerator>().lastPowerupTime = 0;


        Camera.main.GetComponent<CameraController>().Reset();

        ParallaxObjectSpawner[] parallaxSpawners = FindObjectsOfType<ParallaxObjectSpawner>();
        foreach (ParallaxObjectSpawner spawner in parallaxSpawners)
        {
            spawner.Reset();
        }


        powerupManager.Reset();
        // Undoes the zero time scale that the pause and help menus set.
        Time.timeScale = 1f;
    }

    public void OnApplicationPause(bool pause)
    {
        // Leaves the pause menu closed while the death screen shows; PauseMenu.OnEnable then
        // freezes time.
        if (pause && !this.theDeathScreen.gameObject.activeSelf)
        {
            this.pauseMenu.gameObject.SetActive(true);
        }
    }

    public void ToggleMusic(bool enabled)
    {
        this.musicEnabled = enabled;
        PlayerPrefs.SetInt("MusicEnabled", enabled ? 1 : 0);
        backgroundMusic.SetActive(enabled);
    }

    public void ToggleSound(bool enabled)
    {
        this.soundEnabled = enabled;
        // Only the flag and the saved preference change here; no audio object is switched.
        PlayerPrefs.SetInt("SoundEnabled", enabled ? 1 : 0);
    }
}
