using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The respawn screen; its respawn button waits out a cooldown of game time.
/// </summary>
public class UIScreenRespawn : UIScreen
{
    float readyTime;

    public void StartCooldown(float seconds)
    {
        readyTime = Time.time + seconds;
        Update();
    }

    void Update()
    {
        GetComponentInChildren<Button>(true).interactable = Time.time >= readyTime;
    }
}
