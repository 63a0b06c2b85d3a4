using UnityEngine;

/// <summary>
/// Counts the PvP score and tells who won the match.
/// </summary>
public class ScoreCounter : MonoBehaviour
{
    public static event System.Action<ulong> OnGameOverPVP;

    public static void GameOver(ulong winnerId)
    {
        if (OnGameOverPVP != null)
        {
            OnGameOverPVP(winnerId);
        }
    }
}
