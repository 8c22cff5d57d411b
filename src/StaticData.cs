/*
 * Holds the game's global state in static fields and saves it with PlayerPrefs. Init runs once per
 * session, guarded by Loaded. InitUpgrades builds the upgrade tables first, because Load copies
 * each saved train's upgrade levels into them. Load falls back to LoadDefault when there is no
 * gold key, and Save writes every field back. SetMissions rebuilds the mission list for
 * CurrentLine, and GetMission reads it by a 1-based id.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticData {

	/// <summary>
	/// LoadDefault starts it at 500.
	/// </summary>
	public static int gold;

	/// <summary>
	/// One table per train index, read with SelectedTrain; each table maps an upgrade type to its
	/// own Upgrade.
	/// </summary>
	public static List<Dictionary<UpgradeType, Upgrade>> Upgrades; 

	public static Dictionary<string, Achivment> achivments;

	/// <summary>
	/// Set after the first Init so later calls keep the in-memory state instead of reading
	/// PlayerPrefs again.
	/// </summary>
	public static bool Loaded = false;

	/// <summary>
	/// Last reached level per line; LevelButton picks one of the four by CurrentLine, and
	/// MenuController opens LastLevel buttons.
	/// </summary>
	public static int LastLevel = 1;
	public static int LastUsLevel = 1;
	public static int LastUkLevel = 1;
	public static int LastJapLevel = 1;
	public static int LastFourLevel = 1;
	public static int CurrentLevel = 0;
	/// <summary>
	/// Line buttons with an id above this are shown closed.
	/// </summary>
	public static int LastLine = 1;
	public static int CurrentLine = 1;
	public static int SelectedTrain = 0;
	public static bool first_time=true;
    /// <summary>
    /// The first train is owned and free, the other two must be bought, and all three start with
    /// the same base stats.
    /// </summary>
    public static TrainInfo[] trains = new TrainInfo[]
    {
        new TrainInfo(1,1,5,"YC-112 Ray"){bought = true,price=0},
        new TrainInfo(1,1,5,"RR-155 Rocket"){bought = false,price=5600}, 
        new TrainInfo(1,1,5,"CTV-5 Citizen"){bought = false,price=8700},
    };

    #region Upgrades

	/// <summary>
	/// These strings are the PlayerPrefs keys. Renaming one makes old saves read 0 for that field,
	/// since GetInt without a default returns 0 for a missing key.
	/// </summary>
	private const string _gold = "gold";
	private const string _level = "level";
	private const string _usLevel  ="usLevel";
	private const string _ukLevel  ="gerLevel";
	private const string _japLevel = "ukLevel";
	private const string _fourLevel = "fourLevel";
	private const string _first_time = "first time";

    private const string _engine = "engine";
    private const string _brakes = "brakes";
    private const string _capacity = "capacity";
	
	public static void Init()
	{
		if (Loaded)
			return;

		InitUpgrades ();
		Load ();

		Loaded = true;
	}

	public static Mission GetMission(int ID)
	{
		// Ids count from 1, so level 1 is missions[0]; SetMissions must already have run for the
		// current line.
		return missions [ID - 1];
	}

    /// <summary>
    /// Each get builds new Upgrade objects, so the ten tables share nothing and buying for one
    /// train leaves the others unchanged. Prices and values are indexed by level: Engine at level 0
    /// costs 30 to raise, and at level 2 it gives 15.
    /// </summary>
    private static Dictionary<UpgradeType, Upgrade> default_upgrade_obj
    {
        get
        {
            Dictionary<UpgradeType, Upgrade> values = new Dictionary<UpgradeType, Upgrade>();
            values.Add(UpgradeType.Engine,
                       new Upgrade()
                       {
                           prices = new int[] { 30, 40, 50, 60, 70, 80, 90, 100, 110, 120 },
                           values = new float[] { 0, 10, 15, 20, 25, 30, 35, 40, 45, 50 },
                           level = 0
                       });
            values.Add(UpgradeType.Brakes,
                       new Upgrade()
                       {
                           prices = new int[] { 30, 40, 50, 60, 70, 80, 90, 100, 110, 120 },
                           values = new float[] { 0, 10, 15, 20, 25, 30, 35, 40, 45, 50 },
                           level = 0
                       });
            values.Add(UpgradeType.Capacity,
                       new Upgrade()
                       {
                           prices = new int[] { 30, 40, 50, 60, 70, 80, 90, 100, 110, 120 },
                           values = new float[] { 5, 7, 9, 11, 13, 15, 16, 17, 18, 19, 20 },
                           level = 0
                       });
            return values;
        }
    }

	private static void InitUpgrades()
	{
        Upgrades = new List<Dictionary<UpgradeType, Upgrade>>();
        // There are ten tables but only three trains; Load fills in levels only at the indexes
        // that have a train.
        for (int i = 0; i < 10; i++)
        {
            Upgrades.Add(default_upgrade_obj);
        }

	}

	private static Mission[] missions;
	
	public static void SetMissions()
	{
		switch (CurrentLine) {
		case 1:
			missions= new Mission[]{new Mission("Mundka","Rajdhani Park",40){can_ignore_stations=false}, new Mission("Rajdhani Park","Nangloi Railway station",55){can_ignore_stations=false},
				new Mission("Nangloi Railway station","Udyog Nagar",70){time_limit_challenge=true, time_limit=300, can_ignore_stations=true},
				new Mission("Nangloi","Paschim Vihar East",90){can_ignore_stations=false}, new Mission("Udyog Nagar","Shivaji Park",100){can_ignore_stations=false},
				new Mission("Madipur","Satguru Ramsingh Marg",110){can_ignore_stations=false}, 
				new Mission("Satguru Ramsingh Marg","Kirti Nagar",120){max_speed_challenge=true, max_speed=50, can_ignore_stations=true},
				new Mission("Paschim Vihar West","Ashok Park Main",130){time_limit_challenge=true,time_limit=600,can_ignore_stations=true},
				new Mission("Surajmal Stadium","Shivaji Park",140){can_ignore_stations=true},
				new Mission("Shivaji Park","Punjabi Bagh East",150){time_limit_challenge=true, time_limit=120, can_ignore_stations=true},
				new Mission("Mundka","Rajdhani Park",160){can_ignore_stations=false},
				new Mission("Rajdhani Park","Paschim Vihar West",170){time_limit_challenge=true, time_limit=600, can_ignore_stations=true},
				new Mission("Mundka","Madipur",180){can_ignore_stations=false},
				new Mission("Nangloi Railway station","Nangloi",190){time_limit_challenge=true, time_limit=120, can_ignore_stations=false},
				new Mission("Udyog Nagar","Peera Garhi",200){can_ignore_stations=false}};
			break;
		case 2:
			missions = new Mission[] { new Mission ("Versova", "Andheri",130){can_ignore_stations=false},
				new Mission ("Versova", "D N Nagar",140){max_speed_challenge=true,max_speed=60,can_ignore_stations=false}, 
				new Mission ("Western Highway", "Airport Road",155){time_limit_challenge=true,time_limit=180,can_ignore_stations=true},
				new Mission ("Chakala JB Nagar", "Saki Naka",170){can_ignore_stations=false}, 
				new Mission ("Airport Road", "Marol Naka",180){max_speed_challenge=true,max_speed=60,can_ignore_stations=false},
				new Mission ("Chakala JB Nagar", "Jagruti Nagar",190){can_ignore_stations=false}, 
				new Mission ("Andheri", "Marol Naka",205){time_limit_challenge=true,time_limit=420,can_ignore_stations=true},
				new Mission ("Versova", "Airport Road",210){time_limit_challenge=true,time_limit=480,can_ignore_stations=true}, 
				new Mission ("Airport Road", "Marol Naka",220){max_speed_challenge=true,max_speed=70,can_ignore_stations=false},
				new Mission ("Azad Nagar", "Marol Naka",230){can_ignore_stations=false}, 
				new Mission ("D N Nagar", "Marol Naka",240){time_limit_challenge=true,time_limit=540,can_ignore_stations=true},
				new Mission ("Chakala JB Nagar", "Asalpha",250){time_limit_challenge=true,time_limit=360,can_ignore_stations=true},
				new Mission ("Marol Naka", "Ghatkopar",260){can_ignore_stations=false}, 
				new Mission ("Western Highway", "Saki Naka",270){can_ignore_stations=false},
				new Mission ("Asalpha", "Jagruti Nagar",280){max_speed_challenge=true,max_speed=70,can_ignore_stations=true} 
			};
			break;
		case 3:
			missions = new Mission[] { new Mission ("Rithala", "Rohini West",150){max_speed_challenge=true,max_speed=70,can_ignore_stations=false},
				new Mission ("Rohini West", "Netaji Subhash Place",160){can_ignore_stations=false}, 
				new Mission ("Rohini West", "Rohini East",170){max_speed_challenge=true,max_speed=80,can_ignore_stations=true},
				new Mission ("Rohini East", "Kanhiya Nagar",180){can_ignore_stations=false}, 
				new Mission ("Keshav Puram", "Pratap Nagar",190){can_ignore_stations=false},
				new Mission ("Pitam Pura", "Kohat Enclave",200){max_speed_challenge=true,max_speed=80,can_ignore_stations=true},
				new Mission ("Inderlok", "Shastri Park",210){can_ignore_stations=false}, 
				new Mission ("Shastri Nagar", "Pul Bangash",220){time_limit_challenge=true,time_limit=180,can_ignore_stations=true},
				new Mission ("Tis Hazari", "Seelampur",230){time_limit_challenge=true,time_limit=240,can_ignore_stations=true}, 
				new Mission ("Seelampur", "Welcome",240){max_speed_challenge=true,max_speed=90,can_ignore_stations=true},
				new Mission ("Pratap Nagar", "Shastri Park",250){can_ignore_stations=false}, 
				new Mission ("Shahdara", "Mansarovar Park",260){max_speed_challenge=true,max_speed=90,can_ignore_stations=true},
				new Mission ("Keshav Puram", "Pul Bangash",270){can_ignore_stations=false}, 
				new Mission ("Rohini East", "Pratap Nagar",280){can_ignore_stations=false},
				new Mission ("Mansarovar Park", "Jhilmil",290){max_speed_challenge=true,max_speed=90,can_ignore_stations=true} 
			};
			break;
		default:
			break;
		}
	}
	public static void Save()
	{
		// Each train's state goes under "Train" plus its index, as Load reads it.
		PlayerPrefs.SetInt (_gold, gold);
		PlayerPrefs.SetInt (_level, LastLevel);
		PlayerPrefs.SetInt (_usLevel,LastUsLevel);
		PlayerPrefs.SetInt (_ukLevel, LastUkLevel);
		PlayerPrefs.SetInt (_japLevel, LastJapLevel);
		PlayerPrefs.SetInt (_fourLevel, LastFourLevel);
		PlayerPrefs.SetInt ("line", LastLine);
		// Stored as 1 or 0; Load treats only 1 as true.
		PlayerPrefs.SetInt (_first_time, first_time ? 1 : 0);

		for (int i = 0; i < trains.Length; i++) {
			PlayerPrefs.SetString("Train"+i, trains[i].SaveInStr());
		}
	}
	/// <summary>
	/// Resets progress and gold, then saves at once so the next Load finds the gold key. LastLine,
	/// trains and upgrades keep their current values.
	/// </summary>
	public static void LoadDefault()
	{
		//mission:
		LastLevel = 1;
		LastUsLevel=1; LastUkLevel = 1; LastJapLevel=1; LastFourLevel = 1;
		//gold:
		gold = 500;
		//is first:
		first_time = true;
		Save ();
	}
	public static void Load()
	{
		// A gold key means a save exists; without one the defaults are written and nothing else is
		// read.
		if (!PlayerPrefs.HasKey (_gold))
		{
			LoadDefault();
			return ;
		}
		LastLevel = PlayerPrefs.GetInt (_level);
		LastUsLevel = PlayerPrefs.GetInt (_usLevel);
		LastUkLevel = PlayerPrefs.GetInt (_ukLevel);
		LastJapLevel= PlayerPrefs.GetInt (_japLevel);
		LastFourLevel = PlayerPrefs.GetInt (_fourLevel);
		gold = PlayerPrefs.GetInt (_gold);
		LastLevel = PlayerPrefs.GetInt (_level);
		// Only "line" has a default, 1; the other reads give 0 when their key is missing.
		LastLine = PlayerPrefs.GetInt ("line", 1);
		//is first:
		first_time = PlayerPrefs.GetInt (_first_time) == 1? true :false;
		for (int i = 0; i < trains.Length; i++) {
			// Copies the levels into the Upgrades table at the same index so the two stores agree;
			// UpgradeItem then raises both together.
			trains[i].LoadFromStr(PlayerPrefs.GetString("Train"+i));
			Upgrades[i][UpgradeType.Engine].level = trains[i].upgrade_level[UpgradeType.Engine];
			Upgrades[i][UpgradeType.Brakes].level = trains[i].upgrade_level[UpgradeType.Brakes];
			Upgrades[i][UpgradeType.Capacity].level = trains[i].upgrade_level[UpgradeType.Capacity];
		}
	}
	#endregion

	#region Other
	/// <summary>
	/// PlayerPrefs key for the control setting written by MenuController.ChooseSetting.
	/// </summary>
	public const string contols = "controls";
        #endregion

}

/// <summary>
/// Used as the key of the per-type dictionaries in TrainInfo and Upgrades.
/// </summary>
[System.Serializable]
public enum UpgradeType
{
    Engine,
    Brakes,
    Capacity
}
