/*
 * Drives whole missions through the game from the menu and checks what the player ends up with:
 * where the train starts, the tutorial, rewards, unlocks, end screens, failure rules, the mission
 * clock, rain and pause. Each test starts a mission with Play(line, level), drives with the base
 * class's helpers, then asserts on the screen, the time scale, StaticData and PlayerPrefs. Level 0
 * is the free ride.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>A mission from its start to its outcomes, and the checks the outcomes rest on.</summary>
public class MissionTests : GameTest
{
    [Theory]
    [InlineData(1, "Mundka", "Rajdhani Park")]
    [InlineData(2, "Versova", "Andheri")]
    [InlineData(3, "Rithala", "Rohini West")]
    public void MissionsAndFreeRidesStartOnTheGeneratedTrack(int line, string start, string finish)
    {
        Load("Menu");
        // With engine level 2 set before Play, the top speed is expected to be 60 scaled by 1.15,
        // checked to three decimal places.
        StaticData.Upgrades[0][UpgradeType.Engine].level = 2;
        Play(line, 1);
        // The game starts paused, with the time scale at 0.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(start, MC.events.StartNode.name);
        Assert.Equal(finish, MC.events.Mission.station_finish);
        Assert.NotNull(Host.Find(finish).GetComponent<Station>());
        Assert.True(Vector3.Distance(Loco.position, Host.Find(start + " stop sign").transform.position) <= 5);
        Assert.Equal(60 * 1.15f, MC.max_speed, 3);

        // A free ride puts a "Line start" node ahead of the first station, so the train starts one
        // node earlier than in a mission.
        Play(line, 0);
        Assert.Equal("Line start", MC.events.StartNode.name);
        Assert.Equal(start, MC.events.StartNode.next.name);
    }

    [Fact]
    public void TheTutorialShowsTheIntroOnTheFirstRunThenOnlyTheMissionText()
    {
        Play(1, 1);
        Assert.True(Shows("Supervisor: Hello, trainee! I am here to show you how to drive a train."));
        // Eight presses of Next get through the intro. The welcome line still keeps time stopped
        // until one more press.
        for (int i = 0; i < 8; i++) Press("Next");
        Assert.True(ShowsStart("Supervisor: Welcome to New Delhi subway!"));
        Assert.Equal(0, Time.timeScale);
        Press("Next");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shows("[Next]"));
        // After the first run the "first time" pref is 0, so the restart below opens at the
        // welcome line and not the intro.
        Assert.Equal(0, PlayerPrefs.GetInt("first time"));

        Press("Pause", "Pause restart");
        Host.Frames(1);
        Assert.True(ShowsStart("Supervisor: Welcome to New Delhi subway!"));
    }

    [Fact]
    public void AWonMissionPaysUnlocksTheNextAndIsKeptForTheNextStart()
    {
        Play(1, 1);
        SkipTutorial();
        StopAt("Rajdhani Park");
        Assert.True(Shows("Reward: 40"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(2, StaticData.LastUsLevel);
        Press("Next level");
        Host.Frames(1);
        Assert.Equal(2, StaticData.CurrentLevel);
        Assert.Equal("Rajdhani Park", MC.events.StartNode.name);

        // Starts a new process, so coins and the next mission shown in the menu must come from
        // saved data.
        NewProcess();
        Load("Menu");
        Assert.True(Shows("Coins: 540"));
        Press("Play", "Arcade", "Line 1");
        Assert.True(Shows("[Mission 2]"));
    }

    [Fact]
    public void TheWinAdvancesTheNewestLevelOnlyAndElseTheLine()
    {
        Play(1, 1);
        // Winning when the current level is the newest unlocked one moves that level up by one,
        // from 10 to 11. At level 15 the level stays and the line moves to 2, saved as the "line"
        // pref.
        StaticData.LastUsLevel = 10;
        StaticData.CurrentLevel = 10;
        MC.Win();
        Assert.Equal(11, StaticData.LastUsLevel);
        Assert.Equal(1, StaticData.LastLine);
        StaticData.LastUsLevel = 15;
        StaticData.CurrentLevel = 15;
        MC.Win();
        Assert.Equal(15, StaticData.LastUsLevel);
        Assert.Equal(2, StaticData.LastLine);
        Assert.Equal(2, PlayerPrefs.GetInt("line"));
        // Won again, the last mission and an earlier one open no further line.
        MC.Win();
        StaticData.CurrentLevel = 3;
        MC.Win();
        Assert.Equal(2, StaticData.LastLine);
    }

    [Fact]
    public void LeavingTheStationsAndTheFinishFromTheEndScreens()
    {
        string output = Printed(() =>
        {
            Play(1, 1);
            SkipTutorial();
            // Stopping 12 past Rajdhani Park overshoots the finish, which loses the mission.
            StopAt("Rajdhani Park", 12);
        });
        Assert.True(Shows("Lose reason: MISSION FAILED"));
        // The finish passed loses once: an ad at the start and one at the loss.
        Assert.Equal(2, Interstitials(output));
        Press("Lose restart");
        Host.Frames(1);
        Assert.True(ShowsStart("Supervisor: Welcome"));
        Assert.False(Shows("Lose reason: MISSION FAILED"));
        Press("Pause", "Pause menu");
        Assert.True(Shows("[Play]"));

        Play(1, 1);
        SkipTutorial();
        StopAt("Rajdhani Park");
        Press("Win upgrades");
        Assert.True(Shows("[Go]") && !Shows("[Play]"));
    }

    [Fact]
    public void AStationPassedWithoutAStopLosesUnlessTheMissionMayIgnoreIt()
    {
        // Level 13 is lost by driving past a station without stopping by 1800.
        Play(1, 13);
        SkipTutorial();
        DriveTo(1800);
        Assert.True(Shows("Lose reason: MISSION FAILED"));

        Play(1, 3);
        SkipTutorial();
        // Level 3 may pass its stations, so the game still runs at 5000. Stopping 20 short of
        // Udyog Nagar earns no reward, and stopping at it does.
        DriveTo(5000);
        Assert.Equal(1, Time.timeScale);
        StopAt("Udyog Nagar", -20);
        Assert.False(Shows("Reward: 70"));
        StopAt("Udyog Nagar");
        Assert.True(Shows("Reward: 70"));
    }

    [Fact]
    public void ATimedMissionShowsItsClockIsWonInTimeAtNangloiAndLostAfterIt()
    {
        Play(1, 14);
        SkipTutorial();
        Assert.True(Shows("Time left: 2 : 00"));
        Host.Seconds(65);
        // The clock counts down from 2:00, so 65 seconds later it shows 0:55. One second past the
        // two minutes, the mission is lost.
        Assert.True(Shows("Time left: 0 : 55"));
        StopAt("Nangloi");
        Assert.True(Shows("Reward: 190"));

        Play(1, 14);
        SkipTutorial();
        Host.Seconds(121);
        Assert.True(Shows("Lose reason: MISSION FAILED"));
    }

    [Fact]
    public void ASpeedChallengeIsLostBelowItsSpeedAndAJustReachMissionWonByPassing()
    {
        Play(1, 7);
        SkipTutorial();
        // Arriving at Kirti Nagar with the 0.3 argument loses level 7.
        StopAt("Kirti Nagar", 0, 0.3f);
        Assert.True(Shows("Lose reason: MISSION FAILED"));

        Play(1, 1);
        SkipTutorial();
        // The mission is replaced after it starts. With just_reach set, driving past Rajdhani Park
        // wins the 15 reward without a stop.
        MC.events.Mission = new Mission("Mundka", "Rajdhani Park", 15) { just_reach = true };
        DriveTo(1800);
        Assert.True(Shows("Reward: 15"));
    }

    [Fact]
    public void RainFollowsTheMissionAndAlwaysFallsInAFreeRide()
    {
        Play(1, 1);
        SkipTutorial();
        Host.Seconds(1);
        DigitalRuby.RainMaker.RainScript rain = Host.Find("Rain").GetComponent<DigitalRuby.RainMaker.RainScript>();
        Assert.Equal(0, rain.RainIntensity);
        Play(1, 0);
        // The rain is looked up again after the second Play. In the free ride it is 0 at 0.4
        // seconds and full by 0.6 seconds.
        rain = Host.Find("Rain").GetComponent<DigitalRuby.RainMaker.RainScript>();
        Host.Seconds(0.4f);
        Assert.Equal(0, rain.RainIntensity);
        Host.Seconds(0.2f);
        Assert.Equal(1, rain.RainIntensity);
    }

    [Fact]
    public void PauseStopsTheTrainAndResumeLetsItGoOn()
    {
        Play(1, 1);
        SkipTutorial();
        Set("Throttle", 1);
        Host.Seconds(3);
        Press("Pause");
        float z = Loco.position.z;
        Host.Seconds(3);
        // While paused the train's z position does not change at all, even with the throttle still
        // at 1.
        Assert.Equal(z, Loco.position.z);
        Press("Resume");
        Host.Seconds(1);
        Assert.True(Loco.position.z > z);
        Assert.False(Shows("[Resume]"));
    }
}
