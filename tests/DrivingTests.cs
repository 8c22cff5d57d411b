using UnityEngine;
using Xunit;

/// <summary>Driving a mission: levers, gauges, the stop, cameras, lights, the oncoming train.</summary>
public class DrivingTests : GameTest
{
    [Fact]
    public void TheLeversDriveTheTrainAndTheGaugesAndSoundsFollow()
    {
        Play(1, 1);
        SkipTutorial();
        Press("Reverse");
        Assert.True(MC.revers_direction.isOn);
        // The first press sets reverse and the second clears it, so the train sets off forward.
        Press("Reverse");
        Set("Throttle", 1);
        Host.Seconds(5);
        float kmh = MC.kmh;
        Assert.True(kmh > 10);
        Assert.Equal(kmh, MC.speedometre.Value);
        Assert.True(MC.tahometre.Value > 0);
        Assert.Equal(1, MC.train_snd.volume);
        // This press comes at speed and leaves the direction off, so reversing is refused while
        // the train moves.
        Press("Reverse");
        Assert.False(MC.revers_direction.isOn);

        DriveTo(1460);
        Assert.True(Shows("Next station: Rajdhani Park"));
        Set("Throttle", 0);
        Set("Brake", 1);
        // Braking alone brings the train to a standstill within five seconds, and the running
        // sound falls silent with it.
        Host.Seconds(1);
        Assert.True(MC.brakes_snd.isPlaying);
        Host.Seconds(4);
        Assert.Equal(0, MC.kmh);
        Assert.Equal(0, MC.train_snd.volume);
    }

    [Fact]
    public void SpeedStepsFollowTheCurvesAndTheBrakeForceAndStopAtZero()
    {
        Play(1, 1);
        SkipTutorial();
        Set("Throttle", 1);
        Host.Frames(1);
        // One step from a standstill: spd_plus_delta(0) = 1 times max_speed_delta 0.06.
        Assert.Equal(0.06f, MC.kmh / MainController.kmh_mul, 4);
        Host.Seconds(10);
        float v = MC.kmh / MainController.kmh_mul;
        Set("Throttle", 0.25f);
        Set("Brake", 1);
        Host.Frames(1);
        // Brake over throttle: spd_minus_delta plus (1 + (15 - 80) / 80) × brake_forece_multipler 0.2.
        float minus = MC.spd_minus_delta.Evaluate(v / 60) * 0.06f + (1 + 65f / 80) * 0.2f;
        Assert.Equal(v - minus, MC.kmh / MainController.kmh_mul, 3);
        Host.Seconds(5);
        // Five more seconds of braking must end at exactly zero.
        Assert.Equal(0, MC.kmh);
    }

    [Fact]
    public void AStopCountsWithinTheOffsetShortOfTheSign()
    {
        Play(1, 1);
        SkipTutorial();
        // An offset of -8 makes StopAt aim 8 units short of the sign, and the stop still pays the
        // reward.
        StopAt("Rajdhani Park", -8);
        Assert.True(Shows("Reward: 40"));
    }

    [Fact]
    public void CamerasCycleTheCabLooksFreelyNoneInTunnelsAndLightsToggle()
    {
        Play(1, 1);
        SkipTutorial();
        DriveTo(300);
        Press("Camera");
        Assert.Equal(MC.mainTrain.prev.cabinLookPoint, MC.cam.transform.parent);
        Host.Axis("Mouse X", 1);
        Host.Seconds(0.5f);
        // Half a second at full mouse X turns the look point 50 degrees, which is 100 degrees per
        // second.
        Assert.Equal(50, MC.cam.transform.parent.localEulerAngles.y, 1);
        Host.Axis("Mouse X", 0);
        Press("Camera");
        Assert.Equal("Side view", MC.cam.transform.parent.name);
        Press("Camera");
        Assert.Equal("Game", MC.cam.transform.parent.name);

        DriveTo(470);
        Assert.True(MC.player.in_tunnel);
        // In a tunnel the press changes nothing, and the camera stays on Game.
        Press("Camera");
        Assert.Equal("Game", MC.cam.transform.parent.name);

        // Each press toggles the lights: the first turns light 0 off and the second turns light 1
        // on.
        Press("Lights");
        Assert.False(MC.lights[0].enabled);
        Press("Lights");
        Assert.True(MC.lights[1].enabled);
    }

    [Fact]
    public void TheOncomingTrainRunsOnTheOtherTrackOfAMarkedNode()
    {
        Play(1, 1);
        SkipTutorial();
        DriveTo(451);
        Transform train = MC.some_train.transform;
        Assert.Equal("Rail Mundka 2", train.parent.name);
        Assert.Equal(-2, train.localPosition.x);
        float z = train.position.z;
        Host.Seconds(1);
        // Within one second its world z falls by 40 units, rounded to whole units.
        Assert.Equal(z - 40, train.position.z, 0);
    }
}
