/*
 * Drives one level-select button whose object name is both the scene to load and the PlayerPrefs
 * key for its progress. Awake finds the child lock, flash and star images by name, and each enable
 * calls UpdateButton to redraw them from stored progress. LeadLevel loads an unlocked level or
 * starts a server for online modes. A locked level instead offers a video-ad unlock, limited to
 * once per day, which writes progress and redraws the button.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using BeardedManStudios.Network;
using System.Text.RegularExpressions;
public class LevelButton : MonoBehaviour
{
	public string forcedGameMode;
	string sceneName;
	Text levelPriceText;
	string gameMode;
	Image lockedImg;
	Image unlockedImg;
	RectTransform ratingImageTransform;
	bool loadingScene =false;

	int rating;
	bool unlocked = false;
	MenuManager menuManager;

	int levNum = 0; //номер уровня: ex: 1


	void Awake()
	{
		// The name doubles as scene name and progress key, so the button object must be named
		// after its scene.
		sceneName = transform.name;

		// Passing true also searches inactive children, so hidden images are still found.
		foreach (Image img in GetComponentsInChildren<Image>(true))
		{
			if (img.name=="LockedImage") lockedImg = img;

			if (img.name == "UnlockedImage") unlockedImg = img;

			if (img.name == "RatingImage") ratingImageTransform = img.GetComponent<RectTransform>();
		}
		menuManager = ObjectFinder.GetMenuManager();

	}


	void OnEnable()
	{
		UpdateButton();
	}

	public string GameMode
	{
		set { gameMode = value; }
		get {return gameMode; }
	}

    public void UpdateButton()
    {
		lockedImg.gameObject.SetActive(true);

		// With no stored progress, the first run of digits in the name is the level number. For
		// example, "Level5" gives num 4, and if "game_level4" is above 1 this level is stored as 1
		// (unlocked, no stars). Level 1 gives num 0 and is skipped.
		if(!PlayerPrefs.HasKey(sceneName))
		{
			Match match = Regex.Match(sceneName, @"(\d+)");

			if(match.Success)
			{
				int num = int.Parse(match.Groups[1].Value) - 1;

				if(num > 0)
				{
					if(PlayerPrefs.GetInt("game_level" + num, 0) > 1) //前置关卡开启后本地解锁
					{
						PlayerPrefs.SetInt(sceneName, 1);
						PlayerPrefs.Save();
					}
				}
			}
		}

		if (PlayerPrefs.HasKey(sceneName))
		{
			rating = PlayerPrefs.GetInt(sceneName);

			// Stored values are stars plus one: 1 is unlocked with no stars, and 4 draws three
			// stars 96 units wide. Values below 1 keep the lock.
			if(rating >= 1)
			{
				lockedImg.gameObject.SetActive(false);
				VisualiseRating(rating-1);
				unlocked = true;
			}
			else
			{
				lockedImg.gameObject.SetActive(true);
				VisualiseRating(0);
			}

		}
		else
		{
			VisualiseRating(0);
		}

		// The flash clears this key when it finishes, so it plays once. If the button is disabled
		// mid-flash, the key survives and the flash plays again on the next enable.
		if(PlayerPrefs.GetString("lastUnlockedLevel") == sceneName)
		{
			StartCoroutine(ShowFlashEffect(unlockedImg));
		}


		if(unlockedImg != null)
		{
			unlockedImg.GetComponent<CanvasGroup>().alpha = 0;
		}
    }


	void VisualiseRating(int starsCount)
	{
		if (ratingImageTransform != null)
		{
			ratingImageTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 32 * starsCount);
		}
	}

	public void LeadLevel()
    {
		menuManager.clickPlay();
		if (unlocked)
		{
			if (!loadingScene)
			{
				loadingScene = true;
				if (!string.IsNullOrEmpty(forcedGameMode)) gameMode = forcedGameMode;
				PlayerPrefs.SetString("GameMode", gameMode);
				PlayerPrefs.Save();
				// These three modes load the scene directly; any other mode saves the scene under
				// "Selected_scene" and starts a server.
				if (gameMode == "single" || gameMode == "singleAssault" || gameMode == "training")
				{
					SceneLoader.LoadLevel(sceneName);
				}
				else
				{
					PlayerPrefs.SetString("Selected_scene", transform.name);
					PlayerPrefs.Save();
					ObjectFinder.GetStartGame().StartServer();
				}
				loadingScene = false;
			}
		}
		else
        {
			Debug.Log("该关卡已未解锁");
			// Only one free unlock is allowed per day, compared by the whole date (year * 1000 + day
			// of the year). -1 means it has never been used.
			int day = PlayerPrefs.GetInt("freeLevelSaveDay", -1);

			// Day of year never reaches 1000, so different dates always give different numbers.
			int nowday = System.DateTime.Now.Year * 1000 + System.DateTime.Now.DayOfYear;

			if (day != nowday)
			{
				loadVideoAd();
				return;
            }

			toastText("今日免费解锁已领取，请明天再来");
		}
    }


    /// <summary>
    /// Fades in over 0.3 s (alpha 0.5 at 0.15 s) and out over 1.5 s, then hides the image and
    /// clears the flash key.
    /// </summary>
    IEnumerator ShowFlashEffect(Image image)
    {
		image.gameObject.SetActive(true);
		CanvasGroup cg = image.GetComponent<CanvasGroup>(); //for flash=0
		float t = 0f;
		float t2 = 0.3f;
		while (t < t2)//turn on
		{
			cg.alpha = (t / t2);
			t += Time.deltaTime;
			yield return null;
		}

		t = 0f;
		t2 = 1.5f;
		while (t < t2)//turn off
		{
			cg.alpha = ( (t2-t) / t2);
			t += Time.deltaTime;
			yield return null;
		}

		image.gameObject.SetActive(false);
		PlayerPrefs.SetString("lastUnlockedLevel", string.Empty);
		PlayerPrefs.Save();
	}


	void OnDisable()
    {
		StopAllCoroutines();
	}

    void loadVideoAd()
    {
		// Only a successful video grants the unlock; otherwise nothing changes.
		SDKManager.Instance.ShowVideo((suc) =>
		 {
			 if (suc)
			 {
				 watchVideoCallBack("1");
			 }

		 }, "1");
	}

	void toastText(System.Object str)
	{
		// Builds an Android short toast from the current activity's application context and posts
		// makeText and show to the UI thread.
		AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");

		AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");

		AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");


		currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>

		Toast.CallStatic<AndroidJavaObject>("makeText", context, new AndroidJavaObject("java.lang.String", str.ToString()), Toast.GetStatic<int>("LENGTH_SHORT")).Call("show")));

	}

	void watchVideoCallBack(string id)
	{
		Debug.Log("oms 视频完成  " + this.sceneName);
		// Stores today's date and writes 1 (unlocked, zero stars), then UpdateButton redraws the
		// lock and stars.
		PlayerPrefs.SetInt("freeLevelSaveDay", System.DateTime.Now.Year * 1000 + System.DateTime.Now.DayOfYear);
		PlayerPrefs.SetInt(this.sceneName, 1);
		UpdateButton();
	}

}
