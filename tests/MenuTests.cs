/*
 * The tests work the menu through its on-screen buttons and check what each choice leaves on the
 * screen, in StaticData and in PlayerPrefs. NewProcess empties the engine and resets StaticData as
 * at start-up, so a value seen again after it must have been read back from the saved prefs.
 * Coins, upgrade levels and bought trains are checked as screen text, as StaticData fields and as
 * saved strings. A few tests call game classes directly, such as the spin wheel setup, Loading and
 * LevelLoader.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu's jobs: start, lines and missions, trains, upgrades, the wheel and the rest.</summary>
public class MenuTests : GameTest
{
    [Fact]
    public void AFirstStartGetsTheDefaultsAndALaterStartTheSave()
    {
        Load("Menu");
        // A first start shows the default 500 coins and saves them; after NewProcess the menu
        // shows the 777 written into PlayerPrefs.
        Assert.True(Shows("Coins: 500"));
        Assert.Equal(500, PlayerPrefs.GetInt("gold"));
        PlayerPrefs.SetInt("gold", 777);
        NewProcess();
        Load("Menu");
        Assert.True(Shows("Coins: 777"));
    }

    [Fact]
    public void LinePagesAndMissionsUnlockedByTheLinesProgress()
    {
        Load("Menu");
        StaticData.LastUsLevel = 3;
        Press("Play", "Arcade");
        Assert.False(Shows("[Line 3]"));
        Press("Next lines");
        Assert.True(Shows("[Line 3] (disabled)") && Shows("[Free ride 3]") && Shows("[Next lines] (disabled)"));
        StaticData.LastLine = 3;
        Press("Prev lines", "Line 1");
        Assert.True(Shows("[Mission 3]") && Shows("[Mission 4] (disabled)"));
        Press("Level back", "Next lines", "Line 3");
        Assert.True(Shows("[Mission 3] (disabled)"));
        Press("Level back", "Prev lines", "Line 1", "Mission 3");
        // Choosing a mission sets CurrentLevel and offers Go.
        Assert.Equal(3, StaticData.CurrentLevel);
        Assert.Equal("Udyog Nagar", StaticData.GetMission(3).station_finish);
        Assert.True(Shows("[Go]"));
    }

    [Fact]
    public void AFreeRideIsChosenForALine()
    {
        Play(2, 0);
        Assert.Equal(0, StaticData.CurrentLevel);
        Assert.True(MC.events.Mission.freeride);
        Assert.Equal("Versova", MC.events.Mission.station_start);
        Assert.Equal("Ghatkopar", MC.events.Mission.station_finish);
        Assert.True(Shows("Money coins: 500"));
    }

    [Fact]
    public void TrainsAreBrowsedBoughtWithEnoughCoinsAndSelected()
    {
        Load("Menu");
        Press("Garage", "Garage next");
        Assert.True(Shows("Garage price: 5600") && Shows("[Garage buy]"));
        // With 500 coins the 5600-coin train cannot be bought; with 6000 it is bought, leaving
        // 400.
        Press("Garage buy");
        Assert.Equal(500, StaticData.gold);
        Assert.False(StaticData.trains[1].bought);
        StaticData.gold = 6000;
        Press("Garage buy");
        Assert.Equal(400, StaticData.gold);
        // The saved train string holds three upgrade numbers and then the bought flag.
        Assert.Equal("0,0,0,True", PlayerPrefs.GetString("Train1"));
        Assert.True(Shows("[Garage go]"));

        Press("Garage back", "Play", "Arcade", "Free ride 1", "Next train");
        // Train 2 costs 8700 and offers no Go until it is bought; with only 400 coins, Buy train
        // leaves the coins as they are.
        Assert.True(Shows("Train price: 8700") && !Shows("[Go]"));
        Press("Buy train", "Upgrades back", "Garage");
        // The garage and the shop start the train they show, not the one another panel chose.
        Assert.Equal(1, StaticData.SelectedTrain);
        Press("Garage back", "Shop");
        Assert.True(Shows("[Train 1 go]") && !Shows("[Train 2 go]"));
        // The shop offers Go only for bought trains, and opening it selects train 0.
        Assert.Equal(0, StaticData.SelectedTrain);
        Press("Train 2 select", "Train 2 go");
        Host.Frames(1);
        // Selecting and starting train 2 costs nothing, and only that train's set is active in the
        // game.
        Assert.Equal(400, StaticData.gold);
        Assert.True(Host.Find("Train set 2").activeSelf);
        Assert.False(Host.Find("Train set 1").activeSelf);
    }

    [Fact]
    public void UpgradesAreBoughtLevelByLevelUpToTheTop()
    {
        Load("Menu");
        StaticData.gold = 1000;
        Press("Play", "Arcade", "Free ride 1", "Buy engine");
        Assert.Equal(970, StaticData.gold);
        Assert.True(Shows("Shop engine: 2/10") && Shows("Engine price: 40"));
        for (int i = 0; i < 8; i++) Press("Buy engine");
        // Nine engine purchases from level 1 cost 30+40+50+60+70+80+90+100+110 = 630, the price
        // rising 10 per level.
        Assert.Equal(1000 - 630, StaticData.gold);
        // The save holds 9 when the shop has reached level 10, so a stored level is one below the
        // shown level.
        Assert.Equal("9,0,0,True", PlayerPrefs.GetString("Train0"));
        // At the top level the engine's buy button is disabled and its price is no longer shown.
        Assert.True(Shows("[Buy engine] (disabled)"));
        Assert.False(Shows("[Buy upgrade]"));
        Assert.True(Shows("Shop brakes: 1/10") && Shows("[Buy brakes]"));
        Assert.False(ShowsStart("Engine price"));
        Press("Next train");
        // The next train has its own engine level, so its price starts again at 30.
        Assert.True(Shows("Engine price: 30"));
        Press("Upgrades back");
        Assert.True(Shows("Coins: 370"));
    }

    [Fact]
    public void AnUpgradeRowHidesBuyingAtTheTopAndWithTooFewCoinsBuysNothing()
    {
        Load("Menu");
        StaticData.Upgrades[0][UpgradeType.Brakes].level = 8;
        Press("Garage");
        // Brakes stored at level 8 cost 110: 100 coins buy nothing, and exactly 110 coins buy the
        // last level, shown as LEVEL 10, after which the buy button is gone.
        Assert.True(Shows("Brakes item price: 110"));
        StaticData.gold = 100;
        Press("Brakes item buy");
        Assert.Equal(8, StaticData.Upgrades[0][UpgradeType.Brakes].level);
        StaticData.gold = 110;
        Press("Brakes item buy");
        Assert.Equal(0, StaticData.gold);
        Assert.True(Shows("Brakes item level: LEVEL 10"));
        Assert.False(Shows("[Brakes item buy]"));
        // The rows follow the train shown, and buy its next level.
        StaticData.gold = 30;
        // On the next train the 30 coins buy brakes from level 0 to level 1.
        Press("Garage next", "Brakes item buy");
        Assert.Equal(1, StaticData.Upgrades[1][UpgradeType.Brakes].level);
        Press("Garage back");
        Assert.True(Shows("Coins: 0"));
    }

    [Fact]
    public void TheWheelSpinsAfterARewardedAdAndPaysTheSlotItStopsOn()
    {
        Load("Menu");
        Press("Spin wheel", "Spin");
        Assert.True(Shows("[Spin] (disabled)"));
        // The spin waits for the rewarded ad and is over within 11 seconds; the amount won is
        // saved under money and added to the coins.
        Host.Seconds(11);
        int won = PlayerPrefs.GetInt("money");
        Assert.Contains(won, new[] { 0, 50, 100, 200, 500 });
        Assert.True(Shows("Coins: " + (500 + won)));
        Assert.True(won == 0 ? Shows("Wheel lose text: No luck this time") : Shows("Wheel win count: " + won));
        Assert.True(Shows("[Spin]"));
        NewProcess();
        Load("Menu");
        // The coins are the same after a restart, so the winnings were saved.
        Assert.True(Shows("Coins: " + (500 + won)));
    }

    [Fact]
    public void TheWheelPicksBySlotChances()
    {
        var setup = ScriptableObject.CreateInstance<VALRABEX.Plugins.RewardSpin.SpinWheelSetup>();
        setup.rewardsList = new[] { new VALRABEX.Plugins.RewardSpin.RewardItem { count = 10 }, new VALRABEX.Plugins.RewardSpin.RewardItem { count = 20, chance = 3 } };
        // Twenty draws that all expect index 1 rely on the first item's default chance giving it
        // no share.
        for (int i = 0; i < 20; i++) Assert.Equal(1, setup.GetRandItem());
        setup.rewardsList[1].chance = 0;
        // With every chance at zero the draw gives index 0.
        Assert.Equal(0, setup.GetRandItem());
        // GetReward gives the count of the slot at the index, here 20.
        Assert.Equal(20, setup.GetReward(1));
    }

    [Fact]
    public void HardcoreControlsChosenInTheMenuAreTheGamesControls()
    {
        Play(1, 0, "Hardcore");
        // Hardcore is saved as controls 0 and shows the lever readout and the hardcore doors
        // button; choosing Arcade from the pause menu swaps the readouts.
        Assert.Equal(0, PlayerPrefs.GetInt("controls"));
        Assert.True(Shows("Throttle lever = 0") && Shows("[Doors hardcore]"));
        Assert.False(Shows("Throttle = 0"));
        Press("Pause", "Arcade setting");
        Assert.True(Shows("Throttle = 0") && !Shows("Throttle lever = 0"));
    }

    [Fact]
    public void TheAchievementsPanelShowsItsEmptyLabel()
    {
        Load("Menu");
        Press("Achievements");
        Assert.True(Shows("No achievements: No achievements yet"));
        // With no achievement level the empty label shows and the Speed lover entry stays hidden.
        Assert.False(Host.Find("Speed lover").activeSelf);

        // An achievement with a level takes the slot, and the empty label stays hidden.
        Load("Menu");
        // On a freshly loaded menu, a level set before the panel opens moves Speed lover to the
        // first slot's position.
        Host.Find("Speed lover").GetComponent<AchivView>().Level = 1;
        Press("Achievements");
        Assert.True(Shows("Speed lover level: LEVEL 1") && !ShowsStart("No achievements"));
        Assert.Equal(Host.Find("Achievement slot 1").transform.position, Host.Find("Speed lover").transform.position);
    }

    [Fact]
    public void LoadingShowsItsProgressAndTheLevelLoaderKeepsItsMap()
    {
        Load("Menu");
        Loading.LoadLevel("Game");
        // Two frames in, the loading screen shows its text and some progress; three more frames
        // finish loading the Game scene.
        Host.Frames(2);
        Assert.True(Shows("Loading text: Loading..."));
        Assert.True(Host.Find("Loading progress").GetComponent<Slider>().value > 0);
        Host.Frames(3);
        Assert.NotNull(Host.Find("Game"));

        GameObject map = new GameObject("Map");
        new GameObject("Loader").AddComponent<LevelLoader>().Map = map;
        Host.Frames(1);
        // A LevelLoader given a map removes its own object after a frame and leaves the map, which
        // Object's bool conversion would show as false once destroyed.
        Assert.True(map);
        Assert.Null(Host.Find("Loader"));
        Assert.NotNull(Host.Find("Game"));
    }

    [Fact]
    public void ProgressIsWipedByClearAndByReservAll()
    {
        Load("Menu");
        // Clear deletes the saved progress; with ReservAll on the next start, the 900 saved coins
        // give way to the default 500.
        UnityEngine.Object.FindObjectOfType<MenuController>().Clear();
        Assert.False(PlayerPrefs.HasKey("gold"));
        StaticData.gold = 900;
        StaticData.Save();
        NewProcess();
        MenuScene.ReservAll = true;
        Load("Menu");
        Assert.True(Shows("Coins: 500"));
    }

    [Fact]
    public void SavedTrainsAndUpgradeLevelsAreLoadedBack()
    {
        Load("Menu");
        StaticData.trains[2].bought = true;
        StaticData.trains[2].upgrade_level[UpgradeType.Capacity] = 4;
        StaticData.LastLine = 3;
        StaticData.Save();
        // Capacity level 4 is saved as the third number; after NewProcess and Init it is read back
        // and gives a capacity value of 13.
        Assert.Equal("0,0,4,True", PlayerPrefs.GetString("Train2"));
        NewProcess();
        StaticData.Init();
        Assert.True(StaticData.trains[2].bought);
        Assert.Equal(13f, StaticData.Upgrades[2][UpgradeType.Capacity].Value);
        Assert.Equal(3, StaticData.LastLine);
    }

    [Fact]
    public void AdsTheRatingPromptAndTheLinks()
    {
        // Printed captures the console for the whole session, so the URLs, the rating prompt and
        // the ad lines can be searched afterwards.
        string output = Printed(() =>
        {
            Load("Menu");
            Press("More games");
            Play(1, 3);
            SkipTutorial();
            Host.Seconds(2.1f);
            StopAt("Udyog Nagar");
            Host.Frames(1);
            // After winning mission 3 at Udyog Nagar, Win restart plays it again; the drive to
            // 8000 comes before Rate us is pressed from the pause menu.
            Press("Win restart");
            Host.Frames(1);
            SkipTutorial();
            DriveTo(8000);
            Press("Pause", "Rate us");
        });
        Assert.Contains("Opening URL: https://example.com/more-games", output);
        Assert.Contains("Opening URL: https://example.com/rate", output);
        Assert.Contains("Rate us:", output);
        // At the start, at the win, again at the restart's start, and at the lose.
        Assert.Equal(4, Interstitials(output));
    }
}
