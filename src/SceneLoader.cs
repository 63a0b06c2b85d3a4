/// <summary>
/// Loads scenes by name.
/// </summary>
public static class SceneLoader
{
    public static void LoadLevel(string name)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(name);
    }
}
