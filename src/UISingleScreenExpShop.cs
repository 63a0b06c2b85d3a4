using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The experience shop popup, which shows the player's experience against the maximum.
/// </summary>
public class UISingleScreenExpShop : UISingleScreenBase
{
    public Text expText;

    public static void ReinitializePanel()
    {
        UISingleScreenExpShop panel = FindObjectOfType<UISingleScreenExpShop>();
        if (panel != null)
        {
            panel.expText.text = CrystalsManager.GetExperienceCount() + "/" + ExperienceVisualizer.GetMaxExpCount();
        }
    }
}
