using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class JobTests : Game
{
    [Fact]
    public void SignInAtLaunchShowsTheMenuAndKeepsOneManager()
    {
        // Set before the first load so that sign-in at launch succeeds; the empty state text then
        // means no failure message is shown, unlike the signed-out case in RuleTests.
        PlayGamesPlatform.accountOnDevice = true;
        Engine.Load(0);
        Engine.Step();
        Assert.Equal("", Program.StateText());
        Assert.NotNull(GameObject.Find("MainMenu"));
        // A second load of the menu must still leave exactly one GooglePlayManager, so the manager
        // from the first load is not duplicated.
        Engine.Load(0);
        Engine.Step();
        Assert.Single(Object.FindObjectsOfType<GooglePlayManager>());
    }

    [Fact]
    public void ChosenFoxIsSavedAndShown()
    {
        FoxSelection selection = Menu().foxSelection;
        // Crystal is stored as 2, and of the three markers, one per fox, only the third is active.
        selection.SelectFox((int)FoxType.Crystal);
        Assert.Equal(2, PlayerPrefs.GetInt("SelectedFox"));
        Assert.Equal(new[] { false, false, true }, selection.selectedMarkers.Select(m => m.activeSelf));
        // Writing the pref directly and refreshing proves the markers are read back from prefs,
        // not only set by SelectFox.
        PlayerPrefs.SetInt("SelectedFox", 1);
        selection.RefreshFromPrefs();
        Assert.True(selection.selectedMarkers[1].activeSelf);
    }

    [Fact]
    public void PlayLoadsTheGame()
    {
        // PlayGame removes the menu and shows the loading text at once, while the GameManager is
        // expected only after one more Step.
        Menu().PlayGame();
        Assert.Equal("Loading...", Program.StateText());
        Assert.Null(GameObject.Find("MainMenu"));
        Engine.Step();
        Assert.NotNull(Object.FindObjectOfType<GameManager>());
    }

    [Fact]
    public void LeaderboardAndAchievementsShowWhatWasReported()
    {
        SignIn();
        GameManager game = Play();
        // The high score and spike count are set by hand so the reports made on quitting carry
        // known values: 42 as the best score and 2 as achievement steps.
        game.theScoreManager.highScoreCount = 42;
        Object.FindObjectOfType<AchievementManager>().spikesDestroyed = 2;
        game.pauseMenu.QuitToMain();
        // The leaderboard is printed before the frame that loads the menu as well as after it, so
        // the score must already be reported by QuitToMain itself.
        Assert.Contains("best 42", Printed(game.pauseMenu.ShowLeaderBoard));
        Engine.Step();
        MainMenu menu = Object.FindObjectOfType<MainMenu>();
        Assert.Contains("best 42", Printed(menu.ShowLeaderBoard));
        Assert.Contains("2 steps", Printed(menu.ShowAchievements));
    }

    [Fact]
    public void RateOpensTheStorePage()
    {
        Assert.Contains("market://details?id=com.example.foxrun", Printed(Menu().RateGame));
    }

    [Fact]
    public void FirstRunOpensHelpAndLaterRunsTheCountdown()
    {
        // With no HelpShown key the run counts as a first one: music and sound default to on, help
        // opens, and HelpShown is saved as 1.
        Engine.Load(1);
        Engine.Step();
        GameManager game = Object.FindObjectOfType<GameManager>();
        Assert.True(game.musicEnabled && game.soundEnabled);
        Assert.True(game.helpMenu.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("HelpShown"));
        PlayerPrefs.SetInt("MusicEnabled", 0);
        PlayerPrefs.SetInt("SoundEnabled", 0);
        // The second load sees HelpShown set, so it skips help for the countdown, and the two
        // prefs set to 0 turn music and sound off and hide the background music.
        Engine.Load(1);
        Engine.Step();
        game = Object.FindObjectOfType<GameManager>();
        Assert.False(game.helpMenu.activeSelf || game.musicEnabled || game.soundEnabled || game.backgroundMusic.activeSelf);
        Assert.True(game.countDown.activeSelf);
    }

    [Fact]
    public void HelpFreezesPlayAtItsFirstPageAndClosesIntoTheCountdown()
    {
        Engine.Load(1);
        Engine.Step();
        GameManager game = Object.FindObjectOfType<GameManager>();
        HelpMenu help = game.helpMenu.GetComponent<HelpMenu>();
        // While help is open time is frozen, the pause and help buttons are hidden, and only the
        // first of the three pages shows.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(help.pauseButton.activeSelf || help.helpButton.activeSelf);
        Assert.Equal(new[] { true, false, false }, help.pages.Select(p => p.activeSelf));
        // Closing help by hand and showing the countdown must start it at 3.
        game.helpMenu.SetActive(false);
        game.countDown.SetActive(true);
        Assert.Equal("3", game.countDown.GetComponent<Text>().text);
    }

    [Fact]
    public void CountdownResumesPlayAndShowsTheButtons()
    {
        PlayerPrefs.SetInt("HelpShown", 1);
        Engine.Load(1);
        Seconds(2.1f);
        GameManager game = Object.FindObjectOfType<GameManager>();
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("1", game.countDown.GetComponent<Text>().text);
        // At 3.2 seconds the count has run out: time runs again, the countdown hides and the pause
        // and help buttons can be found.
        Seconds(1.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(game.countDown.activeSelf);
        Assert.NotNull(GameObject.Find("PauseButton"));
        Assert.NotNull(GameObject.Find("HelpButton"));
    }

    [Fact]
    public void FoxSpeedsUpAndJumpsHigherWhenHeld()
    {
        PlayerController fox = Play().thePlayer;
        // A held tap, kept held for half a second, sets the height to beat; the fox is then reset,
        // sound muted and a short tap given, whose height after the same half second must be
        // lower.
        Tap(hold: true);
        Seconds(0.5f);
        float held = fox.transform.position.y;
        Input.mouseHeld = false;
        fox.ResetGame();
        fox.theGameManager.ToggleSound(false);
        Tap();
        Seconds(0.5f);
        Assert.True(fox.transform.position.y < held);
        // The first, unmuted jump counted one play; the muted second jump must add none.
        Assert.Equal(1, fox.jumpSound.plays);
        // Turning the killbox off lets the fox run five seconds without dying, after which its
        // speed must have reached exactly 6.5.
        GameObject.Find("Killbox").SetActive(false);
        Seconds(5f);
        Assert.Equal(6.5f, fox.moveSpeed);
    }

    [Fact]
    public void PlatformsFollowOneAnotherAndAreHiddenBehind()
    {
        GameManager game = Play();
        // Only spawned copies, whose names contain (Clone), are compared, ordered left to right.
        GameObject[] platforms = GameObject.FindGameObjectsWithTag("platform").Where(p => p.name.Contains("(Clone)")).OrderBy(p => p.transform.position.x).ToArray();
        Assert.True(platforms.Length >= 2);
        for (int i = 1; i < platforms.Length; i++)
        {
            Bounds left = platforms[i - 1].GetComponent<BoxCollider2D>().bounds, right = platforms[i].GetComponent<BoxCollider2D>().bounds;
            // Each gap between neighbouring colliders must be 1.25 to 3.5 wide, and each step in
            // height at least 1.25.
            Assert.InRange(right.min.x - left.max.x, 1.25f, 3.5f);
            Assert.True(System.MathF.Abs(right.center.y - left.center.y) >= 1.25f);
        }
        // Moving the destruction point one unit past the first platform must hide that platform on
        // the next frame.
        GameObject.Find("PlatformDestructionPoint").transform.position = platforms[0].transform.position + new Vector3(1f, 0f);
        Engine.Step();
        Assert.False(platforms[0].activeSelf);
    }

    [Fact]
    public void CameraFollowsTheFoxAndSceneryMoves()
    {
        GameManager game = Play();
        Transform camera = Camera.main.transform, background = GameObject.Find("Background").transform;
        float fox = game.thePlayer.transform.position.x, cameraX = camera.position.x, backgroundX = background.position.x;
        // With the killbox off the fox runs the full four seconds.
        GameObject.Find("Killbox").SetActive(false);
        Seconds(4f);
        float moved = camera.position.x - cameraX;
        // The camera must move by exactly the fox's distance and the background by 0.9 of it, to
        // three decimal places.
        Assert.Equal(game.thePlayer.transform.position.x - fox, moved, 3);
        Assert.Equal(moved * 0.9f, background.position.x - backgroundX, 3);
        // At least two bush copies carrying a PlatformDestroyer must exist after the run.
        Assert.True(GameObject.FindObjectsOfType<PlatformDestroyer>().Count(b => b.gameObject.name == "bush(Clone)") >= 2);
    }

    [Fact]
    public void PickupsScoreStartPowerupsAndAreDrawnByTheVixen()
    {
        GameManager game = Play();
        Vector3 fox = game.thePlayer.transform.position;
        float score = game.theScoreManager.scoreCount;
        // Each item is placed just ahead of and above the fox and checked on the next frame; a
        // coin adds 10, and the range up to 11 leaves room for the score that time adds in that
        // frame.
        Put("coin", fox + new Vector3(0.3f, 0.5f));
        Engine.Step();
        Assert.InRange(game.theScoreManager.scoreCount - score, 10f, 11f);
        Put("powerup", fox + new Vector3(0.6f, 0.5f));
        // The shield flag is forced on so that this powerup must give a shield.
        Object.FindObjectsOfType<Powerups>().Single().shield = true;
        Engine.Step();
        Assert.True(game.powerupManager.IsShieldActive());
        // A spike hit while shielded must leave the fox alive, use up the shield and count one
        // destroyed spike.
        Put("spike", fox + new Vector3(0.9f, 0.5f));
        Engine.Step();
        Assert.True(game.thePlayer.gameObject.activeSelf);
        Assert.False(game.powerupManager.IsShieldActive());
        Assert.Equal(1, Object.FindObjectOfType<AchievementManager>().spikesDestroyed);
        // A coin three units ahead and 1.5 up must get the Vixen as its magnet target.
        GameObject far = Put("coin", fox + new Vector3(3f, 1.5f));
        Engine.Step();
        Assert.Equal(game.thePlayer.gameObject, far.GetComponent<Magnetized>().target);
    }

    [Fact]
    public void ScoreGrowsOnScaledTimeAndTheHighScoreIsKeptAndReported()
    {
        SignIn();
        GameManager game = Play();
        ScoreManager score = game.theScoreManager;
        float before = score.scoreCount;
        Seconds(2f);
        // Two seconds adding 10 to 10.5 points means about five points a second.
        Assert.InRange(score.scoreCount - before, 10f, 10.5f);
        Assert.Equal("Score: " + (int)score.scoreCount, score.scoreText.text);
        // While the run is the best so far, the high score text shows the same whole score.
        Assert.Equal(score.highScoreText.text, "High Score: " + (int)score.scoreCount);
        // With time frozen for a second the score must not move, so it grows on scaled time only.
        Time.timeScale = 0f;
        before = score.scoreCount;
        Seconds(1f);
        Assert.Equal(before, score.scoreCount);
        // Save stores the high score as a float pref and reports it to the leaderboard as a long.
        score.Save();
        Assert.Equal(score.highScoreCount, PlayerPrefs.GetFloat("HighScore"));
        Assert.Equal((long)score.highScoreCount, PlayGamesPlatform.Instance.scores["LEADERBOARD_ID_PLACEHOLDER"]);
    }

    [Fact]
    public void KillboxEndsTheRunWithTheDeathScreen()
    {
        GameManager game = Play();
        // Kill moves the fox onto the killbox and steps once; that frame must hide the fox, show
        // the death screen, play the death sound once and freeze time.
        Kill(game.thePlayer);
        Assert.False(game.thePlayer.gameObject.activeSelf);
        Assert.True(game.theDeathScreen.gameObject.activeSelf);
        Assert.Equal(1, game.thePlayer.deathSound.plays);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void DeathScreenRestartsTheRunOrQuits()
    {
        GameManager game = Play();
        // A second of play at about five points a second puts the score above 5 for the high-score
        // check.
        Seconds(1f);
        Kill(game.thePlayer);
        // Pausing the app while the death screen is up must not open the pause menu.
        Engine.Broadcast("OnApplicationPause", true);
        Assert.False(game.pauseMenu.gameObject.activeSelf);
        // Restart saves the high score, zeroes the score, puts the fox back at (-6, -1.5), resumes
        // time and swaps the death screen for the fox.
        game.theDeathScreen.RestartGame();
        Assert.True(PlayerPrefs.GetFloat("HighScore") > 5f);
        Assert.Equal(0f, game.theScoreManager.scoreCount);
        Assert.Equal(new Vector2(-6f, -1.5f), (Vector2)game.thePlayer.transform.position);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(game.thePlayer.gameObject.activeSelf && !game.theDeathScreen.gameObject.activeSelf);
        // Quitting loads the menu scene, which is found after one frame.
        game.theDeathScreen.QuitToMain();
        Engine.Step();
        Assert.NotNull(GameObject.Find("MainMenu"));
    }

    [Fact]
    public void PauseFreezesSavesTogglesAndResumesThroughTheCountdown()
    {
        GameManager game = Play();
        // The pause broadcast opens the pause menu by the next frame and freezes time.
        Engine.Broadcast("OnApplicationPause", true);
        Engine.Step();
        Assert.True(game.pauseMenu.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // Turning music off is saved at once and hides the background music.
        game.ToggleMusic(false);
        Assert.Equal(0, PlayerPrefs.GetInt("MusicEnabled"));
        Assert.False(game.backgroundMusic.activeSelf);
        // Resuming from the pause menu goes through the countdown, so time runs again only after
        // about three seconds.
        game.pauseMenu.RestartGame();
        Assert.True(game.countDown.activeSelf);
        Seconds(3.1f);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AchievementsReportTheSpikesDestroyed()
    {
        SignIn();
        Play();
        AchievementManager achievements = Object.FindObjectOfType<AchievementManager>();
        achievements.spikesDestroyed = 3;
        // Push reports the count as steps of the achievement and zeroes it, so the same spikes are
        // not reported twice.
        achievements.Push();
        Assert.Equal(3, PlayGamesPlatform.Instance.achievements["ACHIEVEMENT_ID_PLACEHOLDER"]);
        Assert.Equal(0, achievements.spikesDestroyed);
    }
}
