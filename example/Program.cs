// The start: builds the scenes, loads the one named on the command line (default "splash") and
// plays it from the device's input, one command a line on standard input. The splash leads to the
// menu, where a tap on a level sphere starts that level. A second argument "imgui" builds the menu
// and the levels with the immediate-mode GameMenu in place of the NGUI panel and its dialogs.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.ImGui = args.Length > 1 && args[1] == "imgui";
        Scenes.Register();
        Host.Load(args.Length > 0 ? args[0] : "splash");
        var device = new Device(Console.Out);
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            device.Run(line);
        // A quit ends the run: what happened since the last screen, the quit among it, shows.
        if (Host.QuitRequested)
            Device.WriteEvents(Console.Out);
        // The end of the input closes the application, which saves the PlayerPrefs.
        PlayerPrefs.Save();
    }
}
