using System;
using System.IO;
using BeardedManStudios.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean state and builds its scenes through the host's Scenes, as the
/// program does.
/// </summary>
public abstract class GameTest
{
    protected const string levelGrid = "LevelSelectUI/AdaptivePanel/LevelSelectPanel/LevelScrollGrid/Content/LevelRow_1/";

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        Networking.Disconnect();
        SDKManager.Instance.VideoCompletes = true;
        SettingsManager.enableSounds = true;
        GooglePGSHelper.ShowLeaderboardAfterLogin = false;
        GooglePGSHelper.SaveAfterLogin = false;
        Engine.SceneBuilder = Scenes.Build;
    }

    protected static MenuManager LoadMenu()
    {
        SceneManager.LoadScene("menu");
        Engine.Run(0.1f);
        return UnityEngine.Object.FindObjectOfType<MenuManager>();
    }

    /// <summary>
    /// Loads a level in that mode, the tutorials already seen.
    /// </summary>
    protected static GameManager LoadLevel(string scene = "game_level1", string mode = "single")
    {
        PlayerPrefs.SetString("GameMode", mode);
        PlayerPrefs.SetInt("AllTutorialsShown", 1);
        SceneManager.LoadScene(scene);
        Engine.Run(0.1f);
        return UnityEngine.Object.FindObjectOfType<GameManager>();
    }

    protected static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static UIScreen.UIScreenType ScreenOf(UIManager manager)
    {
        return manager.activeUiScreen.screenType;
    }

    /// <summary>
    /// Holds Escape for a frame, then waits out its cooldown.
    /// </summary>
    protected static void PressEscape()
    {
        Engine.KeysHeld.Add(KeyCode.Escape);
        Engine.Frame();
        Engine.KeysHeld.Remove(KeyCode.Escape);
        Engine.Run(0.6f);
    }

    protected static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
