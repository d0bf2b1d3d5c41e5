/*
 * Keeps one Play Games sign-in object alive across scene loads. On Start it hides the main menu
 * and shows a status text, then configures and activates the Play Games platform. It signs the
 * user in if needed. Whether sign-in succeeds, fails or was already done, it calls
 * MainMenu.AfterLogin and shows the menu again.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class GooglePlayManager : MonoBehaviour
{
    public static GooglePlayManager Instance { get; set; }

    private void Awake()
    {
        // A second copy, for example one created when the menu scene loads again, destroys itself
        // so the first stays the instance.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;

        DontDestroyOnLoad(gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        // GameObject.Find returns only active objects, so the menu is found here before it is
        // hidden and the reference is kept for the callback.
        GameObject mainMenu = GameObject.Find("MainMenu");
        Text state = GameObject.Find("State").GetComponent<Text>();

        state.text = "Connecting...";
        mainMenu.SetActive(false);

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        if (!Social.localUser.authenticated) {
            Debug.Log("User authentication attempt");
            Social.localUser.Authenticate((bool success) => {
                if (success)
                {
                    state.text = string.Empty;
                }
                else
                {
                    state.text = "Unable to connect to Google Play Service.";
                }
                // Runs on success and on failure, so the menu always comes back, with the status
                // text telling the two apart.
                mainMenu.GetComponent<MainMenu>().AfterLogin();
                mainMenu.SetActive(true);
            });
        }
        else
        {
            Debug.Log("User already authenticated.");
            state.text = string.Empty;
            mainMenu.GetComponent<MainMenu>().AfterLogin();
            mainMenu.SetActive(true);
        }
    }
}
