using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The armory. Its items are unlocked under PlayerPrefs keys made of a prefix and the item index.
/// </summary>
public class ArmoryManager : MonoBehaviour
{
    public const string plUnl = "plUnl";
    public const string drUnl = "drUnl";
    public const string wpUnl = "wpUnl";
    public const string mwUnl = "mwUnl";
    public const string mtUnl = "mtUnl";
    public const string peUnl = "peUnl";

    public Text expText;

    public void ReselectItem()
    {
        expText.text = CrystalsManager.GetExperienceCount() + "/" + ExperienceVisualizer.GetMaxExpCount();
    }
}
