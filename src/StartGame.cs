using BeardedManStudios.Network;
using UnityEngine;

/// <summary>
/// Starts a networked match: hosts it and loads the scene chosen in the menu.
/// </summary>
public class StartGame : MonoBehaviour
{
    public ushort port = 15937;

    public void StartServer()
    {
        Networking.Host(port);
        SceneLoader.LoadLevel(PlayerPrefs.GetString("Selected_scene"));
    }
}
