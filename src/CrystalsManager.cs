/*
 * Holds crystals and experience in static fields that Initialise loads from PlayerPrefs, so the
 * getters return zero until it has run. Each crystal change is saved at once and announced with
 * the change itself rather than the new total. Experience is saved only when the caller asks for
 * it.
 */
using UnityEngine;

/// <summary>
/// The player's crystals and experience, kept in PlayerPrefs.
/// </summary>
public static class CrystalsManager
{
    public static event System.Action<int> OnChangeCrystalsCount;

    static int crystals;
    static int experience;

    public static void Initialise()
    {
        crystals = PlayerPrefs.GetInt("Crystals", 0);
        experience = PlayerPrefs.GetInt("Experience", 0);
    }

    public static int GetCrystalsCount()
    {
        return crystals;
    }

    public static void ChangeCrystalsCount(int change)
    {
        crystals += change;
        PlayerPrefs.SetInt("Crystals", crystals);
        PlayerPrefs.Save();
        if (OnChangeCrystalsCount != null)
        {
            OnChangeCrystalsCount(change);
        }
    }

    public static void SetExperienceCount(int count, bool save)
    {
        experience = count;
        if (save)
        {
            PlayerPrefs.SetInt("Experience", experience);
            PlayerPrefs.Save();
        }
    }

    public static int GetExperienceCount()
    {
        return experience;
    }
}
