/*
 * Runs one match on top of the shared UI manager. Awake sets up the score, crystal, localisation
 * and lookup helpers. A frame after Start it picks the first screen from the scene name, whether a
 * network socket exists and whether tutorials remain. Static game and ad events, subscribed in
 * OnEnable and removed in OnDisable, drive deaths, base losses, waves, scoring, crystals and ad
 * rewards. The gameOver flag, which GameOverHandler sets after reporting the score and building
 * the share text, blocks most handlers once a match has ended. A countdown in Update can also end
 * the match.
 */
using BeardedManStudios.Network;
using GooglePlayGames;
using SmartLocalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : UIManager
{
    public UISingleScreenBase settingsPanel;

    private GameObject timerPanel;
    private GameObject EventSystem;

    private Text waveNumberText;
    private Text timerText;

    private string shareText;
    private string notificationMessage;

    private int levelRating;
    private int currentRating;
    private int adCrystalsCounter;
    private int unlockBonus;

    /// <summary>
    /// In GetReward a score must reach 9999.99, so in practice 10000, and is then divided by 9999.
    /// For example, 25000 gives 2 crystals and 9999 gives none.
    /// </summary>
    private float scoreToCrystalsPrice = 9999.99f;
    private int rewardedVideoPrice = 1;
    /// <summary>
    /// Copied into adCrystalsCounter in Start. Each finished rewarded video lowers it by one, and
    /// the new value is shown on the AdCount label.
    /// </summary>
    private int adCrystalsCounterStart = 3;

    private bool crystalsGiven;
    private bool gameOver;
    private bool win;

    private string weaponButtonAmmoTextNow;

    private GameObject adCount;
    private AdManager adManager;

    private GameObject btnRestart;
    public AudioSource bonusSource;

    private ScreenFlash screenFlash;

    private PlayerSpawner playerSpawner;
    private Director director;
    private TutorialUIManager tm;

    private float timeLeft;
    private float minutesLeft;
    private float secondsLeft;
    private float maxGameTime;
    /// <summary>
    /// Seconds since the timer label was last redrawn. It limits redraws to about two per second.
    /// </summary>
    private float timerCoolDown;

    public delegate void RecieveBonusEvent();
    public static event RecieveBonusEvent OnRecieveBonus;

    public delegate void RepairEvent();
    public static event RepairEvent OnRepair;

    public bool Win { get { return win; } }
    public bool GameOver { get { return gameOver; } }
    public int UnlockBonus { get { return unlockBonus; } }

    /// <summary>
    /// Resetting timeScale makes the match run at normal speed even if an earlier screen left it
    /// changed. ObjectFinder must be initialised before FindComponents, which looks up the spawner
    /// and director through it.
    /// </summary>
    private void Awake()
    {
        Time.timeScale = 1;
        Application.targetFrameRate = 60;

        LocalisationManager.Initialise();
        CrystalsManager.Initialise();

        ScoreManager.Initialise();

        ObjectFinder.Initialise();
        FindComponents();

        crystalsGiven = false;
    }

    private void Start()
    {
        adCrystalsCounter = adCrystalsCounterStart;

        EventSystem = GameObject.Find("EventSystem");

        // Turning the object off and on makes Unity run the EventSystem's OnDisable and OnEnable
        // again.
        EventSystem.gameObject.SetActive(false);
        EventSystem.gameObject.SetActive(true);

        StartCoroutine(StartUI());
    }

    /// <summary>
    /// The screen choice happens one frame after Start. A non-lobby scene with a socket opens
    /// respawn with no cooldown, the lobby with a socket opens the main UI, and any scene without a
    /// socket opens PVE respawn. Offline play with unseen tutorials then switches to the tutorial
    /// screen.
    /// </summary>
    System.Collections.IEnumerator StartUI()
    {
        yield return null;
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "lobby" && Networking.PrimarySocket != null)
        {
            ChangeMode(UIScreen.UIScreenType.GameRespawnUI);
            ObjectFinder.GetRespawnUi().StartCooldown(0);
        }
        else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "lobby" && Networking.PrimarySocket != null)
        {
            ChangeMode(UIScreen.UIScreenType.GameMainUI);
        }
        else
        {
            ChangeMode(UIScreen.UIScreenType.GameRespawnUIPVE);
        }
        if (Networking.PrimarySocket == null && tm!=null && tm.AllTutorialsShown() == false)
        {
            ChangeMode(UIScreen.UIScreenType.GameTutorialUI);
        }

    }

    public void ShowSettingsScreen()
    {
        Debug.Log("dev--ShowSettingsScreen");
        // Opens only when the panel is not already active, so repeated presses do not request
        // another interstitial ad.
        if (!settingsPanel.ScreenActivated)
        {
            Debug.Log("这里打开设置 2");
            MenuManager.getInstance().loadInterAd_ab();
            settingsPanel.Localize();
            settingsPanel.ActivateScreen();
        }
    }

    /// <summary>
    /// Does nothing in scenes without a TimerGroup. A positive duration restarts the countdown and
    /// shows the panel, while zero or a negative duration only hides it.
    /// </summary>
    public void SetUpTimer(float mgt)
    {
        if (timerPanel==null)
        {
            return;
        }
        if (mgt > 0)
        {
            maxGameTime = mgt;
            timeLeft = maxGameTime;
            timerCoolDown = 0f;
            timerPanel.SetActive(true);
        }
        else
        {
            timerPanel.SetActive(false);
        }
    }

    private void OnEnable()
    {
        eventsSubscribe();
    }

    /// <summary>
    /// Stopping coroutines cancels a pending delayed screen change. Unsubscribing stops the static
    /// events from calling into a disabled manager.
    /// </summary>
    private void OnDisable()
    {
        StopAllCoroutines();
        eventsUnSubscribe();
    }

    public void RespawnPlayer()
    {
        playerSpawner.PlayerSpawn();
        ChangeMode(UIScreen.UIScreenType.GameMainUI);
    }
    public void ShowStartRespawnUI(){
    }


    public void RespawnPlayerPVP()
    {
        playerSpawner.PlayerSpawn();
        ChangeMode(UIScreen.UIScreenType.GameMainUI);
    }

    /// <summary>
    /// PVP deaths get a 3 s respawn cooldown and Assault modes get 7 s, and in both the respawn
    /// screen appears after a 1 s delay. Other modes use the director's respawn count. For example,
    /// a count of 2 drops to 1 and respawns, and the next death ends the match.
    /// </summary>
    private void PlayerDestroyedProcession()
    {
        if (gameOver)
        {
            return;
        }

        if (playerSpawner.GameMode == "PVP")
        {
            
            ObjectFinder.GetRespawnUi().StartCooldown(3f);
            StartCoroutine( ChangeModeWithDelay(UIScreen.UIScreenType.GameRespawnUI));

            return;
        }

        if (playerSpawner.GameMode == "singleAssault" || playerSpawner.GameMode == "Assault")
        {
            ObjectFinder.GetRespawnUi().StartCooldown(7f);
            StartCoroutine( ChangeModeWithDelay( UIScreen.UIScreenType.GameRespawnUI) );
            return;
        }

        director = ObjectFinder.GetDirector();

        if (director.RespawnCount > 1)
        {
            director.RespawnCount--;
            ChangeMode(UIScreen.UIScreenType.GameRespawnUIPVE);
        }
        else
        {
            // GameOverHandler returns early if gameOver is already set, so it must run before the
            // flag is assigned here.
            GameOverHandler(false);
            ChangeMode(UIScreen.UIScreenType.GameOverUI);
            gameOver = true;
        }
    }

    /// <summary>
    /// Measures the wait with realtimeSinceStartup so it does not depend on Time.timeScale. It
    /// checks gameOver again so a match that ended during the wait keeps its game-over screen.
    /// </summary>
    System.Collections.IEnumerator ChangeModeWithDelay(UIScreen.UIScreenType targetType ){
        //We have to wait for 1 sec to show Respawn UI well
        float waitEndTime = Time.realtimeSinceStartup + 1f;
        while (Time.realtimeSinceStartup <= waitEndTime)
        {
            yield return null;
        }
        if (!gameOver)
        {
             ChangeMode( targetType );
        }
    }



    private void BaseDestroyedProcession(ulong destroyedBaseTeamId)
    {
        if (gameOver == true)
        {
            return;
        }

        // The local team wins when the destroyed base belongs to any other team.
        if (PlayerSpawner.TeamId != destroyedBaseTeamId)
        {
            win = true;
        }
        else
        {
            win = false;
        }

        GameOverHandler(win);

        gameOver = true;
        ChangeMode(UIScreen.UIScreenType.GameOverUI);
    }

    public void restart()
    {
        SceneLoader.LoadLevel(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    public void bonusSoundPlay()
    {
        if (SettingsManager.enableSounds && bonusSource != null)
        {
            bonusSource.Play();
        }
    }

    /// <summary>
    /// Leaving an unfinished match counts as a loss and still pays out crystals from the score.
    /// Both blocks swallow exceptions, so a failure in scoring does not stop the spawner cleanup,
    /// the ad and the disconnect.
    /// </summary>
    public void exit()
    {
        Debug.Log("Exit! gameOver: " + gameOver);

        if (gameOver==false)
        {
            try
            {
                GameOverHandler(false);
                GetReward();
            }
            catch
            {
                 
            }
        }
        try
        {
            playerSpawner.AllExit();
            MenuManager.getInstance().loadInterAd_f();
            Networking.Disconnect();
        }
        catch
        {
        }
    }

    public void ScoreHandler(int score)
    {
        // Ignoring score after game over keeps the value that was reported and paid out fixed.
        if (gameOver)
        {
            return;
        }

        ScoreManager.ChangeScore(score);
    }
    public void ScoreHandlerPVP()
    {
    }

    /// <summary>
    /// Negative counts pass straight through as spending. Only a gain triggers flash type 2, which
    /// also plays the bonus sound.
    /// </summary>
    public void GetCrystals(int crystalsCount)
    {
        CrystalsManager.ChangeCrystalsCount(crystalsCount);

        if (crystalsCount > 0)
        {
            ScreenFlashHandler(2);
        }
    }

    public void Repair()
    {
        Debug.Log("repair");
        // Costs one crystal. Without one, the crystal purchase screen opens instead.
        if (CrystalsManager.GetCrystalsCount() >= 1)
        {
            CrystalsManager.ChangeCrystalsCount(-1);
            OnRepair();
            ObjectFinder.GetOrbitalSupportButtonHelper().ResetCooldown();
            ChangeMode(UIScreen.UIScreenType.GameMainUI);
        }
        else
        {
            ChangeMode(UIScreen.UIScreenType.GameGetCrystalsUI);
        }
    }

    public void RecieveAmmoPack()
    {
        if (CrystalsManager.GetCrystalsCount() >= 1)
        {
            CrystalsManager.ChangeCrystalsCount(-1);
            // The null-conditional call skips the raise when nothing has subscribed.
            OnRecieveBonus?.Invoke();
            ObjectFinder.GetOrbitalSupportButtonHelper().ResetCooldown();
            ChangeMode(UIScreen.UIScreenType.GameMainUI);
        }
        else
        {
            ChangeMode(UIScreen.UIScreenType.GameGetCrystalsUI);
        }
    }

    private void GameOverPVP(ulong winnerId)
    {
        if (gameOver == true)
        {
            return;
        }

        // The local player wins only when the winning owner id equals its own.
        if (winnerId == playerSpawner.MyOwnerId)
        {
            win = true;
        }
        else
        {
            win = false;
        }

        GameOverHandler(win);

        ChangeMode(UIScreen.UIScreenType.GameOverUI);

        gameOver = true;
    }

    public int GetReward()
    {
        // crystalsGiven limits the payout to once per match, even though both exit and quit call
        // this method.
        if (crystalsGiven)
        {
            return 0;
        }

        int score = ScoreManager.GetScore();
        int crystals = 0;

        if (score >= scoreToCrystalsPrice && crystalsGiven == false)
        {
            crystals = score / (int)scoreToCrystalsPrice;
            GetCrystals(crystals);
            crystalsGiven = true;
        }
        return crystals;
    }

    public bool GetRestartButtonStatus()
    {
        // Restart is offered offline or to the host, so a client cannot reload the scene for
        // everyone.
        return Networking.PrimarySocket == null || Networking.PrimarySocket.IsServer;
    }

    public void GameOverHandler(bool isWin)
    {
        
        if (gameOver)
        {
            return;
        }

        // A win in PVP or either Assault mode adds 10000 before the score is read, so the bonus
        // reaches the leaderboards, the share text and GetReward. For example, 500 points become
        // 10500, which pays 1 crystal.
        if (isWin == true)
        {
            if (playerSpawner.GameMode == "PVP" || playerSpawner.GameMode == "Assault" || playerSpawner.GameMode == "singleAssault" )
            {
                ScoreManager.ChangeScore(10000);
            }

        }
        int curScore = ScoreManager.GetScore();

        ObjectFinder.GetDirector().SetLevelRating();

        // Scores are submitted only for a signed-in user, to two leaderboards. Each result is only
        // logged.
        if (Social.Active.localUser.authenticated)
        {
            Social.ReportScore(curScore, "YOUR_LEADERBOARD_ID", (bool success) =>
            {
                // handle success or failure
                if (success)
                {
                    Debug.Log("report scene score success");
                }
                else
                {
                    Debug.Log("fail to report scene score");
                }
            });


            Social.ReportScore(curScore, getLeaderboard(), (bool success) =>
            {
                if (success)
                {
                    Debug.Log("report global score success");
                }
                else
                {
                    Debug.Log("fail to report global score");
                }
            });
        }

        shareText = string.Concat("I've just got ", curScore, " points while protecting the base from evil robots in amazing #CyberSpere game. Google Play: https://link.example/cybersphere (FREE)");

        // Set last, so the early-return guard at the top does not block this call.
        gameOver = true;
    }

    /// <summary>
    /// Skipped in PVP, after game over, or when the rating stored for this scene is 0. The first
    /// run of digits in the scene name is taken as the level number, and the next level is unlocked
    /// once with a crystal bonus. For example, digits 6 unlock game_level7 and pay 5 crystals.
    /// </summary>
    private void MissionCompleteProcess()
    {
        if (playerSpawner.GameMode == "PVP")
        {
            return;
        }

        if (gameOver == true)
        {
            return;
        }

        string lvlName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        if (currentRating == 0)
        {
            return;
        }

        Match num = Regex.Match(lvlName, @"(\d+)");
        if (num.Success)
        {
            int lvlNum = int.Parse(num.Groups[1].Value);

            int nextLvl = lvlNum + 1;

            // The unlock flag makes a replayed level pay no bonus again. The match is still marked
            // as won below.
            if (PlayerPrefs.GetInt("game_level" + nextLvl, 0) == 0)
            {
                PlayerPrefs.SetInt("game_level" + nextLvl, 1);
                PlayerPrefs.SetString("lastUnlockedLevel", "game_level" + nextLvl);
                PlayerPrefs.Save();

                unlockBonus = MissionCompleteBonus(lvlNum);
                CrystalsManager.ChangeCrystalsCount(unlockBonus);

                if (playerSpawner.GameMode == "single")
                {
                    ChangeMode(UIScreen.UIScreenType.GameMissionCompleteUI);
                }
                else
                {
                    NotificationsManager.ShowNotification(NotificationsManager.NotificationType.MissionComplete, string.Empty);
                }
            }
        }

        win = true;
    }

    private int MissionCompleteBonus(int levelNum)
    {
        // Levels 1 to 9 pay 3 to 8 crystals on a rising scale, and any other number pays 1.
        switch (levelNum)
        {
            case 1:
                return 3;
            case 2:
                return 3;
            case 3:
                return 3;
            case 4:
                return 4;
            case 5:
                return 4;
            case 6:
                return 5;
            case 7:
                return 6;
            case 8:
                return 7;
            case 9:
                return 8;
            default:
                return 1;
        }
    }

    /// <summary>
    /// Sends an Android share intent with the text built in GameOverHandler, which is set only once
    /// a match has ended. These JNI calls exist only on Android.
    /// </summary>
    public void Share()
    {

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "SUBJECT");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        unity.GetStatic<AndroidJavaObject>("currentActivity").Call("startActivity", intentObject);
        
    }

    public void Rate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.cybersphere");
    }

    /// <summary>
    /// A user who is not signed in is sent to the login screen, with a flag set so the leaderboard
    /// opens after login.
    /// </summary>
    public override void ShowLeaderboard()
    {
        if (Social.Active.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI(getLeaderboard());
        }
        else
        {
            GooglePGSHelper.ShowLeaderboardAfterLogin = true;
            ChangeMode(UIScreen.UIScreenType.GameLoginUI);
        }
    }

    private void ScreenFlashHandler(int flashType)
    {
        screenFlash.VisualiseFlash(flashType);

        if (flashType == 2)
        {
            bonusSoundPlay();
        }
    }

    public void ShowAd(string type)
    {
        adManager.ShowVideoAds();
    }


    /// <summary>
    /// Raised by the ad manager's finished event. It grants rewardedVideoPrice crystals, updates
    /// the remaining-ads label and returns to the previous screen.
    /// </summary>
    public void videoAdSuccess()
    {
        CrystalsManager.ChangeCrystalsCount(rewardedVideoPrice);
        adCrystalsCounter--;
        if (adCount != null)
        {
            adCount.GetComponent<Text>().text = adCrystalsCounter.ToString();
        }
        ChangeMode(UIScreen.UIScreenType.Previous);
    }

    public void videoAdFail(){}
    public void videoAdSkipped(){}

    public void ShowMissionCompleteNotification()
    {
        NotificationsManager.ShowNotification(NotificationsManager.NotificationType.MissionComplete, string.Empty);
    }

    private void NewWaweHandler(float pauseTime, int waveNum, int maxWaveNum, bool bossWave)
    {
        // A wave number one past the maximum means every counted wave is done. A maximum of 0
        // means no wave limit.
        if (maxWaveNum > 0 && waveNum == maxWaveNum + 1)
        {
            MissionCompleteProcess();
        }

        // The label shows only the wave number when there is no limit, when the limit is passed or
        // when the stored rating is above 1, and otherwise shows "n/max". For example, wave 3 of
        // 10 at rating 0 shows 3/10.
        if (maxWaveNum == 0 || maxWaveNum < waveNum || currentRating > 1)
        {
            notificationMessage = waveNum.ToString();
        }
        else
        {
            notificationMessage = waveNum + "/" + maxWaveNum;
        }

        if (bossWave == true)
        {
            NotificationsManager.ShowNotification(NotificationsManager.NotificationType.WaveBoss, notificationMessage);
        }
        else
        {
            NotificationsManager.ShowNotification(NotificationsManager.NotificationType.Wave, notificationMessage);
        }
    }

    private void Update()
    {
        // The cooldown keeps a held Escape key from triggering repeatedly.
        if (Input.GetKey(KeyCode.Escape) && !escapeCooldown)
        {
            GoToDefaultScreen();
            StartCoroutine(EscapeCooldownCor());
        }

        UpdateTimer();
    }

    /// <summary>
    /// Runs only while time is left and the match is live. When time runs out the match ends as a
    /// win.
    /// </summary>
    private void UpdateTimer()
    {
        if (timeLeft <= 0 || gameOver)
        {
            return;
        }

        timeLeft -= Time.deltaTime;
        timerCoolDown += Time.deltaTime;
        if(timerCoolDown>0.5f)
        {
            timerCoolDown=0f;
            minutesLeft = Mathf.Floor(timeLeft / 60);
            secondsLeft = (timeLeft % 60);
            // The "00" format would round 59.7 up to 60, so seconds are capped at 59.
            if (secondsLeft>59)
            {
                secondsLeft = 59;
            }
            // Just past zero, timeLeft / 60 floors to -1, so the label is forced to 0:00.
            if (minutesLeft < 0)
            {
                minutesLeft = 0;
                secondsLeft = 0;
            }

            timerText.text = string.Format("{0:0}:{1:00}", minutesLeft, secondsLeft);
        }

        if (timeLeft < 0)
        {
            win = true;
            ChangeMode(UIScreen.UIScreenType.GameOverUI);
            gameOver = true;
        }
    }

    /// <summary>
    /// Same wrap-up as exit, except that the spawner cleanup and disconnect are not protected by a
    /// try block.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (gameOver == false)
        {
            try
            {
                GameOverHandler(false);
                GetReward();
            }
            catch
            {

            }
        }
        playerSpawner.AllExit();
        Networking.Disconnect();
    }

    protected override void FindComponents()
    {
        base.FindComponents();

        // The timer is hidden until SetUpTimer is given a positive duration.
        timerPanel = GameObject.Find("TimerGroup");
        if (timerPanel != null)
        {
            timerText = timerPanel.GetComponentInChildren<Text>();
            timerPanel.SetActive(false);
        }
        playerSpawner = ObjectFinder.GetPlayerSpawner();

        adManager = GameObject.FindObjectOfType<AdManager>();
        
        director = ObjectFinder.GetDirector();

        adCount = GameObject.Find("AdCount");

        EventSystem = GameObject.Find("EventSystem");

        tm = transform.GetComponentInChildren<TutorialUIManager>(true);

        // The rating is stored under the scene name and defaults to 0. It controls mission
        // completion and the wave label format.
        currentRating = PlayerPrefs.GetInt(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, 0);

        screenFlash = GetComponentInChildren<ScreenFlash>();
    }

    /// <summary>
    /// Each subscription here has a matching removal in eventsUnSubscribe, and both lists must
    /// change together.
    /// </summary>
    private void eventsSubscribe()
    {
        AdManager.onVideoAdShowFinished += videoAdSuccess;
        AdManager.onVideoAdShowFailed += videoAdFail;
        AdManager.onVideoAdShowSkipped += videoAdSkipped;
        CharacterStats.screenFlash += ScreenFlashHandler;
        PlayerSpawner.OnDisplayNewWawe += NewWaweHandler;
        Director.ApplyScore += ScoreHandler;
        CharacterStats.OnGetCrystals += GetCrystals;
        CharacterStats.OnPlayerDestroyed += PlayerDestroyedProcession;
        CharacterStats.OnBaseDestroyed += BaseDestroyedProcession;
        ScoreCounter.OnGameOverPVP += GameOverPVP;
    }

    private void eventsUnSubscribe()
    {
        AdManager.onVideoAdShowFinished -= videoAdSuccess;
        AdManager.onVideoAdShowFailed -= videoAdFail;
        AdManager.onVideoAdShowSkipped -= videoAdSkipped;
        CharacterStats.screenFlash -= ScreenFlashHandler;
        PlayerSpawner.OnDisplayNewWawe -= NewWaweHandler;
        Director.ApplyScore -= ScoreHandler;
        CharacterStats.OnGetCrystals -= GetCrystals;
        CharacterStats.OnPlayerDestroyed -= PlayerDestroyedProcession;
        CharacterStats.OnBaseDestroyed -= BaseDestroyedProcession;
        ScoreCounter.OnGameOverPVP -= GameOverPVP;
    }
}
