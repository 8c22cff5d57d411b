/*
 * Drives a player train along a chain of subway nodes and runs the level around it. Start loads
 * the line, places the train at the mission's start node and pauses. While unpaused, FixedUpdate
 * integrates speed, checks station stops, moves the train, updates gauges, sound and camera, and
 * runs the passenger autopilot, always in that order. The transforms t1 and t2 bracket the current
 * waypoint segment; next_target, SelectNextWP and LastWPInNode advance along it and hand over to
 * the next node, firing station enter and leave events. Speed follows target_speed minus
 * brake_speed, set from UI sliders or the autopilot. Win, Lose, Pause and the scene loads handle
 * progress, saving and time scale.
 */
using System.Collections;
using System.Collections.Generic;
using AppAdvisory.VSRATE;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

public class MainController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts can reach the controller; if several instances wake, the last
    /// one wins.
    /// </summary>
    public static MainController Instance;

    /// <summary>
    /// Acceleration scale per physics step; Start multiplies it by the selected train's engine base
    /// value.
    /// </summary>
    public   float          max_speed_delta  =  1f;
    public   float          brake_forece_multipler = 3f;
    public   float          move_speed       =  1f;
    /// <summary>
    /// Recomputed every step in CalkulateSpeed from move_speed, so the Inspector value is
    /// overwritten on the first step.
    /// </summary>
    public   float          check_dist       =  2f;
    /// <summary>
    /// In internal speed units, not km/h; Start caps it at 155 / kmh_mul (about 103.3 with the
    /// default 1.5), so the speedometer tops out at 155.
    /// </summary>
    public   float          max_speed        = 60f;
    /// <summary>
    /// Reverse acceleration is divided by this, on top of the reverse top speed being cut to a
    /// third.
    /// </summary>
    public   float          revers_speed_devider = 3f;
    /// <summary>
    /// The brake value of a fully applied brake; it also scales brake strength in CalkulateSpeed
    /// and the brake-sound thresholds.
    /// </summary>
    public   float          max_brake_speed  = 80f;
    static public float base_speed = 60f;
    /// <summary>
    /// Converts move_speed to displayed km/h: 60 units read as 90.
    /// </summary>
    static public float kmh_mul = 1.5f;
    bool                    lights_on        = true;

    [Header("For get in-out")]
    public GameObject[] trainUi;
    public Transform currentGetOutPosition;
    public GameObject fpsController;
    [Header("Test")]
    public bool test;
    public SubwayNode test_start;

    [Header("Main")]
    public  MainTrain player;
    /// <summary>
    /// When true the train travels toward node.prev using WayPointRevers; LastWPInNode flips it at
    /// Finish nodes.
    /// </summary>
    public  bool      revers;
    /// <summary>
    /// t1 and t2 hold the world-space start and end of the waypoint segment being driven; t2's
    /// rotation faces along the segment.
    /// </summary>
    public  Transform t1;
    public  Transform t2;
    public  Transform subway;
    public  GameEvents events;
    public  SubwayGenerator generator;
    public  bool  onFoot=false;

    [Header("Motion")]
    public AnimationCurve spd_plus_delta;
    public AnimationCurve spd_minus_delta;

    [Header("UI")]
    public Image        cabine;
    public Mesurer      tahometre;
    public Mesurer      speedometre;
    public SwitchButton revers_direction;
    public Minimap      minmap;
    public GameObject   win_screen;
    public GameObject   lose_screen;
    public GameObject   new_line_screen;
    public Text         win_reward;
    public Text         lose_text;
    public Tutorial     tutor;
    public ToggleButton doors_button;
    public ToggleButton doors_button_hardcore;
    public GameObject   loading_screen;
    public Button getOutButton;
    public GameObject passengerPopup;
    public Button passengerButton;

    [Header("Custom")]
    public Light[]      lights;
    public Light        global_light;
    public LayerMask    light_on_mask;
    public LayerMask    light_off_mask;
    /// <summary>
    /// Index 0 is the default follow view and index 1 the free-look cabin; a station camera spot is
    /// appended while stopped and removed on departure.
    /// </summary>
    public List<Transform> camera_positions;
    public Camera       cam;
    public GameObject   some_train;
    public string URL;

    [Header("Sound")]
    public SoundController snd_controller;
    public AudioSource brakes_snd;
    public AudioSource train_snd;

    [Header("Controls")]
    public GameObject arcadeControls;
    public GameObject hardcoreControls;
    
    public MainTrain mainTrain;
    /// <summary>
    /// Costs 300 gold and does nothing when less is held; it then releases the brake and sets a
    /// 40-unit target so CheckStationDistance can take over.
    /// </summary>
    public void StartPassengerMode()
    {
        if (StaticData.gold < 300)
            return;

        events.AddGold(-300);
        FindObjectOfType<RCCEnterExitPlayer>().getOutCarriageButton.gameObject.SetActive(false);
        isPassenger = true;
        RemoveBrake();
        ChangeSpeed(40f);
    }
    private void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Throttle target; brake_speed is subtracted from it in CalkulateSpeed to get the speed the
    /// train heads for.
    /// </summary>
    float target_speed;
    float brake_speed;

    /// <summary>
    /// Reverse gear, only toggled by ChangeDirection while the train is nearly stopped.
    /// </summary>
    bool move_back;

    /// <summary>
    /// Speed from the previous step, used by Mesurers to show acceleration on the tachometer.
    /// </summary>
    float prev_move_speed;

    /// <summary>
    /// Position in the current node's waypoint array, used to pick the next t2.
    /// </summary>
    int ind;

    /// <summary>
    /// True from PlayerStopedOnStation until the train moves off again in CheckStopOnStation.
    /// </summary>
    bool stop_on_station;
    Station station_now;
    int cam_pos_id;
    public SubwayNode node;
    public bool isPassenger;

    /// <summary>
    /// Order matters here: StaticData must be initialised before the line is read, the generator
    /// must load before events.Init reads generator.DATA, and the mission must exist before
    /// InitTrain checks distance_before_station.
    /// </summary>
    void Start()
    {
        StaticData.Init();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        revers_direction.OnClick += ChangeDirection;

        doors_button.OnClick += OpenDoors;
        doors_button_hardcore.OnClick += OpenDoors;

        generator.Load(StaticData.CurrentLine);

        if (test)
        {
            events.Mission = new Mission("", "", 0)
            {
                can_ignore_stations = true
            };
            InitTrain(test_start);
        }
        else
        {
            Debug.Log(StaticData.CurrentLine);
            events.Init(subway, generator.DATA.Lines[StaticData.CurrentLine - 1]);
            revers = events.ReversMission;
            node = events.StartNode;
            InitTrain(events.StartNode);
        }

        var train_data = StaticData.trains[StaticData.SelectedTrain];
        var train_ups = StaticData.Upgrades[StaticData.SelectedTrain];
        max_speed_delta = max_speed_delta * train_data.base_val[UpgradeType.Engine];
        // With the default 60, an engine base value of 1.2 and an upgrade value of 0, max_speed
        // becomes 72, under the 103.3 cap.
        max_speed = Mathf.Clamp(max_speed * train_data.base_val[UpgradeType.Engine] * (1 + (train_ups[UpgradeType.Engine].Value / 100)), 0f, (155f / kmh_mul));
        // Brake strength scales with the engine base value and the brakes upgrade.
        brake_forece_multipler = brake_forece_multipler * train_data.base_val[UpgradeType.Engine] * (1 + (train_ups[UpgradeType.Brakes].Value / 100));
        // The level starts frozen; a later Resume call is needed before FixedUpdate does anything.
        Pause();
        tutor.Init();
        HideUnusedNodes();
        // Invoke counts scaled time, so with timeScale at 0 the ad runs two seconds after play
        // resumes.
        Invoke(nameof(ShowAds), 2f);

        // In free ride the doors button is left as the scene set it; otherwise it is hidden for
        // freight missions.
        if (!events.Mission.freeride)
        {
            if (StaticData.GetMission(StaticData.CurrentLevel).is_freight_train)
            {
                doors_button.gameObject.SetActive(false);
            }
            else
            {
                doors_button.gameObject.SetActive(true);
            }
        }
        // The controls preference defaults to 1 (arcade) when it has never been stored; only the
        // chosen scheme is switched on here.
        if (PlayerPrefs.GetInt(StaticData.contols, 1) == 1)
        {
            arcadeControls.SetActive(true);
        }
        else
        {
            hardcoreControls.SetActive(true);
        }

        // Offering passenger mode shows the popup and pauses; StartPassengerMode is then expected
        // to be triggered from that popup.
        passengerButton.onClick.AddListener(() =>
        {
            passengerPopup.SetActive(true);
            passengerButton.gameObject.SetActive(false);
            Pause();
        });
    }
    bool distToStationSet;
    float distToStation;
    void CheckStationDistance()
    {
        // Only runs for passenger rides on station nodes; resetting distToStationSet lets the next
        // station record its starting distance.
        if (node.type != NodeType.Station || !isPassenger)
        {
            distToStationSet = false;
            return;
        }

        // Distance is always measured to the station's direct_stop, whichever way the train runs.
        float dist = Vector3.Distance(player.transform.position, node.GetStation().direct_stop.transform.position);
        if (events.not_stoped_at_station_yet)
        {
            if (!distToStationSet)
            {
                // Recorded once, on the first step spent at this station while it is still
                // unvisited.
                distToStation = dist;
                distToStationSet = true;
            }
            // Inside 8 units the train is stopped outright: the int overload of ChangeSpeed sets
            // move_speed directly, and full brake is applied.
            if(dist < 8f)
            {
                ChangeSpeed(0);
                ChangeBrake();
            }
            // Each band sets a target and brake; at 400 units the target is 50 with brake 10, so
            // CalkulateSpeed heads for 40. Distances of exactly 500, 350, 150 or 50 match no band
            // and keep the previous settings.
            if (dist > 500)
            {
                ChangeSpeed(60f);
                ChangeBrake(60f);
            }
            else if (dist > 350 && dist < 500)
            {
                ChangeSpeed(50f);
                ChangeBrake(10f);
            }
            else if (dist < 350 && dist > 150)
            {
                // The integer literals pick the int overload, which snaps move_speed to 20 (or 10
                // below) every step instead of setting a target.
                ChangeSpeed(20);
                ChangeBrake(0);
            }
            else if (dist < 150 && dist > 50)
            {
                ChangeSpeed(10);
            }
            else if (dist < 50 && dist > 8)
            {
                // Float overload again: 7 becomes the target and the brake is released for the
                // final approach.
                ChangeSpeed(7f);
                ChangeBrake(0f);
            }
            else if (dist > 0 && dist <= 8)
            {
                ChangeSpeed(0);
                ChangeBrake();
            }
        }
    }

    void ShowAds()
    {
        GMHZ_Show.Instance.ShowNow();
    }

    /// <summary>
    /// Deactivates every node under subway, then reactivates only the current node and its two
    /// neighbours; node.prev and node.next must both exist.
    /// </summary>
    void HideUnusedNodes()
    {
        for (int i = 0; i < subway.childCount; i++)
        {
            subway.GetChild(i).gameObject.SetActive(false);
        }

        node.gameObject.SetActive(true);
        node.prev.gameObject.SetActive(true);
        node.next.gameObject.SetActive(true);
    }

    /// <summary>
    /// Places the train at start_node. A start station gets its passenger spots and a minimap entry
    /// at 0; otherwise a station on the next node is prepared in advance.
    /// </summary>
    void InitTrain(SubwayNode start_node)
    {
        node = start_node;
        ind = 0;

        Station start_station = node.GetComponent<Station>();
        if (start_station != null)
        {
            station_now = start_station;
            station_now.InitSpots(!revers, (int)StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Capacity].Value);
            minmap.AddStation(0f, station_now.name);
        }
        else if (NextNode.GetComponent<Station>() != null)
        {
            start_station = NextNode.GetComponent<Station>();
            start_station.InitSpots(!revers, (int)StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Capacity].Value);
        }

        // When starting at a station, walk ind forward until a waypoint lies within 5 units of the
        // stop sign, so the train starts at the platform stop instead of the node's first
        // waypoint.
        if (!events.Mission.distance_before_station && station_now != null)
        {
            snd_controller.EnterStation();
            Transform station_transform = station_now.transform;
            Vector3[] way_points = revers ? node.WayPointRevers : node.WayPointDirect;
            while (ind < way_points.Length - 1 && Vector3.Distance(station_transform.TransformPoint(way_points[ind]), station_now.GetStopSign(!revers).transform.position) > 5f)
            {
                ind++;
            }
        }

        t1.position = node.transform.TransformPoint(revers ? node.WayPointRevers[ind] : node.WayPointDirect[ind]);
        t2.position = node.transform.TransformPoint(revers ? node.WayPointRevers[ind + 1] : node.WayPointDirect[ind + 1]);

        // SelectNextWP advances ind and orients t2, then the camera is placed above the train
        // facing its direction.
        player.Init(t1, t2);
        SelectNextWP();

        cam.transform.position = player.transform.position + Vector3.up * player.heigth;
        cam.transform.rotation = player.transform.rotation;
    }

    /// <summary>
    /// Speed is computed before the stop check and motion use it; CheckStationDistance runs last,
    /// so its settings take effect on the next step.
    /// </summary>
    private void FixedUpdate()
    {
        if (pause)
            return;

        CalkulateSpeed();
        CheckStopOnStation();
        Motion();
        Mesurers();
        DebugMethod();
        Sounds();
        CameraUpdate();
        CheckStationDistance();

        if (!test)
            events.OnUpdate();
        FreeCabinCamUpdate();
    }

    /// <summary>
    /// camId is 1 only while SwapCamera has the cabin view selected; then mouse look turns the
    /// camera around the cabin look point.
    /// </summary>
    void FreeCabinCamUpdate()
    {
        if (camId == 1)
        {
            m_MouseLook.LookRotation(mainTrain.prev.cabinLookPoint, cam.transform);
        }
    }

    private float calculated_rotate_speed;

    void CalkulateSpeed()
    {
        // The advance radius grows with speed: at 60 it is 3, clamped between 1 and 8.
        check_dist = Mathf.Clamp(move_speed / 20, 1f, 8f);
        prev_move_speed = move_speed;
        float speed = Mathf.Abs(move_speed);
        // Speed being headed for, e.g. target 50 and brake 10 gives 40, never below 0 or above
        // max_speed.
        float max = Mathf.Clamp(target_speed - brake_speed, 0, max_speed);
        // Extra deceleration only when the brake exceeds the throttle: target 0, brake 80,
        // max_brake_speed 80 and multiplier 3 give (1 + 1) * 3 = 6 per step.
        float brake_delt = target_speed - brake_speed < 0 ?  ((1 + Mathf.Abs((target_speed - brake_speed) / max_brake_speed)) * brake_forece_multipler) : 0;

        if (move_back)
        {
            max /= 3;
        }

        // Speed is worked on as a magnitude; below the goal it gains the curve-based acceleration,
        // otherwise it loses coasting drag plus any brake excess.
        if (max > speed)
        {
            float to_plus = SpdPlusDelta;

            if (move_back)
            {
                to_plus /= revers_speed_devider;
            }

            speed += to_plus;
        }
        else
        {
            speed -= SpdMinusDelta + brake_delt;
        }

        if (move_back)
        {
            speed *= -1;
        }

        // Snaps small forward speeds to zero when the goal is 0, so the train comes to a full stop
        // instead of creeping.
        if (max == 0f && speed < max_speed_delta && !move_back)
        {
            speed = 0f;
        }
        move_speed = speed;

        // Camera and train turn rate scales linearly from the player's minimum to maximum rotation
        // speed as move_speed approaches max_speed.
        calculated_rotate_speed = (((player.max_cam_rotation_speed - player.min_cam_rotation_speed) * (move_speed / max_speed)) + player.min_cam_rotation_speed);
    }

    /// <summary>
    /// Only the default view follows the track, and not while stopped at a station; it holds
    /// position at camera_positions[0] and eases rotation toward t2 once the yaw gap exceeds the
    /// turn rate.
    /// </summary>
    void CameraUpdate()
    {
        if (!CameraIsDefault || stop_on_station)
            return;

		if (CameraIsDefault)
			cam.transform.position = camera_positions[0].position;        
        
		if (Mathf.Abs(cam.transform.eulerAngles.y - t2.eulerAngles.y) > calculated_rotate_speed)
        {

            cam.transform.rotation = Quaternion.Slerp(cam.transform.rotation, t2.rotation, Time.deltaTime * calculated_rotate_speed);
        }
    }

    void Sounds()
    {
        // The brake sound starts above speed 20 with the brake past 60% of full; volume is set
        // only when playback starts.
        if (move_speed > 20 && brake_speed > max_brake_speed * 0.6f)
        {
            if (!brakes_snd.isPlaying)
            {
                brakes_snd.Play();
                brakes_snd.volume = Mathf.Max(move_speed / max_speed, brake_speed / max_brake_speed);
            }
        }
        // Stops below speed 3 or under 50% brake; the gap between 50% and 60% keeps the sound from
        // flickering on and off.
        if (move_speed < 3f || brake_speed < max_brake_speed * 0.5f)
        {
            if (brakes_snd.isPlaying)
            {
                brakes_snd.Stop();
            }
        }

        if (move_speed < 0.1f)
        {
            train_snd.volume = 0; 
        }
        else
        {
            train_snd.volume = 1; 
            // Engine pitch rises with speed from 0.6 up to 1 at max_speed.
            train_snd.pitch = Mathf.Clamp(move_speed / max_speed, 0.6f, 1); 
        }
    }

    void Motion()
    {
        if (move_speed <= 0.1f)
            return;

        Vector3 targetPos = player.transform.position;

        float distToTarget = Vector3.Distance(targetPos, t2.position);
        // The step is limited to the remaining distance, so the train never passes t2 within one
        // step.
        player.Move(Mathf.Min(distToTarget, move_speed * Time.deltaTime), t2);
        targetPos.y = t2.position.y;

        // Advance to the next waypoint once close enough or once t2 is at or behind the train's
        // local forward axis.
        if (distToTarget < check_dist || player.transform.InverseTransformPoint(t2.position).z <= 0)
        {
            next_target();
        }
    }

    /// <summary>
    /// Waits three frames, then turns off cabin entry and hides the cabin mesh and collider shown
    /// by the cabin camera.
    /// </summary>
    IEnumerator ResetCabin()
    {
        yield return null;
        yield return null;
        yield return null;
        
        Debug.Log("RESET CABIN");
        Debug.Log(mainTrain.prev.name);
        Debug.Log(mainTrain.prev.cabin.transform.GetChild(3).name);
        Debug.Log("RESET CABIN");

        events.DisableCabinEnter(false, false);
        Instance.mainTrain.prev.cabin.GetComponent<MeshCollider>().enabled = false;
        Instance.mainTrain.prev.cabin.GetComponent<MeshRenderer>().enabled = false;
    }

    void CheckStopOnStation()
    {
        if (node.type != NodeType.Station)
        {
            return;
        }

        // Moving off after a stop: OpenDoors runs while stop_on_station is still true, then the
        // flag clears, the default view returns for a driver, and the station camera spot appended
        // by PlayerStopedOnStation is removed.
        if (stop_on_station && move_speed >= 0.1f)
        {
            OpenDoors();
            stop_on_station = false;
            if(!isPassenger)
                SwapCamera(0);
            camera_positions.RemoveAt(camera_positions.Count - 1);

            StartCoroutine(ResetCabin());

            getOutButton.gameObject.SetActive(false);
            return;
        }

        float dist = Vector3.Distance(player.transform.position, station_now.GetStopSign(!revers).transform.position);

        // Beyond the stop tolerance, a sign already behind the train reports a skip on every such
        // step, and standing still short of it reports a missed stop.
        if (dist > station_now.stop_distance_offset)
        {
            if (player.transform.InverseTransformPoint(station_now.GetStopSign(!revers).transform.position).z < 0)
            {
                events.OnSignSkipped(station_now);
            }
            else if (move_speed <= 0.1f)
            {
                events.MissStopOnStation();
            }
        }

        if (move_speed >= 0.1f)
            return;

        if (!stop_on_station)
        {
            // Standing still within the tolerance counts as a stop; a distance exactly equal to
            // the offset counts as neither.
            if (dist < station_now.stop_distance_offset)
            {
                PlayerStopedOnStation();
            }
        }
    }

    public bool doorsOpen=false;
    /// <summary>
    /// Marks the stop, appends the station's camera spot and switches to it for a driver, hides the
    /// stop sign and notifies the events. Only free-ride drivers get the get-out button.
    /// </summary>
    void PlayerStopedOnStation()
    {
        if (events.Mission.freeride && !isPassenger)
        {
            Instance.getOutButton.gameObject.SetActive(true);
        }
        stop_on_station = true;
        camera_positions.Add(station_now.GetCameraSpot(!revers));
        if(!isPassenger)
            SwapCamera(camera_positions.Count - 1);
        station_now.GetStopSign(!revers).SetActive(false);

        events.OnStopStation(station_now);
    }

    void DebugMethod()
    {
        Debug.DrawLine(t1.position, t2.position, Color.yellow);
    }

    public float kmh
    {
        get
        {
            return move_speed * kmh_mul;
        }
    }

    [SerializeField] UnityStandardAssets.Characters.FirstPerson.MouseLook m_MouseLook;
    /// <summary>
    /// Position 0 is the follow view updated by CameraUpdate.
    /// </summary>
    private bool CameraIsDefault { get { return cam_pos_id == 0; } }
    /// <summary>
    /// 1 while the cabin free-look is active, -1 once another view is chosen.
    /// </summary>
    int camId=0;

    void Mesurers()
    {
        speedometre.Value = kmh;

        if (move_speed > prev_move_speed)
        {
            // The tachometer shows acceleration: a gain of max_speed_delta in one step fills the
            // full scale. Otherwise it falls by max_speed_delta per step while above 1.
            tahometre.Value = (move_speed - prev_move_speed) / max_speed_delta * tahometre.max_value;
        }
        else
        {
            if (tahometre.Value > 1)
            {
                tahometre.Value -= max_speed_delta;
            }
        }

        // With nothing on the minimap, the upcoming station is added at 1090 once within 1450
        // units; after that the map scrolls by the distance moved this step.
        if (minmap.Empty)
        {
            SubwayNode next = NextNode;
            if (next.type == NodeType.Station && Vector3.Distance(next.transform.position, player.transform.position) < 1450f)
            {
                minmap.AddStation(1090, next.GetComponent<Station>().name);
            }
        }
        else
        {
            minmap.OnTrainMove(move_speed * Time.deltaTime);
        }
    }

    private float SpdPlusDelta
    {
        get
        {
            // Curve factor times max_speed_delta, raised by the engine upgrade as 1 + value / 100.
            return spd_plus_delta.Evaluate(Mathf.Abs(move_speed) / max_speed) * max_speed_delta * (1f + StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Engine].Value / 100);
        }
    }

    private float SpdMinusDelta
    {
        get
        {
            return spd_minus_delta.Evaluate(Mathf.Abs(move_speed) / max_speed) * max_speed_delta;
        }
    }

    /// <summary>
    /// Free ride pays 10 gold per boarding passenger; the passenger is cleared in every case.
    /// </summary>
    public void OnPassangerEntered(Passenger man)
    {
        if (events.Mission.freeride)
        {
            events.AddGold(10);
        }

        man.Clear();
    }

    #region Utils


    /// <summary>
    /// Moves some_train along the node in the direction opposite the player at 40 units per second
    /// until within 10 units of the far end, then parks it at the world origin. Parenting to the
    /// node lets the local waypoints be used as is.
    /// </summary>
    IEnumerator StartRandomTrain(SubwayNode node_to_ride)
    {
        Vector3 start_local_pos = !revers ? node_to_ride.WayPointRevers[0] : node_to_ride.WayPointDirect[0];
        Vector3 end_local_pos   = !revers ?
            node_to_ride.WayPointRevers[node_to_ride.WayPointRevers.Length - 1] :
            node_to_ride.WayPointDirect[node_to_ride.WayPointDirect.Length - 1];

        some_train.transform.SetParent(node_to_ride.transform);
        some_train.transform.localPosition = start_local_pos;
        some_train.transform.localRotation = Quaternion.LookRotation(end_local_pos - some_train.transform.localPosition);

        while (Vector3.Distance(some_train.transform.localPosition, end_local_pos) > 10f)
        {
            some_train.transform.localPosition = Vector3.MoveTowards(some_train.transform.localPosition, end_local_pos, 40f * Time.deltaTime);
            yield return null;
        }

        some_train.transform.position = Vector3.zero;
    }

    void next_target()
    {
        // The reached target becomes the start of the new segment.
        t1.position = t2.position;
        SelectNextWP();
    }

    void SelectNextWP()
    {
        // Reaching the node's last waypoint hands over to the next node; otherwise t2 moves to the
        // next waypoint of this node.
        if (ind + 1 >= ((revers) ? node.WayPointRevers.Length - 1 : node.WayPointDirect.Length - 1))
        {
            LastWPInNode();
        }
        else
        {
            t2.position = node.transform.TransformPoint((revers) ? node.WayPointRevers[ind + 1] : node.WayPointDirect[ind + 1]);
        }

        // If the new t2 is already behind the train, keep advancing, possibly across nodes, until
        // a waypoint ahead is found.
        if (player.transform.InverseTransformPoint(t2.position).z <= 0)
        {
            ind++;
            SelectNextWP();
        }

        // t2 faces along the segment and the train turns only part of the way toward it each call,
        // at calculated_rotate_speed.
        t2.rotation = Quaternion.LookRotation(t2.position - t1.position);
        player.transform.rotation = Quaternion.Slerp(player.transform.rotation, t2.rotation, Time.deltaTime * calculated_rotate_speed);
        ind++;
    }

    /// <summary>
    /// Node ahead in the current direction of travel; PrevNode below is the one behind.
    /// </summary>
    SubwayNode NextNode
    {
        get
        {
            return (revers) ? node.prev : node.next;
        }
    }

    SubwayNode PrevNode
    {
        get
        {
            return (revers) ? node.next : node.prev;
        }
    }

    void LastWPInNode()
    {
        // At a Finish node the direction flips before stepping, so NextNode leads back onto the
        // node just driven.
        if (node.type == NodeType.Finish)
            revers = !revers;

        node = NextNode;

        if (node.type == NodeType.Station)
        {
            StationReached();
        }
        else if (PrevNode.type == NodeType.Station)
        {
            LeaveStation();
        }

        {
            SubwayNode next = NextNode;
            if (next.type == NodeType.Station)
            {
                next.GetComponent<Station>().InitSpots(!revers, (int)StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Capacity].Value);
            }
        }

        // The new node is entered at waypoint 1, with t2 set there and the node culling refreshed
        // around it.
        ind = 1;

        t2.position = node.transform.TransformPoint((revers) ? node.WayPointRevers[ind] : node.WayPointDirect[ind]);
        events.OnNextNode(node);
        HideUnusedNodes();

        // A node whose log holds this marker sends the oncoming train along it.
        if (node.data.log.Contains("some_train_enable"))
        {
            StartCoroutine(StartRandomTrain(node));
        }
    }

    /// <summary>
    /// Remembers the station, reports the arrival, shows the stop sign for this direction and plays
    /// the arrival sound.
    /// </summary>
    void StationReached()
    {
        station_now = node.GetComponent<Station>();
        events.OnEnterStation(station_now);
        station_now.GetStopSign(!revers).SetActive(true);
        station_now.GetExitPoint(!revers);
        snd_controller.EnterStation();
    }

    /// <summary>
    /// Set only in free ride when the door-close sound finishes; cleared when the train leaves the
    /// station.
    /// </summary>
    bool doors_were_closed_on_this_station;
    /// <summary>
    /// Reports a skipped sign if it lies behind and outside the tolerance, then reports leaving and
    /// clears station_now, which turns off the door and stop logic until the next station.
    /// </summary>
    void LeaveStation()
    {
        if (station_now == null)
            return;

        float dist = Vector3.Distance(player.transform.position, station_now.GetStopSign(!revers).transform.position);
        if (player.transform.InverseTransformPoint(station_now.GetStopSign(!revers).transform.position).z < 0 && dist > station_now.stop_distance_offset)
        {
            events.OnSignSkipped(station_now);
        }

        Debug.Log("LEAVE");
        events.OnLeaveStation(station_now);
        doors_were_closed_on_this_station = false;
        station_now = null;
        snd_controller.LeaveStation();
        Instance.getOutButton.gameObject.SetActive(false);
    }

    public void Win()
    {
        events.achiev_screen.gameObject.SetActive(false);
        if (events.Mission.freeride)
        {
            // In free ride a win on the last unlocked line below 8 unlocks the next line, shows the
            // new-line screen, and goes on to save and pause; otherwise it returns at once.
            if (StaticData.CurrentLine == StaticData.LastLine && StaticData.LastLine < 8)
            {
                StaticData.LastLine++;
                new_line_screen.SetActive(true);
            }
            else
            {
                return;
            }
        }
        else
        {
            // Line numbers above 4 fall to the default case: no progress changes, though the
            // reward is still paid.
            win_screen.SetActive(true);

            switch (StaticData.CurrentLine)
            {
                case 1:
                    // The level counter advances only when the newest level is won and it is below
                    // the line's 15 missions. Winning the last mission of the newest line unlocks
                    // the next line.
                    if (StaticData.CurrentLevel == StaticData.LastUsLevel && StaticData.LastUsLevel < 15)
                    {
                        StaticData.LastUsLevel++;
                    }
                    else if (StaticData.CurrentLevel == StaticData.LastUsLevel && StaticData.CurrentLine == StaticData.LastLine)
                    {
                        StaticData.LastLine++;
                    }
                    break;
                case 2:
                    if (StaticData.CurrentLevel == StaticData.LastUkLevel && StaticData.LastUkLevel < 15)
                    {
                        StaticData.LastUkLevel++;
                    }
                    else if (StaticData.CurrentLevel == StaticData.LastUkLevel && StaticData.CurrentLine == StaticData.LastLine)
                    {
                        StaticData.LastLine++;
                    }
                    break;
                case 3:
                    if (StaticData.CurrentLevel == StaticData.LastJapLevel && StaticData.LastJapLevel < 15)
                    {
                        StaticData.LastJapLevel++;
                    }
                    else if (StaticData.CurrentLevel == StaticData.LastJapLevel && StaticData.CurrentLine == StaticData.LastLine)
                    {
                        StaticData.LastLine++;
                    }
                    break;
                case 4:
                    if (StaticData.CurrentLevel == StaticData.LastFourLevel && StaticData.LastFourLevel < 15)
                    {
                        StaticData.LastFourLevel++;
                    }
                    else if (StaticData.CurrentLevel == StaticData.LastFourLevel && StaticData.CurrentLine == StaticData.LastLine)
                    {
                        StaticData.LastLine++;
                    }
                    break;
                default:
                    break;
            }
            // The mission reward is shown and added to gold before saving.
            win_reward.text = events.Mission.reward.ToString();
            StaticData.gold += events.Mission.reward;
        }
        StaticData.Save();
        GMHZ_Show.Instance.ShowNow();
        if (StaticData.CurrentLevel == 3 || StaticData.CurrentLevel == 5 || StaticData.CurrentLevel == 7)
        {
            if (StaticData.CurrentLine == 1 && PlayerPrefs.GetInt("RateUs", 0) == 0)
            {
                RateUsManager.ShowRateUsMessage();
            }
        }
        Pause();
    }

    public void Lose()
    {
        events.achiev_screen.gameObject.SetActive(false);
        lose_screen.SetActive(true);
        StaticData.Save();
        GMHZ_Show.Instance.ShowNow();
        Pause();
    }

    public void FreeGames()
    {
        Application.OpenURL(URL);
    }

    bool pause;

    /// <summary>
    /// With timeScale at 0 FixedUpdate stops being called; the pause flag also makes it return if
    /// it runs.
    /// </summary>
    public void Pause()
    {
        pause = true;
        train_snd.mute = true;
        Time.timeScale = 0f;
    }

    public void Resume()
    {
        pause = false;
        train_snd.mute = false;
        Time.timeScale = 1f;
    }

    public void Menu()
    {
        // timeScale is global and survives scene loads, so play is resumed before leaving.
        Resume();
        StaticData.Save();
        loading_screen.SetActive(true);
        SceneManager.LoadScene("Menu");
    }

    public void Upgrades()
    {
        MenuController.load_upgrade = true;
        Menu();
    }

    public void Restart()
    {
        Resume();
        StaticData.Save();
        loading_screen.SetActive(true);
        Debug.Log(loading_screen.gameObject.active);
        SceneManager.LoadScene("Game");
    }

    public void NextLevel()
    {
        // The level index stops at 15, the last mission of a line.
        if (StaticData.CurrentLevel < 15)
        {
            StaticData.CurrentLevel++;
        }
        Resume();
        StaticData.Save();
        loading_screen.SetActive(true);
        SceneManager.LoadScene("Game");
    }

    public void RateUs()
    {
        Application.OpenURL(URL);
    }

    /// <summary>
    /// Toggle handler for the doors button. Away from a stopped station a request to open is
    /// refused and the button stays off, so only closing goes through; at a station each press
    /// flips the state.
    /// </summary>
    public void OpenDoors(ToggleButton sender)
    {
        if (station_now == null || !stop_on_station)
        {
            if (!sender.IsOn)
            {
                sender.IsOn = false;
                return;
            }
        }

        Debug.Log("!!!!!!!!!!");
        doorsOpen = true;
        sender.IsOn = !sender.IsOn;

        if (sender.IsOn)
        {
            snd_controller.OpenDoors();
            // Opening plays the door sound and sends the platform passengers toward the train.
            station_now.GoToTrain(!revers, player);
        }
        else
        {
            doorsOpen = false;
            // Doors left open after departure close away from any station.
            if (station_now != null)
                station_now.DoorsClosed(!revers);

            System.Action OnDoorsClosed = () =>
            {
                if (!doors_were_closed_on_this_station)
                {
                    if (events.Mission.freeride)
                    {
                        doors_were_closed_on_this_station = true;
                    }
                }
            };
            snd_controller.CloseDoors(OnDoorsClosed);
        }

        // Away from a station there is no platform side whose doors could be animated.
        if (station_now == null)
            return;

        Train prev_train = mainTrain.prev;
        Train last_train = mainTrain;

        // Walks the cars through their prev links starting behind mainTrain, triggering the
        // platform-side animation once per car through its first door's Animator.
        while (prev_train != null)
        {
            Transform[] my_doors = prev_train.GetDoors(node.GetComponent<Station>().platform_at_right);

            foreach (Transform my_open_door in my_doors)
            {
                my_open_door.GetComponentInParent<Animator>().SetTrigger(node.GetComponent<Station>().platform_at_right ? "Right" : "Left");
                break;
            }

            last_train = prev_train;
            prev_train = last_train.prev;
        }
    }

    /// <summary>
    /// Opens only while stopped at a station; it never closes and never touches a toggle button.
    /// </summary>
    public void OpenDoors()
    {
        if (station_now == null || !stop_on_station)
        {
            return;
        }

        Debug.Log("!!!!!!!!!!");
        doorsOpen = true;
        Train prev_train = mainTrain.prev;
        Train last_train = mainTrain;
        
        snd_controller.OpenDoors();
        station_now.GoToTrain(!revers, player);
        while (prev_train != null)
        {
            Transform[] my_doors = prev_train.GetDoors(node.GetComponent<Station>().platform_at_right);

            foreach (Transform my_open_door in my_doors)
            {
                my_open_door.GetComponentInParent<Animator>().SetTrigger(node.GetComponent<Station>().platform_at_right ? "Right" : "Left");
                break;
            }

            last_train = prev_train;
            prev_train = last_train.prev;
        }
    }

    public void ChangeSpeed(Slider speed_slider)
    {
        // The slider fraction sets the target: 0.5 with max_speed 72 gives 36.
        target_speed = speed_slider.value * max_speed;
    }

    public void ChangeSpeed(float value)
    {
        target_speed = value;
    }

    public void ChangeSpeed(int value)
    {
        // Lerp clamps its factor to 1, so this sets move_speed to value at once instead of setting
        // a target.
        move_speed = Mathf.Lerp(move_speed, value, 5f);
    }

    public void ChangeBrake(Slider brake_slider)
    {
        // The slider fraction of max_brake_speed becomes the brake value.
        brake_speed = brake_slider.value * max_brake_speed;
    }

    public void ChangeBrake(float value)
    {
        brake_speed = value;
    }

    public void ChangeBrake(int value)
    {
        brake_speed = value;
    }

    /// <summary>
    /// Applies the full brake.
    /// </summary>
    public void ChangeBrake()
    {
        brake_speed = max_brake_speed;
    }

    public void ChooseSetting(int i)
    {
        // The stored value is read back with a default of 1; 1 shows the arcade controls and any
        // other value the hardcore ones.
        PlayerPrefs.SetInt(StaticData.contols, i);
        if (PlayerPrefs.GetInt(StaticData.contols, 1) == 1)
        {
            arcadeControls.SetActive(true);
            hardcoreControls.SetActive(false);
        }
        else
        {
            arcadeControls.SetActive(false);
            hardcoreControls.SetActive(true);
        }
    }

    public void RemoveBrake()
    {
        brake_speed = 0;
    }

    public void ChangeDirection(SwitchButton sender)
    {
        // Gear changes only while nearly stopped; otherwise the press is ignored and the switch
        // keeps its state.
        if (Mathf.Abs(move_speed) < 0.1f)
        {
            move_back = !move_back;
            sender.Switch();
        }
    }

    /// <summary>
    /// Toggles every light in the array together; lights start on.
    /// </summary>
    public void Lights()
    {
        lights_on = !lights_on;

        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].enabled = lights_on;
        }
    }

    public bool camIsCabine=false;
    /// <summary>
    /// A negative id cycles to the next view, wrapping to 0 past the end or skipping the last view
    /// in a tunnel; -2 acts only from view 2. Nothing changes while any MainTrain reports
    /// in_tunnel, though camIsCabine is cleared first.
    /// </summary>
    public void SwapCamera(int id = -1)
    {
        camIsCabine = false;
        if (FindObjectOfType<MainTrain>().in_tunnel)
            return;

        if (id == -2 && cam_pos_id != 2)
            return;

        if (id < 0)
        {
            cam_pos_id++;
            if (cam_pos_id >= camera_positions.Count || (cam_pos_id >= camera_positions.Count-1 && player.in_tunnel))
            {
                cam_pos_id = 0;
            }
        }
        else
        {
            cam_pos_id = id;
        }

        // The default view is parented to the controller and placed at the follow spot on a
        // station or at its parent elsewhere.
        if (CameraIsDefault)
        {
            cam.transform.SetParent(transform);
            Debug.Log("1 - " + cam.transform.position);
            Debug.Log("2 - " + camera_positions[0].parent.position);
            if(events.onStation)
                cam.transform.position = camera_positions[0].position;
            else
                cam.transform.position = camera_positions[0].parent.position;
            cam.transform.rotation = camera_positions[0].parent.rotation;
            Debug.Log("CameraIsDefault");
            camId = -1;
        }
        else
        {
            cam.transform.SetParent(camera_positions[cam_pos_id]);
            cam.transform.localPosition = Vector3.zero;
            cam.transform.localEulerAngles = Vector3.zero;

            Debug.Log(cam_pos_id);

            // The cabin view hides the car's renderers, shows only the cabin mesh with its
            // collider, and starts mouse look around that spot.
            if (cam_pos_id == 1)
            {
                camIsCabine = true;
                
                camera_positions[cam_pos_id].transform.localEulerAngles = Vector3.zero;
                cam.transform.localPosition = Vector3.zero;
                cam.transform.localEulerAngles = Vector3.zero;
                camId = 1;
                Debug.Log(camera_positions[cam_pos_id]);
                Debug.Log(cam);
                m_MouseLook.Init(camera_positions[cam_pos_id], cam.transform);

                Renderer[] renderers = mainTrain.prev.GetComponentsInChildren<Renderer>();

                foreach (Renderer renderer in renderers)
                {
                    renderer.enabled = false;
                }

                Instance.mainTrain.prev.cabin.GetComponent<MeshCollider>().enabled = true;
                mainTrain.prev.cabin.GetComponent<Renderer>().enabled = true;

                Debug.Log("ENABLE CABIN");
            }
            else
            {
                // Any other view shows the car again and hides the cabin and its entry.
                camId = -1;
                Renderer[] renderers = mainTrain.prev.GetComponentsInChildren<Renderer>();

                foreach (Renderer renderer in renderers)
                {
                    renderer.enabled = true;
                }
                
                mainTrain.prev.cabin.GetComponent<Renderer>().enabled = false;

                events.DisableCabinEnter(false, false);
                Instance.mainTrain.prev.cabin.GetComponent<MeshCollider>().enabled = false;
                if (!events.onStation)
                {
                    mainTrain.prev.cabin.GetComponent<Renderer>().enabled = false;

                    events.DisableCabinEnter(false, false);
                    Instance.mainTrain.prev.cabin.GetComponent<MeshCollider>().enabled = false;
                }
            }
        }
    }

    #endregion
}
