/*
 * Drives one scripted run through both scenes and prints what each stage leaves behind: the menu
 * and fox choice, the countdown, play until death, a restart, a pause from going to the
 * background, sound off, a quit to the menu and the menu's signed-in actions. Engine.Reset comes
 * first because it clears the registered scenes, seeds Random with 0 and signs the device out, so
 * the options are applied after it. Each Engine.Step plays one frame of 1/60 s, and the game's
 * state is read between frames.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start, which does Unity's part. --signed-in says that an account is signed in on this
/// device; the same options give the same run.
/// </summary>
public static class Program
{
    const int TapEvery = 30;
    const int HoldFrames = 12;

    public static void Main(string[] args)
    {
        Engine.Reset();
        PlayGamesPlatform.accountOnDevice = args.Contains("--signed-in");
        // Enum.Parse is case-sensitive, throws on an unknown name and also takes a number, so
        // --fox 2 gives Crystal.
        FoxType fox = Enum.Parse<FoxType>(Option(args, "--fox", "Vixen"));
        UnityEngine.Random.InitState(int.Parse(Option(args, "--seed", "3")));
        Scenes.Register();

        // Load wakes the menu's objects, and the Step runs their Start before the state text is
        // read.
        Engine.Load(0);
        Engine.Step();
        Console.WriteLine($"Menu: sign-in state \"{StateText()}\", menu shown: {GameObject.Find("MainMenu") != null}");
        FoxSelection selection = Object.FindObjectOfType<FoxSelection>();
        selection.SelectFox((int)fox);
        Console.WriteLine("Fox chosen: " + string.Join(", ", selection.selectedMarkers.Where(m => m.activeSelf).Select(m => m.name)));

        Object.FindObjectOfType<MainMenu>().PlayGame();
        Console.WriteLine($"Play: state \"{StateText()}\"");
        Engine.Step();
        Engine.Step();
        GameManager game = Object.FindObjectOfType<GameManager>();
        Console.WriteLine($"Game: fox {game.foxType}, music {game.musicEnabled}, sound {game.soundEnabled}, help open: {game.helpMenu.activeSelf}, time scale {Time.timeScale}");
        // The help's close button.
        game.helpMenu.SetActive(false);
        // Its OnEnable sets the time scale to 0 and the text to 3. It counts down on unscaled
        // time, so the loop prints 3, 2 and 1, and it ends when the countdown hides itself.
        game.countDown.SetActive(true);
        Text countdownText = game.countDown.GetComponent<Text>();
        string shown = null;
        while (game.countDown.activeSelf)
        {
            if (countdownText.text != shown)
            {
                Console.WriteLine($"Countdown: {shown = countdownText.text} (time scale {Time.timeScale})");
            }
            Engine.Step();
        }
        Console.WriteLine($"Go: time scale {Time.timeScale}, pause button shown: {GameObject.Find("PauseButton") != null}");

        Run(game, 120f);
        Console.WriteLine($"Death screen open, time scale {Time.timeScale}, death sounds {game.thePlayer.deathSound.plays}");
        game.theDeathScreen.RestartGame();
        Engine.Step();
        Console.WriteLine($"Restart: fox at {game.thePlayer.transform.position}, score {(int)game.theScoreManager.scoreCount}, high score {(int)game.theScoreManager.highScoreCount}");
        Run(game, 3f);

        Engine.Broadcast("OnApplicationPause", true);
        Engine.Step();
        Console.WriteLine($"Sent to background: pause menu open {game.pauseMenu.gameObject.activeSelf}, time scale {Time.timeScale}");
        game.ToggleSound(false);
        Console.WriteLine($"Sound off: saved SoundEnabled = {PlayerPrefs.GetInt("SoundEnabled")}");
        game.pauseMenu.QuitToMain();
        Engine.Step();
        Console.WriteLine($"Quit: main menu shown {GameObject.Find("MainMenu") != null}, game gone {Object.FindObjectOfType<GameManager>() == null}");

        MainMenu menu = Object.FindObjectOfType<MainMenu>();
        Console.WriteLine($"Leaderboard and achievements, open only when signed in ({Social.localUser.authenticated}):");
        menu.ShowLeaderBoard();
        menu.ShowAchievements();
        menu.RateGame();
    }

    /// <summary>
    /// Plays for at most the given seconds, tapping at a steady beat, and prints a status line
    /// each second. Stops when the death screen opens.
    /// </summary>
    static void Run(GameManager game, float seconds)
    {
        PlayerController fox = game.thePlayer;
        // The bound is in frames, so 120 s is at most 7200 frames. The death screen is checked
        // before each frame, so the frame that opens it is the last.
        for (int frame = 1; frame <= seconds / Engine.FrameTime && !game.theDeathScreen.gameObject.activeSelf; frame++)
        {
            // Read before the Step so that a spirit appearing during it is reported once.
            bool spiritWasOut = fox.spirit.gameObject.activeSelf;
            Input.touches.Clear();
            if (frame % TapEvery == 0)
            {
                Input.touches.Add(new Touch { phase = TouchPhase.Began });
            }
            // The button is held for the first 12 frames of each 30-frame beat, starting with the
            // tap: frames 30 to 41, 60 to 71 and so on, plus frames 1 to 11 at the start.
            Input.mouseHeld = frame % TapEvery < HoldFrames;
            Engine.Step();
            if (fox.spirit.gameObject.activeSelf && !spiritWasOut)
            {
                Console.WriteLine($"Crystal fox revives: spirit flies from {fox.spirit.transform.position} to {fox.spirit.target}");
            }
            if (frame % 60 == 0)
            {
                Console.WriteLine($"{Time.time,6:F1}s  fox {fox.transform.position}  speed {fox.moveSpeed:F1}  score {(int)game.theScoreManager.scoreCount}  high {(int)game.theScoreManager.highScoreCount}");
            }
        }
        Input.touches.Clear();
        Input.mouseHeld = false;
    }

    public static string StateText() => GameObject.Find("State").GetComponent<Text>().text;

    /// <summary>
    /// Takes the argument after the first occurrence of name, or fallback when name is absent or
    /// last, so --seed 7 gives 7.
    /// </summary>
    static string Option(string[] args, string name, string fallback) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault() ?? fallback;
}
