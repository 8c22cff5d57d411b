/*
 * Builds the game scene in code. Make creates a MainController at the scene root, fills in its
 * tuning values and hands it the objects it drives, from cameras and lights to HUD screens and
 * sounds, while buttons and sliders are wired to its methods. Helpers build the larger pieces and
 * return them for Make to store: MakeTrains builds the locomotive and its cars, MakeCar, Door and
 * Part build each car's pieces, Gauge and Controls build the dials and control sets, and
 * MakeEvents builds the event objects. The order matters where one piece reads another, as noted
 * at those calls.
 */
using System.Collections.Generic;
using DigitalRuby.RainMaker;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The Game scene: the MainController with all it drives, the HUD and its screens, the locomotive
/// with three sets of cars, the walker, and the track generator.
/// </summary>
public static class GameScene
{
    public static void Make()
    {
        MainController mc = Add<MainController>("Game", null);
        mc.max_speed_delta = 0.06f;
        mc.brake_forece_multipler = 0.2f;
        mc.move_speed = 0f;
        mc.check_dist = 2f;
        mc.max_speed = 60f;
        mc.revers_speed_devider = 3f;
        mc.max_brake_speed = 80f;
        // Keyframe(time, value) sets zero tangents, so each curve eases between its two keys. At
        // time 0.5, spd_plus_delta gives 0.6 and spd_minus_delta gives 0.3, the averages of their
        // end values.
        mc.spd_plus_delta = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0.2f));
        mc.spd_minus_delta = new AnimationCurve(new Keyframe(0, 0.2f), new Keyframe(1, 0.4f));
        mc.URL = "https://example.com/rate";
        mc.t1 = Obj("Target 1").transform;
        mc.t2 = Obj("Target 2").transform;
        mc.subway = Obj("Subway").transform;
        mc.generator = Add<SubwayGenerator>("Generator", null);
        // MakeEvents later stores this same object in events.some_train, so it must be assigned
        // before that call.
        mc.some_train = Obj("Oncoming train");
        mc.some_train.AddComponent<MeshRenderer>();
        mc.cam = Add<Camera>("Main camera", null);

        // The sun's object also carries the DayAndNight that MakeTrains stores as the locomotive's
        // ambient_light, so the sun has to be made first.
        Light sun = Add<Light>("Sun", null);
        mc.global_light = sun;
        MainTrain loco = MakeTrains(mc, sun.gameObject.AddComponent<DayAndNight>());
        // A single locomotive serves as both player and mainTrain.
        mc.player = loco;
        mc.mainTrain = loco;

        Transform hud = Obj("HUD").transform;
        GameObject trainUi = Obj("Train UI", hud);
        // trainUi is a one-element array holding the Train UI object, under which the gauges,
        // minimap, cab image, controls and most buttons sit.
        mc.trainUi = new[] { trainUi };
        Transform ui = trainUi.transform;
        // Both gauges share a 270 degree arrow sweep and differ only in their maximum: 155 for the
        // speedometer and 100 for the tachometer.
        mc.speedometre = Gauge("Speedometer", ui, 155);
        mc.tahometre = Gauge("Tachometer", ui, 100);
        mc.minmap = Add<Minimap>("Minimap", ui);
        mc.minmap.station = Rect("Minimap station", mc.minmap.transform);
        mc.minmap.label = Label("Next station", mc.minmap.transform);
        // A station's marker is shown as the train enters the rail node before it, and leaves the
        // map 590 m later, well before the next station, 1550 m on.
        mc.minmap.offset = -50;
        mc.minmap.multipler = 10;
        mc.cabine = Img("Cabine", ui);

        // Both control sets start hidden. Each Controls call builds its own throttle, brake and
        // doors toggle, and the returned toggle is kept separately for each set.
        mc.arcadeControls = Obj("Arcade controls", ui, false);
        mc.doors_button = Controls(mc, mc.arcadeControls.transform, "Throttle", "Brake", "Doors");
        mc.hardcoreControls = Obj("Hardcore controls", ui, false);
        mc.doors_button_hardcore = Controls(mc, mc.hardcoreControls.transform, "Throttle lever", "Brake lever", "Doors hardcore");
        Button reverse = Btn("Reverse", ui);
        mc.revers_direction = reverse.gameObject.AddComponent<SwitchButton>();
        // The knob is a child of the Reverse button and moves between y -20 and y 20 in the
        // SwitchButton's two states.
        mc.revers_direction.target = Rect("Reverse knob", reverse.transform);
        mc.revers_direction.OnPosition = new Vector2(0, -20);
        mc.revers_direction.OffPosition = new Vector2(0, 20);
        // The method group binds to the SwitchButton instance present at this point, so
        // revers_direction must be assigned before this line.
        reverse.onClick.AddListener(mc.revers_direction.Click);
        Btn("Camera", ui, () => mc.SwapCamera(-1));
        Btn("Lights", ui, mc.Lights);
        GameObject pause = Obj("Pause panel", hud, false);
        // The pause panel is made before the Pause button so that the button's closure can capture
        // it and show it after mc.Pause runs.
        Btn("Pause", ui, () => { mc.Pause(); pause.SetActive(true); });

        // The walker gets out at the station's exit point and back into the cab by the first car.
        GameObject walker = Obj("Walker", null, false);
        walker.transform.position = new Vector3(0, 0, -50);
        mc.fpsController = walker;
        mc.getOutButton = Btn("Get out", ui, () =>
        {
            // The car is looked up when the button is clicked, from the locomotive's prev field at
            // that moment. Of the cars MakeCar builds, only head cars carry an RCCEnterExitCar.
            RCCEnterExitCar car = mc.mainTrain.prev.GetComponent<RCCEnterExitCar>();
            // The coroutine runs on the car's component, so it stops if that car's object is
            // disabled or destroyed.
            car.StartCoroutine(car.Act(walker));
        }, false);
        RCCEnterExitPlayer player = walker.AddComponent<RCCEnterExitPlayer>();
        // Get in hangs on the HUD rather than on the walker, so it is not hidden along with the
        // walker's object.
        player.getInButton = Btn("Get in", hud, null, false);
        // The carriage and cabin buttons are the walker's, and go with it.
        player.getInCarriageButton = Btn("Get in carriage", walker.transform, null, false);
        player.getOutCarriageButton = Btn("Get out of carriage", walker.transform, null, false);
        player.getInCabinButton = Btn("Get in cabin", walker.transform, null, false);
        player.getOutCabinButton = Btn("Get out of cabin", walker.transform, null, false);
        BoxCollider body = walker.AddComponent<BoxCollider>();
        // The body is 0.6 by 1.8 by 0.6 with its centre 0.9 up, so its base sits at the walker's
        // origin (0.9 - 0.9 = 0).
        body.center = new Vector3(0, 0.9f, 0);
        body.size = new Vector3(0.6f, 1.8f, 0.6f);

        // The passenger button and popup start hidden. Ride starts passenger mode, resumes and
        // hides the popup, while Cancel resumes, hides the popup and shows the passenger button
        // again, so only Cancel brings the button back.
        mc.passengerButton = Btn("Passenger", hud, null, false);
        mc.passengerPopup = Obj("Passenger popup", hud, false);
        Label("Ride question", mc.passengerPopup.transform, "Ride to the next station for 300 coins?");
        Btn("Ride", mc.passengerPopup.transform, () => { mc.StartPassengerMode(); mc.Resume(); mc.passengerPopup.SetActive(false); });
        Btn("Cancel", mc.passengerPopup.transform, () => { mc.Resume(); mc.passengerPopup.SetActive(false); mc.passengerButton.gameObject.SetActive(true); });

        Btn("Resume", pause.transform, () => { mc.Resume(); pause.SetActive(false); });
        Btn("Pause restart", pause.transform, mc.Restart);
        Btn("Pause menu", pause.transform, mc.Menu);
        // Arcade passes 1 and Hardcore passes 0, the same values the menu's Mode panel uses.
        Btn("Arcade setting", pause.transform, () => mc.ChooseSetting(1));
        Btn("Hardcore setting", pause.transform, () => mc.ChooseSetting(0));
        Btn("Rate us", pause.transform, mc.RateUs);
        Btn("Free games", pause.transform, mc.FreeGames);

        // Each end screen starts hidden. The controller keeps references to the screens and to the
        // two labels it fills: the reward and the lose reason.
        mc.win_screen = Obj("Win screen", hud, false);
        mc.win_reward = Label("Reward", mc.win_screen.transform);
        Btn("Next level", mc.win_screen.transform, mc.NextLevel);
        Btn("Win restart", mc.win_screen.transform, mc.Restart);
        Btn("Win menu", mc.win_screen.transform, mc.Menu);
        Btn("Win upgrades", mc.win_screen.transform, mc.Upgrades);
        mc.lose_screen = Obj("Lose screen", hud, false);
        mc.lose_text = Label("Lose reason", mc.lose_screen.transform, "MISSION FAILED");
        Btn("Lose restart", mc.lose_screen.transform, mc.Restart);
        Btn("Lose menu", mc.lose_screen.transform, mc.Menu);
        Btn("Lose upgrades", mc.lose_screen.transform, mc.Upgrades);
        mc.new_line_screen = Obj("New line screen", hud, false);
        Label("New line text", mc.new_line_screen.transform, "A new line is open!");
        Btn("New line menu", mc.new_line_screen.transform, mc.Menu);
        mc.loading_screen = Obj("Loading screen", hud, false);
        Label("Loading text", mc.loading_screen.transform, "Loading...");

        // The tutorial starts hidden, and its Next button calls the tutorial's own Click.
        mc.tutor = Add<Tutorial>("Tutorial", hud, false);
        mc.tutor.label = Label("Supervisor", mc.tutor.transform);
        mc.tutor.missionLabel = Label("Mission title", mc.tutor.transform);
        Btn("Next", mc.tutor.transform, mc.tutor.Click);

        // MakeEvents copies mc.cabine and mc.some_train, so it must come after both are set. The
        // returned GameEvents lives at the scene root, while most of its indicators sit under the
        // HUD.
        mc.events = MakeEvents(mc, hud);

        mc.snd_controller = Add<SoundController>("Sound", null);
        // Every sound source is a child of the sound controller's object. The brakes and engine
        // sounds, though, are handed to MainController rather than to SoundController.
        Transform snd = mc.snd_controller.transform;
        mc.snd_controller.doors_open = Sound("Doors open sound", snd);
        mc.snd_controller.doors_close = Sound("Doors close sound", snd);
        mc.snd_controller.doors_open_announce = Sound("Doors open announce", snd);
        mc.snd_controller.doors_close_announce = Sound("Doors close announce", snd);
        mc.snd_controller.tunnel = Sound("Tunnel sound", snd);
        mc.snd_controller.random_station = new[] { Sound("Station sound 1", snd), Sound("Station sound 2", snd) };
        mc.brakes_snd = Sound("Brakes sound", snd);
        mc.train_snd = Sound("Engine sound", snd);

        SetWeatherOnLevel weather = Add<SetWeatherOnLevel>("Weather", null);
        // Serialized looks up a non-public instance field named rain on SetWeatherOnLevel. If no
        // field has that name, GetField returns null and SetValue throws a NullReferenceException.
        Serialized(weather, "rain", Add<RainScript>("Rain", null));
    }

    static Mesurer Gauge(string name, Transform parent, float max)
    {
        Mesurer gauge = Add<Mesurer>(name, parent);
        // The arrow is a child RectTransform named after the gauge, such as Speedometer arrow.
        gauge.arrow = Rect(name + " arrow", gauge.transform);
        gauge.max_value = max;
        gauge.max_angle = 270;
        return gauge;
    }

    static ToggleButton Controls(MainController mc, Transform parent, string throttle, string brake, string doors)
    {
        Slider speed = Add<Slider>(throttle, parent);
        // The slider's new value is ignored, and the controller receives the slider itself.
        speed.onValueChanged.AddListener(v => mc.ChangeSpeed(speed));
        Slider stop = Add<Slider>(brake, parent);
        stop.onValueChanged.AddListener(v => mc.ChangeBrake(stop));
        Button button = Btn(doors, parent);
        // The toggle's image is an Image added to the button's own object, with separate on and
        // off sprites. The button's click then drives the toggle's Click.
        ToggleButton toggle = button.gameObject.AddComponent<ToggleButton>();
        toggle.image = button.gameObject.AddComponent<Image>();
        toggle.image_on = new Sprite();
        toggle.image_off = new Sprite();
        button.onClick.AddListener(toggle.Click);
        return toggle;
    }

    static GameEvents MakeEvents(MainController mc, Transform hud)
    {
        GameEvents events = Add<GameEvents>("Events", null);
        // events.cabine is the same Image the controller holds, not a copy.
        events.cabine = mc.cabine;
        events.cab1 = new Sprite();
        events.cab2 = new Sprite();
        events.speed_lover_spr = new Sprite();
        events.careful_driver_spr = new Sprite();
        events.money_maker_spr = new Sprite();
        events.on_target_spr = new Sprite();
        events.station_collector_spr = new Sprite();
        events.some_train = mc.some_train;
        // The achievement popup is placed under the HUD and starts hidden.
        events.achiev_screen = Add<AchievUnlocked>("Achievement unlocked", hud, false);

        // The semaphore object starts hidden at the scene root. Its on-screen indicator, lamp and
        // distance label sit under the HUD and are hidden separately.
        Semaphore semaphore = Add<Semaphore>("Semaphore", null, false);
        semaphore.gameObject.AddComponent<MeshRenderer>();
        semaphore.stop_signal = Obj("Semaphore stop signal", semaphore.transform);
        semaphore.lights = new[] { Add<Light>("Semaphore light", semaphore.transform) };
        semaphore.Indicator = Obj("Semaphore indicator", hud, false);
        semaphore.Light = Img("Semaphore lamp", semaphore.Indicator.transform);
        semaphore.label = Label("Semaphore distance", semaphore.Indicator.transform);
        events.semaphore = semaphore;

        events.speed_limit = Add<SpeedLimit>("Speed limit", hud, false);
        // The sign is hidden inside a SpeedLimit that is itself hidden, so both must be activated
        // before the sign shows.
        events.speed_limit.the_sign = Obj("Speed limit sign", events.speed_limit.transform, false);
        events.speed_limit.label = Label("Speed limit value", events.speed_limit.the_sign.transform);

        events.money = Add<MoneyIndicator>("Money", hud, false);
        events.money.label = Label("Money coins", events.money.transform);
        events.penalty = Add<Penalty>("Penalty", hud, false);
        events.penalty.type_label = Label("Penalty type", events.penalty.transform);
        events.penalty.value_label = Label("Penalty value", events.penalty.transform);
        // The penalty's CanvasGroup sits on the penalty's own object, so its alpha covers both
        // labels.
        events.penalty.alpha_group = events.penalty.gameObject.AddComponent<CanvasGroup>();
        events.timer = Add<Timer>("Timer", hud, false);
        events.timer.label = Label("Time left", events.timer.transform);

        // A tunnel over the middle rail node between line 1's first two stations.
        events.Tunnels = Obj("Tunnels");
        BoxCollider tunnel = Add<BoxCollider>("Tunnel", events.Tunnels.transform);
        tunnel.gameObject.AddComponent<MeshRenderer>();
        // Unity throws when a tag that is not defined in the project's tag list is assigned.
        tunnel.tag = "LightOutTrigger";
        tunnel.isTrigger = true;
        // Centred at z 950 and 1000 long, the trigger spans z 450 to 1450, x -7 to 7 and y -2 to
        // 6.
        tunnel.transform.position = new Vector3(0, 2, 950);
        tunnel.size = new Vector3(14, 8, 1000);
        return events;
    }

    /// <summary>
    /// The locomotive and three sets of cars, one for each train. The first car stands 14 units
    /// behind the locomotive, as the track generator expects.
    /// </summary>
    static MainTrain MakeTrains(MainController mc, DayAndNight ambient)
    {
        MainTrain loco = Add<MainTrain>("Locomotive", null);
        Transform t = loco.transform;
        loco.gameObject.AddComponent<MeshRenderer>();
        // The locomotive's collider is 12 long, reaching from z -6 to 6, so the back point at -14
        // lies 8 units behind it.
        loco.gameObject.AddComponent<BoxCollider>().size = new Vector3(3, 4, 12);
        loco.heigth = 3;
        loco.ambient_light = ambient;
        loco.backward = At("Locomotive back", t, new Vector3(0, 0, -14));
        loco.forward = At("Locomotive front", t, new Vector3(0, 0, 6));
        loco.look_transform = t;
        loco.camera_watch_point = At("Camera watch point", t, new Vector3(0, 3, 0));
        mc.lights = new[] { Add<Light>("Headlight left", t), Add<Light>("Headlight right", t) };
        Transform mount = At("Camera mount", t, new Vector3(0, 3, 0));
        // The camera list is ordered: index 0 is the cab view under a mount 3 up, index 1 is the
        // locomotive's origin, and index 2 is a side view at (8, 4, 10) turned 200 degrees.
        mc.camera_positions = new List<Transform>
        {
            At("Cab view", mount, Vector3.zero),
            At("Cab look", t, Vector3.zero),
            At("Side view", t, new Vector3(8, 4, 10), 200),
        };

        loco.different_trains = new Train[3];
        // Each pass builds one inactive set and links its cars backwards from the locomotive. Car
        // 1's next is the locomotive, and car 1 fills different_trains[s - 1]. Car 2's next is car
        // 1, which gets prev = car 2. Car 3's next is car 2, which gets prev = car 3.
        for (int s = 1; s <= 3; s++)
        {
            Transform set = Obj("Train set " + s, null, false).transform;
            Train next = loco;
            for (int c = 1; c <= 3; c++)
            {
                // Only car 1 of each set is built as the head car.
                Train car = MakeCar("Train " + s + " car " + c, set, c == 1);
                car.next = next;
                if (next != loco) next.prev = car;
                else loco.different_trains[s - 1] = car;
                next = car;
            }
        }
        return loco;
    }

    static Train MakeCar(string name, Transform set, bool first)
    {
        Train car = Add<Train>(name, set);
        Transform t = car.transform;
        car.tag = "EnterCarriage";
        // Every car is tagged EnterCarriage and has a 3 by 4 by 16 collider spanning z -8 to 8,
        // while its back point lies at -16 and its front at 8.
        car.gameObject.AddComponent<BoxCollider>().size = new Vector3(3, 4, 16);
        car.headTrain = first;
        car.backward = At(name + " back", t, new Vector3(0, 0, -16));
        car.forward = At(name + " front", t, new Vector3(0, 0, 8));
        car.look_transform = t;
        car.meshes = new[] { Part(t, Vector3.zero) };
        // The interior starts hidden.
        car.interior = Obj(name + " interior", t, false);
        car.inner_spawn_points = new[] { At(name + " seat", t, Vector3.zero) };

        // The doors open through an Animator above them; each door has a leaf with a mesh.
        Transform doors = Obj(name + " doors", t).transform;
        doors.gameObject.AddComponent<Animator>();
        // Left leaves sit at x -1.5 and right leaves at 1.5, with each pair at z -4 and 4, all
        // under the one doors object.
        car.left_doors = new[] { Door(name + " left door 1", doors, -1.5f, -4), Door(name + " left door 2", doors, -1.5f, 4) };
        car.right_doors = new[] { Door(name + " right door 1", doors, 1.5f, -4), Door(name + " right door 2", doors, 1.5f, 4) };

        // The cab and its five parts: look point, seat, door, and two entries that the head car hides.
        car.cabin = Part(t, new Vector3(0, 0, 6)).gameObject;
        car.cabin.AddComponent<MeshCollider>();
        Transform cab = car.cabin.transform;
        At(name + " cab look", cab, new Vector3(0, 2.5f, 0));
        At(name + " cab seat", cab, new Vector3(0, 0, 0));
        At(name + " cab door", cab, new Vector3(1, 0, 0));
        // The two unnamed parts are thin 0.5 by 2 by 0.5 boxes at z 1 and z 1.5 inside the cab.
        Part(cab, new Vector3(0, 0, 1)).gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 2, 0.5f);
        Part(cab, new Vector3(0, 0, 1.5f)).gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 2, 0.5f);
        // The cab entries lie just inside the car's sides, so that a look at the car meets the car.
        car.enterCabinRight = Part(t, new Vector3(1.2f, 0, 7)).gameObject;
        // At x 1.2 with a width of 0.2, each entry spans 1.1 to 1.3, inside the 1.5 half-width of
        // the car's collider.
        car.enterCabinRight.AddComponent<BoxCollider>().size = new Vector3(0.2f, 2, 1);
        car.enterCabinLeft = Part(t, new Vector3(-1.2f, 0, 7)).gameObject;
        car.enterCabinLeft.AddComponent<BoxCollider>().size = new Vector3(0.2f, 2, 1);

        if (first)
        {
            // Only the head car gets the RCCEnterExitCar that the Get out button looks for, along
            // with an EnterTrain trigger.
            car.gameObject.AddComponent<RCCEnterExitCar>();
            BoxCollider enter = Add<BoxCollider>(name + " enter", t);
            enter.tag = "EnterTrain";
            enter.isTrigger = true;
            // Centred 3 to the right and 4 wide, the trigger spans x 1 to 5, reaching 3.5 past the
            // car's right side. At 24 long it covers z -12 to 12, beyond the car's 16.
            enter.center = new Vector3(3, 0, 0);
            enter.size = new Vector3(4, 4, 24);
        }
        return car;
    }

    static Transform Door(string name, Transform doors, float x, float z)
    {
        // The returned door is the pivot transform, and its mesh leaf is an unnamed child at the
        // pivot's origin.
        Transform door = At(name, doors, new Vector3(x, 0, z));
        Part(door, Vector3.zero);
        return door;
    }

    /// <summary>A part of a car with a mesh; parts are left unnamed, so the screen lists the train once.</summary>
    static MeshRenderer Part(Transform parent, Vector3 localPosition)
    {
        MeshRenderer part = Add<MeshRenderer>("", parent);
        // Obj parents without keeping world placement, so this position is relative to the parent.
        part.transform.localPosition = localPosition;
        return part;
    }
}
