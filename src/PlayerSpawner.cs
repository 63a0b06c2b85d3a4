using UnityEngine;

/// <summary>
/// Spawns the local player's character and passes the waves of the match on to the game.
/// </summary>
public class PlayerSpawner : MonoBehaviour
{
    public static event System.Action<float, int, int, bool> OnDisplayNewWawe;

    /// <summary>
    /// The local player's team.
    /// </summary>
    public static ulong TeamId;

    public CharacterStats player;

    /// <summary>
    /// The player's network id; the host's is 0.
    /// </summary>
    public ulong MyOwnerId;

    /// <summary>
    /// The mode that the level was started in, written by LevelButton.
    /// </summary>
    public string GameMode
    {
        get { return PlayerPrefs.GetString("GameMode"); }
    }

    public void PlayerSpawn()
    {
        player.gameObject.SetActive(true);
    }

    /// <summary>
    /// The match ends for all players, back to the menu.
    /// </summary>
    public void AllExit()
    {
        SceneLoader.LoadLevel("menu");
    }

    public static void NewWave(float pauseTime, int waveNum, int maxWaveNum, bool bossWave)
    {
        if (OnDisplayNewWawe != null)
        {
            OnDisplayNewWawe(pauseTime, waveNum, maxWaveNum, bossWave);
        }
    }
}
