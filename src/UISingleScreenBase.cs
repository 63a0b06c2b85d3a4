using UnityEngine;

/// <summary>
/// A popup shown over the screens. While it is open it stands in the singleScreens of the
/// UIManager above it, if any, so that Escape closes it first.
/// </summary>
public class UISingleScreenBase : MonoBehaviour
{
    public bool ScreenActivated { get { return gameObject.activeSelf; } }

    public void ActivateScreen()
    {
        gameObject.SetActive(true);
        UIManager manager = GetComponentInParent<UIManager>();
        if (manager != null && !manager.singleScreens.Contains(this))
        {
            manager.singleScreens.Add(this);
        }
    }

    public void DeactivateScreen()
    {
        gameObject.SetActive(false);
        UIManager manager = GetComponentInParent<UIManager>();
        if (manager != null)
        {
            manager.singleScreens.Remove(this);
        }
    }

    public void Localize()
    {
        LocalisationManager.Initialise(gameObject);
    }
}
