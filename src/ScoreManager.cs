/// <summary>
/// The score of the match being played.
/// </summary>
public static class ScoreManager
{
    static int score;

    public static void Initialise()
    {
        score = 0;
    }

    public static void ChangeScore(int delta)
    {
        score += delta;
    }

    public static int GetScore()
    {
        return score;
    }
}
