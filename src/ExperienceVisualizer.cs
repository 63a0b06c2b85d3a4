using UnityEngine;

/// <summary>
/// Shows the player's experience level.
/// </summary>
public class ExperienceVisualizer : MonoBehaviour
{
    /// <summary>
    /// Experience of the top level.
    /// </summary>
    const int maxExpCount = 100000;

    public static int GetMaxExpCount()
    {
        return maxExpCount;
    }
}
