using System.Collections;
using UnityEngine;

/// <summary>
/// Flashes the screen: type 1 for damage, 2 for a bonus. The flash appears at full alpha and fades
/// out in a second.
/// </summary>
public class ScreenFlash : MonoBehaviour
{
    public CanvasGroup damageFlash;
    public CanvasGroup bonusFlash;

    public void VisualiseFlash(int flashType)
    {
        StartCoroutine(Fade(flashType == 1 ? damageFlash : bonusFlash));
    }

    IEnumerator Fade(CanvasGroup flash)
    {
        for (float t = 0; t < 1; t += Time.deltaTime)
        {
            flash.alpha = 1 - t;
            yield return null;
        }
        flash.alpha = 0;
    }
}
