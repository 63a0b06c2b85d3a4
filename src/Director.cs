using UnityEngine;

/// <summary>
/// Runs the match: the respawns left, the score and the level's rating.
/// </summary>
public class Director : MonoBehaviour
{
    public static event System.Action<int> ApplyScore;

    public int RespawnCount = 3;

    public static void AddScore(int score)
    {
        if (ApplyScore != null)
        {
            ApplyScore(score);
        }
    }

    /// <summary>
    /// On a win, saves 1 + stars under the scene's name, one star for each respawn left (1 to 3).
    /// A better rating saved before is kept.
    /// </summary>
    public void SetLevelRating()
    {
        if (!ObjectFinder.GetGameManager().Win)
        {
            return;
        }
        string level = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        int rating = 1 + System.Math.Max(1, System.Math.Min(3, RespawnCount));
        if (rating > PlayerPrefs.GetInt(level, 0))
        {
            PlayerPrefs.SetInt(level, rating);
            PlayerPrefs.Save();
        }
    }
}
