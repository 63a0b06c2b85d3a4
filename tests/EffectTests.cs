/*
 * Checks the effect components of a loaded level: scene objects are found by name, simulated time
 * is advanced with Engine.Run or Engine.Frame, and the resulting component state is asserted. The
 * map-stats case reads a resource instead of a scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectTests : GameTest
{
    [Fact]
    public void HealthBarShowsHealthOverMaxHealth()
    {
        LoadLevel();
        HealthSlider bar = Find<CharacterStats>("Base0").healthSlider;
        // 30 of 120 health gives a fill of 30 / 120 = 0.25.
        bar.SetValue(true, 30, 120);
        Assert.Equal(0.25f, bar.GetComponent<Slider>().value);
    }

    [Fact]
    public void LightBlinksOnAndOff()
    {
        LoadLevel();
        Light light = Find<Light>("BlinkingLight");
        Engine.Run(0.9f);
        Assert.Equal(0, light.intensity);
        Engine.Run(0.2f);
        Assert.Equal(1, light.intensity);
        Engine.Run(1f);
        Assert.Equal(0, light.intensity);
        Engine.Run(1f);
        Assert.Equal(1, light.intensity);

        // After toggling the object off and on, the light is sampled again from that point: on at
        // 1.1 s and off at 2.1 s.
        light.gameObject.SetActive(false);
        light.gameObject.SetActive(true);
        Engine.Run(1.1f);
        Assert.Equal(1, light.intensity);
        Engine.Run(1f);
        Assert.Equal(0, light.intensity);
    }

    [Fact]
    public void LightningIsRedrawnAndReaimed()
    {
        LoadLevel();
        LineRenderer line = Find<LineRenderer>("Lightning");
        // The line holds 9 points and ends at (0, 0, 2). The middle point, index 4, must move
        // within 0.3 s while the rotation stays zero. A later re-aim tilts x into the 25 to 45
        // degree range.
        Assert.Equal(9, line.positionCount);
        Assert.Equal(new Vector3(0, 0, 2), line.GetPosition(8));
        Vector3 middle = line.GetPosition(4);
        Engine.Run(0.3f);
        Assert.NotEqual(middle, line.GetPosition(4));
        Assert.Equal(new Vector3(0, 0, 0), line.transform.localEulerAngles);
        Engine.Run(1f);
        Assert.InRange(line.transform.localEulerAngles.x, 25f, 45f);
    }

    [Fact]
    public void HoverEasesWithinItsRange()
    {
        LoadLevel();
        Transform hover = GameObject.Find("HoverCrystal").transform;
        float highest = 0;
        // Over 600 frames the peak offset must pass 0.01 and stay within hoverDiap.
        for (int i = 0; i < 600; i++)
        {
            Engine.Frame();
            highest = System.Math.Max(highest, System.Math.Abs(hover.localPosition.y));
        }
        Assert.InRange(highest, 0.01f, hover.GetComponent<LocalHover>().hoverDiap);
    }

    [Fact]
    public void ObjectLifetimePlaysThinsScalesAndEnds()
    {
        LoadLevel();
        ObjectLifetime beam = Find<ObjectLifetime>("Beam");
        LineRenderer line = beam.GetComponentInChildren<LineRenderer>();
        Assert.True(beam.GetComponent<AudioSource>().isPlaying);
        Engine.Run(0.5f);
        Assert.InRange(beam.transform.localScale.x, 1.1f, 1.3f);
        Assert.InRange(line.startWidth, 0.65f, 0.75f);
        // With the 0.1 s inside LoadLevel, 0.1 + 0.5 + 2.6 = 3.2 s after loading, the object is
        // gone.
        Engine.Run(2.6f);
        Assert.Null(GameObject.Find("Beam"));

        SettingsManager.enableSounds = false;
        LoadLevel();
        beam = Find<ObjectLifetime>("Beam");
        Assert.False(beam.GetComponent<AudioSource>().isPlaying);
        // With justDisablie set, the object is only deactivated. Assert.True(beam) uses Unity's
        // object truth test, so it still exists.
        beam.justDisablie = true;
        Engine.Run(3.1f);
        Assert.False(beam.gameObject.activeSelf);
        Assert.True(beam);
    }

    [Fact]
    public void MapStatsAreReadFromResources()
    {
        MapStatsContainer maps = MapStatsContainer.Load("Maps");
        Assert.Equal(2, maps.MapStatsList.Count);
        Assert.Equal("game_level2", maps.MapStatsList[1].CSIndex);
        Assert.Equal(3, maps.MapStatsList[1].ItemIndex);
        Assert.Equal(250, maps.MapStatsList[1].Price);
    }
}
