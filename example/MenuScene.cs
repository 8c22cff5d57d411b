/*
 * Builds the menu scene in code. Make creates a canvas root holding a MenuController and ten
 * panels, of which only Start begins shown, then wires navigation buttons with Swap closures that
 * hide one panel and show another. Line and mission buttons are generated in loops with ids, and
 * MakeShop, MakeUpgrades, MakeGarage and MakeWheel build the shop, upgrade, garage and
 * reward-wheel panels. The static ReservAll is copied into the controller during Make, so it must
 * be set before Make is called.
 */
using UnityEngine;
using UnityEngine.UI;
using VALRABEX.Plugins.RewardSpin;
using static Build;

/// <summary>
/// The Menu scene: the menu's panels, line and mission buttons, the train shop with its upgrades,
/// the garage, the reward wheel and the achievements.
/// </summary>
public static class MenuScene
{
    /// <summary>MenuController's inspector checkbox that wipes the saved progress on load.</summary>
    public static bool ReservAll;

    public static void Make()
    {
        Transform canvas = Obj("Menu canvas").transform;
        GameObject menuObject = Obj("Menu", canvas);
        MenuController menu = menuObject.AddComponent<MenuController>();
        menu.ReservAll = ReservAll;
        menu.URL = "https://example.com/more-games";
        // Each mission sprite set holds 15 entries, one for each mission button built below.
        menu.missionUsaSprites = Sprites(15);
        menu.missionEngSprites = Sprites(15);
        menu.missionJapSprites = Sprites(15);
        menu.missionFourSprites = Sprites(15);

        GameObject start = Obj("Start", canvas);
        GameObject mode = Obj("Mode", canvas, false);
        GameObject line = Obj("Line", canvas, false);
        GameObject level = Obj("Level", canvas, false);
        GameObject upgrades = Obj("Upgrades", canvas, false);
        GameObject loading = Obj("Loading", canvas, false);
        GameObject garage = Obj("SelectTrain", canvas, false);
        GameObject shop = Obj("Shop panel", canvas, false);
        GameObject achievements = Obj("Achievements panel", canvas, false);
        GameObject wheel = Obj("Wheel panel", canvas, false);
        // The shop, achievements and wheel panels are not handed to the controller; they are
        // reached only through the buttons wired here.
        menu.Start = start;
        menu.Mode = mode;
        menu.Line = line;
        menu.Level = level;
        menu.Upgrades = upgrades;
        menu.Loading = loading;
        menu.SelectTrain = garage;
        menu.warning = Obj("Warning", canvas, false);

        // Start panel.
        menu.goldObjects = new[] { Label("Coins", start.transform) };
        Btn("Play", start.transform, Swap(start, mode));
        Btn("Garage", start.transform, Swap(start, garage));
        // The wheel button gets no listener here; MakeWheel gives it to the reward wheel's UI
        // handler.
        Button wheelButton = Btn("Spin wheel", start.transform);
        Btn("Achievements", start.transform, Swap(start, achievements));
        Btn("More games", start.transform, menu.FreeGames);

        // Mode panel: the controls the game starts with.
        Btn("Arcade", mode.transform, () => { menu.ChooseSetting(1); Swap(mode, line)(); });
        Btn("Hardcore", mode.transform, () => { menu.ChooseSetting(0); Swap(mode, line)(); });
        Btn("Mode back", mode.transform, Swap(mode, start));

        // Line panel: a mission and a free-ride button for each line, on two pages.
        menu.line_groups = new[] { Obj("Lines 1 and 2", line.transform), Obj("Line 3 page", line.transform, false) };
        for (int i = 1; i <= 3; i++)
        {
            // The copy gives each closure its own id. If the closures captured the loop variable i
            // instead, every listener would see 4, its value after the loop.
            int id = i;
            Transform page = menu.line_groups[i < 3 ? 0 : 1].transform;
            MakeLineButton("Line " + id, page, id, false).onClick.AddListener(() => { menu.SetLine(id); Swap(line, level)(); });
            MakeLineButton("Free ride " + id, page, id, true).onClick.AddListener(() => menu.LoadFreeRide(id));
        }
        Button next = Btn("Next lines", line.transform);
        Button prev = Btn("Prev lines", line.transform);
        // Only Next starts usable. Pressing either button re-enables the other, and NextLines or
        // PrevLines receives the pressed button.
        prev.interactable = false;
        next.onClick.AddListener(() => { menu.NextLines(next); prev.interactable = true; });
        prev.onClick.AddListener(() => { menu.PrevLines(prev); next.interactable = true; });
        Btn("Line back", line.transform, Swap(line, mode));

        // Level panel: the mission buttons come first, so that their sibling index is their id.
        menu.level_buttons = new LevelButton[15];
        for (int i = 0; i < 15; i++)
        {
            string name = "Mission " + (i + 1);
            Button button = Add<Button>(name, level.transform);
            // Missions start locked as not interactable. Mission i + 1 shows its number as text,
            // so the first button reads 1 and has id 1.
            button.interactable = false;
            LevelButton lb = button.gameObject.AddComponent<LevelButton>();
            lb.button = button;
            lb.block_image = Img(name + " lock", button.transform);
            Img(name + " image", button.transform);
            lb.label = Label(name + " text", button.transform, (i + 1).ToString());
            lb.id = i + 1;
            // lb is declared inside the loop body, so each closure gets its own LevelButton.
            // LoadLevel runs before the switch to the Upgrades panel.
            button.onClick.AddListener(() => { menu.LoadLevel(lb); Swap(level, upgrades)(); });
            menu.level_buttons[i] = lb;
        }
        Btn("Level back", level.transform, Swap(level, line));

        ShopBlock first = MakeShop(shop.transform);
        // The shop opens with the first train selected, so that the Go shown goes with it.
        Btn("Shop", start.transform, () => { Swap(start, shop)(); first.SelectTrain(); });
        // Leaving the shop, upgrades or garage panel calls GoldUpgrade after the swap.
        Btn("Shop back", shop.transform, () => { Swap(shop, start)(); menu.GoldUpgrade(); });
        MakeUpgrades(upgrades.transform);
        Btn("Upgrades back", upgrades.transform, () => { Swap(upgrades, start)(); menu.GoldUpgrade(); });
        MakeGarage(garage.transform, menu);
        Btn("Garage back", garage.transform, () => { Swap(garage, start)(); menu.GoldUpgrade(); });

        // Loading panel; the Loading component stays on an active object, where it can be found.
        Label("Loading text", loading.transform, "Loading...");
        Loading loader = menuObject.AddComponent<Loading>();
        // Back is the hidden Loading panel, and Progress is a slider inside it.
        loader.Back = loading;
        loader.Progress = Add<Slider>("Loading progress", loading.transform);

        MakeWheel(canvas, wheel, wheelButton);

        AchievementGroup group = achievements.AddComponent<AchievementGroup>();
        // One shown achievement takes the one slot of the first layout.
        group.parents = new[] { Obj("Achievement slots", achievements.transform).transform };
        // The slot is placed by world position, at y 120.
        Obj("Achievement slot 1", group.parents[0]).transform.position = new Vector3(0, 120, 0);
        AchivView view = Add<AchivView>("Speed lover", achievements.transform);
        view.key = "speed_lover";
        view.level_label = Label("Speed lover level", view.transform);
        // The CanvasGroup on the view's own object gives the view an alpha.
        view.alpha = view.gameObject.AddComponent<CanvasGroup>();
        group.achievs = new[] { view };
        // The empty-state label starts hidden, and only its GameObject is kept.
        group.no_achieves_label = Label("No achievements", achievements.transform, "No achievements yet", false).gameObject;
        Btn("Achievements back", achievements.transform, Swap(achievements, start));
    }

    static Button MakeLineButton(string name, Transform parent, int id, bool freeRide)
    {
        Button button = Add<Button>(name, parent);
        LineButton lb = button.gameObject.AddComponent<LineButton>();
        lb.id = id;
        lb.isFreeRide = freeRide;
        lb.img = Img(name + " image", button.transform);
        lb.open = new Sprite();
        lb.close = new Sprite();
        // The label's text is the button's name, for example Free ride 2.
        Label(name + " text", button.transform, name);
        Img(name + " lock", button.transform);
        return button;
    }

    /// <summary>The Shop panel: a block for each train.</summary>
    static ShopBlock MakeShop(Transform panel)
    {
        Transform shop = Obj("Shop blocks", panel).transform;
        for (int i = 0; i < 3; i++)
        {
            string name = "Train " + (i + 1);
            ShopBlock block = Add<ShopBlock>(name, shop);
            Transform t = block.transform;
            // Blocks get zero-based ids 0 to 2, unlike mission ids, which start at 1.
            block.id = i;
            block.trainImage = Img(name + " picture", t);
            block.nameTrain = Label(name + " name", t);
            block.engineText = Label(name + " engine", t);
            block.brakeText = Label(name + " brakes", t);
            block.capacityText = Label(name + " capacity", t);
            block.priceText = Label(name + " price", t);
            block.goldText = Label(name + " coins", t);
            block.buyButton = Btn(name + " buy", t);
            // Each block's Go button starts hidden.
            block.goButton = Btn(name + " go", t, null, false);
            block.selectButton = Btn(name + " select", t);
        }
        // Child 0 is the first block made, the one with id 0.
        return shop.GetChild(0).GetComponent<ShopBlock>();
    }

    /// <summary>The Upgrades panel: the selected train and its upgrades.</summary>
    static void MakeUpgrades(Transform panel)
    {
        UpgradeMaster master = Add<UpgradeMaster>("Upgrade master", panel);
        Transform m = master.transform;
        master.prev = Btn("Prev train", m, () => master.ChooseTrain(-1));
        master.next = Btn("Next train", m, () => master.ChooseTrain(1));
        master.speedImage = Add<Image>("Engine tab", m);
        master.brakesImage = Add<Image>("Brakes tab", m);
        master.capacityImage = Add<Image>("Capacity tab", m);
        // Tab order sets the upgrade type: engine is 1, brakes 2 and capacity 3, the same numbers
        // the three Buy buttons pass below.
        Image[] tabs = { master.speedImage, master.brakesImage, master.capacityImage };
        for (int i = 0; i < tabs.Length; i++)
        {
            // type is copied on each pass so that each tab's closure keeps its own number.
            int type = i + 1;
            tabs[i].gameObject.AddComponent<Button>().onClick.AddListener(() => master.ChooseCurrentUpgrade(type));
        }
        master.speedText = Label("Shop engine", m);
        master.brakesText = Label("Shop brakes", m);
        master.capacityText = Label("Shop capacity", m);
        master.upgradePrice = Label("Upgrade price", m);
        master.trainPrice = Label("Train price", m);
        master.buyButton = Btn("Buy upgrade", m, master.BuyClick);
        // upgradeButton and buyButton refer to the same Button.
        master.upgradeButton = master.buyButton;
        master.money = Label("Shop coins", m);
        master.trainModel = Img("Train picture", m);
        master.trainModels = Sprites(3);
        master.currentLabel = Label("Current upgrade", m);
        master.currentValue = Label("Current value", m);
        master.incrValue = Label("Increase", m);
        master.SpeedUpgradeTextInfo = Label("Engine info", m);
        master.BrakeUpgradeTextInfo = Label("Brakes info", m);
        master.CapacityUpgradeTextInfo = Label("Capacity info", m);
        master.SpeedDisplayPrice = Obj("Engine price display", m).transform;
        master.BrakeDisplayPrice = Obj("Brakes price display", m).transform;
        master.CapacityDisplayPrice = Obj("Capacity price display", m).transform;
        // Each price label sits under its own display transform.
        master.SpeedUpgradeTextPrice = Label("Engine price", master.SpeedDisplayPrice);
        master.BrakeUpgradeTextPrice = Label("Brakes price", master.BrakeDisplayPrice);
        master.CapacityUpgradeTextPrice = Label("Capacity price", master.CapacityDisplayPrice);
        // Each Buy button first selects its upgrade type, then runs the same BuyClick as the main
        // Buy button.
        master.SpeedBuyButton = Btn("Buy engine", m, () => { master.ChooseCurrentUpgrade(1); master.BuyClick(); });
        master.BrakeBuyButton = Btn("Buy brakes", m, () => { master.ChooseCurrentUpgrade(2); master.BuyClick(); });
        master.CapacityBuyButton = Btn("Buy capacity", m, () => { master.ChooseCurrentUpgrade(3); master.BuyClick(); });
        master.goButton = Btn("Go", m);
        master.buyTrainButton = Btn("Buy train", m, master.BuyTrain);
    }

    /// <summary>The SelectTrain panel: the train picker and an upgrade row for each type.</summary>
    static void MakeGarage(Transform panel, MenuController menu)
    {
        SelectTrainMenu picker = panel.gameObject.AddComponent<SelectTrainMenu>();
        // Only the first garage train starts shown, and the Prev button starts not interactable.
        picker.trains = new[] { Obj("Garage train 1", panel), Obj("Garage train 2", panel, false), Obj("Garage train 3", panel, false) };
        picker.speed_val = Label("Garage speed", panel);
        picker.brakes_val = Label("Garage brakes", panel);
        picker.capa_val = Label("Garage capacity", panel);
        picker.price_text = Label("Garage price", panel);
        picker.coins_text = Label("Garage coins", panel);
        picker.go_button = Btn("Garage go", panel, menu.LoadGame).gameObject;
        picker.price_button = Btn("Garage buy", panel, picker.Buy).gameObject;
        // The upgrade rows are shown again for the train that the picker moves to.
        GameObject rows = Obj("Garage upgrades", panel);
        // Turning the rows off and then on makes Unity call OnDisable and OnEnable on their
        // components, where those components define them.
        picker.next_button = Btn("Garage next", panel, () => { picker.NextTrain(); rows.SetActive(false); rows.SetActive(true); });
        picker.prev_button = Btn("Garage prev", panel, () => { picker.PrevTrain(); rows.SetActive(false); rows.SetActive(true); });
        picker.prev_button.interactable = false;

        foreach (UpgradeType type in new[] { UpgradeType.Engine, UpgradeType.Brakes, UpgradeType.Capacity })
        {
            // An enum's ToString gives the member name, so the rows are named Engine item, Brakes
            // item and Capacity item.
            string name = type + " item";
            UpgradeItem item = Add<UpgradeItem>(name, rows.transform);
            item.type = type;
            item.level_label = Label(name + " level", item.transform);
            item.price_label = Label(name + " price", item.transform);
            item.buy_button = Btn(name + " buy", item.transform, item.BuyClick).gameObject;
            // All three rows share the picker's coins label.
            item.money = picker.coins_text;
        }
    }

    /// <summary>The reward wheel, opened by the Start panel's wheel button.</summary>
    static void MakeWheel(Transform canvas, GameObject panel, Button wheelButton)
    {
        // The spin object sits at the canvas root and is shown, with the UI handler and the script
        // on that same object.
        GameObject spin = Obj("Reward spin", canvas);
        RewardSpinUIHandler ui = spin.AddComponent<RewardSpinUIHandler>();
        RewardSpinScript script = spin.AddComponent<RewardSpinScript>();
        script.rewardSpinUIHandler = ui;
        script.delayCheck = 1f;
        SpinWheelSetup setup = ScriptableObject.CreateInstance<SpinWheelSetup>();
        // The five chances add up to 10 + 30 + 30 + 20 + 10 = 100.
        setup.rewardsList = new[]
        {
            new RewardItem { count = 0, chance = 10 },
            new RewardItem { count = 50, chance = 30 },
            new RewardItem { count = 100, chance = 30 },
            new RewardItem { count = 200, chance = 20 },
            new RewardItem { count = 500, chance = 10 },
        };
        setup.speed = 2;
        setup.spinDurationMin = 1;
        // The spin duration ranges from 1 to 2.
        setup.spinDurationMax = 2;
        script.spinWheelSetup = setup;

        ui.spinWheelBtn = new[] { wheelButton };
        ui.panel = panel;
        ui.moneyText = Label("Wheel coins", panel.transform);
        ui.spinBtn = Btn("Spin", panel.transform);
        Btn("Wheel close", panel.transform, ui.OnCloseClick);
        ui.popupWin = Obj("Wheel win", panel.transform, false);
        ui.textTitle = Label("Wheel win title", ui.popupWin.transform);
        ui.textCount = Label("Wheel win count", ui.popupWin.transform);
        // Both titles hold a {0} placeholder in string.Format style.
        ui.formatTitle = new[] { "You won {0} coins", "You won {0} coins!" };
        ui.popupLose = Obj("Wheel lose", panel.transform, false);
        Label("Wheel lose text", ui.popupLose.transform, "No luck this time");
        ui.soundCoins = spin.AddComponent<AudioSource>();

        // The wheel object is made with a RectTransform so that it can be laid out inside the
        // canvas panel.
        SpinWheel wheel = Obj("Wheel", panel.transform, true, typeof(RectTransform)).AddComponent<SpinWheel>();
        wheel.soundWheel = wheel.gameObject.AddComponent<AudioSource>();
        // Both curves use Keyframe(time, value) with zero tangents: animationCurve eases from 0 up
        // to 1, and the sound curve eases from 1 down to 0.5.
        wheel.animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        wheel.animationCurveSound = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0.5f));
        // The list receives the same curve instance, so a change made through either reference
        // shows in both.
        wheel.animationCurves.Add(wheel.animationCurve);
    }
}
