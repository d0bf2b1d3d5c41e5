using UnityEngine;
using GooglePlayGames;

public class AchievementManager : MonoBehaviour
{
    public int spikesDestroyed;

    /// <summary>
    /// Reports the spikes destroyed since the last push, then clears the count so none is reported
    /// twice.
    /// </summary>
    public void Push()
    {
        if (Social.localUser.authenticated && spikesDestroyed > 0)
        {
            PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_PLACEHOLDER", spikesDestroyed, (bool success) => { });
        }
        spikesDestroyed = 0;
    }
}
