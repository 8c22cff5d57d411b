/*
 * Runs the main menu. Awake loads saved state through StaticData.Init, opens the reached level
 * buttons and fills the gold texts. The other public methods store the chosen line and level in
 * StaticData, and LoadGame then switches to the Game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour {

	public static bool load_upgrade;

	private static bool first_time_in_menu=true;

	public GameObject Start;
	public GameObject Mode;
	public GameObject Line;
	public GameObject Level;
	public GameObject Upgrades;
	public GameObject Loading;
	public GameObject SelectTrain;
	public LevelButton[] level_buttons;
	public GameObject warning;

	public bool ReservAll;

	public Text[] goldObjects;

	public string URL;

	public GameObject[] line_groups;

	[Header("Missions")]
	public Sprite[] missionUsaSprites;
	public Sprite[] missionEngSprites;
	public Sprite[] missionJapSprites;
	public Sprite[] missionFourSprites;

	private int line_id;

	public void Awake()
	{
		// Wiping PlayerPrefs before Init means Load finds no gold key and writes the default
		// values.
		if (ReservAll) {
			PlayerPrefs.DeleteAll();
		}
		StaticData.Init ();

		first_time_in_menu = false;

		// Set by the Upgrades button of the game's win and lose screens.
		if (load_upgrade) {
			Start.SetActive (false);
			Upgrades.SetActive (true);
		}
		// Cleared here so the flag affects only one menu load.
		load_upgrade = false;

		Debug.Log( StaticData.LastLevel);
		// Opens the first LastLevel buttons, so level_buttons needs at least that many entries.
		for (int i = 0; i < StaticData.LastLevel; i++) {
			level_buttons [i].Open ();
		}

		RenderSettings.skybox.SetColor ("_Tint", new Color (0.5f, 0.5f, 0.5f));
		RenderSettings.ambientLight = new Color (0.5f, 0.5f, 0.5f);
		
		GoldUpgrade ();
	}

	public void GoldUpgrade()
	{
		foreach (Text item in goldObjects) 
		{
			item.text = StaticData.gold.ToString ();
		}
	}

	public void LoadLevel(LevelButton sender)
	{
		StaticData.CurrentLevel = sender.id;
	}

	public void SetLine(int line_number)
	{
		StaticData.CurrentLine = line_number;
		// SetMissions switches on CurrentLine, so the line has to be stored first.
		StaticData.SetMissions ();
	}

	public void LoadFreeRide(int line)
	{
		Debug.Log ("LOAD FREE RIDE");
		StaticData.CurrentLevel = 0;
		StaticData.CurrentLine = line;
		Line.SetActive (false);
		Upgrades.SetActive (true);
	}

	public void LoadGame()
	{
		Loading.SetActive(true);
		SceneManager.LoadScene ("Game");
	}

	[ContextMenu("Clear")]
	public void Clear()
	{
		PlayerPrefs.DeleteAll ();
	}

	public void NextLines(Button sender)
	{
		// line_id indexes line_groups and starts at 0. With 3 groups, moving from 1 to 2 hides
		// group 1, shows group 2 and disables the sender, since 2 is the last index.
		line_id++;
		if (line_id == line_groups.Length - 1) {
			sender.interactable = false;
		}
		line_groups [line_id-1].SetActive (false);
		line_groups [line_id].SetActive (true);

	}

	public void PrevLines(Button sender)
	{
		// Stepping back to index 0 disables the sender.
		line_id--;
		if (line_id == 0) {
			sender.interactable = false;
		}

		line_groups [line_id+1].SetActive (false);
		line_groups [line_id].SetActive (true);

	}

	public void FreeGames()
	{
		Application.OpenURL(URL);
	}

    public void ChooseSetting(int i)
    {
        // Stored under the "controls" key from StaticData.contols.
        PlayerPrefs.SetInt(StaticData.contols, i);
    }
}
