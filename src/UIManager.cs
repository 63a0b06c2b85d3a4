using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one screen at a time among the UIScreens under it, and keeps the popups that are open on
/// top of it, oldest first.
/// </summary>
public class UIManager : MonoBehaviour
{
    public UIScreen.UIScreenType defaultScreen;
    public UIScreen[] uiScreens;
    public UIScreen activeUiScreen;
    public List<UISingleScreenBase> singleScreens = new List<UISingleScreenBase>();
    public AudioSource clickSource;

    protected bool escapeCooldown;
    UIScreen previousScreen;

    protected virtual void FindComponents()
    {
        uiScreens = GetComponentsInChildren<UIScreen>(true);
    }

    /// <summary>
    /// Shows the screen of that type and hides the others. Previous goes back to the screen shown
    /// before the current one.
    /// </summary>
    public void ChangeMode(UIScreen.UIScreenType type)
    {
        UIScreen target = previousScreen;
        if (type != UIScreen.UIScreenType.Previous)
        {
            target = System.Array.Find(uiScreens, screen => screen.screenType == type);
        }
        if (target == null)
        {
            return;
        }
        if (target != activeUiScreen)
        {
            previousScreen = activeUiScreen;
            activeUiScreen = target;
        }
        foreach (UIScreen screen in uiScreens)
        {
            screen.gameObject.SetActive(screen == target);
        }
    }

    public void GoToDefaultScreen()
    {
        ChangeMode(defaultScreen);
    }

    public void CloseLastSingleScreen()
    {
        singleScreens[singleScreens.Count - 1].DeactivateScreen();
    }

    /// <summary>
    /// Blocks Escape for half a second of real time, so that one press acts once.
    /// </summary>
    protected IEnumerator EscapeCooldownCor()
    {
        escapeCooldown = true;
        float endTime = Time.realtimeSinceStartup + 0.5f;
        while (Time.realtimeSinceStartup < endTime)
        {
            yield return null;
        }
        escapeCooldown = false;
    }

    public void clickPlay()
    {
        if (SettingsManager.enableSounds && clickSource != null)
        {
            clickSource.Play();
        }
    }

    public virtual void ShowLeaderboard()
    {
    }

    public virtual void ShowSignInButton(bool show)
    {
    }

    public string getLeaderboard()
    {
        return "YOUR_GLOBAL_LEADERBOARD_ID";
    }
}
