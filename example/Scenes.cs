/*
 * Builds a scene's objects from code when the host loads a scene by name. Every scene gets an
 * EventSystem object and a LocalisationManager; "menu" then gets the menu objects and any other
 * name gets the match objects. Objects are placed by slash-separated name paths through At, which
 * reuses names that already exist and creates the rest, so paths sharing a prefix build one tree.
 * Add, Screen, Popup and Label build on At to attach a component and then set its screen type,
 * hide it or tag it. Components are wired into each other's public fields as they are made.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the engine's scene files would hold: the menu scene, and a level scene for
/// any other name. It is the host's Engine.SceneBuilder.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Both prefixes end in a slash so that item names can be appended directly; the repeated
    /// SettingsPanel segment makes two separate levels of the tree.
    /// </summary>
    const string lowerPanel = "SettingsUI/AdaptivePanel/SettingsPanel/Content/SettingsPanel/Lower/";
    const string levelGrid = "LevelSelectUI/AdaptivePanel/LevelSelectPanel/LevelScrollGrid/Content/";
    /// <summary>
    /// One mode for each level button, in order: game_level1 gets the first entry, and the array
    /// length sets the button count at five.
    /// </summary>
    static readonly string[] levelModes = { "single", "single", "singleAssault", "Assault", "PVP" };

    public static void Build(string name)
    {
        new GameObject("EventSystem");
        // A null parent makes the object a new root.
        Add<LocalisationManager>(null, "LocalisationManager");
        if (name == "menu")
        {
            BuildMenu();
        }
        else
        {
            BuildLevel();
        }
    }

    static void BuildMenu()
    {
        // The three consent popups are children of the GDPR object and start hidden through Popup.
        GDPRmanager gdpr = Add<GDPRmanager>(null, "GDPRmanager");
        gdpr.GDPRconsentMain = Popup<UISingleScreenBase>(gdpr.gameObject, "GDPRconsentMain");
        gdpr.GDPRconsentYes = Popup<UISingleScreenBase>(gdpr.gameObject, "GDPRconsentYes");
        gdpr.GDPRconsentNo = Popup<UISingleScreenBase>(gdpr.gameObject, "GDPRconsentNo");
        Add<StartGame>(null, "StartGame");

        // The menu prefab: an inactive object that MenuCreator copies.
        GameObject menu = new GameObject("Menu");
        // Deactivated before any component is added, so the Awake methods of MenuManager and the
        // screens do not run on the prefab itself.
        menu.SetActive(false);
        Add<MenuCreator>(null, "MenuCreator").menuPrefab = menu;
        MenuManager manager = menu.AddComponent<MenuManager>();
        menu.AddComponent<AudioSource>();
        manager.defaultScreen = UIScreen.UIScreenType.MenuMainUI;

        Screen<UIScreen>(menu, "MenuUI", UIScreen.UIScreenType.MenuMainUI);
        // These objects only need to exist, so At is called without adding components.
        foreach (string path in new[] { "MenuUI/AdaptivePanel/ButtonMoreGames", "MenuUI/AdaptivePanel/UpperButtonsPanel/btnSupport",
            "MenuUI/AdaptivePanel/UpperButtonsPanel/btnLeaderboard", "MenuUI/AdaptivePanel/LowerButtonsPanel/btnMultiplayer",
            levelGrid + "LevelRow_4/btnComingSoon", lowerPanel + "LowerUpper/btnLoadGame", "SettingsUI/AdaptivePanel/SettingsPanel/Content/SettingsPanel/Upper" })
        {
            At(menu, path);
        }
        Label(menu, "MenuUI/AdaptivePanel/LowerButtonsPanel/btnArmory/ArmoryText");
        Label(menu, "MenuUI/AdaptivePanel/LowerButtonsPanel/btnSingleplayer/SingleplayerText");
        Screen<UIScreen>(menu, "LevelSelectUI", UIScreen.UIScreenType.MenuLevelSelectUI);
        // At returns the LowerLower object, which becomes the object that ShowSignInButton
        // toggles; the save-game button then goes under LowerUpper, which the loop above already
        // made.
        Screen<UIScreenSettings>(menu, "SettingsUI", UIScreen.UIScreenType.MenuSettingsUI).signInButton = At(menu, lowerPanel + "LowerLower");
        Add<Button>(menu, lowerPanel + "LowerUpper/btnSaveGame");
        Label(menu, lowerPanel + "LowerUpper/btnSaveGame/SaveGameText");
        Screen<UIScreen>(menu, "LoginUI", UIScreen.UIScreenType.MenuLoginUI);

        manager.getCrystalsPanel = Popup<UISingleScreenBase>(menu, "ShopsUI/GetCrystalsUI");
        // The items are created under the GetCrystalsUI popup, which is already inactive; they
        // stay active themselves and are hidden only by their parent.
        foreach (string item in new[] { "FreeCrystals", "ShopElem/ShopItemPanel", "ShopElem/PricePanel", "AdCrystals", "MoreCrystals" })
        {
            At(menu, "ShopsUI/GetCrystalsUI/AdaptivePanel/Content/Animation/" + item);
        }
        UISingleScreenExpShop expShop = Popup<UISingleScreenExpShop>(menu, "ShopsUI/GetExpUi");
        expShop.expText = Add<Text>(menu, "ShopsUI/GetExpUi/AdaptivePanel/Content/ExpText");
        Add<Text>(menu, "ShopsUI/GetExpUi/AdaptivePanel/Content/Animation/ExpBonusButton2/PricePanel/PriceText");
        manager.getExpPanel = expShop;
        manager.myClientDepricatedPanel = Popup<UISingleScreenBase>(menu, "Popups/ClientDepricatedUI");
        manager.serverDepricatedPanel = Popup<UISingleScreenBase>(menu, "Popups/ServerDepricatedUI");
        manager.exitDialogPanel = Popup<UISingleScreenBase>(menu, "Popups/ExitDialogUI");
        manager.updateDialogPanel = Popup<UISingleScreenBase>(menu, "Popups/UpdateDialogUI");

        // Makes game_level1 to game_level5 in row 1; each gets locked, unlocked and rating images,
        // and only the unlocked image carries a CanvasGroup.
        for (int i = 0; i < levelModes.Length; i++)
        {
            LevelButton button = Add<LevelButton>(menu, levelGrid + "LevelRow_1/game_level" + (i + 1));
            button.forcedGameMode = levelModes[i];
            Add<Image>(button.gameObject, "LockedImage");
            Add<Image>(button.gameObject, "UnlockedImage").gameObject.AddComponent<CanvasGroup>();
            Add<Image>(button.gameObject, "RatingImage");
        }
    }

    static void BuildLevel()
    {
        // All the match screens, popups and HUD texts are built under this one root.
        GameObject game = new GameObject("GameManager");
        GameManager manager = game.AddComponent<GameManager>();
        manager.defaultScreen = UIScreen.UIScreenType.GameMainUI;
        manager.bonusSource = game.AddComponent<AudioSource>();

        GameObject main = Screen<UIScreen>(game, "MainUI", UIScreen.UIScreenType.GameMainUI).gameObject;
        Add<OrbitalSupportButtonHelper>(main, "btnOrbitalSupport").gameObject.AddComponent<Button>();
        Add<Button>(Screen<UIScreenRespawn>(game, "RespawnUI", UIScreen.UIScreenType.GameRespawnUI).gameObject, "btnRespawn");
        Screen<UIScreen>(game, "RespawnUIPVE", UIScreen.UIScreenType.GameRespawnUIPVE);
        // Hidden until shown, since showing it marks the tutorials as seen.
        GameObject tutorial = Screen<UIScreen>(game, "TutorialUI", UIScreen.UIScreenType.GameTutorialUI).gameObject;
        tutorial.AddComponent<TutorialUIManager>();
        tutorial.SetActive(false);
        Screen<UIScreen>(game, "GameOverUI", UIScreen.UIScreenType.GameOverUI);
        Screen<UIScreen>(game, "GetCrystalsUI", UIScreen.UIScreenType.GameGetCrystalsUI);
        Screen<UIScreen>(game, "MissionCompleteUI", UIScreen.UIScreenType.GameMissionCompleteUI);
        Screen<UIScreen>(game, "LoginUI", UIScreen.UIScreenType.GameLoginUI);
        manager.settingsPanel = Popup<UISingleScreenBase>(game, "SettingsPopup");

        Add<Text>(game, "TimerGroup/TimerText");
        Add<Text>(game, "AdCount").text = "3";
        ScreenFlash flash = Add<ScreenFlash>(game, "ScreenFlash");
        flash.damageFlash = Add<CanvasGroup>(flash.gameObject, "DamageFlash");
        flash.bonusFlash = Add<CanvasGroup>(flash.gameObject, "BonusFlash");
        // Both flashes start invisible; ScreenFlash raises alpha to 1 only while a flash fades.
        flash.damageFlash.alpha = flash.bonusFlash.alpha = 0;
        NotificationsManager notifications = Add<NotificationsManager>(game, "Notifications");
        notifications.notificationText = Add<Text>(notifications.gameObject, "NotificationText");
        // The text stays hidden until a notification turns it on.
        notifications.notificationText.gameObject.SetActive(false);

        PlayerSpawner spawner = Add<PlayerSpawner>(null, "PlayerSpawner");
        // isPlayer is set before the player is disabled, so when PlayerSpawn enables it, OnEnable
        // refills health and subscribes to repairs.
        spawner.player = Character(spawner.gameObject, "Player", 0);
        spawner.player.isPlayer = true;
        spawner.player.gameObject.SetActive(false);
        Add<Director>(null, "Director");
        Add<ScoreCounter>(null, "ScoreCounter");
        Add<AdManager>(null, "AdManager");
        // Two bases as roots, one for team 0 and one for team 1; isBase makes their destruction
        // raise OnBaseDestroyed with that team.
        Character(null, "Base0", 0).isBase = true;
        Character(null, "Base1", 1).isBase = true;

        // The light starts at zero intensity.
        Add<LightBlink>(null, "BlinkingLight").gameObject.AddComponent<Light>().intensity = 0;
        Add<LightningEffect>(null, "Lightning");
        Add<LocalHover>(null, "HoverCrystal");
        ObjectLifetime beam = Add<ObjectLifetime>(null, "Beam");
        beam.gameObject.AddComponent<AudioSource>();
        Add<LineRenderer>(beam.gameObject, "Line");
        beam.maxLifeTime = 3;
        beam.collapse = true;
    }

    /// <summary>
    /// Builds a character with a HealthBar child whose Slider starts at 1. The object is active
    /// when its stats are added, so OnEnable has already run while isPlayer and isBase were still
    /// false.
    /// </summary>
    static CharacterStats Character(GameObject parent, string name, ulong team)
    {
        CharacterStats stats = Add<CharacterStats>(parent, name);
        stats.teamId = team;
        stats.healthSlider = Add<HealthSlider>(stats.gameObject, "HealthBar");
        stats.healthSlider.gameObject.AddComponent<Slider>().value = 1;
        return stats;
    }

    /// <summary>
    /// The object at that path of names under parent (a new root when parent is null), made where
    /// missing.
    /// </summary>
    static GameObject At(GameObject parent, string path)
    {
        foreach (string name in path.Split('/'))
        {
            // Transform.Find with one name searches direct children only, so each segment steps
            // one level down. With a null parent nothing is searched and a new root is made; e.g.
            // At(null, "A/B") creates root A and then its child B.
            Transform found = parent == null ? null : parent.transform.Find(name);
            if (found == null)
            {
                found = new GameObject(name).transform;
                found.SetParent(parent == null ? null : parent.transform);
            }
            parent = found.gameObject;
        }
        return parent;
    }

    /// <summary>
    /// Each call adds a new component, so repeated calls on one path put several components on the
    /// same object.
    /// </summary>
    static T Add<T>(GameObject parent, string path) where T : Component
    {
        return At(parent, path).AddComponent<T>();
    }

    static T Screen<T>(GameObject parent, string path, UIScreen.UIScreenType type) where T : UIScreen
    {
        T screen = Add<T>(parent, path);
        screen.screenType = type;
        return screen;
    }

    static T Popup<T>(GameObject parent, string path) where T : UISingleScreenBase
    {
        // Hidden as soon as it is created; ActivateScreen later shows it and registers it with the
        // nearest UIManager above it.
        T popup = Add<T>(parent, path);
        popup.gameObject.SetActive(false);
        return popup;
    }

    /// <summary>
    /// A text that LocalisationManager fills by its name.
    /// </summary>
    static void Label(GameObject parent, string path)
    {
        Add<Text>(parent, path).tag = "TranslatableText";
    }
}
