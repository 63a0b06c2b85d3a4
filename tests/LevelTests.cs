/*
 * Drives whole matches through GameManager and the static game hooks. It checks which UI screen is
 * active, how deaths, waves, timers and destroyed bases end a match, and what lands in PlayerPrefs
 * and the crystal balance. Several cases load a level more than once in one test. PlayerPrefs
 * carry over between those loads because only the GameTest constructor clears them.
 */
using System;
using BeardedManStudios.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Looked up on each call rather than kept, so every assertion reads the spawner's current
    /// player.
    /// </summary>
    static CharacterStats Player()
    {
        return UnityEngine.Object.FindObjectOfType<PlayerSpawner>().player;
    }

    [Fact]
    public void MatchStartsOnTheScreenOfItsKind()
    {
        // A direct load lacks the AllTutorialsShown flag that LoadLevel sets, so it opens the
        // tutorial screen. Through LoadLevel, a single-mode level starts on the PVE respawn
        // screen.
        PlayerPrefs.SetString("GameMode", "single");
        SceneManager.LoadScene("game_level1");
        Engine.Run(0.1f);
        Assert.Equal(UIScreen.UIScreenType.GameTutorialUI, ScreenOf(UnityEngine.Object.FindObjectOfType<GameManager>()));
        Assert.Equal(UIScreen.UIScreenType.GameRespawnUIPVE, ScreenOf(LoadLevel()));

        // With a session hosted, PVP level 5 opens on the respawn screen with a usable button, and
        // the lobby opens on the main screen.
        Networking.Host(15937);
        Assert.Equal(UIScreen.UIScreenType.GameRespawnUI, ScreenOf(LoadLevel("game_level5", "PVP")));
        Assert.True(Find<Button>("btnRespawn").interactable);
        Assert.Equal(UIScreen.UIScreenType.GameMainUI, ScreenOf(LoadLevel("lobby", "PVP")));
    }

    [Fact]
    public void RespawnBringsThePlayerBackWithFullHealth()
    {
        GameManager game = LoadLevel();
        game.RespawnPlayer();
        // 100 damage removes the player before the PVP respawn path brings it back. Afterward 25
        // damage leaves 0.75, which matches full health of 100: (100 - 25) / 100.
        Player().ApplyDamage(100);
        game.RespawnPlayerPVP();
        Assert.True(Player().gameObject.activeSelf);
        Assert.Equal(UIScreen.UIScreenType.GameMainUI, ScreenOf(game));
        Player().ApplyDamage(25);
        Assert.Equal(0.75f, Player().healthSlider.GetComponent<Slider>().value, 3);
    }

    [Fact]
    public void PlayerDeathFollowsTheMode()
    {
        GameManager game = LoadLevel("game_level5", "PVP");
        game.RespawnPlayer();
        Player().ApplyDamage(1000);
        Assert.False(Player().gameObject.activeSelf);
        // In PVP the respawn screen is up by 1.1 s after death with its button disabled. The
        // button unlocks by 3.1 s.
        Engine.Run(1.1f);
        Assert.Equal(UIScreen.UIScreenType.GameRespawnUI, ScreenOf(game));
        Assert.False(Find<Button>("btnRespawn").interactable);
        Engine.Run(2f);
        Assert.True(Find<Button>("btnRespawn").interactable);

        game = LoadLevel("game_level3", "singleAssault");
        game.RespawnPlayer();
        Player().ApplyDamage(1000);
        // In singleAssault the button is still locked at 6 s and usable by 7.1 s.
        Engine.Run(6f);
        Assert.False(Find<Button>("btnRespawn").interactable);
        Engine.Run(1.1f);
        Assert.True(Find<Button>("btnRespawn").interactable);

        game = LoadLevel();
        Director director = ObjectFinder.GetDirector();
        // In single mode, deaths use up RespawnCount. From 2, the first death leaves 1 and shows
        // the PVE respawn screen. The next death ends the match as a loss.
        director.RespawnCount = 2;
        game.RespawnPlayer();
        Player().ApplyDamage(1000);
        Assert.Equal(1, director.RespawnCount);
        Assert.Equal(UIScreen.UIScreenType.GameRespawnUIPVE, ScreenOf(game));
        game.RespawnPlayer();
        Player().ApplyDamage(1000);
        Assert.True(game.GameOver);
        Assert.False(game.Win);
        Assert.Equal(UIScreen.UIScreenType.GameOverUI, ScreenOf(game));
    }

    [Fact]
    public void BaseDestroyedEndsTheMatchOnce()
    {
        GameManager game = LoadLevel();
        Find<CharacterStats>("Base1").ApplyDamage(100);
        Assert.True(game.Win);
        Assert.Equal(UIScreen.UIScreenType.GameOverUI, ScreenOf(game));
        // Base0 falling after the win leaves Win true, so the first result stands.
        Find<CharacterStats>("Base0").ApplyDamage(100);
        Assert.True(game.Win);

        game = LoadLevel();
        Find<CharacterStats>("Base0").ApplyDamage(100);
        Assert.True(game.GameOver);
        Assert.False(game.Win);
    }

    [Fact]
    public void PvpGameOverIsWonByTheLocalPlayer()
    {
        GameManager game = LoadLevel("game_level5", "PVP");
        // GameOver(0) counts as a win here and GameOver(7) as a loss.
        ScoreCounter.GameOver(0);
        Assert.True(game.Win);
        Assert.Equal(UIScreen.UIScreenType.GameOverUI, ScreenOf(game));

        game = LoadLevel("game_level5", "PVP");
        ScoreCounter.GameOver(7);
        Assert.True(game.GameOver);
        Assert.False(game.Win);
    }

    [Fact]
    public void ScoreIsSettledOnceAndPaidOnce()
    {
        GameManager game = LoadLevel("game_level4", "Assault");
        Director.AddScore(25000);
        ScoreCounter.GameOver(0);
        // Score added after GameOver(0) still counts, and the total of 35000 is 5000 above the two
        // AddScore calls. A second GameOverHandler(true) keeps 35000, and GetReward pays 3 only on
        // its first call.
        Director.AddScore(5000);
        Assert.Equal(35000, ScoreManager.GetScore());
        Assert.Equal(4, PlayerPrefs.GetInt("game_level4"));
        Assert.Contains("got 35000 points", Printed(game.Share));
        game.GameOverHandler(true);
        Assert.Equal(35000, ScoreManager.GetScore());
        Assert.Equal(3, game.GetReward());
        Assert.Equal(0, game.GetReward());
        Assert.Equal(3, CrystalsManager.GetCrystalsCount());

        game = LoadLevel();
        Director.AddScore(9000);
        // A lost match with 9000 points pays nothing, so the balance stays at 3.
        game.GameOverHandler(false);
        Assert.Equal(0, game.GetReward());
        Assert.Equal(3, CrystalsManager.GetCrystalsCount());
    }

    [Fact]
    public void LevelRatingCountsRespawnsLeftAndIsNeverLowered()
    {
        GameManager game = LoadLevel();
        // One respawn left rates the level 2, and the default count rates it 4. A later win with
        // two left and a loss both leave the stored 4.
        ObjectFinder.GetDirector().RespawnCount = 1;
        Find<CharacterStats>("Base1").ApplyDamage(100);
        Assert.Equal(2, PlayerPrefs.GetInt("game_level1"));

        game = LoadLevel();
        Find<CharacterStats>("Base1").ApplyDamage(100);
        Assert.Equal(4, PlayerPrefs.GetInt("game_level1"));

        game = LoadLevel();
        ObjectFinder.GetDirector().RespawnCount = 2;
        Find<CharacterStats>("Base1").ApplyDamage(100);
        Assert.Equal(4, PlayerPrefs.GetInt("game_level1"));
        LoadLevel();
        Find<CharacterStats>("Base0").ApplyDamage(100);
        Assert.Equal(4, PlayerPrefs.GetInt("game_level1"));
    }

    [Fact]
    public void WavesAreAnnouncedAndTheLastCompletesTheMission()
    {
        // Level 1 is pre-rated so that completing it can store level 2.
        PlayerPrefs.SetInt("game_level1", 1);
        GameManager game = LoadLevel();
        // Announcements show the wave number and total, and a boss wave uses its own wording. The
        // notification is gone 3.1 s later.
        PlayerSpawner.NewWave(0, 2, 3, false);
        Assert.Equal("Wave 2/3", Find<Text>("NotificationText").text);
        PlayerSpawner.NewWave(0, 3, 3, true);
        Assert.Equal("Boss wave 3/3", Find<Text>("NotificationText").text);
        Engine.Run(3.1f);
        Assert.Null(GameObject.Find("NotificationText"));

        // A wave number above the total (4 of 3) completes the mission. Level 2 is stored at 1 and
        // named last unlocked, 3 crystals are paid, and the mission-complete screen opens.
        PlayerSpawner.NewWave(0, 4, 3, false);
        Assert.Equal(1, PlayerPrefs.GetInt("game_level2"));
        Assert.Equal("game_level2", PlayerPrefs.GetString("lastUnlockedLevel"));
        Assert.Equal(3, CrystalsManager.GetCrystalsCount());
        Assert.True(game.Win);
        Assert.Equal(UIScreen.UIScreenType.GameMissionCompleteUI, ScreenOf(game));

        game = LoadLevel();
        // Completing level 1 again still wins but pays no more crystals.
        PlayerSpawner.NewWave(0, 4, 3, false);
        Assert.Equal(3, CrystalsManager.GetCrystalsCount());
        Assert.True(game.Win);

        PlayerPrefs.SetInt("game_level10", 3);
        game = LoadLevel("game_level10", "singleAssault");
        // In singleAssault the announcement omits the total. Completion pays 1 crystal and ends on
        // the PVE respawn screen.
        PlayerSpawner.NewWave(0, 2, 3, false);
        Assert.Equal("Wave 2", Find<Text>("NotificationText").text);
        PlayerSpawner.NewWave(0, 4, 3, false);
        Assert.Equal(4, CrystalsManager.GetCrystalsCount());
        Assert.Equal(UIScreen.UIScreenType.GameRespawnUIPVE, ScreenOf(game));

        game = LoadLevel("game_level7");
        // Finishing level 7's waves neither stores level 8 nor wins.
        PlayerSpawner.NewWave(0, 4, 3, false);
        Assert.False(PlayerPrefs.HasKey("game_level8"));
        Assert.False(game.Win);
    }

    [Fact]
    public void TimerCountsDownAndWinsAtZero()
    {
        GameManager game = LoadLevel();
        // 75 s minus 1 s elapsed leaves 74 s, shown as 1:14. The remaining 74.5 s reach zero and
        // win.
        game.SetUpTimer(75);
        Engine.Run(1f);
        Assert.Equal("1:14", Find<Text>("TimerText").text);
        Engine.Run(74.5f);
        Assert.True(game.Win);
        Assert.Equal(UIScreen.UIScreenType.GameOverUI, ScreenOf(game));

        // A zero duration leaves no active TimerGroup.
        game.SetUpTimer(0);
        Assert.Null(GameObject.Find("TimerGroup"));

        game = LoadLevel();
        game.SetUpTimer(5);
        // Once the base is lost, the expiry of a 5 s timer does not turn the match into a win.
        Find<CharacterStats>("Base0").ApplyDamage(100);
        Engine.Run(6f);
        Assert.False(game.Win);
    }

    [Fact]
    public void CrystalsBuyRepairsAndBonuses()
    {
        GameManager game = LoadLevel();
        game.RespawnPlayer();
        // Collecting 2 crystals shows BonusFlash at full alpha and plays the bonus sound.
        Player().GetCrystals(2);
        Assert.Equal(2, CrystalsManager.GetCrystalsCount());
        Assert.Equal(1f, Find<CanvasGroup>("BonusFlash").alpha);
        Assert.True(game.bonusSource.isPlaying);

        Player().ApplyDamage(50);
        // After 50 damage, Repair spends 1 crystal and refills health. With 1 crystal left,
        // orbital support is not interactable.
        game.Repair();
        Assert.Equal(1, CrystalsManager.GetCrystalsCount());
        Assert.Equal(1f, Player().healthSlider.GetComponent<Slider>().value);
        Assert.False(Find<Button>("btnOrbitalSupport").interactable);
        Assert.Equal(UIScreen.UIScreenType.GameMainUI, ScreenOf(game));

        // Each ammo pack costs 1 crystal. At a balance of 0 the request opens the get-crystals
        // screen instead.
        game.RecieveAmmoPack();
        Assert.Equal(0, CrystalsManager.GetCrystalsCount());
        Assert.Equal(UIScreen.UIScreenType.GameMainUI, ScreenOf(game));
        game.RecieveAmmoPack();
        Assert.Equal(UIScreen.UIScreenType.GameGetCrystalsUI, ScreenOf(game));
    }

    [Fact]
    public void RewardedVideoPaysACrystalAndGoesBack()
    {
        GameManager game = LoadLevel();
        game.ChangeMode(UIScreen.UIScreenType.GameGetCrystalsUI);
        // The finished video pays 1 crystal and sets AdCount to 2. It then moves from get-crystals
        // to the PVE respawn screen.
        game.ShowAd("crystals");
        Assert.Equal(1, CrystalsManager.GetCrystalsCount());
        Assert.Equal("2", Find<Text>("AdCount").text);
        Assert.Equal(UIScreen.UIScreenType.GameRespawnUIPVE, ScreenOf(game));
    }

    [Fact]
    public void SettingsShowAnInterstitialAndThePopup()
    {
        GameManager game = LoadLevel();
        Assert.Contains("Ads: interstitial", Printed(game.ShowSettingsScreen));
        Assert.True(game.settingsPanel.ScreenActivated);
    }

    [Fact]
    public void RestartExitAndQuitLeaveTheMatch()
    {
        GameManager game = LoadLevel();
        // restart reloads the same scene, creating a new GameManager.
        game.restart();
        Assert.NotSame(game, UnityEngine.Object.FindObjectOfType<GameManager>());
        Assert.Equal("game_level1", SceneManager.GetActiveScene().name);

        game = LoadLevel("game_level5", "PVP");
        Networking.Host(15937);
        // Exiting a hosted match with 20000 points pays 2, returns to the menu and closes the
        // session. Quitting with 10000 adds 1. These, with 35000 paying 3 above, match one crystal
        // per full 10000 points.
        Director.AddScore(20000);
        game.exit();
        Assert.Equal(2, CrystalsManager.GetCrystalsCount());
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        Assert.Null(Networking.PrimarySocket);

        LoadLevel();
        Director.AddScore(10000);
        Application.Quit();
        Assert.Equal(3, CrystalsManager.GetCrystalsCount());
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ShareRateAndLeaderboard()
    {
        GameManager game = LoadLevel();
        Find<CharacterStats>("Base1").ApplyDamage(100);
        // After a win, Share logs an Android send intent and Rate opens a store address. Signed
        // out, the leaderboard sets its after-login flag and opens the login screen.
        string shared = Printed(game.Share);
        Assert.Contains("setAction(ACTION_SEND)", shared);
        Assert.Contains("currentActivity.startActivity", shared);
        Assert.Contains("OpenURL: https://play.google.com/", Printed(game.Rate));
        game.ShowLeaderboard();
        Assert.True(GooglePGSHelper.ShowLeaderboardAfterLogin);
        Assert.Equal(UIScreen.UIScreenType.GameLoginUI, ScreenOf(game));
    }

    [Fact]
    public void EscapeInTheMatchGoesToTheMainScreen()
    {
        GameManager game = LoadLevel();
        PressEscape();
        Assert.Equal(UIScreen.UIScreenType.GameMainUI, ScreenOf(game));
    }
}
