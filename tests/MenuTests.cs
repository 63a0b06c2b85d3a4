/*
 * Exercises the main menu through MenuManager: startup unlocks, level buttons that load, host or
 * lock levels, daily limits on ad unlocks and free crystals, shop popups, the Escape chain,
 * sign-in prompts, ads, consent storage and localisation. Most cases load the menu with LoadMenu
 * and call a menu method. They then read PlayerPrefs, the crystal balance, the active screen or
 * console output captured by Printed.
 */
using System;
using System.Text.RegularExpressions;
using BeardedManStudios.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Looks up the button by its game_level name under the level-select row. A number without a
    /// matching child object makes Find return null.
    /// </summary>
    static LevelButton Level(MenuManager menu, int number)
    {
        return menu.transform.Find(levelGrid + "game_level" + number).GetComponent<LevelButton>();
    }

    [Fact]
    public void MenuStartUnlocksStartContentAndShowsMainScreenAfterTwoFrames()
    {
        PlayerPrefs.SetInt("game_level1", 3);
        // Skips LoadMenu's 0.1 s wait so frames can be counted. After two frames no screen is
        // active, and the third shows the main menu.
        SceneManager.LoadScene("menu");
        MenuManager menu = UnityEngine.Object.FindObjectOfType<MenuManager>();
        Engine.Frame();
        Engine.Frame();
        Assert.Null(menu.activeUiScreen);
        Engine.Frame();

        Assert.Equal(UIScreen.UIScreenType.MenuMainUI, ScreenOf(menu));
        // The existing level 1 rating of 3 is kept, while each starting key is set to 1.
        Assert.Equal(3, PlayerPrefs.GetInt("game_level1"));
        foreach (string key in new[] { "game_level0", "plUnl0", "drUnl0", "wpUnl0", "wpUnl20", "wpUnl30", "mwUnl0", "mtUnl0", "peUnl0" })
        {
            Assert.Equal(1, PlayerPrefs.GetInt(key));
        }
        // The multiplayer button and the third child of the get-crystals animation are hidden. The
        // two labels carry the localized menu text.
        Assert.False(menu.transform.Find("MenuUI/AdaptivePanel/LowerButtonsPanel/btnMultiplayer").gameObject.activeSelf);
        Assert.False(menu.transform.Find("ShopsUI/GetCrystalsUI/AdaptivePanel/Content/Animation").GetChild(2).gameObject.activeSelf);
        Assert.Equal("开始游戏", Find<Text>("SingleplayerText").text);
        Assert.Equal("军械库", Find<Text>("ArmoryText").text);
    }

    [Fact]
    public void VersionWarningOpensItsPanelOnce()
    {
        PlayerPrefs.SetInt("ClientsVersionsMismatch", 2);
        MenuManager menu = LoadMenu();
        Assert.True(menu.serverDepricatedPanel.ScreenActivated);
        Assert.False(menu.myClientDepricatedPanel.ScreenActivated);
        Assert.Equal(0, PlayerPrefs.GetInt("ClientsVersionsMismatch"));

        PlayerPrefs.SetInt("ClientsVersionsMismatch", 1);
        menu = LoadMenu();
        Assert.True(menu.myClientDepricatedPanel.ScreenActivated);
        menu = LoadMenu();
        Assert.False(menu.myClientDepricatedPanel.ScreenActivated);
    }

    [Fact]
    public void LevelButtonsShowLockStarsLocalUnlockAndFlash()
    {
        PlayerPrefs.SetInt("game_level2", 3);
        PlayerPrefs.SetString("lastUnlockedLevel", "game_level3");
        MenuManager menu = LoadMenu();

        // Level 2 rated 3 shows a rating image 64 wide and no lock. Because lastUnlockedLevel
        // names level 3, the menu stores it as 1 and shows its unlock image. Level 4 stays
        // unstored and locked.
        Assert.Equal(64, ((RectTransform)Level(menu, 2).transform.Find("RatingImage")).sizeDelta.x);
        Assert.False(Level(menu, 2).transform.Find("LockedImage").gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("game_level3"));
        Assert.False(PlayerPrefs.HasKey("game_level4"));
        Assert.True(Level(menu, 4).transform.Find("LockedImage").gameObject.activeSelf);
        Assert.True(Level(menu, 3).transform.Find("UnlockedImage").gameObject.activeSelf);

        // Two seconds on level select clear lastUnlockedLevel and hide the unlock image.
        menu.ChangeMode(UIScreen.UIScreenType.MenuLevelSelectUI);
        Engine.Run(2f);
        Assert.Equal("", PlayerPrefs.GetString("lastUnlockedLevel"));
        Assert.False(Level(menu, 3).transform.Find("UnlockedImage").gameObject.activeSelf);
    }

    [Fact]
    public void PlayingALevelLoadsItOrHostsIt()
    {
        MenuManager menu = LoadMenu();
        menu.ChangeMode(UIScreen.UIScreenType.MenuLevelSelectUI);
        // Level 1 loads in single mode without a session. Level 3, unlocked here, also loads
        // locally. Level 4 is saved as Selected_scene and hosted as server.
        Level(menu, 1).LeadLevel();
        Assert.Equal("game_level1", SceneManager.GetActiveScene().name);
        Assert.Equal("single", PlayerPrefs.GetString("GameMode"));
        Assert.Null(Networking.PrimarySocket);

        PlayerPrefs.SetInt("game_level3", 1);
        PlayerPrefs.SetInt("game_level4", 1);
        Level(LoadMenu(), 3).LeadLevel();
        Assert.Equal("game_level3", SceneManager.GetActiveScene().name);
        Assert.Null(Networking.PrimarySocket);

        Level(LoadMenu(), 4).LeadLevel();
        Assert.Equal("game_level4", SceneManager.GetActiveScene().name);
        Assert.Equal("game_level4", PlayerPrefs.GetString("Selected_scene"));
        Assert.True(Networking.PrimarySocket.IsServer);
    }

    [Fact]
    public void LockedLevelUnlocksThroughOneVideoADay()
    {
        MenuManager menu = LoadMenu();
        // An unfinished video leaves level 2 locked. A finished one logs the video, stores level 2
        // at 1 and hides its lock without leaving the menu.
        SDKManager.Instance.VideoCompletes = false;
        Level(menu, 2).LeadLevel();
        Assert.False(PlayerPrefs.HasKey("game_level2"));

        SDKManager.Instance.VideoCompletes = true;
        Assert.Contains("Ads: video", Printed(() => Level(menu, 2).LeadLevel()));
        Assert.Equal(1, PlayerPrefs.GetInt("game_level2"));
        Assert.False(Level(menu, 2).transform.Find("LockedImage").gameObject.activeSelf);
        Assert.Equal("menu", SceneManager.GetActiveScene().name);

        // A second unlock on the same day, for level 3, plays no video and prints the daily-limit
        // message, so the level stays locked.
        string second = Printed(() => Level(menu, 3).LeadLevel());
        Assert.DoesNotContain("Ads: video", second);
        Assert.Contains("今日免费解锁已领取", second);
        Assert.False(PlayerPrefs.HasKey("game_level3"));
    }

    [Fact]
    public void FreeCrystalsAreLimitedToTwentyOneClaimsADay()
    {
        MenuManager menu = LoadMenu();
        // 21 claims of 20 crystals give 21 × 20 = 420. The 22nd is refused without a video.
        for (int i = 0; i < 21; i++)
        {
            Assert.Contains("恭喜获得20水晶", Printed(menu.getFreeDiamond));
        }
        Assert.Equal(420, CrystalsManager.GetCrystalsCount());

        string refused = Printed(menu.getFreeDiamond);
        Assert.Contains("今日领取次数已达上限", refused);
        Assert.DoesNotContain("Ads: video", refused);
        Assert.Equal(420, CrystalsManager.GetCrystalsCount());

        // The expression never equals today's day number: days 1 to 27 give the next day, 28 gives
        // 1, and 29 to 31 give 2 to 4. The stored claim day is therefore stale, and the count
        // restarts: one claim reaches 440 and stores a count of 1.
        PlayerPrefs.SetInt("freeMoneySaveDay", DateTime.Now.Day % 28 + 1);
        menu.getFreeDiamond();
        Assert.Equal(440, CrystalsManager.GetCrystalsCount());
        Assert.Equal(1, PlayerPrefs.GetInt("freeMoneySaveCount"));
    }

    [Fact]
    public void MaxLevelCostsAThousandCrystals()
    {
        PlayerPrefs.SetInt("Crystals", 1500);
        MenuManager menu = LoadMenu();
        menu.ShowGetExpScreen();
        // 1500 minus the 1000 price leaves 500, and experience is set to the maximum. A second
        // purchase with 500 left charges nothing and opens the get-crystals panel.
        menu.getMaxLevel();
        Assert.Equal(500, CrystalsManager.GetCrystalsCount());
        Assert.Equal(ExperienceVisualizer.GetMaxExpCount(), PlayerPrefs.GetInt("Experience"));
        Assert.Equal("100000/100000", ((UISingleScreenExpShop)menu.getExpPanel).expText.text);

        menu.getMaxLevel();
        Assert.Equal(500, CrystalsManager.GetCrystalsCount());
        Assert.True(menu.getCrystalsPanel.ScreenActivated);
    }

    [Fact]
    public void ShopPopupsOpenAndACrystalGainClosesGetCrystals()
    {
        MenuManager menu = LoadMenu();
        menu.ShowGetCrystalsScreen();
        // The open popup is listed in singleScreens, and hiding it empties the list.
        Assert.Contains(menu.getCrystalsPanel, menu.singleScreens);
        menu.HideGetCrystalsScreen();
        Assert.False(menu.getCrystalsPanel.ScreenActivated);
        Assert.Empty(menu.singleScreens);

        menu.ShowGetExpScreen();
        Assert.Equal("1000", Find<Text>("PriceText").text);

        menu.ShowGetCrystalsScreen();
        // A falling balance keeps get-crystals open, and a rising one closes it.
        CrystalsManager.ChangeCrystalsCount(-1);
        Assert.True(menu.getCrystalsPanel.ScreenActivated);
        CrystalsManager.ChangeCrystalsCount(5);
        Assert.False(menu.getCrystalsPanel.ScreenActivated);
    }

    [Fact]
    public void EscapeClosesPopupThenGoesHomeThenQuits()
    {
        MenuManager menu = LoadMenu();
        menu.ChangeMode(UIScreen.UIScreenType.MenuSettingsUI);
        menu.ShowGetCrystalsScreen();

        // The first Escape closes the popup and keeps the settings screen. The second returns to
        // the main menu. The third, from the main menu, logs the Android quit call.
        PressEscape();
        Assert.False(menu.getCrystalsPanel.ScreenActivated);
        Assert.Equal(UIScreen.UIScreenType.MenuSettingsUI, ScreenOf(menu));
        PressEscape();
        Assert.Equal(UIScreen.UIScreenType.MenuMainUI, ScreenOf(menu));
        Assert.Contains("currentActivity.quit()", Printed(PressEscape));
    }

    [Fact]
    public void SignInJobsWhileSignedOutAskForLogin()
    {
        MenuManager menu = LoadMenu();
        // While signed out, the leaderboard and the cloud save each set their after-login flag and
        // open login. Resetting to the main screen before each call makes each switch observable.
        menu.ShowLeaderboard();
        Assert.True(GooglePGSHelper.ShowLeaderboardAfterLogin);
        Assert.Equal(UIScreen.UIScreenType.MenuLoginUI, ScreenOf(menu));

        menu.ChangeMode(UIScreen.UIScreenType.MenuMainUI);
        menu.SaveGameInCloud();
        Assert.True(GooglePGSHelper.SaveAfterLogin);
        Assert.Equal(UIScreen.UIScreenType.MenuLoginUI, ScreenOf(menu));

        menu.ChangeMode(UIScreen.UIScreenType.MenuMainUI);
        menu.ShowGPLoginDialog();
        Assert.Equal(UIScreen.UIScreenType.MenuLoginUI, ScreenOf(menu));

        Transform signIn = menu.transform.Find("SettingsUI/AdaptivePanel/SettingsPanel/Content/SettingsPanel/Lower/LowerLower");
        menu.ShowSignInButton(true);
        Assert.True(signIn.gameObject.activeSelf);
        menu.ShowSignInButton(false);
        Assert.False(signIn.gameObject.activeSelf);
    }

    [Fact]
    public void MenuAdsShowInterstitialsAndAFinishedVideoPaysACrystal()
    {
        MenuManager menu = LoadMenu();
        // loadInterAd_cd shows an interstitial at once. Over 500 calls, loadInterAd_f must show
        // one 50 to 150 times, a window around 100, or a fifth of the calls. Every occurrence of
        // the word in the captured output is counted.
        Assert.Contains("Ads: interstitial", Printed(menu.loadInterAd_cd));
        int shown = Regex.Matches(Printed(() =>
        {
            for (int i = 0; i < 500; i++)
            {
                menu.loadInterAd_f();
            }
        }), "interstitial").Count;
        Assert.InRange(shown, 50, 150);

        // A fresh AdManager's finished video pays 1 crystal. With VideoCompletes false, the menu's
        // rewarded ad pays nothing.
        new GameObject("AdManager").AddComponent<AdManager>().ShowVideoAds();
        Assert.Equal(1, CrystalsManager.GetCrystalsCount());

        SDKManager.Instance.VideoCompletes = false;
        menu.ShowAd("crystals");
        Assert.Equal(1, CrystalsManager.GetCrystalsCount());
    }

    [Fact]
    public void GdprConsentIsAskedWhileUnknownAndStored()
    {
        LoadMenu();
        GDPRmanager gdpr = Find<GDPRmanager>("GDPRmanager");
        // While consent is unknown, the instance opens the main dialog. Accepting stores 2 and
        // swaps to the confirmation panel.
        gdpr.ShowGDPRconsentDialogInstance();
        Assert.True(gdpr.GDPRconsentMain.ScreenActivated);
        gdpr.GDPRaccepted();
        Assert.Equal(2, PlayerPrefs.GetInt(GDPRmanager.GDPRConsentKey));
        Assert.True(gdpr.GDPRconsentYes.ScreenActivated);
        Assert.False(gdpr.GDPRconsentMain.ScreenActivated);

        // Once consent is stored, the instance call stays closed but the static call still opens
        // the dialog. Declining reads back as declined, and setting accepted stores 2 again.
        gdpr.ShowGDPRconsentDialogInstance();
        Assert.False(gdpr.GDPRconsentMain.ScreenActivated);
        GDPRmanager.ShowGDPRConcentDialog();
        Assert.True(gdpr.GDPRconsentMain.ScreenActivated);
        gdpr.GDPRdeclined();
        Assert.Equal(GDPRmanager.ConsentStatus.declined, GDPRmanager.GetAdConcentStatus());
        GDPRmanager.SetAdConcentStatus(GDPRmanager.ConsentStatus.accepted);
        Assert.Equal(2, PlayerPrefs.GetInt(GDPRmanager.GDPRConsentKey));
        Assert.Contains("OpenURL: https://", Printed(gdpr.ShowPrivacyPolicy));
    }

    [Fact]
    public void LocalisationFillsTaggedTextsByName()
    {
        LoadMenu();
        // Initialise() fills active objects tagged TranslatableText, looked up by name. An unknown
        // key keeps its text even though Translate returns an empty string for it, and untagged
        // text is skipped.
        Text wave = new GameObject("Wave") { tag = "TranslatableText" }.AddComponent<Text>();
        Text unknown = new GameObject("NoSuchKey") { tag = "TranslatableText" }.AddComponent<Text>();
        Text untagged = new GameObject("WaveBoss").AddComponent<Text>();
        unknown.text = untagged.text = "kept";
        GameObject parent = new GameObject("Panel");
        // The inactive tagged child is missed by Initialise() and filled only by
        // Initialise(parent).
        GameObject hidden = new GameObject("MissionComplete") { tag = "TranslatableText" };
        hidden.transform.SetParent(parent.transform);
        hidden.SetActive(false);
        Text inactive = hidden.AddComponent<Text>();

        LocalisationManager.Initialise();
        Assert.Equal("Wave", wave.text);
        Assert.Equal("kept", unknown.text);
        Assert.Equal("kept", untagged.text);
        Assert.Equal("", inactive.text);
        LocalisationManager.Initialise(parent);
        Assert.Equal("Mission complete", inactive.text);
        Assert.Equal("Boss wave", LocalisationManager.Translate("WaveBoss"));
        Assert.Equal("", LocalisationManager.Translate("NoSuchKey"));
    }

    [Fact]
    public void ExitQuitsTheApplication()
    {
        MenuManager menu = LoadMenu();
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        menu.Exit();
        // The handler is removed before the assertion, so it does not remain attached to
        // Application.quitting.
        Application.quitting -= onQuit;
        Assert.True(quit);
    }
}
