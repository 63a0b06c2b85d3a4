/*
 * Base health bar that shows health on a child Slider ranging from 0 to 1. The virtual hooks are
 * empty here so subclasses can add labels, visibility and cleanup.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthSlider : MonoBehaviour
{

    protected Slider slider;

    void Awake()
    {
        FindComponents();
    }

    public virtual void Initialize(Transform _owner, string _ownerName, bool _isAlly, float _healthBarOffset, int _ownerRank)
    {
    }

    public virtual void UpdateProps(bool _isAlly, int _rank )
    {

    }
    public virtual void SetInvisible(bool invisible)
    {
        
    }

    protected virtual void FindComponents()
    {
        slider = GetComponentInChildren<Slider>();
        slider.maxValue = 1;

    }

    public virtual void SetValue(bool show, float health, float maxHealth)
    {
        // The value is health as a fraction of the maximum. For example, 30 of 120 shows 0.25.
        slider.value = health / maxHealth;
    }

    public virtual void DisableHealthSlider()
    {
    }

    public virtual void DestroyHealthSlider()
    {
    }
}
