/*
 * Drives the menu scene through the GameTest helpers and checks its visible state and saved
 * PlayerPrefs. Do sends text commands such as "frames N" or "click Name" and returns a screen dump
 * in which buttons appear as "[Name]", with " disabled" after any that can't be pressed, while
 * Menu brings the scene to the main menu. Each test seeds PlayerPrefs first, then reads the
 * results back from widgets, cameras and saved keys.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static CarsManager;

public class MenuTests : GameTest
{
    [Fact]
    public void Loading_builds_the_world_while_the_shop_waits()
    {
        Do("frames 12");
        Assert.Equal("LOADING.", Text("LoadingText"));
        Assert.InRange(Find<Image>("LoadingBar").fillAmount, 0.5f, 0.99f);
        // While loading, the menu camera's far clip plane is 0; once the menu is up it is 1000.
        Assert.Equal(0, Find<Camera>("MenuCamera").farClipPlane);
        Assert.Null(Find<ShopManager>());
        Menu();
        Assert.Null(Find<Image>("LoadingBar"));
        Assert.Equal(1000, Find<Camera>("MenuCamera").farClipPlane);
        // The loader's output is counted as the children of every ParentManager together.
        Assert.Equal(1000, UnityEngine.Object.FindObjectsOfType<ParentManager>().Sum(p => p.transform.childCount));
        Assert.True(Find<ShopManager>().mainMenuScreen.activeSelf);
    }

    [Fact]
    public void Loader_builds_at_most_100_a_frame_and_the_bar_shows_the_share()
    {
        Do("frames 4");
        Assert.Equal(100, Find<ParentManager>().transform.childCount);
        // After four frames the bar reads 100 of 1001, about 0.0999, so four decimal places of
        // precision are enough.
        Assert.Equal(100f / 1001, Find<Image>("LoadingBar").fillAmount, 4);
    }

    [Fact]
    public void Menu_camera_eases_to_the_car_the_location_and_back()
    {
        Menu();
        var camera = Find<LerpingCamera>();
        Do("click GoToShopScreen", "frames 300");
        Near(Find<CameraLerpTarget>().carView.position, camera.transform.position);
        Do("click GoToMainMenu", "click GoToLocationScreen", "frames 300");
        Near(Find<CameraLerpTarget>().locationView.position, camera.transform.position);
        Do("click GoToMainMenu", "frames 300");
        Near(camera.defaultTr.position, camera.transform.position);
    }

    [Fact]
    public void Browsing_cars_selects_only_owned_ones()
    {
        // Car_N_owned keys start at 0, while CarSelected counts from 1, so car index 2 is stored
        // as selection 3.
        PlayerPrefs.SetInt("Car_2_owned", 1);
        Menu();
        Assert.DoesNotContain("[PreviousCar]", Do("click GoToShopScreen"));
        string shown = Do("click NextCar");
        Assert.Equal("Veloz", Text("CarName"));
        Assert.Contains("CarPrice: 2000", shown);
        // Landing on an unowned car shows its price but keeps the old selection.
        Assert.Equal(1, PlayerPrefs.GetInt("CarSelected", 1));
        Do("click NextCar");
        Assert.Equal(3, PlayerPrefs.GetInt("CarSelected", 1));
        // Moving away and back to an owned car shows no price.
        Assert.DoesNotContain("CarPrice", Do("click NextCar", "click PreviousCar"));
        // Eleven more clicks from car 3 reach the last car, where NextCar is gone.
        for (int i = 3; i < 14; i++)
            Do("click NextCar");
        Assert.Equal("Jazz", Text("CarName"));
        Assert.DoesNotContain("[NextCar]", Do("click NextCar"));
    }

    [Fact]
    public void Buying_a_car_takes_its_price_and_selects_it()
    {
        PlayerPrefs.SetInt("Score", 2500);
        Menu();
        Do("click GoToShopScreen", "click NextCar", "click BuyCar");
        // A starting score of 2500 minus the 2000 price leaves 500.
        Assert.Equal(500, PlayerPrefs.GetInt("Score", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("Car_1_owned", 0));
        // Car index 1 is bought, so the selection becomes 2.
        Assert.Equal(2, PlayerPrefs.GetInt("CarSelected", 1));
        Assert.Contains("[BuyCar] disabled", Do("click NextCar"));
    }

    [Fact]
    public void Upgrading_a_stat_pays_its_level_price_and_saves_one_code()
    {
        PlayerPrefs.SetInt("Score", 1000);
        Menu();
        Do("click GoToShopScreen", "click UpgradeStat 0", "click UpgradeStat 2");
        // Level one of each stat costs 106, which leaves 788.
        Assert.Equal(1000 - 106 - 106, PlayerPrefs.GetInt("Score", 0));
        // Stat 0 at level one adds 1 << 8 and stat 2 adds 1, so both are saved in a single code of
        // 257.
        Assert.Equal((1 << 8) + 1, PlayerPrefs.GetInt("Stats_0", 0));
        Assert.Equal("211", Text("AccelCost"));
        // At level one the bar is 20 wide, and at level 10 it is 200, so each level adds 20.
        Assert.Equal(20, Find<WidthBar>("AccelBar").filled.sizeDelta.x);
    }

    [Fact]
    public void Stat_views_show_max_at_10_the_bar_alone_when_unowned_and_disable_when_short()
    {
        // Seeds stat 0 at level 10 in the code, which is the maximum.
        PlayerPrefs.SetInt("Stats_0", 10 << 8);
        PlayerPrefs.SetInt("Score", 200);
        Menu();
        string shop = Do("click GoToShopScreen");
        Assert.Contains("AccelMax: MAX", shop);
        Assert.DoesNotContain("[UpgradeStat 0]", shop);
        Assert.Contains("[UpgradeStat 1]", shop);
        Assert.Equal(200, Find<WidthBar>("AccelBar").filled.sizeDelta.x);
        Assert.Contains("[UpgradeStat 1] disabled", Do("click UpgradeStat 1"));
        // Stat buttons disappear on a car that isn't owned.
        Assert.DoesNotContain("UpgradeStat", Do("click NextCar"));
    }

    [Fact]
    public void Locations_are_bought_and_only_owned_ones_are_played()
    {
        Menu();
        Assert.Contains("[GoToGame]", Do("click GoToLocationScreen"));
        string second = Do("click NextLocation");
        Assert.DoesNotContain("[GoToGame]", second);
        Assert.Contains("[BuyLocation] disabled", second);
        // CheatMoney gives 5000. Buying the second location leaves 3000, so it costs 2000.
        Do("click GoToMainMenu", "click CheatMoney", "click GoToLocationScreen", "click NextLocation", "click BuyLocation");
        Assert.Equal(3000, PlayerPrefs.GetInt("Score", 0));
        Assert.Equal(2, PlayerPrefs.GetInt("LevelSelected", 1));
        Assert.Contains("[GoToGame]", Do("click PreviousLocation", "click NextLocation"));
    }

    [Fact]
    public void Reward_adds_100()
    {
        Menu();
        Assert.Contains("ShopScore: 100", Do("click GoToShopScreen", "click GetReward"));
        Assert.Equal(100, PlayerPrefs.GetInt("Score", 0));
    }

    [Fact]
    public void Starting_a_game_fades_then_loads_the_game_scene()
    {
        Menu();
        Do("click GoToLocationScreen", "click GoToGame", "frames 45");
        // Halfway through the fade, alpha is about 0.5. The game scene appears only after 90
        // frames in all.
        Assert.InRange(Find<Image>("FadeAway").color.a, 0.4f, 0.6f);
        Assert.Null(Find<MainManager>());
        Do("frames 45");
        Assert.NotNull(Find<MainManager>());
    }

    [Fact]
    public void Cheats_add_money_and_wipe_progress()
    {
        PlayerPrefs.SetInt("Car_1_owned", 1);
        Menu();
        Do("click CheatMoney");
        Assert.Equal(5000, PlayerPrefs.GetInt("Score", 0));
        Do("click CheatReset");
        // A default of -1 coming back shows that the Score key was deleted, not set to zero.
        Assert.Equal(-1, PlayerPrefs.GetInt("Score", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("Car_1_owned", 0));
        Assert.NotNull(Find<Image>("LoadingBar"));
    }

    [Fact]
    public void Small_menu_parts_do_their_work()
    {
        Menu();
        Assert.Null(Find<DestroyOnLoadHz>());
        Assert.Null(Find<CheatActivatior>());
        var turntable = Find<ConstantRotation>().transform;
        // Samples the turntable's forward vector for 720 frames. Its sideways part peaks near
        // ±0.5.
        var sideways = Enumerable.Range(0, 720).Select(i => { Do("frames 1"); return (turntable.rotation * new Vector3(0, 0, 1)).x; }).ToList();
        Assert.InRange(sideways.Min(), -0.51f, -0.45f);
        Assert.InRange(sideways.Max(), 0.45f, 0.51f);
        Find<ShopManager>().fadeAwayScreen.SetActive(true);
        // Showing the fade screen raises the shop canvas to sorting order 1.
        Assert.Equal(1, Find<Canvas>("ShopManager").sortingOrder);
    }

    [Fact]
    public void Progress_is_there_after_a_new_start()
    {
        Menu();
        Do("click CheatMoney", "click GoToShopScreen", "click NextCar", "click BuyCar", "click UpgradeStat 1");
        Program.Start(prefs);
        Menu();
        // 5000 from the cheat, minus 2000 for the car and 106 for the upgrade, leaves 2894.
        Assert.Contains("ShopScore: 2894", Do("click GoToShopScreen"));
        Assert.Equal("Veloz", Text("CarName"));
        Assert.Equal(1 << 4, PlayerPrefs.GetInt("Stats_1", 0));
    }

    [Fact]
    public void Ads_and_analytics_calls_are_printed()
    {
        Menu();
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        Do("click CheatMoney", "click GoToShopScreen", "click NextCar", "click BuyCar");
        // Restores the console before asserting, so later output isn't captured.
        Console.SetOut(console);
        Assert.Contains("event: Buy Item, Veloz", output.ToString());
        Assert.Contains("ad: buyitem", output.ToString());
    }

    [Fact]
    public void Car_stats_code_gives_back_its_levels()
    {
        CarStats stats = new CarStats { accel = 3, mobil = 5, prestige = 2 }.Encode();
        Assert.Equal((3, 5, 2), (stats[0], stats[1], stats[2]));
        // Writing through index 7 is expected to change prestige.
        stats[7] = 9;
        Assert.Equal(9, stats.prestige);
    }
}
