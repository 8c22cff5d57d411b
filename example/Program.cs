/*
 * Registers the Menu and Game scenes, loads the menu and runs commands from the console until the
 * input ends or "quit", skipping blank lines and lines starting with "#". Each command is split
 * into a verb and the rest. The last word of the rest is read as a number, and the words before it
 * form a name, so "set Throttle 0.5" gives "Throttle" and 0.5. After press, set, wait and axis,
 * the screen is read again and compared with the previous one, printing lost lines with "-" and
 * new ones with "+".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start, doing the host's part: registers the Menu and Game scenes, loads the menu and reads
/// commands, one a line, until the input ends or "quit". After each command it prints what
/// changed on the screen.
/// </summary>
public static class Program
{
    const string Help = "Commands: press NAME | set NAME VALUE | wait SECONDS | axis NAME VALUE | look | quit";

    public static void RegisterScenes()
    {
        Host.RegisterScene("Menu", MenuScene.Make);
        Host.RegisterScene("Game", GameScene.Make);
    }

    public static void Main()
    {
        RegisterScenes();
        SceneManager.LoadScene("Menu");
        // One frame runs so the loaded menu exists before the first screen is read.
        Host.Frames(1);
        Console.WriteLine(Help);
        List<string> screen = Screen();
        Print(screen);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line == "quit") break;
            Console.WriteLine("> " + line);
            string[] words = line.Split(' ', 2);
            string rest = words.Length > 1 ? words[1] : "";
            int last = rest.LastIndexOf(' ');
            string name = last < 0 ? rest : rest.Substring(0, last);
            // A failed parse leaves value at 0; the invariant culture makes "0.5" parse under any
            // locale.
            float.TryParse(last < 0 ? rest : rest.Substring(last + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float value);
            switch (words[0])
            {
                case "press":
                    // The whole rest is the button name, because names such as "Mission 1" end in
                    // a number.
                    if (!Host.Press(rest)) Console.WriteLine("No button \"" + rest + "\" to press.");
                    // A scene that a button loads is built at the end of a frame and starts in the next.
                    Host.Frames(2);
                    break;
                case "set":
                    if (!Host.SetSlider(name, value)) Console.WriteLine("No slider \"" + name + "\" to set.");
                    Host.Frames(1);
                    break;
                case "wait":
                    Host.Seconds(value);
                    break;
                case "axis":
                    // Only stores the axis value, so its effect shows after a later command runs
                    // frames.
                    Host.Axis(name, value);
                    break;
                case "look":
                    screen = Screen();
                    Print(screen);
                    // Look resets the baseline, so the next diff compares against this screen.
                    continue;
                default:
                    Console.WriteLine(Help);
                    continue;
            }
            List<string> now = Screen();
            List<string> changes = new List<string>();
            // Lines are compared by membership, so a line whose count changes is not reported.
            foreach (string l in screen) if (!now.Contains(l)) changes.Add("- " + l);
            foreach (string l in now) if (!screen.Contains(l)) changes.Add("+ " + l);
            Print(changes.Count > 0 ? changes : new List<string> { "(no change)" });
            screen = now;
        }
    }

    /// <summary>The engine's screen, with the gauges: speedometer, tachometer and signal lamp.</summary>
    static List<string> Screen()
    {
        List<string> lines = Host.Screen();
        MainController mc = MainController.Instance;
        if (mc != null && mc.gameObject.activeInHierarchy)
        {
            lines.Add("Speedometer: " + mc.speedometre.Value.ToString("0", CultureInfo.InvariantCulture) + " km/h");
            lines.Add("Tachometer: " + mc.tahometre.Value.ToString("0", CultureInfo.InvariantCulture));
            if (mc.events.semaphore.Active)
            {
                Color c = mc.events.semaphore.Light.color;
                // Any colour other than exact red or green is reported as yellow.
                lines.Add("Signal: " + (c == Color.red ? "red" : c == Color.green ? "green" : "yellow"));
            }
        }
        return lines;
    }

    static void Print(List<string> lines)
    {
        foreach (string l in lines) Console.WriteLine("  " + l);
    }
}
