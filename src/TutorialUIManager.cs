using UnityEngine;

/// <summary>
/// The tutorial screen of the match. Once it has been shown, the tutorials count as seen.
/// </summary>
public class TutorialUIManager : MonoBehaviour
{
    const string shownKey = "AllTutorialsShown";

    void OnEnable()
    {
        PlayerPrefs.SetInt(shownKey, 1);
        PlayerPrefs.Save();
    }

    public bool AllTutorialsShown()
    {
        return PlayerPrefs.GetInt(shownKey, 0) == 1;
    }
}
