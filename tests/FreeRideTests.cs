using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>A free ride: coins, penalties, the end of the line, and getting in and out.</summary>
public class FreeRideTests : GameTest
{
    [Fact]
    public void AStopPaysPassengersBoardWithTheDoorsOpenAndGoBackWhenTheyClose()
    {
        Play(2, 0);
        StopAt("Versova");
        // From the 500 coins of a fresh start, stopping at the station pays 50.
        Assert.Equal(550, StaticData.gold);
        Press("Doors");
        // With the doors open for only two seconds, the first passenger neither boards nor keeps
        // walking, and no coin is paid.
        Host.Seconds(2);
        Press("Doors");
        Host.Seconds(10);
        Assert.Equal(550, StaticData.gold);
        Passenger first = Host.Find("Versova spot 1 passenger 1").GetComponent<Passenger>();
        Assert.False(first.Reached || first.Going);

        Press("Doors");
        Host.Seconds(10);
        // Ten seconds with the doors open let the passengers board, which pays 40 more.
        Assert.Equal(590, StaticData.gold);
        // The doors left open on departure close away from the station.
        DriveTo(400);
        Press("Doors");
        Assert.False(MC.doorsOpen);
        Assert.Equal(590, StaticData.gold);
        Assert.False(Shows("[Get out]"));
    }

    [Fact]
    public void AFreeRideOnTheNewestLineEndsOnTheNewLineScreen()
    {
        // The train starts near the end of the line, at the start of mission 7, on a free ride.
        Play(1, 7);
        SkipTutorial();
        // Replacing the mission in place turns mission 7 into a free ride from the same starting
        // position.
        MC.events.Mission = new Mission("Satguru Ramsingh Marg", "Kirti Nagar", 0) { freeride = true };
        DriveTo(22000);
        Assert.True(Shows("New line text: A new line is open!"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(2, PlayerPrefs.GetInt("line"));
    }

    [Fact]
    public void PenaltiesForAPassedStationARedSignalAndSpeedingAndTheCoinFloor()
    {
        Play(2, 0);
        void Countdown(string name, float seconds) =>
            typeof(GameEvents).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(MC.events, seconds);
        // The game's own signals and limits come at random times; they are kept away here.
        Countdown("time_to_next_semaphore", 1000);
        Countdown("time_to_next_speed_limit", 1000);
        DriveTo(300);
        // Passing the station without stopping costs 40 coins.
        Assert.Equal(460, StaticData.gold);
        Assert.True(Shows("Penalty type: Station Penalty"));

        Semaphore signal = MC.events.semaphore;
        // The signal stands 100 units ahead of the locomotive, and one frame later the shown
        // distance begins with 99, so only the start of the line is matched.
        signal.transform.position = Loco.position + new Vector3(0, 0, 100);
        signal.Activate(Loco, 0);
        Host.Frames(1);
        Assert.True(ShowsStart("Semaphore distance: 99"));
        DriveTo(420);
        // Running the red signal costs 30 coins and switches the signal off.
        Assert.Equal(430, StaticData.gold);
        Assert.False(signal.Active);

        // The game shows a limit itself, when its countdown is due, on the long middle rail node.
        Countdown("time_to_next_speed_limit", 0);
        DriveTo(451);
        Assert.Equal("Rail Versova 2", MC.node.name);
        Assert.True(MC.events.speed_limit.Active);
        Host.Seconds(10.1f);
        Assert.Equal(400, StaticData.gold);
        Assert.True(Shows("Penalty type: Speed Penalty"));

        // With 20 coins, stopping 20 units past D N Nagar leaves exactly 0, and a second later the
        // game is lost for lack of coins.
        StaticData.gold = 20;
        StopAt("D N Nagar", 20);
        Assert.Equal(0, StaticData.gold);
        Host.Seconds(1.1f);
        Assert.True(Shows("Lose reason: OUT OF COINS"));
    }

    [Fact]
    public void TheSignalCyclesRedGreenYellow()
    {
        Play(2, 0);
        Semaphore signal = MC.events.semaphore;
        signal.transform.position = new Vector3(2, 0, 100);
        signal.Activate(Loco, 0);
        // The waits show red at 19.9 s, green at 20.1 s, yellow by 35.1 s and red again by 45.1 s.
        Host.Seconds(19.9f);
        Assert.Equal(Color.red, signal.Light.color);
        Host.Seconds(0.2f);
        Assert.Equal(Color.green, signal.Light.color);
        Host.Seconds(15);
        Assert.Equal(Color.yellow, signal.Light.color);
        Host.Seconds(10);
        Assert.Equal(Color.red, signal.Light.color);
    }

    [Fact]
    public void GettingOutOfTheCabAndBackIn()
    {
        Play(2, 0);
        StopAt("Versova");
        // The doors are opened first, then Get out is pressed; a frame later the on-foot
        // controller stands at the station's exit point and the train UI is hidden.
        Press("Doors", "Get out");
        Host.Frames(1);
        Assert.False(MC.trainUi[0].activeSelf);
        Assert.Equal(Host.Find("Versova exit").transform.position, MC.fpsController.transform.position);
        Assert.True(Shows("[Get in carriage]"));
        Press("Get in");
        Assert.True(MC.trainUi[0].activeSelf);
        Assert.False(Shows("[Get in carriage]"));
        Assert.False(MC.fpsController.activeSelf);
        Assert.False(MC.onFoot);
    }

    [Fact]
    public void APassengerPaysAndRidesACarriageToTheNextStation()
    {
        Play(2, 0);
        StopAt("Versova");
        Press("Doors", "Get out");
        Host.Frames(1);
        // Passenger is opened, cancelled and opened again before Ride; the 550 coins held after
        // the stop drop to 250 once the ride is taken.
        Press("Get in carriage", "Passenger", "Cancel", "Passenger", "Ride");
        Assert.Equal(250, StaticData.gold);
        // In seventy seconds the train reaches D N Nagar on its own, which ends the ride and
        // leaves the locomotive within 10 units of the stop sign.
        Host.Seconds(70);
        Assert.False(MC.isPassenger);
        Assert.True(Vector3.Distance(Loco.position, Host.Find("D N Nagar stop sign").transform.position) < 10);
        // Both stations' passengers have paid for boarding; a passenger's stop pays nothing.
        Assert.Equal(330, StaticData.gold);
        Press("Get out of carriage");
        Host.Frames(1);
        // Getting out of the carriage detaches the on-foot controller from the train.
        Assert.Null(MC.fpsController.transform.parent);
        Press("Get in");
        Assert.True(MC.trainUi[0].activeSelf);
    }
}
