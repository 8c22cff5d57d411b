/*
 * Lets the player page through trains and buy them. selected_train indexes both the trains
 * GameObjects and StaticData.trains. Each move activates the matching model, copies the index into
 * StaticData.SelectedTrain, and UpdateHUDs refreshes stats, price and gold from that TrainInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SelectTrainMenu : MonoBehaviour {

	public GameObject[] trains;
	public Text speed_val;
	public Text brakes_val;
	public Text capa_val;
	public GameObject go_button;

	public GameObject price_button;
	public Text price_text;
	public Text coins_text;

	public Button next_button;
	public Button prev_button;

	private int selected_train =0;

	void OnEnable()
	{
		// The train shown is the one the game starts with, whatever another panel selected.
		StaticData.SelectedTrain = selected_train;
		UpdateHUDs ();
	}

	public void NextTrain()
	{
		selected_train ++;
		// With 3 trains, moving from 1 to 2 disables next, since 2 is the last index.
		if (selected_train == trains.Length - 1) {
			next_button.interactable=false;
		}
		prev_button.interactable=true;
		trains [selected_train-1].SetActive (false);
		trains [selected_train].SetActive (true);

		StaticData.SelectedTrain = selected_train;

		UpdateHUDs ();
	}

	public void PrevTrain()
	{
		selected_train --;
		if (selected_train == 0) {
			prev_button.interactable=false;
		}
		next_button.interactable=true;
		trains [selected_train+1].SetActive (false);
		trains [selected_train].SetActive (true);

		StaticData.SelectedTrain = selected_train;
		UpdateHUDs ();
	}

	private void UpdateHUDs()
	{
		TrainInfo t = StaticData.trains [selected_train];
		// The speed shown is MainController.base_speed times kmh_mul times the train's Engine base
		// value.
		speed_val.text ="SPEED: "+ (MainController.base_speed*MainController.kmh_mul* t.base_val[UpgradeType.Engine]);
		brakes_val.text = "BRAKES: "+ t.base_val [UpgradeType.Brakes];
		capa_val.text = "CAPACITY: "+ t.base_val[UpgradeType.Capacity];

		// Exactly one of the go and price buttons is shown, depending on whether the train is
		// owned.
		go_button.SetActive (t.bought);
		price_button.SetActive (!t.bought);
		price_text.text = t.price.ToString ();
		coins_text.text = StaticData.gold.ToString ();
	}

	public void Buy()
	{
		TrainInfo t = StaticData.trains [selected_train];
		// Without enough gold nothing changes; 6000 gold buys the 5600 train and leaves 400.
		if (StaticData.gold < t.price) {
			return;
		}
		StaticData.gold -= t.price;
		t.bought = true;
		// Saved at once so the purchase and the lower gold persist.
		StaticData.Save ();
		UpdateHUDs ();
	}

}
public class TrainInfo
{
	public Dictionary<UpgradeType,float> base_val;
	public Dictionary<UpgradeType,int> upgrade_level;
	public int price;
	public bool  bought;
	public string trainName;

	public TrainInfo ():this(0,0,0, string.Empty){}
	public TrainInfo(float speed, float brakes, float capa, string name)
	{
		base_val = new Dictionary<UpgradeType, float> ();
		base_val.Add (UpgradeType.Engine, speed);
		base_val.Add (UpgradeType.Brakes, brakes);
		base_val.Add (UpgradeType.Capacity, capa);

		upgrade_level = new Dictionary<UpgradeType, int> ();
		upgrade_level.Add (UpgradeType.Engine, 0);
		upgrade_level.Add (UpgradeType.Brakes, 0);
		upgrade_level.Add (UpgradeType.Capacity, 0);

		trainName = name;
	}

    public string SaveInStr()
	{
		// Only upgrade levels and the bought flag are written, for example "2,0,1,True"; price and
		// base values come from StaticData.trains.
		return string.Format("{0},{1},{2},{3}",upgrade_level[UpgradeType.Engine],upgrade_level[UpgradeType.Brakes],upgrade_level[UpgradeType.Capacity], bought);
	}

	public void LoadFromStr(string str)
	{
		// Expects the four fields SaveInStr writes. Fewer fields, or text that int.Parse or
		// bool.Parse rejects, makes it throw.
		string[] data = str.Split (new char[]{ ',' });

		upgrade_level [UpgradeType.Engine] = int.Parse (data [0]);
		upgrade_level [UpgradeType.Brakes] = int.Parse (data [1]);
		upgrade_level [UpgradeType.Capacity] = int.Parse (data [2]);

		bought = bool.Parse (data [3]);

	}
}
