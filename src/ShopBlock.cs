/*
 * Drives one train card in the shop list. Each card uses its sibling index as the train id into
 * StaticData.trains and StaticData.Upgrades, and shows stats, price and gold from them. Buying
 * spends gold, saves, and then selects the train. Selecting resets every sibling card to its
 * stored scale, hides their Go buttons, enlarges this card and records the choice in
 * StaticData.SelectedTrain.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBlock : MonoBehaviour
{
    public Image trainImage;
    public Text engineText;
    public Text brakeText;
    public Text capacityText;
    public Text nameTrain;
    public Button buyButton;
    public Button goButton;
    public Button selectButton;
    public Text priceText;
    public Text goldText;

    public int id;

    public bool selected;

    private Vector3 defaultScale;

    void Start ()
    {
        defaultScale = transform.localScale;
        // The id is the card's position under its parent, so cards must be ordered the same way as
        // the train data.
        id = transform.GetSiblingIndex();
        buyButton.onClick.AddListener(() => { Buy(); });
        goButton.onClick.AddListener(() => { FindObjectOfType<MenuController>().LoadGame(); });
        selectButton.onClick.AddListener(() => { SelectTrain(); });

        if(id == 0)
        {
            transform.localScale = new Vector3(1, 1, 1);
            goButton.gameObject.SetActive(true);
        }
        UpdateHUDs();
    }

    private void Update()
    {

    }

    private void OnEnable()
    {
        UpdateHUDs();
    }

    private void UpdateHUDs()
    {
        TrainInfo t = StaticData.trains[id];

        // Engine shows base speed × km/h factor × the train's engine base value, plus 10 per
        // upgrade level. Brakes show the base value × 100 plus 10 per level, so a base of 0.5 at
        // level 2 shows 70.
        engineText.text = (MainController.base_speed * MainController.kmh_mul * t.base_val[UpgradeType.Engine] + (StaticData.Upgrades[id][UpgradeType.Engine].level * 10)).ToString();
        brakeText.text = (t.base_val[UpgradeType.Brakes] * 100f + (StaticData.Upgrades[id][UpgradeType.Brakes].level * 10)).ToString();
        capacityText.text = (t.base_val[UpgradeType.Capacity] + StaticData.Upgrades[id][UpgradeType.Capacity].level * 5).ToString();

        selectButton.enabled = t.bought;
        buyButton.gameObject.SetActive(!t.bought);

        priceText.text = t.price.ToString();
        goldText.text = StaticData.gold.ToString();

        Debug.Log(t.trainName);
        nameTrain.text = t.trainName;
    }

    public void Buy()
    {
        Debug.Log("BUY");
        TrainInfo t = StaticData.trains[id];
        // Without enough gold the click does nothing: no message, and no state changes.
        if (StaticData.gold < t.price)
            return;

        StaticData.gold -= t.price;
        t.bought = true;
        StaticData.Save();
        SelectTrain();
        UpdateHUDs();
    }

    public void SelectTrain()
    {
        // Every sibling that has a ShopBlock is reset first, so only one card stays enlarged and
        // shows its Go button.
        foreach (Transform child in transform.parent)
        {
            Debug.Log("!!!!!");
            ShopBlock s = child.GetComponent<ShopBlock>();
            if (s != null)
            {
                Debug.Log("*******");
                child.localScale = s.defaultScale;
                s.selected = false;
                s.goButton.gameObject.SetActive(false);
            }
        }
        selected = true;
        transform.localScale = new Vector3(1, 1, 1);
        goButton.gameObject.SetActive(true);
        StaticData.SelectedTrain = id;
        UpdateHUDs();
    }
}
