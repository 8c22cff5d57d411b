/*
 * Shows and sells one upgrade type for the selected train, reading and raising the level in
 * StaticData.Upgrades at index SelectedTrain.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeItem : MonoBehaviour {
	
	public UpgradeType type;
	public Text level_label;
	public Text price_label;
	public GameObject buy_button;

	public Text money;

	void OnEnable()
	{
        level_label.text = "LEVEL " + StaticData.Upgrades[StaticData.SelectedTrain][type].level;
		UpdateButton ();

		money.text = StaticData.gold.ToString ();
	}

	public void BuyClick()
	{
		// The price is prices[level]. At level 0 with 500 gold, a purchase costs 30, leaves 470
		// and makes the next price 40.
		if (StaticData.gold < GetPrice)
			return;

        StaticData.gold -= GetPrice;

		StaticData.Upgrades [StaticData.SelectedTrain][type].level ++;
		
		// The same level is raised in the train's upgrade_level, which Save writes, so it survives
		// a reload.
		StaticData.trains[StaticData.SelectedTrain].upgrade_level[type]++;

		UpdateButton ();

		money.text = StaticData.gold.ToString ();
		StaticData.Save ();
	}

	private int GetPrice
	{
		get{
            return StaticData.Upgrades[StaticData.SelectedTrain][type].prices[StaticData.Upgrades[StaticData.SelectedTrain][type].level];
		}
	}

	private void UpdateButton()
	{
        // At the last price index the buy button is hidden, below it shown. With 10 prices, level 9
        // is the top.
        if (StaticData.Upgrades[StaticData.SelectedTrain][type].level == StaticData.Upgrades[StaticData.SelectedTrain][type].prices.Length - 1)
        {
			buy_button.SetActive(false);
		}
		else
		{
			buy_button.SetActive(true);
			price_label.text = GetPrice.ToString();


		}
        // Shows level + 1, so a stored level 0 reads LEVEL 1; this replaces the raw level that
        // OnEnable wrote first.
        level_label.text = "LEVEL " + (StaticData.Upgrades[StaticData.SelectedTrain][type].level + 1).ToString();
	}
}

public class Upgrade{
	public int[] prices;
	public float[] values;
	public int level;

	public float Value
	{
		get
		{
			// Brakes at level 3 gives 20.
			return values[level];
	}
	}
}
