using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The notification panel of the match: shows a translated title and a message for three seconds.
/// </summary>
public class NotificationsManager : MonoBehaviour
{
    public enum NotificationType
    {
        MissionComplete,
        WaveBoss,
        Wave
    }

    public Text notificationText;

    public static void ShowNotification(NotificationType type, string message)
    {
        NotificationsManager manager = FindObjectOfType<NotificationsManager>();
        if (manager != null)
        {
            manager.StopAllCoroutines();
            manager.StartCoroutine(manager.Show(LocalisationManager.Translate(type.ToString()) + " " + message));
        }
    }

    IEnumerator Show(string text)
    {
        notificationText.text = text;
        notificationText.gameObject.SetActive(true);
        yield return new WaitForSeconds(3f);
        notificationText.gameObject.SetActive(false);
    }
}
