using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a known state: its own PlayerPrefs file, StaticData as at start-up and an
/// empty engine; then it plays the game through the scenes, as the start program does.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly string[] initialTrains = Array.ConvertAll(StaticData.trains, t => t.SaveInStr());
    readonly string prefs = Path.GetTempFileName();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        Host.Reset();
        NewProcess();
    }

    /// <summary>As a new start of the program: the engine empty and StaticData as at start-up.</summary>
    protected static void NewProcess()
    {
        Assert.Empty(Host.Exceptions);
        Host.Reset();
        StaticData.Loaded = false;
        StaticData.LastLevel = StaticData.LastUsLevel = StaticData.LastUkLevel = StaticData.LastJapLevel = StaticData.LastFourLevel = 1;
        StaticData.LastLine = StaticData.CurrentLine = 1;
        StaticData.CurrentLevel = StaticData.SelectedTrain = 0;
        StaticData.first_time = true;
        for (int i = 0; i < initialTrains.Length; i++) StaticData.trains[i].LoadFromStr(initialTrains[i]);
        MenuController.load_upgrade = false;
        MenuScene.ReservAll = false;
        Program.RegisterScenes();
    }

    public void Dispose()
    {
        Assert.Empty(Host.Exceptions);
        Host.Reset();
        File.Delete(prefs);
    }

    protected static MainController MC => MainController.Instance;
    protected static Transform Loco => MC.player.transform;

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Host.Frames(1);
    }

    protected static void Press(params string[] buttons)
    {
        foreach (string b in buttons)
        {
            Assert.True(Host.Press(b), "no button " + b + " on the screen:\n" + string.Join("\n", Host.Screen()));
            Host.Frames(1);
        }
    }

    protected static void Set(string slider, float value) => Assert.True(Host.SetSlider(slider, value), "no slider " + slider);

    protected static bool Shows(string line) => Host.Screen().Contains(line);
    protected static bool ShowsStart(string start) => Host.Screen().Exists(l => l.StartsWith(start));

    /// <summary>
    /// From the menu: controls, line, mission (0 for a free ride), the first train, Go. A mission's
    /// line and a mission past the first are unlocked first, as a saved game would have them.
    /// </summary>
    protected static void Play(int line, int mission, string controls = "Arcade")
    {
        Load("Menu");
        if (mission > 0) StaticData.LastLine = Math.Max(StaticData.LastLine, line);
        if (line == 1) StaticData.LastUsLevel = Math.Max(StaticData.LastUsLevel, mission);
        if (line == 2) StaticData.LastUkLevel = Math.Max(StaticData.LastUkLevel, mission);
        if (line == 3) StaticData.LastJapLevel = Math.Max(StaticData.LastJapLevel, mission);
        Press("Play", controls);
        if (line == 3) Press("Next lines");
        if (mission == 0) Press("Free ride " + line);
        else Press("Line " + line, "Mission " + mission);
        Press("Go");
        Host.Frames(1);
    }

    /// <summary>What the game prints on the console while it plays.</summary>
    protected static string Printed(Action play)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { play(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>How many interstitial ads the printed text tells of.</summary>
    protected static int Interstitials(string printed) =>
        Array.FindAll(printed.Split('\n'), l => l.StartsWith("Ad: an interstitial")).Length;

    /// <summary>Clicks through the tutorial, which resumes the game at its last click.</summary>
    protected static void SkipTutorial()
    {
        while (Host.Press("Next")) Host.Frames(1);
    }

    /// <summary>
    /// Drives on the direct track to the station's stop sign, or that far past it, and stops there:
    /// the throttle, then braking so that the speed never exceeds what stops the train at the sign.
    /// A win or a loss, which pause the game, end the drive.
    /// </summary>
    protected static void StopAt(string station, float offset = 0, float throttle = 1)
    {
        Transform sign = Host.Find(station + " stop sign").transform;
        for (int i = 0; i < 30000; i++)
        {
            float d = sign.position.z + offset - Loco.position.z;
            float v = MC.kmh / MainController.kmh_mul;
            if (d <= 2 && v == 0 || Time.timeScale == 0) return;
            bool brake = d <= 1 || v * v > 20 * (d - 1);
            Set("Throttle", brake ? 0 : throttle);
            Set("Brake", brake ? 1 : 0);
            Host.Frames(1);
        }
        Assert.Fail("the train did not stop at " + station);
    }

    /// <summary>Full throttle until the locomotive has passed the point z, or a win or a loss.</summary>
    protected static void DriveTo(float z)
    {
        Set("Brake", 0);
        Set("Throttle", 1);
        for (int i = 0; i < 30000 && Loco.position.z < z && Time.timeScale > 0; i++) Host.Frames(1);
    }
}
