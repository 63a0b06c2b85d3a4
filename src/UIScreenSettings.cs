using UnityEngine;

/// <summary>
/// The settings screen, with the button that signs the player in.
/// </summary>
public class UIScreenSettings : UIScreen
{
    public GameObject signInButton;

    public void ShowSignInButton(bool show)
    {
        signInButton.SetActive(show);
    }
}
