/*
 * Checks a train run against the current mission and turns station, sign and node callbacks into
 * wins, losses and gold changes. Init must run first. It loads or builds the mission, finds the
 * start and finish stations among the subway's children to set the direction and start node, and
 * arms the timer and free-ride hazards. Afterwards, outside code calls OnUpdate and the node, sign
 * and station callbacks. These share the not_stoped_at_station_yet and sign_skiped_this_station
 * flags, which OnStopStation clears and OnLeaveStation resets for each station. In free ride,
 * countdowns spawn semaphores and speed limits, and their penalties go through AddGold.
 */
using UnityEngine;

public class GameEvents : MonoBehaviour {
	public Semaphore semaphore;
	public SpeedLimit speed_limit;
	public MoneyIndicator money;
	public Penalty penalty;
	public Timer timer;
	public GameObject some_train;
	public GameObject Tunnels;
	public AchievUnlocked achiev_screen;
	public Sprite speed_lover_spr;
	public Sprite careful_driver_spr;
	public Sprite money_maker_spr;
	public Sprite on_target_spr;
	public Sprite station_collector_spr;

	/// <summary>
	/// Highest kmh seen by OnUpdate, compared with mission.max_speed when the train stops at the
	/// finish.
	/// </summary>
	float max_speed_reached;

	/// <summary>
	/// Free-ride countdowns in seconds; once at or below zero, the next non-station node may spawn
	/// a semaphore or speed limit.
	/// </summary>
	float time_to_next_semaphore;
	float time_to_next_speed_limit;

	Mission mission;
	bool revers_mission;
	SubwayNode start_node;
	Transform subway;
	/// <summary>
	/// True until the train stops at the current station; skipping or leaving while it is set is
	/// penalised or loses.
	/// </summary>
	public bool not_stoped_at_station_yet = true;
	/// <summary>
	/// Makes OnSignSkipped act only once per station; OnLeaveStation clears it.
	/// </summary>
	public bool sign_skiped_this_station = false;
	bool first_node = true;
	bool miss_stop_on_station = false;
	public UnityEngine.UI.Image cabine;
	public Sprite cab1;
	public Sprite cab2;

	public bool onStation;

	System.Action win_method;
	System.Action lose_method;

	/// <summary>
	/// line_info is read only when CurrentLevel is 0 or less, so it must then be non-null and hold
	/// at least one station; that mission runs from its first to its last station.
	/// </summary>
	public void Init(Transform subway, SubwayData.LineInfo line_info = null) {
		this.subway = subway;
		MC = MainController.Instance;
		win_method = MC.Win;
		lose_method = MC.Lose;
		if (StaticData.CurrentLevel > 0) {
			mission = StaticData.GetMission (StaticData.CurrentLevel);
		} else {
			mission = new Mission (line_info.stations [0], line_info.stations [line_info.stations.Count - 1], 0) {
                freeride = true,
                distance_before_station = true
            };
		}
		
		Station start = null, finish = null;
		for (int i = 0; i < subway.childCount; i++) {
			Station s = subway.GetChild (i).GetComponent<Station> ();
			if (s != null) {
				if (s.name == mission.station_finish) {
					// Children are scanned in order, so meeting the finish before the start means
					// travel runs against that order; with children A, B, C, start C and finish A,
					// start is still null at A and revers_mission becomes true.
					revers_mission = (start == null); // simple check if we passed start by now
					finish = s;
                    Debug.Log("!!!");
				}
				if (s.name == mission.station_start) {
					start = s;
                    Debug.Log("2222");
                }
			}
		}
        Debug.Log(start);
        // The mission's start station must be among the children, or start is null and this call
        // throws.
        Debug.Log(start.GetComponent<SubwayNode>());
        start_node = start.GetComponent<SubwayNode>();
        // With distance_before_station, the run begins one node ahead of the start station on the
        // approach side: next when reversed, prev otherwise.
        start_node = mission.distance_before_station? (revers_mission? start_node.next : start_node.prev) : start_node;
        Debug.Log(mission.distance_before_station);
        Debug.Log(start_node);
        Debug.Log(revers_mission);
        Debug.Log(start_node.next);
        Debug.Log(start_node.prev);

        if (mission.time_limit_challenge) {
			timer.Init ((int)mission.time_limit, lose_method);
		}
		if (mission.freeride) {
			InitFreeRide ();
		}
        
        // Without distance_before_station, the train counts as already stopped, so the first
        // station's skip and leave checks charge nothing.
        if(!mission.distance_before_station) {
            not_stoped_at_station_yet = false;
        }

        Tunnels.SetActive(StaticData.CurrentLine == 1);
    }
	void InitFreeRide() {
        money.gameObject.SetActive(mission.freeride);
        money.Money = StaticData.gold;
		// Integer Random.Range excludes its maximum, so the first semaphore comes after 70 to 109
		// seconds.
		time_to_next_semaphore = Random.Range (70, 110);
		time_to_next_speed_limit = Random.Range (0, 70);
		// Every overlap hides the semaphore and restarts its countdown at 40 to 99 seconds; only a
		// red one costs 30 gold.
		semaphore.OnOverlap += (bool is_red) => {
			semaphore.Hide();
			time_to_next_semaphore = Random.Range(40, 100);
			if (!is_red) 
				return;
			AddGold(-30);
			penalty.Show("Semaphore Penalty", 30);
		};
		// Each OnBrake event costs 30 gold, hides the sign and restarts its countdown at 10 to 19
		// seconds.
		speed_limit.OnBrake += () => {
			AddGold(-30);
			penalty.Show("Speed Penalty", 30);
			speed_limit.Hide();
			time_to_next_speed_limit = Random.Range(10, 20);
		};
	}
	public Mission Mission {
		get {
			return mission;
		}
        set { mission = value; }
    }
	public bool ReversMission {
		get {
			return revers_mission;
		}
	}
	public SubwayNode StartNode {
		get {
			return start_node;
		}
	}

	void FreeRideEvents() {
		// Countdowns pause while the player is a passenger.
		if (!mission.freeride || MainController.Instance.isPassenger)
			return;
		if (time_to_next_semaphore > 0)
			time_to_next_semaphore -= Time.deltaTime;
		if (time_to_next_speed_limit > 0)
			time_to_next_speed_limit -= Time.deltaTime;
		
	}
	void FreeRideEventsOnNewNode(SubwayNode node) {
		if (!mission.freeride)
			return;
		// Hazards never spawn on station nodes.
		if (node.type == NodeType.Station)
			return;
		if (time_to_next_semaphore <= 0 && !semaphore.Active && !MainController.Instance.isPassenger) {
			// Places the semaphore at the node's last waypoint for the current travel direction,
			// converted from node-local to world space.
			semaphore.transform.position = node.transform.TransformPoint(MC.revers? node.WayPointRevers[node.WayPointRevers.Length - 1] : node.WayPointDirect[node.WayPointDirect.Length - 1]);
			semaphore.Activate(MC.player.transform, Random.Range(40, 60));
		}
		// When due, a visible limit is hidden and the next is delayed 180 to 239 seconds;
		// otherwise one is shown only if this node and both neighbours are not stations, so
		// node.prev and node.next must exist.
		if (time_to_next_speed_limit <= 0 && !MainController.Instance.isPassenger) {
			if (speed_limit.Active) {
				speed_limit.Hide();
				time_to_next_speed_limit = Random.Range(180, 240); 
			}
			else if (node.type != NodeType.Station && node.prev.type != NodeType.Station && node.next.type != NodeType.Station) {
				speed_limit.Activate();
			}
		}
	}

	public void OnUpdate() {
		if (MC.kmh > max_speed_reached) {
			max_speed_reached = MC.kmh;
		}
		FreeRideEvents();
	}
	public void MissStopOnStation() {
		miss_stop_on_station = true;
	}
	public void OnNextNode(SubwayNode node) {
		FreeRideEventsOnNewNode(node);
	}
	public void OnEnterStation(Station st) {
		miss_stop_on_station = false;
	}
	MainController MC;

	public void OnSignSkipped(Station st) {
		if (sign_skiped_this_station)
			return;
		sign_skiped_this_station = true;
		// Outside free ride, a just_reach mission wins as soon as the finish's sign is passed.
		if (mission.just_reach && st.name == mission.station_finish && !mission.freeride) {
			win_method ();
			return;
		}
		if (not_stoped_at_station_yet) {
			
			if (mission.just_reach && st.name == mission.station_finish) {
				win_method ();
				return;
			}
			// Passing the finish without stopping loses a normal mission.
			if (st.name == mission.station_finish && !mission.freeride) {
				lose_method ();
				return;
			}
			// Free ride charges 40 gold and clears the flag, so leaving this station does not
			// charge again.
			if (mission.freeride) {
				AddGold (-40);
				penalty.Show ("Station Penalty", 40);
				not_stoped_at_station_yet = false;
			} else if (!mission.can_ignore_stations)
				lose_method ();
		}
	}
	
	/// <summary>
	/// enable is applied only when all is true or the current node has no Station; otherwise both
	/// entries are switched off, and when onStation the platform-side one is switched back on.
	/// </summary>
	public void DisableCabinEnter(bool enable, bool all = false) {
		
		bool right_platform = false;
		
		if (MainController.Instance.node.GetComponent<Station>() == null)
		{
			Debug.Log("1");
			all = true;
		}
		else
		{
			Debug.Log("2");
			right_platform = MainController.Instance.node.GetComponent<Station>().platform_at_right;
		}
		
		if (all) {
			Debug.Log("3");
			
			MainController.Instance.mainTrain.prev.enterCabinRight.GetComponent<MeshRenderer>().enabled = enable;
			MainController.Instance.mainTrain.prev.enterCabinRight.GetComponent<BoxCollider>().enabled = enable;

			MainController.Instance.mainTrain.prev.enterCabinLeft.GetComponent<MeshRenderer>().enabled = enable;
			MainController.Instance.mainTrain.prev.enterCabinLeft.GetComponent<BoxCollider>().enabled = enable;
			return;
		}

		Debug.Log(right_platform);
		GameObject enterRight = (right_platform ? MainController.Instance.mainTrain.prev.enterCabinRight : MainController.Instance.mainTrain.prev.enterCabinLeft);
		Debug.Log("333333333333333");
		enterRight.GetComponent<MeshRenderer>().enabled = false;
		enterRight.GetComponent<BoxCollider>().enabled = false;
		
		GameObject enterLeft = (right_platform ? MainController.Instance.mainTrain.prev.enterCabinLeft : MainController.Instance.mainTrain.prev.enterCabinRight);
		enterLeft.GetComponent<MeshRenderer>().enabled = false;
		enterLeft.GetComponent<BoxCollider>().enabled = false;

        if (onStation) {
            enterRight = (right_platform ? MainController.Instance.mainTrain.prev.enterCabinRight : MainController.Instance.mainTrain.prev.enterCabinLeft);
            Debug.Log("4444444444");
            enterRight.GetComponent<MeshRenderer>().enabled = true;
            enterRight.GetComponent<BoxCollider>().enabled = true;

            enterLeft = (right_platform ? MainController.Instance.mainTrain.prev.enterCabinLeft : MainController.Instance.mainTrain.prev.enterCabinRight);
            enterLeft.GetComponent<MeshRenderer>().enabled = false;
            enterLeft.GetComponent<BoxCollider>().enabled = false;
        }

    }
	
	public void OnLeaveStation(Station st) {

        onStation = false;
        MainController.Instance.getOutButton.gameObject.SetActive(false);
        // just_reach and free-ride missions win when leaving the finish, before any of the checks
        // below.
        if (mission.just_reach || mission.freeride) {
			if (st.name == mission.station_finish) {
				win_method();
				return;
			}
		}
		Debug.Log("LEAVE STATION");
		DisableCabinEnter(false);
		MainController.Instance.mainTrain.prev.cabin.GetComponent<MeshCollider>().enabled = false;
		// Leaving the finish in any other mission is a loss.
		if (st.name == mission.station_finish && !mission.freeride) {
			lose_method();
			return;
		}
		if (not_stoped_at_station_yet) {
			if (mission.freeride) {
				AddGold (-40);
				penalty.Show ("Station Penalty", 40);
				not_stoped_at_station_yet = false;
			} else if (!mission.can_ignore_stations)
				lose_method ();
		}
		// Resets the per-station flags for the next station.
		not_stoped_at_station_yet = true;
		sign_skiped_this_station = false;
		first_node = false;
	}
	public void OnStopStation(Station st) {
		not_stoped_at_station_yet = false;
        onStation = true;
		// Level 0 pays 50 gold for each stop unless the player rides as a passenger.
		if (StaticData.CurrentLevel == 0)
		{
			if (!MainController.Instance.isPassenger)
			{
				MainController.Instance.events.AddGold(50);
			}
			
			GMHZ_Show.Instance.ShowNow();
		}
		if (st.name == mission.station_finish) {
			// At the finish, a max-speed challenge loses if the top speed stayed below
			// mission.max_speed; otherwise it wins, and the cabin code below still runs.
			if (mission.max_speed_challenge && max_speed_reached < mission.max_speed) {
				Debug.Log(mission.max_speed_challenge);
				Debug.Log(max_speed_reached);
				Debug.Log(mission.max_speed);
				lose_method ();
				return;
			}
			win_method();
		}

        if (StaticData.CurrentLevel == 0) {
            Debug.Log("STOPPED");
            MainController.Instance.mainTrain.prev.cabin.transform.GetChild(3).GetComponent<MeshRenderer>().enabled = true;
            MainController.Instance.mainTrain.prev.cabin.transform.GetChild(3).GetComponent<BoxCollider>().enabled = true;
            DisableCabinEnter(true);
            MainController.Instance.mainTrain.prev.cabin.GetComponent<MeshCollider>().enabled = true;

            if (MainController.Instance.isPassenger)
            {
                FindObjectOfType<RCCEnterExitPlayer>().getOutCarriageButton.gameObject.SetActive(true);
                MainController.Instance.passengerButton.gameObject.SetActive(true);
                MainController.Instance.OpenDoors();
                MainController.Instance.isPassenger = false;
            }
        }
        else {
            // Outside level 0, both cabin entries are switched off.
            DisableCabinEnter(false, true);
        }
	}
	public void AddGold(int val) {
		// Gold never drops below zero; 20 gold with a change of -30 gives 0.
		int new_gold = Mathf.Clamp (StaticData.gold + val, 0, int.MaxValue);
		StaticData.gold = new_gold;
		money.Money = new_gold;
		StaticData.Save ();
		// Zero gold in free ride calls Lose by name after one second, so renaming Lose breaks
		// this.
		if (new_gold == 0 && mission.freeride)
			Invoke ("Lose", 1f);
	}
	void Lose() {
		MC.lose_text.text = "OUT OF COINS";
		lose_method ();
	}
}
