using UnityEngine;

/// <summary>
/// One screen of a UIManager; ChangeMode shows the screen of the type asked for and hides the rest.
/// </summary>
public class UIScreen : MonoBehaviour
{
    public enum UIScreenType
    {
        Previous,
        MenuMainUI,
        MenuLevelSelectUI,
        MenuSettingsUI,
        MenuLoginUI,
        GameMainUI,
        GameRespawnUI,
        GameRespawnUIPVE,
        GameTutorialUI,
        GameOverUI,
        GameGetCrystalsUI,
        GameMissionCompleteUI,
        GameLoginUI
    }

    public UIScreenType screenType;
}
