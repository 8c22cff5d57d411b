/*
 * Runs the upgrade screen for the currently selected train. StaticData holds all the state:
 * SelectedTrain, gold, each train's bought flag and price, and the per-train upgrade levels and
 * price tables. The chosen upgrade tab is kept both as the UpgradeType in type and as the integer
 * 1–3 in intCurUp. Every action changes StaticData, saves where money is spent, and then calls
 * UpdateGUI. UpdateGUI redraws the level bars, the detail panel for intCurUp and the buy buttons.
 * OnEnable also resets the view to the engine tab each time the screen is shown.
 */
using UnityEngine;
using UnityEngine.UI;

///
/// Центральное управление
///
public class UpgradeMaster : MonoBehaviour
{
    public Button next;
    public Button prev;

    public Image speedImage;
    public Image brakesImage;
    public Image capacityImage;

    public Text speedText;
    public Text brakesText;
    public Text capacityText;

    public Text upgradePrice;
    public Text trainPrice;

    public Button buyButton;
    public Button upgradeButton;

    public Text money;

    public UpgradeType type;
    public Image trainModel;
    public Sprite[] trainModels;

    public Text SpeedUpgradeTextInfo;
    public Text BrakeUpgradeTextInfo;
    public Text CapacityUpgradeTextInfo;
    public Text SpeedUpgradeTextPrice;
    public Text BrakeUpgradeTextPrice;
    public Text CapacityUpgradeTextPrice;

    public Button SpeedBuyButton;
    public Button BrakeBuyButton;
    public Button CapacityBuyButton;

    private Color orangeColor;
    private Color greenColor;

    public Text currentLabel;
    public Text currentValue;
    public Text incrValue;

    public Transform SpeedDisplayPrice;
    public Transform BrakeDisplayPrice;
    public Transform CapacityDisplayPrice;

    public Button goButton;
    public Button buyTrainButton;

    /// <summary>
    /// Tab number matching type: 1 engine, 2 brakes, 3 capacity. UpdateGUI uses it to redraw the
    /// detail panel.
    /// </summary>
    private int intCurUp;

    /// <summary>
    /// The colours are set before ChooseCurrentUpgrade because that call paints the tab images with
    /// them. OnEnable runs before Start in Unity, so its first highlight uses unset colours, and
    /// repeating the call here repaints them.
    /// </summary>
    private void Start()
    {
        orangeColor = new Color32(255, 186, 10, 255);
        greenColor = new Color32(128, 174, 17, 255);
        UpdateGUI();
        ChooseCurrentUpgrade(1);
        goButton.onClick.AddListener(() => { FindObjectOfType<MenuController>().LoadGame(); });
    }

    /// <summary>
    /// Shows the selected train's sprite and returns to the engine tab. ChooseTrain also calls this
    /// to refresh after switching trains.
    /// </summary>
    private void OnEnable()
    {
        trainModel.overrideSprite = trainModels[StaticData.SelectedTrain];
        UpdateGUI();
        ChooseCurrentUpgrade(1);
    }

    /// <summary>
    /// Takes 1, 2 or 3 from the UI. The chosen bar turns green and the other two orange. Any other
    /// number leaves type and the colours unchanged but still stores the number in intCurUp.
    /// </summary>
    public void ChooseCurrentUpgrade(int type)
    {
        switch (type)
        {
            case 1:
                this.type = UpgradeType.Engine;
                speedImage.color = greenColor;
                brakesImage.color = orangeColor;
                capacityImage.color = orangeColor;
                break;
            case 2:
                this.type = UpgradeType.Brakes;
                speedImage.color = orangeColor;
                brakesImage.color = greenColor;
                capacityImage.color = orangeColor;
                break;
            case 3:
                this.type = UpgradeType.Capacity;
                speedImage.color = orangeColor;
                brakesImage.color = orangeColor;
                capacityImage.color = greenColor;
                break;
        }
        intCurUp = type;
        UpdateCurrentInfo(type);
        UpdateGUI();
    }

    /// <summary>
    /// The id is a step such as +1 or −1, and the index wraps around 0–2: from 2, a step of +1
    /// gives 3 and becomes 0. An index outside 0–2 before the call is left as it is.
    /// </summary>
    public void ChooseTrain(int id)
    {
        if (StaticData.SelectedTrain >= 0 && StaticData.SelectedTrain <= 2)
        {
            StaticData.SelectedTrain += id;
            if (StaticData.SelectedTrain > 2)
                StaticData.SelectedTrain = 0;
            if (StaticData.SelectedTrain < 0)
                StaticData.SelectedTrain = 2;

            OnEnable();
        }   
    }

    /// <summary>
    /// Returns silently when gold is short. Otherwise it takes the price, marks the train bought,
    /// saves, and shows Go in place of the buy button.
    /// </summary>
    public void BuyTrain()
    {
        if (StaticData.gold < StaticData.trains[StaticData.SelectedTrain].price)
            return;

        StaticData.gold -= StaticData.trains[StaticData.SelectedTrain].price;
        StaticData.trains[StaticData.SelectedTrain].bought = true;
        StaticData.Save();
        UpdateGUI();
    }

    /// <summary>
    /// The Go button is shown only for a bought train, and the buy-train button only for one that
    /// is not bought.
    /// </summary>
    private void UpdateGUI()
    {
        if (StaticData.trains[StaticData.SelectedTrain].bought == false)
        {
            goButton.gameObject.SetActive(false);
            buyTrainButton.gameObject.SetActive(true);
        }
        else if (StaticData.trains[StaticData.SelectedTrain].bought == true)
        {
            goButton.gameObject.SetActive(true);
            buyTrainButton.gameObject.SetActive(false);
        }

        trainPrice.text = StaticData.trains[StaticData.SelectedTrain].price.ToString();
        // Levels are stored from zero but shown from one: level 4 shows "5/10" and fills the bar
        // to 0.5.
        speedText.text = (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Engine].level + 1).ToString() + "/10";
        brakesText.text = (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Brakes].level + 1).ToString() + "/10";
        capacityText.text = (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Capacity].level + 1).ToString() + "/10";

        speedImage.fillAmount = (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Engine].level + 1) / 10f;
        brakesImage.fillAmount = (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Brakes].level + 1) / 10f;
        capacityImage.fillAmount = (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Capacity].level + 1) / 10f;

        money.text = StaticData.gold.ToString();


        // The detail panel and button states depend on the same data, so they are redrawn whenever
        // the bars are.
        UpdateCurrentInfo(intCurUp);
        UpdateButton();
    }

    private void UpdateCurrentInfo(int i)
    {

        switch (i)
        {
            case 1:
                currentLabel.text = "SPEED ";
                // Same formula as the shop card: base speed × km/h factor × engine base value,
                // plus 10 per level. The "+10" hint hides at level 9.
                currentValue.text = (MainController.base_speed * MainController.kmh_mul * StaticData.trains[StaticData.SelectedTrain].base_val[UpgradeType.Engine] + (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Engine].level * 10)).ToString();
                incrValue.text = "+10";

                if (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Engine].level == 9)
                    incrValue.enabled = false;
                else
                    incrValue.enabled = true;
               
                break;

            case 2:
                currentLabel.text = "BRAKES ";
                currentValue.text = (StaticData.trains[StaticData.SelectedTrain].base_val[UpgradeType.Brakes] * 100f + (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Brakes].level * 10)).ToString();
                incrValue.text = "+10";

                if (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Brakes].level == 9)
                    incrValue.enabled = false;
                else
                    incrValue.enabled = true;
                break;

            case 3:
                currentLabel.text = "CAPACITY ";
                // Capacity grows by 5 per level: a base of 20 at level 3 shows 35.
                currentValue.text = (StaticData.trains[StaticData.SelectedTrain].base_val[UpgradeType.Capacity] + (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Capacity].level * 5)).ToString();
                incrValue.text = "+5";

                if (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Capacity].level == 9)
                    incrValue.enabled = false;
                else
                    incrValue.enabled = true;
                break;
        }

        SpeedUpgradeTextInfo.text = "+1";

        // At level 9 the price display is hidden, and below it shown again.
        if (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Engine].level == 9)
        {
            SpeedUpgradeTextInfo.enabled = false;
            SpeedDisplayPrice.gameObject.SetActive(false);
        }
        else
        {
            SpeedUpgradeTextInfo.enabled = true;
            SpeedDisplayPrice.gameObject.SetActive(true);
        }

        BrakeUpgradeTextInfo.text = "+1";
        if (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Brakes].level == 9)
        {
            BrakeUpgradeTextInfo.enabled = false;
            BrakeDisplayPrice.gameObject.SetActive(false);
        }
        else
        {
            BrakeUpgradeTextInfo.enabled = true;
            BrakeDisplayPrice.gameObject.SetActive(true);
        }


        CapacityUpgradeTextInfo.text = "+1";
        if (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Capacity].level == 9)
        {
            CapacityUpgradeTextInfo.enabled = false;
            CapacityDisplayPrice.gameObject.SetActive(false);
        }
        else
        {
            CapacityUpgradeTextInfo.enabled = true;
            CapacityDisplayPrice.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// GetPrice is read before the level is raised, so the price charged is the one for the current
    /// level. Both the Upgrades entry and the train's upgrade_level are raised, and the save
    /// follows.
    /// </summary>
    public void BuyClick()
    {
        if (StaticData.gold < GetPrice)
            return;

        StaticData.gold -= GetPrice;
        StaticData.Upgrades[StaticData.SelectedTrain][type].level++;
        StaticData.trains[StaticData.SelectedTrain].upgrade_level[type]++;
        UpdateButton();
        money.text = StaticData.gold.ToString();
        StaticData.Save();
        UpdateGUI();
    }

    /// <summary>
    /// A level equal to the last index of the price table counts as maxed, and its buy button is
    /// hidden. Each per-stat button is also disabled when gold is below its price. The || stops the
    /// price from being read once the stat is maxed.
    /// </summary>
    private void UpdateButton()
    {
        if (StaticData.Upgrades[StaticData.SelectedTrain][type].level == StaticData.Upgrades[StaticData.SelectedTrain][type].prices.Length - 1)
            buyButton.gameObject.SetActive(false);
        else
        {
            buyButton.gameObject.SetActive(true);
            upgradePrice.text = GetPrice.ToString();
        }

        if (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Engine].level == StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Engine].prices.Length - 1 || StaticData.gold < GetPriceSpeed)
            SpeedBuyButton.interactable = false;
        else
        {
            SpeedBuyButton.interactable = true;
            SpeedUpgradeTextPrice.text = GetPriceSpeed.ToString();
        }

        if (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Brakes].level == StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Brakes].prices.Length - 1 || StaticData.gold < GetPriceBrake)
            BrakeBuyButton.interactable = false;
        else
        {
            BrakeBuyButton.interactable = true;
            BrakeUpgradeTextPrice.text = GetPriceBrake.ToString();
        }

        if (StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Capacity].level == StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Capacity].prices.Length - 1 || StaticData.gold < GetPriceCapacity)
            CapacityBuyButton.interactable = false;
        else
        {
            CapacityBuyButton.interactable = true;
            CapacityUpgradeTextPrice.text = GetPriceCapacity.ToString();
        }

       

    }

    private void Update()
    {

    }

    /// <summary>
    /// Price of the next upgrade for the chosen tab: the price table indexed by the current level.
    /// With prices {100, 200, 400} at level 1, the result is 200.
    /// </summary>
    private int GetPrice
    {
        get
        {

            return StaticData.Upgrades[StaticData.SelectedTrain][type].prices[StaticData.Upgrades[StaticData.SelectedTrain][type].level];
        }
    }

    private int GetPriceSpeed
    {
        get
        {
            return StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Engine].prices[StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Engine].level];
        }
    }

    private int GetPriceBrake
    {
        get
        {
            return StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Brakes].prices[StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Brakes].level];
        }
    }

    private int GetPriceCapacity
    {
        get
        {
            return StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Capacity].prices[StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Capacity].level];
        }
    }



}
