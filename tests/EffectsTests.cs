/*
 * Checks what scenes show over simulated time: the splash screen's timing, the language chosen
 * from the system locale, sprite lookup, the FPS readout, the upgrade effect, sphere breathing and
 * cross-fades, rotating objects, background elements and upgrade sparks. Each test loads a scene
 * with Play.Load, advances the device or Host by fixed steps and reads scales, colours, positions
 * or GUI.Drawn entries.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectsTests
{
    /// <summary>
    /// Finds live objects by name with any "(Clone)" removed, so instantiated prefabs count under
    /// their prefab's name.
    /// </summary>
    private static GameObject[] Named(string name)
    {
        return Host.LiveObjects.Where(go => go.name.Replace("(Clone)", "") == name).ToArray();
    }

    [Fact]
    public void TheSplashDrawsItsIndicatorAfterTwoSecondsThenLoadsTheMenu()
    {
        var device = Play.Load("splash");
        // Play.Load has already stepped one frame, so one frame time is subtracted to get the
        // moment the scene began.
        var start = Time.time - Device.Frame;
        device.Wait(1.5f);
        Assert.Empty(GUI.Drawn);
        // Steps up to 30 more frames until the first draw, which must fall between 2 and 2.1 s
        // after the scene began.
        for (int i = 0; i < 30 && GUI.Drawn.Count == 0; i++) device.Step();
        Assert.Equal("texture loading (0, 0, 1280x720)", GUI.Drawn.Single());
        Assert.InRange(Time.time - start, 2f, 2.1f);
        // One step after the indicator is drawn, the menu is the loaded level.
        device.Step();
        Assert.Equal("menu", Application.loadedLevelName);
    }

    [Fact]
    public void TheLanguageIsRussianOnlyForARussianSystem()
    {
        var lang = Environment.GetEnvironmentVariable("LANG");
        // Each load reads the LANG set just before it: ru_RU gives Russian and de_DE falls back to
        // English; the previous value is restored at the end.
        Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
        Play.Load("menu");
        Assert.Equal("Russian", Localization.language);
        Environment.SetEnvironmentVariable("LANG", "de_DE.UTF-8");
        Play.Load("menu");
        Assert.Equal("English", Localization.language);
        Environment.SetEnvironmentVariable("LANG", lang);
    }

    [Fact]
    public void SpritesComeByNameFromTheResourcesPrefab()
    {
        Play.Load("menu");
        Assert.Equal("2 3 glow", SpritesManager.Instance.GetSprite("2 3 glow").name);
        Assert.Null(SpritesManager.Instance.GetSprite("9 9"));
        // Only one SpritesManager exists in the loaded scene.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<SpritesManager>());
    }

    [Fact]
    public void TheFpsTextShowsTheRateAndItsColour()
    {
        Play.Load("level1");
        // Six frames of 0.2 s each make a steady 5 frames per second, which the text shows with
        // two decimals and marks in red.
        for (int i = 0; i < 6; i++) Host.Step(0.2f);
        var text = Play.Find<GUIText>("fps");
        Assert.StartsWith("5.00 FPS (5.00-", text.text);
        Assert.Equal(Color.red, text.material.color);
    }

    [Fact]
    public void TheUpgradeEffectExpandsThenGoes()
    {
        var device = Play.Load("tutorial");
        var effect = (GameObject)UnityEngine.Object.Instantiate(Selector.Instance.upgradeEffect, Vector3.zero, Quaternion.identity);
        device.Wait(0.3f);
        Assert.InRange(effect.transform.localScale.x, 1.3f, 1.8f);
        device.Wait(0.3f);
        // Comparing with null is true once Unity has destroyed the object, so the effect is gone
        // by 0.6 s.
        Assert.True(effect == null);
    }

    [Fact]
    public void SphereSpritesBreatheAndCrossFade()
    {
        var device = Play.Load("level1");
        var player = Play.Find<Sphere>("player sphere");
        // Samples the sphere sprite's x scale every half second for ten seconds; the breathing
        // must rise above 1.04 and fall below 1.01.
        var sizes = Enumerable.Range(0, 20).Select(i => { device.Wait(0.5f); return player.SphereRenderer.transform.localScale.x; }).ToArray();
        Assert.True(sizes.Max() > 1.04f && sizes.Min() < 1.01f);
        // After a minute the cross-fade is over: the back sprite is transparent, the sphere sprite
        // is opaque and its Transperator has been removed.
        device.Wait(60);
        Assert.InRange(player.SphereRenderer.transform.localScale.x, 0.99f, 1.06f);
        Assert.Equal(0, player.BackRenderer.color.a, 2);
        Assert.Equal(1, player.SphereRenderer.color.a, 2);
        Assert.Null(player.SphereRenderer.GetComponent<Transperator>());
    }

    [Fact]
    public void SpinnersRotateAndCarryTheirSpheres()
    {
        var device = Play.Load("menu");
        var title = Named("Title")[0].transform;
        device.Wait(1);
        Assert.InRange(title.eulerAngles.z, 9f, 11f);

        device.Run("load level1");
        var rotating = Play.Find<Sphere>("rotating sphere").transform;
        var start = rotating.position;
        device.Wait(2);
        Assert.NotEqual(start, rotating.position);
        // The rotating sphere moves but stays 5 units from (0, -12, 0), so it orbits that point.
        Assert.Equal(5, Vector3.Distance(rotating.position, new Vector3(0, -12, 0)), 3);

        device.Run("load level2");
        var spinning = Play.Find<Sphere>("spinning sphere").transform;
        device.Wait(3);
        Assert.Equal(4, Vector3.Distance(spinning.position, new Vector3(0, -8, 0)), 3);
        Assert.InRange(spinning.position.x, 0.5f, 4f);
    }

    [Fact]
    public void BackgroundsSpawnFadeAndGo()
    {
        var device = Play.Load("menu");
        device.Wait(1.6f);
        var elements = Named("nebula");
        Assert.Equal(2, elements.Length);
        var sprite = elements[0].GetComponentInChildren<SpriteRenderer>();
        // Two nebulae exist at 1.6 s; the checked one has alpha between 1.3 and 1.7 and is
        // destroyed 1.6 s later.
        Assert.InRange(sprite.color.a, 1.3f, 1.7f);
        device.Wait(1.6f);
        Assert.True(elements[0] == null);

        device.Run("load level1");
        device.Step();
        Assert.Equal(9, Named("nebula").Length);
        var tiles = Play.Find<MeshRenderer>("tiles");
        // The tile material's x texture scale is its y scale, 20 * 40 / 256 = 3.125, times 16/9.
        Assert.Equal(20 * 40 * 16 / 9f / 256, tiles.sharedMaterial.mainTextureScale.x, 3);
        Assert.Equal(20 * 40f / 256, tiles.sharedMaterial.mainTextureScale.y, 3);

        device.Run("load level2");
        device.Step();
        var smokers = UnityEngine.Object.FindObjectsOfType<BackgroundSmoker>();
        Assert.Equal(4, smokers.Length);
        // Of the four smokers on level2, two play, one of them at z = 40.
        Assert.Equal(2, smokers.Count(s => s.IsPlaying));
        Assert.Contains(smokers, s => s.IsPlaying && s.transform.position.z == 40);
    }

    [Fact]
    public void AnUpgradeSparkLeavesACountedTrail()
    {
        var device = Play.Load("menu");
        device.Wait(3);
        var counts = Named("spark").Select(s => s.GetComponent<upgradeScript>().Count).ToArray();
        // After three seconds the menu's four sparks have trail counts 0, 0, 1 and 2, compared
        // after sorting.
        Assert.Equal(new[] { 0, 0, 1, 2 }, counts.OrderBy(c => c));
    }
}
