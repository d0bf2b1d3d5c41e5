using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;

/// <summary>
/// Counts points on scaled time, so a frozen game adds none. The rate itself grows over the run.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    public Text scoreText;
    public Text highScoreText;

    public float scoreCount;
    public float highScoreCount;

    public float pointsPerSecond;
    public float pointsPerSecondIncrease;
    private float originalPointsPerSecond;

    void Start()
    {
        originalPointsPerSecond = pointsPerSecond;
        highScoreCount = PlayerPrefs.GetFloat("HighScore");
    }

    void Update()
    {
        scoreCount += pointsPerSecond * Time.deltaTime;
        pointsPerSecond += pointsPerSecondIncrease * Time.deltaTime;
        if (scoreCount > highScoreCount)
        {
            highScoreCount = scoreCount;
        }

        scoreText.text = "Score: " + (int)scoreCount;
        highScoreText.text = "High Score: " + (int)highScoreCount;
    }

    public void AddScore(int pointsToAdd)
    {
        scoreCount += pointsToAdd;
    }

    public void ResetGame()
    {
        scoreCount = 0;
        ResetScoreIncrease();
    }

    // The Crystal fox's revive puts the rate back but keeps the score.
    public void ResetScoreIncrease()
    {
        pointsPerSecond = originalPointsPerSecond;
    }

    public void Save()
    {
        if (highScoreCount > PlayerPrefs.GetFloat("HighScore"))
        {
            PlayerPrefs.SetFloat("HighScore", highScoreCount);
        }

        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ReportScore((long)highScoreCount, "LEADERBOARD_ID_PLACEHOLDER", (bool success) => { });
        }
    }
}
