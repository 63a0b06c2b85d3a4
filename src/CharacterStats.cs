/*
 * Tracks a character's health and turns damage into static events. ApplyDamage lowers health,
 * updates the slider and flashes the screen for the player. At zero or below it raises the player
 * or base event and then disables the object. OnEnable refills health, so a character that is
 * enabled again starts at full health; for the player it also links Repair to GameManager.OnRepair
 * until the object is disabled.
 */
using UnityEngine;

/// <summary>
/// Health of a character or a base. The player's health is full again after a repair.
/// </summary>
public class CharacterStats : MonoBehaviour
{
    public static event System.Action<int> screenFlash;
    public static event System.Action<int> OnGetCrystals;
    public static event System.Action OnPlayerDestroyed;
    public static event System.Action<ulong> OnBaseDestroyed;

    public bool isPlayer;
    public bool isBase;
    public ulong teamId;
    public float maxHealth = 100f;
    public HealthSlider healthSlider;

    float health;

    void OnEnable()
    {
        health = maxHealth;
        if (isPlayer)
        {
            GameManager.OnRepair += Repair;
        }
    }

    void OnDisable()
    {
        GameManager.OnRepair -= Repair;
    }

    void Repair()
    {
        health = maxHealth;
        healthSlider.SetValue(true, health, maxHealth);
    }

    public void ApplyDamage(float damage)
    {
        health -= damage;
        healthSlider.SetValue(true, health, maxHealth);
        if (isPlayer && screenFlash != null)
        {
            screenFlash(1);
        }
        // Exactly 0 counts as destroyed: e.g. 100 health takes 60 and then 40 damage, reaches 0
        // and the object is disabled.
        if (health > 0)
        {
            return;
        }
        if (isPlayer && OnPlayerDestroyed != null)
        {
            OnPlayerDestroyed();
        }
        if (isBase && OnBaseDestroyed != null)
        {
            OnBaseDestroyed(teamId);
        }
        gameObject.SetActive(false);
    }

    public void GetCrystals(int count)
    {
        if (OnGetCrystals != null)
        {
            OnGetCrystals(count);
        }
    }
}
