using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests : Game
{
    [Fact]
    public void SpikesCoinsPowerupsAndPoolsKeepTheirRules()
    {
        Play();
        PlatformGenerator generator = Object.FindObjectOfType<PlatformGenerator>();
        Object.FindObjectOfType<PlayerController>().gameObject.SetActive(false);
        Transform destruction = GameObject.Find("PlatformDestructionPoint").transform;
        float lastPowerup = 0f;
        for (int frame = 0; frame < 3000; frame++)
        {
            GameObject[] platforms = GameObject.FindGameObjectsWithTag("platform").Where(p => p.name.Contains("(Clone)")).OrderBy(p => p.transform.position.x).ToArray();
            GameObject[] spikes = GameObject.FindGameObjectsWithTag("killbox").Where(s => s.name.Contains("spike") && s.transform.position.x > destruction.position.x + 5f).ToArray();
            bool On(GameObject platform, GameObject item) => System.MathF.Abs(item.transform.position.x - platform.transform.position.x) < platform.GetComponent<BoxCollider2D>().size.x / 2;
            bool[] spiked = platforms.Select(p => spikes.Any(s => On(p, s))).ToArray();
            Assert.All(spikes, s => Assert.Contains(platforms, p => On(p, s) && p.name.Contains("large")));
            Assert.DoesNotContain(Enumerable.Range(1, spiked.Length - 1), i => spiked[i] && spiked[i - 1]);
            Assert.All(Object.FindObjectsOfType<Coin>(), c => Assert.DoesNotContain(spikes, s => platforms.Any(p => On(p, s) && On(p, c.gameObject))));
            Assert.False(frame == 0 && spiked[0]);
            Assert.True(generator.lastPowerupTime == lastPowerup || generator.lastPowerupTime - lastPowerup > generator.powerupMinimumCooldown);
            lastPowerup = generator.lastPowerupTime;
            Camera.main.transform.position += new Vector3(0.2f, 0f);
            Engine.Step();
        }
        Assert.True(lastPowerup > 0f);
        Assert.Equal(5, Enumerable.Range(0, 5).Select(i => Put("spike", new Vector3(0f, 100f))).Distinct().Count());
    }
}
