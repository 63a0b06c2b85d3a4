using UnityEngine;

/// <summary>
/// Finds the scene's main objects and keeps them. Initialise runs from the managers' Awake, while
/// every screen is still active, so it also finds those that are hidden later.
/// </summary>
public static class ObjectFinder
{
    static UIScreenRespawn respawnUi;
    static Director director;
    static PlayerSpawner playerSpawner;
    static OrbitalSupportButtonHelper orbitalSupportButtonHelper;
    static GameManager gameManager;
    static MenuManager menuManager;
    static ArmoryManager armoryManager;
    static StartGame startGame;

    public static void Initialise()
    {
        respawnUi = Object.FindObjectOfType<UIScreenRespawn>();
        director = Object.FindObjectOfType<Director>();
        playerSpawner = Object.FindObjectOfType<PlayerSpawner>();
        orbitalSupportButtonHelper = Object.FindObjectOfType<OrbitalSupportButtonHelper>();
        gameManager = Object.FindObjectOfType<GameManager>();
        menuManager = Object.FindObjectOfType<MenuManager>();
        armoryManager = Object.FindObjectOfType<ArmoryManager>();
        startGame = Object.FindObjectOfType<StartGame>();
    }

    /// <summary>
    /// The kept object, or the one in the scene when none is kept or the kept one is gone.
    /// </summary>
    static T Get<T>(ref T kept) where T : Object
    {
        if (!kept)
        {
            kept = Object.FindObjectOfType<T>();
        }
        return kept;
    }

    public static UIScreenRespawn GetRespawnUi() { return Get(ref respawnUi); }
    public static Director GetDirector() { return Get(ref director); }
    public static PlayerSpawner GetPlayerSpawner() { return Get(ref playerSpawner); }
    public static OrbitalSupportButtonHelper GetOrbitalSupportButtonHelper() { return Get(ref orbitalSupportButtonHelper); }
    public static GameManager GetGameManager() { return Get(ref gameManager); }
    public static MenuManager GetMenuManager() { return Get(ref menuManager); }
    public static ArmoryManager GetArmorymanager() { return Get(ref armoryManager); }
    public static StartGame GetStartGame() { return Get(ref startGame); }
}
