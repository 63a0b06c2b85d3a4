/*
 * Stores and displays the player's personal-data consent choice. Awake publishes the component as
 * a static instance, and the static wrappers forward to it; with no instance they return unknown
 * or do nothing. The choice is saved in PlayerPrefs under one key as the enum's integer value.
 * Accepting or declining closes the main dialog, opens the matching result screen and records the
 * new value. The automatic dialog opens only while the stored value is still 0.
 */
using UnityEngine;

public class GDPRmanager : MonoBehaviour
{
    public enum ConsentStatus
    {
        unknown = 0,
        declined = 1,
        accepted = 2
    }

    /// <summary>
    /// Every read and write uses this key. Renaming it makes earlier saved choices unreadable, so
    /// they all fall back to 0 (unknown).
    /// </summary>
    public static string GDPRConsentKey = "GDPRConsentKey";

    public UISingleScreenBase GDPRconsentMain;
    public UISingleScreenBase GDPRconsentYes;
    public UISingleScreenBase GDPRconsentNo;

    public ConsentStatus consentStatus;

    /// <summary>
    /// Assigned in Awake, so the most recently awakened manager is the target of the static
    /// wrappers.
    /// </summary>
    public static GDPRmanager instance { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    public void ShowGDPRconsentDialogInstance()
    {
        // The default of 0 makes a never-saved key count as unknown. A stored 1 (declined) or 2
        // (accepted) keeps the dialog closed.
        if (PlayerPrefs.GetInt(GDPRConsentKey, 0) == 0)
        {
            GDPRconsentMain.ActivateScreen();
            GDPRconsentMain.Localize();
        }
    }

    public void ShowGDPRconsentForced()
    {
        GDPRconsentMain.ActivateScreen();
        GDPRconsentMain.Localize();
    }

    public void GDPRaccepted()
    {
        GDPRconsentMain.DeactivateScreen();
        GDPRconsentYes.ActivateScreen();
        GDPRconsentYes.Localize();
        SetConcentStatusInstance(ConsentStatus.accepted);
    }

    public void GDPRdeclined()
    {
        GDPRconsentMain.DeactivateScreen();
        GDPRconsentNo.ActivateScreen();
        GDPRconsentNo.Localize();
        SetConcentStatusInstance(ConsentStatus.declined);
    }

    private void SetConcentStatusInstance(ConsentStatus _concentStatus)
    {
        // The stored value is re-read instead of trusting the field. For example, with 2 stored
        // and accepted requested, the method returns before writing or saving anything.
        consentStatus = (ConsentStatus)PlayerPrefs.GetInt(GDPRConsentKey, 0);
        if (consentStatus == _concentStatus)
        {
            return;
        }

        consentStatus = _concentStatus;
        Debug.Log("Set Appodeal consent status: " + consentStatus);

        switch (_concentStatus)
        {
            case ConsentStatus.unknown:
                PlayerPrefs.SetInt(GDPRConsentKey, 0);
                DisablePersonalDataCollection();
                break;
            case ConsentStatus.declined:
                PlayerPrefs.SetInt(GDPRConsentKey, 1);
                DisablePersonalDataCollection();
                break;
            case ConsentStatus.accepted:
                PlayerPrefs.SetInt(GDPRConsentKey, 2);
                EnablePersonalDataCollection();
                break;
        }
        // Flushes the value to disk so the choice persists even if the app is killed before a
        // normal quit.
        PlayerPrefs.Save();
    }

    private ConsentStatus GetAdConcentStatusInstance()
    {
        consentStatus = (ConsentStatus)PlayerPrefs.GetInt(GDPRConsentKey, 0);
        return consentStatus;
    }

    public void ShowPrivacyPolicy()
    {
        Application.OpenURL("https://sites.google.com/view/example-studio/privacy-policy");
    }

    private void EnablePersonalDataCollection()
    {
    }

    private void DisablePersonalDataCollection()
    {
    }

    /// <summary>
    /// Returns unknown when called before any manager has run Awake.
    /// </summary>
    public static ConsentStatus GetAdConcentStatus()
    {
        if (instance != null)
        {
            return instance.GetAdConcentStatusInstance();
        }
        return ConsentStatus.unknown;
    }

    public static void SetAdConcentStatus(ConsentStatus _concentStatus)
    {
        if (instance != null)
        {
            instance.SetConcentStatusInstance(_concentStatus);
        }
    }

    public static void ShowGDPRConcentDialog()
    {
        if (instance != null)
        {
            instance.ShowGDPRconsentForced();
        }
    }
}
