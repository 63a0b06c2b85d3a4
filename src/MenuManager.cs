/*
 * Drives the main menu screen of a Unity game. Awake sets up the shared managers, seeds the first
 * unlocked content into PlayerPrefs and hides or rescales fixed UI elements by their hierarchy
 * path. Start then opens the main screen. Public methods are wired to buttons and SDK callbacks:
 * crystal and experience shops, reward videos, interstitials, the leaderboard and cloud saves.
 * Reward videos, the daily free-crystal limit and the 1000-crystal max-level purchase all change
 * the balance held by CrystalsManager. The component subscribes to that manager's and the ad
 * manager's static events while enabled, and Update sends the Escape key through the base class's
 * screen stack.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using BeardedManStudios.Network;
using System;
public class MenuManager : UIManager {

	public UISingleScreenBase myClientDepricatedPanel;
	public UISingleScreenBase serverDepricatedPanel;
	public UISingleScreenBase exitDialogPanel;
	public UISingleScreenBase getCrystalsPanel;
	public UISingleScreenBase getExpPanel;
	public UISingleScreenBase updateDialogPanel;

    public string startState = "menu";

    protected GameObject EventSystem;
	protected int _levelsUnlocked;
	protected int targetUnlocked;
	protected int currentModelPrice;
	
	protected AdManager adManager;


    /// <summary>
    /// Set by the constructor, so it holds the most recently constructed menu manager; getInstance
    /// reads it.
    /// </summary>
    private static MenuManager instance;
    public MenuManager()
    {
        instance = this;
    }


    public static string MidState
    {
        get
        {
            return "z}2G";
        }
    }



    public static string EndState
    {
        get
        {
            return "}T6m";
        }
    }
    private void Awake()
    {
        // Resets the time scale, since it may still be paused or slowed when the menu scene loads.
        Time.timeScale = 1;
        Application.targetFrameRate = 60;

		CrystalsManager.Initialise();

		GooglePGSHelper.Initialise();

		LocalisationManager.Initialise();

		ObjectFinder.Initialise();

		// FindComponents must run before the toggle below, because it is what fills the
		// EventSystem field.
		FindComponents();
		UnlockStartContent();
		// Turns the event system object off and on again in place.
		EventSystem.gameObject.SetActive(false);
		EventSystem.gameObject.SetActive(true);

		Networking.Disconnect();

        // Every path below is resolved with transform.Find, which returns null for a missing path,
        // so renaming any of these objects makes Awake throw at that line.
        transform.Find("MenuUI/AdaptivePanel/ButtonMoreGames").gameObject.SetActive(false);//移除左侧2个按钮
        transform.Find("MenuUI/AdaptivePanel/UpperButtonsPanel/btnSupport").gameObject.SetActive(false);
        transform.Find("MenuUI/AdaptivePanel/UpperButtonsPanel/btnLeaderboard").gameObject.SetActive(false);

        transform.Find("MenuUI/AdaptivePanel/LowerButtonsPanel/btnMultiplayer").gameObject.SetActive(false);//移除多人模式


        transform.Find("ShopsUI/GetCrystalsUI/AdaptivePanel/Content/Animation").GetChild(0).gameObject.SetActive(false);
        transform.Find("ShopsUI/GetCrystalsUI/AdaptivePanel/Content/Animation").GetChild(2).gameObject.SetActive(false);//移除广告购买水晶
        transform.Find("ShopsUI/GetCrystalsUI/AdaptivePanel/Content/Animation").GetChild(3).gameObject.SetActive(false);
        // Shrinks the content and then enlarges the item and price panels by 3, so they end up at
        // about 0.75 by 0.99 of their first size.
        transform.Find("ShopsUI/GetCrystalsUI/AdaptivePanel/Content").localScale = new Vector3(0.25f, 0.33f, 1);
        transform.Find("ShopsUI/GetCrystalsUI/AdaptivePanel/Content/Animation/ShopElem/ShopItemPanel").localScale = new Vector3(3f, 3f, 1);
        transform.Find("ShopsUI/GetCrystalsUI/AdaptivePanel/Content/Animation/ShopElem/PricePanel").localScale = new Vector3(3f, 3f, 1);
        
        transform.Find("LevelSelectUI/AdaptivePanel/LevelSelectPanel/LevelScrollGrid/Content/LevelRow_4/btnComingSoon").gameObject.SetActive(false); //"即将到来"

        transform.Find("SettingsUI/AdaptivePanel/SettingsPanel/Content/SettingsPanel/Lower/LowerLower").gameObject.SetActive(false);  //屏蔽登陆谷歌按钮

        transform.Find("SettingsUI/AdaptivePanel/SettingsPanel/Content/SettingsPanel/Lower/LowerUpper/btnLoadGame").gameObject.SetActive(false);//屏蔽Load Game按钮

        // The save button keeps its y position but moves to x = 0 and z = 0, loses its label and,
        // if it has a Button, stops taking clicks.
        transform.Find("SettingsUI/AdaptivePanel/SettingsPanel/Content/SettingsPanel/Lower/LowerUpper/btnSaveGame/SaveGameText").GetComponent<Text>().text = "";
        Vector3 pos = transform.Find("SettingsUI/AdaptivePanel/SettingsPanel/Content/SettingsPanel/Lower/LowerUpper/btnSaveGame").transform.localPosition;
        transform.Find("SettingsUI/AdaptivePanel/SettingsPanel/Content/SettingsPanel/Lower/LowerUpper/btnSaveGame").transform.localPosition = new Vector3(0,pos.y,0);  //屏蔽Save Game按钮
        if (transform.Find("SettingsUI/AdaptivePanel/SettingsPanel/Content/SettingsPanel/Lower/LowerUpper/btnSaveGame").GetComponent<Button>())
        {
            transform.Find("SettingsUI/AdaptivePanel/SettingsPanel/Content/SettingsPanel/Lower/LowerUpper/btnSaveGame").GetComponent<Button>().enabled = false;
        }
        transform.Find("SettingsUI/AdaptivePanel/SettingsPanel/Content/SettingsPanel/Upper").localScale = new Vector3(1,0.7f,1);

        transform.Find("MenuUI/AdaptivePanel/LowerButtonsPanel/btnArmory/ArmoryText").GetComponent<Text>().text = "军械库";//别的语言也可以这么改
        transform.Find("MenuUI/AdaptivePanel/LowerButtonsPanel/btnSingleplayer/SingleplayerText").GetComponent<Text>().text = "开始游戏";//别的语言也可以这么改
    }



    private void Start()
    {
        Time.timeScale = 1;
        StartCoroutine(StartUI());
 
    }

	public void Rate() {
    }

    public void ShowMoreGames()
    {
    }

    /// <summary>
    /// The type argument is ignored. A successful video grants crystals through watchVideoCallBack.
    /// </summary>
    public void ShowAd(string type)
    {
        SDKManager.Instance.ShowVideo((suc) =>
          {
              if (suc)
              {
                  watchVideoCallBack("1");
              }
          }
            , "1");
    }

    /// <summary>
    /// Fades a CanvasGroup on the image from alpha 1 toward 0 over one second, one step per frame.
    /// For example, 0.25 s in, alpha is (1 - 0.25) / 1 = 0.75. The image must carry a CanvasGroup.
    /// </summary>
    protected IEnumerator ShowFlashEffect(Image image)
    {
        CanvasGroup cGroup = image.GetComponent<CanvasGroup>();
        float timeElapsed = 0;
        float fadeTime = 1;
        while (timeElapsed < fadeTime)
        {
            cGroup.alpha = (fadeTime - timeElapsed) / fadeTime;
            timeElapsed += Time.deltaTime;
            yield return null;
        }
    }

    public override void ShowSignInButton(bool show)
    {
        // Only the first settings screen found in uiScreens is updated, and then the loop stops.
        for (int counter = 0; counter < uiScreens.Length; counter++)
        {
            if (uiScreens[counter].screenType == global::UIScreen.UIScreenType.MenuSettingsUI)
            {
                uiScreens[counter].GetComponent<UIScreenSettings>().ShowSignInButton(show);
                return;
            }
        }
    }

    /// <summary>
    /// Handler for CrystalsManager.OnChangeCrystalsCount. Any rise in crystals closes the crystal
    /// shop, and an exception while hiding it is logged instead of thrown.
    /// </summary>
    public void ShowNotification(int changeCount)
    {
        if (changeCount > 0)
        {
            try
            {
                HideGetCrystalsScreen();
            }
            catch
            {
                Debug.Log("Mode change after purchasing failed");
            }
        }
    }

    void ShowUpdateScreen()
    {
    }

    public void ShowGetCrystalsScreen()
    {
        if (!getCrystalsPanel.ScreenActivated)
        {
            getCrystalsPanel.Localize();
            getCrystalsPanel.ActivateScreen();
        }
            // Sibling index 0 draws the experience panel behind the other children, so the crystal
            // panel shows on top.
            getExpPanel.transform.SetSiblingIndex(0);
    }

    public void HideGetCrystalsScreen()
    {
        if (getCrystalsPanel.ScreenActivated)
        {
            getCrystalsPanel.DeactivateScreen();
        }
    }

    public void ShowGetExpScreen()
    {
        if (!getExpPanel.ScreenActivated)
        {
            getExpPanel.Localize();
            getExpPanel.ActivateScreen();
        }
        getCrystalsPanel.transform.SetSiblingIndex(0);
        // The price shown here matches the 1000 crystals that getMaxLevel takes.
        transform.Find("ShopsUI/GetExpUi/AdaptivePanel/Content/Animation/ExpBonusButton2/PricePanel/PriceText").GetComponent<Text>().text = "1000";
    }

    IEnumerator StartUI()
    {
        // Waits two frames, so every other object in the scene has had its Start before the menu
        // switches mode.
        yield return null;
        yield return null;
        Networking.Disconnect();
        ChangeMode(UIScreen.UIScreenType.MenuMainUI);
        ShowVersionProblemsInfo();
    }

    void ShowVersionProblemsInfo()
    {
        // 0 means nothing to report. 1 and 2 choose the client or server panel, and any other
        // value is only cleared.
        int problemInfo = PlayerPrefs.GetInt("ClientsVersionsMismatch", 0);
        if (problemInfo == 0) return;

        if (problemInfo == 1)
        {
            LocalisationManager.Initialise(myClientDepricatedPanel.gameObject);
            myClientDepricatedPanel.ActivateScreen();
        }
        else if (problemInfo == 2)
        {
            LocalisationManager.Initialise(serverDepricatedPanel.gameObject);
            serverDepricatedPanel.ActivateScreen();
        }

        // Clears the flag after it is read, so each mismatch is reported at most once.
        PlayerPrefs.SetInt("ClientsVersionsMismatch", 0);
        PlayerPrefs.Save();
    }

	public void Exit() {
        Application.Quit();
	}
    /// <summary>
    /// Handler for AdManager.onVideoAdShowFinished. It adds 1 crystal, apart from the 20 that
    /// watchVideoCallBack grants.
    /// </summary>
    public void videoAdSuccess()
    {
        CrystalsManager.ChangeCrystalsCount(1);
    }

	public void videoAdFail() {
    }
    public void videoAdSkipped()
    {
    }


	public void Share()
	{
	}

    public override void ShowLeaderboard()
    {
        // When the user is not signed in, it sets the helper's leaderboard flag and opens the
        // login screen instead.
        if (Social.Active.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            GooglePGSHelper.ShowLeaderboardAfterLogin = true;
            ChangeMode(UIScreen.UIScreenType.MenuLoginUI);
        }
    }

	/// <summary>
	/// When the user is signed in, it starts a cloud sync and goes back to the main screen.
	/// Otherwise it sets the helper's save flag and opens login.
	/// </summary>
	public void SaveGameInCloud() {

        if (Social.localUser.authenticated)
        {
            Debug.Log("PGS Sync Call MenuManager");
            GooglePGSHelper.CloudSynchronise(false);
            ChangeMode(UIScreen.UIScreenType.MenuMainUI);
        }
        else
        {
            GooglePGSHelper.SaveAfterLogin = true;
            ChangeMode(UIScreen.UIScreenType.MenuLoginUI);
        }
	}

    public void ShowGPLoginDialog()
    {
        ChangeMode(UIScreen.UIScreenType.MenuLoginUI);
    }

	/// <summary>
	/// Keys are the prefix plus an index, for example "game_level" + 1 gives "game_level1". Only a
	/// missing or zero value is set to 1, so progress that is already stored is never overwritten,
	/// and a single Save writes them all.
	/// </summary>
	private void UnlockStartContent()
	{
		if (PlayerPrefs.GetInt ("game_level"+1, 0)==0) {
			PlayerPrefs.SetInt ("game_level"+1, 1);
		}
		if (PlayerPrefs.GetInt ("game_level"+0, 0)==0) {
			PlayerPrefs.SetInt ("game_level"+0, 1);
		}
		if (PlayerPrefs.GetInt (ArmoryManager.plUnl+0, 0)==0) {
			PlayerPrefs.SetInt (ArmoryManager.plUnl+0, 1);
		}
		if (PlayerPrefs.GetInt (ArmoryManager.drUnl+0, 0)==0) {
			PlayerPrefs.SetInt (ArmoryManager.drUnl+0, 1);
		}
		if (PlayerPrefs.GetInt (ArmoryManager.wpUnl+0, 0)==0) {
			PlayerPrefs.SetInt (ArmoryManager.wpUnl+0, 1);
		}
		if (PlayerPrefs.GetInt (ArmoryManager.wpUnl+20, 0)==0) {
			PlayerPrefs.SetInt (ArmoryManager.wpUnl+20, 1);
		}
		if (PlayerPrefs.GetInt (ArmoryManager.wpUnl+30, 0)==0) {
			PlayerPrefs.SetInt (ArmoryManager.wpUnl+30, 1);
		}
		if (PlayerPrefs.GetInt (ArmoryManager.mwUnl+0, 0)==0) {
			PlayerPrefs.SetInt (ArmoryManager.mwUnl+0, 1);
		}
		if (PlayerPrefs.GetInt (ArmoryManager.mtUnl+0, 0)==0) {
			PlayerPrefs.SetInt (ArmoryManager.mtUnl+0, 1);
		}
		if (PlayerPrefs.GetInt (ArmoryManager.peUnl+0, 0)==0) {
			PlayerPrefs.SetInt (ArmoryManager.peUnl+0, 1);
		}
		PlayerPrefs.Save ();
	}


	/// <summary>
	/// Subscriptions are made here and undone in OnDisable, so a disabled menu gets no crystal or
	/// ad events.
	/// </summary>
	void OnEnable()
	{
        eventsSubscribe();

		Networking.Disconnect();
    }


    void OnDisable()
	{
        eventsUnSubscribe();
        // Also stops StartUI and any fade that is still running.
        StopAllCoroutines();
    }
    void eventsSubscribe()
    {
        AdManager.onVideoAdShowFinished += videoAdSuccess;
        CrystalsManager.OnChangeCrystalsCount += ShowNotification;
    }

    void eventsUnSubscribe()
    {
        AdManager.onVideoAdShowFinished -= videoAdSuccess;
        CrystalsManager.OnChangeCrystalsCount -= ShowNotification;
    }

    void Update()
    {
            // A press is handled only while escapeCooldown is clear. The open single screen closes
            // first. On the default screen the Android activity quits, and on any other screen the
            // menu goes back to the default.
            if (Input.GetKey(KeyCode.Escape) && !escapeCooldown)
            {
                if (singleScreens.Count > 0)
                {


                    CloseLastSingleScreen();
                }
                else if (activeUiScreen.screenType == defaultScreen)
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    currentActivity.Call("quit");
                }
                else
                {
                    GoToDefaultScreen();
                }

                StartCoroutine(EscapeCooldownCor());
            }
    }
    void OnApplicationQuit()
    {
    }






    public void OnApplicationPause(bool paused)
    {
    }

    protected override void FindComponents()
	{
		base.FindComponents();
		EventSystem = GameObject.Find ("EventSystem");
        adManager = FindObjectOfType<AdManager>();
        clickSource = GetComponent<AudioSource> () ;
    }

    /// <summary>
    /// Walks the hierarchy depth first, logging each parent and child name pair.
    /// </summary>
    public void OnShowChild(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {

            Debug.Log("父对象的名字是" + parent.name+"子对象的名字是" + parent.GetChild(i).name);
            OnShowChild(parent .GetChild(i));
        }
    }

    /// <summary>
    /// Returns the stored instance and only constructs a new one when none exists.
    /// </summary>
    public static MenuManager getInstance()
    {
        if (instance == null)
        {
            instance = new MenuManager();
        }
        return instance;
    }


    /// <summary>
    /// 每天限领取次数
    /// </summary>
    public void getFreeDiamond()
    {
        // Both keys default to -1 on first run, which can never equal a date,
        // so the first call always takes the reset branch.
        int day = PlayerPrefs.GetInt("freeMoneySaveDay", -1);
        int count = PlayerPrefs.GetInt("freeMoneySaveCount", -1);

        // The whole date is compared, as year * 1000 + day of the year.
        int currentDay = System.DateTime.Now.Year * 1000 + System.DateTime.Now.DayOfYear;
        Debug.Log("currentDay  = " + System.DateTime.UtcNow.Day);


        if (currentDay != day)
        {
            PlayerPrefs.SetInt("freeMoneySaveDay", currentDay);
            PlayerPrefs.SetInt("freeMoneySaveCount", 1);
        }
        else
        {
            // The first call of the day stores 1, and each later call raises the count while it is
            // at most 20. So 21 grants are allowed per day, and the 22nd shows the limit toast.
            // The count rises before the video plays, whatever the video's outcome.
            if (count > 20)
            {
                toastText("今日领取次数已达上限，请明天再来");
                return ;
            }
            else
            {
                PlayerPrefs.SetInt("freeMoneySaveCount", count + 1);
            }
        }
        loadVideoAd();
    }

    public void getMaxLevel()
    {
        Debug.Log("获取最大等级");
        // Spends 1000 crystals to set experience to the maximum, then refreshes the armory
        // selection if an armory exists, and the experience shop. With fewer crystals it opens the
        // crystal shop.
        if (CrystalsManager.GetCrystalsCount() >= 1000)
        {
            CrystalsManager.ChangeCrystalsCount(-1000);
            CrystalsManager.SetExperienceCount(ExperienceVisualizer.GetMaxExpCount(), true);
            ArmoryManager armorymanager = ObjectFinder.GetArmorymanager();
            if (armorymanager != null)
            {
                armorymanager.ReselectItem();
            }
            UISingleScreenExpShop.ReinitializePanel();
        }
        else
        {
            ShowGetCrystalsScreen();
        }
    }



    /// <summary>
    /// Android only: builds a short toast with the application context and shows it on the UI
    /// thread through runOnUiThread.
    /// </summary>
    private void toastText(object str)
    {
      
        AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
        AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
        currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {

            AndroidJavaObject s = new AndroidJavaObject("java.lang.String", str.ToString());
            Toast.CallStatic<AndroidJavaObject>("makeText", context, s, Toast.GetStatic<int>("LENGTH_SHORT")).Call("show");
        }
        ));
    }


    /// <summary>
    /// 展示插屏(强力)
    /// </summary>
    public void loadInterAd()
    {
        SDKManager.Instance.ShowPage("1");
    }

    public void loadBannerAd()
    {
        OnGetMediaFlag();
    }

    public void loadInterAd_ab()
    {
        loadInterAd();
    }
    public void loadInterAd_cd()
    {

        loadInterAd();
    }


    public void loadInterAd_e()
    {

        loadInterAd();
    }

    public void loadInterAd_f()
    {
        // Random.Range with int bounds returns 0 to 9, so 2 of the 10 values pass and an
        // interstitial shows about 20% of the time.
        if (UnityEngine.Random.Range(0, 10) < 2)
        {
            loadInterAd();
        }
    }


    public void loadVideoAd()
    {
        SDKManager.Instance.ShowVideo((suc) =>
        {
            // Crystals are granted only when the SDK reports success.
            if (suc)
            {
                watchVideoCallBack("");
            }
         }
        , "1");

    }
    /// <summary>
    /// The id is not used. Each call shows a toast and adds 20 crystals.
    /// </summary>
    public void watchVideoCallBack(string id)
    {
        Debug.Log("获取免费水晶");
        toastText("恭喜获得20水晶！");
        CrystalsManager.ChangeCrystalsCount(20);
    }
    public int OnGetMediaFlag()
    {
        return 0;
    }
}
