// Loads the scenes of example/ as a fresh run would find them, and finds what the tests look at.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static Device Load(string scene, bool imgui = false)
    {
        Scenes.ImGui = imgui;
        Scenes.Register();
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Host.Events.Clear();
        Host.Load(scene);
        var device = new Device(new StringWriter());
        device.Step();
        return device;
    }

    public static T Find<T>(string name) where T : Component
    {
        return Host.LiveObjects.Where(go => go.name == name).Select(go => go.GetComponent<T>()).First(c => c != null);
    }

    /// <summary>A point that the sphere's spawner spawns now.</summary>
    public static Point Spawn(Sphere sphere)
    {
        sphere.spawner.Spawn();
        return GameMaster.Instance.Points.Last();
    }

    public static Point[] Points(int owner)
    {
        return GameMaster.Instance.Points.Where(p => p != null && p.Owner == owner).ToArray();
    }

    /// <summary>A world position as the device's screen pixel.</summary>
    public static Vector3 Pixel(Vector3 world)
    {
        return Camera.main.WorldToScreenPoint(world);
    }

    /// <summary>A one-finger drag across the square of half-side 7 about a world position: it
    /// takes in the widest orbit.</summary>
    public static void SelectAround(Device device, Vector3 centre)
    {
        var corner = Play.Pixel(centre + new Vector3(-7, -7, 0));
        var across = Play.Pixel(centre + new Vector3(7, 7, 0));
        device.Drag(corner.x, corner.y, across.x, across.y);
    }

    public static void Tap(Device device, Vector3 world)
    {
        var pixel = Play.Pixel(world);
        device.Tap(pixel.x, pixel.y);
    }
}
