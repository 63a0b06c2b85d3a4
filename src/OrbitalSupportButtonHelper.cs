using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The support button of the match, which can't be used again for cooldown seconds of game time.
/// </summary>
public class OrbitalSupportButtonHelper : MonoBehaviour
{
    public float cooldown = 30f;
    float readyTime;

    public void ResetCooldown()
    {
        readyTime = Time.time + cooldown;
        Update();
    }

    void Update()
    {
        GetComponent<Button>().interactable = Time.time >= readyTime;
    }
}
