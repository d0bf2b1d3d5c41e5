/*
 * Checks rules that must hold across whole runs: where the generator may put spikes, coins and
 * powerups, that a pool hands out distinct objects, which foxes may jump in the air, and how the
 * Crystal fox revives. The last test checks that without sign-in nothing is shown, printed or
 * reported.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RuleTests : Game
{
    [Fact]
    public void SpikesCoinsPowerupsAndPoolsKeepTheirRules()
    {
        GameManager game = Play();
        PlatformGenerator generator = Object.FindObjectOfType<PlatformGenerator>();
        generator.randomSpikeThreshold = 100f;
        Transform destruction = GameObject.Find("PlatformDestructionPoint").transform;
        float lastPowerup = 0f;
        for (int frame = 0; frame < 3000; frame++)
        {
            // Each restart places a first platform again.
            if (frame % 300 == 0)
            {
                // A restart every 300 frames gives ten starts in 3000 frames, and the fox is
                // turned off each time so it can neither die nor end the run.
                game.Reset();
                game.thePlayer.gameObject.SetActive(false);
                Engine.Step();
                lastPowerup = 0f;
            }
            GameObject[] platforms = GameObject.FindGameObjectsWithTag("platform").Where(p => p.name.Contains("(Clone)")).OrderBy(p => p.transform.position.x).ToArray();
            // Spikes within five units past the destruction point are left out of the checks.
            GameObject[] spikes = GameObject.FindGameObjectsWithTag("killbox").Where(s => s.name.Contains("spike") && s.transform.position.x > destruction.position.x + 5f).ToArray();
            // An item counts as on a platform when its x lies within half the platform collider's
            // width of the platform's centre.
            bool On(GameObject platform, GameObject item) => System.MathF.Abs(item.transform.position.x - platform.transform.position.x) < platform.GetComponent<BoxCollider2D>().size.x / 2;
            bool[] spiked = platforms.Select(p => spikes.Any(s => On(p, s))).ToArray();
            // The rules: every spike sits on a large platform, no two neighbouring platforms both
            // hold spikes, no coin shares a platform with a spike, and the first platform after a
            // restart holds none.
            Assert.All(spikes, s => Assert.Contains(platforms, p => On(p, s) && p.name.Contains("large")));
            Assert.DoesNotContain(Enumerable.Range(1, spiked.Length - 1), i => spiked[i] && spiked[i - 1]);
            Assert.All(Object.FindObjectsOfType<Coin>(), c => Assert.DoesNotContain(spikes, s => platforms.Any(p => On(p, s) && On(p, c.gameObject))));
            Assert.False(frame % 300 == 0 && spiked[0]);
            // Between frames the last powerup time either stays or grows by more than the minimum
            // cooldown; it is tracked from 0 again after each restart.
            Assert.True(generator.lastPowerupTime == lastPowerup || generator.lastPowerupTime - lastPowerup > generator.powerupMinimumCooldown);
            lastPowerup = generator.lastPowerupTime;
            Camera.main.transform.position += new Vector3(0.2f, 0f);
            Engine.Step();
        }
        // At least one powerup must have been placed over the run.
        Assert.True(lastPowerup > 0f);
        // Put activates each spike it takes, so five takes with none returned must give five
        // different objects.
        Assert.Equal(5, Enumerable.Range(0, 5).Select(i => Put("spike", new Vector3(0f, 100f))).Distinct().Count());
    }

    [Fact]
    public void OnlyTheArcticJumpsInTheAirAndATapJustBeforeLandingStillJumps()
    {
        // Counts jump sounds for a tap, a second tap after the given delay and 0.4 seconds more:
        // the Arctic jumps again 0.3 seconds in, the Vixen does not, and a Vixen tap at 0.5
        // seconds, just before landing, still jumps.
        int Jumps(FoxType fox, float tapAfter)
        {
            PlayerController player = Play(fox).thePlayer;
            Tap();
            Seconds(tapAfter);
            Tap();
            Seconds(0.4f);
            return player.jumpSound.plays;
        }
        Assert.Equal(2, Jumps(FoxType.Arctic, 0.3f));
        Assert.Equal(1, Jumps(FoxType.Vixen, 0.3f));
        Assert.Equal(2, Jumps(FoxType.Vixen, 0.5f));
    }

    [Fact]
    public void CrystalFoxRevivesOnceOnTheNearestLedgeWithNoSpikeNear()
    {
        GameManager game = Play(FoxType.Crystal);
        PlayerController fox = game.thePlayer;
        Put("spike", new Vector3(-9f, -1f));
        Kill(fox);
        // The first death must hide both the fox and the death screen while the spirit carries it.
        Assert.False(fox.gameObject.activeSelf || game.theDeathScreen.gameObject.activeSelf);
        GameObject ledge = GameObject.FindGameObjectsWithTag("platform").OrderBy(p => p.transform.position.x).First(p => p.name.Contains("(Clone)") && !p.name.Contains("small"));
        // The spirit's target is 0.5 inside the left edge of the first spawned platform that is
        // not a small one.
        Assert.Equal(ledge.GetComponent<BoxCollider2D>().bounds.min.x + 0.5f, fox.spirit.target.x, 3);
        // Stepping until the spirit is gone must leave the fox exactly on the target.
        while (fox.spirit.gameObject.activeSelf)
        {
            Engine.Step();
        }
        Assert.Equal(fox.spirit.target, (Vector2)fox.transform.position);
        // The revive is spent, so a second death shows the death screen.
        Kill(fox);
        Assert.True(game.theDeathScreen.gameObject.activeSelf);
    }

    [Fact]
    public void SignedOutTheMenuShowsTheFailureAndNothingIsReportedOrOpened()
    {
        MainMenu menu = Menu();
        // Without SignIn the menu shows the failure text, and the leaderboard and achievement
        // calls print nothing.
        Assert.Equal("Unable to connect to Google Play Service.", Program.StateText());
        Assert.Equal("", Printed(menu.ShowLeaderBoard) + Printed(menu.ShowAchievements));
        GameManager game = Play();
        Object.FindObjectOfType<AchievementManager>().spikesDestroyed = 1;
        // Quitting with a spike counted must still leave the platform's score and achievement
        // dictionaries empty.
        game.pauseMenu.QuitToMain();
        Assert.Empty(PlayGamesPlatform.Instance.scores);
        Assert.Empty(PlayGamesPlatform.Instance.achievements);
    }
}
