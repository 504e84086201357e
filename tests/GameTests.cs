/*
 * These tests drive whole rounds through text commands and check the state the host exposes. Prefs
 * are written before the scene loads, and the scene picks them up as it builds. A hit's relative
 * speed sets the money it earns, and a crash ends the round. The tests cover car placement, money
 * per hit, pausing, cycling the cameras, the end-of-round board, leaving and restarting, and the
 * clip-plane panels.
 */
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

public class GameTests : GameTest
{
    /// <summary>
    /// CarSelected counts from 1 and the cars list from 0, so CarSelected 2 gives cars[1], the car
    /// named Veloz.
    /// </summary>
    static GameObject Car()
    {
        return Find<CarsManager>().cars[MainManager.Instance.GetSelectedCar() - 1];
    }

    [Fact]
    public void Loading_the_level_places_the_selected_car_with_its_upgrades()
    {
        PlayerPrefs.SetInt("CarSelected", 2);
        PlayerPrefs.SetInt("LevelSelected", 2);
        // This packs 3, 5 and 2 into separate four-bit fields: 768 + 80 + 2 = 850.
        PlayerPrefs.SetInt("Stats_1", (3 << 8) + (5 << 4) + 2);
        UnityEngine.SceneManagement.SceneManager.LoadScene(1, UnityEngine.SceneManagement.LoadSceneMode.Single);
        // After three frames the scene is only partly built: the front camera's far plane is still
        // 0 and there is no CarsManager. Thirteen more frames finish it.
        Do("frames 3");
        Assert.Equal(0, Find<Camera>("FrontCamera").farClipPlane);
        Assert.Null(Find<CarsManager>());
        Do("frames 13");
        Assert.Equal(1000, Find<Camera>("FrontCamera").farClipPlane);
        Assert.NotNull(Find<UnityStandardAssets.Water.WaterStandart>());
        Assert.True(MainManager.Instance.controls.activeSelf && MainManager.Instance.inGameScreen.activeSelf);
        var car = Car();
        Assert.Equal("Veloz", car.name);
        // Level 2 starts at x 200; level 3, tested below, starts at x 400.
        Near(new Vector3(200, 1, 0), car.transform.position);
        var controller = car.GetComponent<RCCCarControllerV2>();
        Assert.Equal((2600f, 1800f, 45f, 11f), (controller.engineTorque, controller.brake, controller.steerAngle, controller.highspeedsteerAngle));
        Assert.Equal(0.265f, controller.RearLeftWheelCollider.sidewaysFriction.stiffness, 4);
        Assert.Equal(2f, MainManager.Instance.carsManager.GetPrestige());
        Assert.Same(car.transform, Find<RCCCarCamera>().playerCar);
    }

    [Fact]
    public void A_hit_earns_money_with_a_rising_label_that_goes()
    {
        Game();
        // At the default level and prestige a speed-40 hit earns 8.
        Assert.Contains("DamageLabel: +8", Do("hit 40"));
        var label = Find<DamageScore>().GetComponent<RectTransform>();
        float y = label.anchoredPosition.y;
        Do("frames 60");
        // The label rises 75 units in 60 frames and is gone after 60 more. The crash then saves
        // the round's 8 into Score.
        Assert.Equal(y + 75, label.anchoredPosition.y, 0);
        Do("frames 60");
        Assert.Null(Find<DamageScore>());
        Do("crash");
        Assert.Equal(8, PlayerPrefs.GetInt("Score", 0));
    }

    [Fact]
    public void Money_per_hit_follows_level_divider_and_prestige_and_drops_less_than_one()
    {
        PlayerPrefs.SetInt("Stats_0", 4);
        PlayerPrefs.SetInt("LevelSelected", 3);
        Game();
        // With Stats_0 at 4 and level 3, the same speed-40 hit earns 4 instead of 8.
        Assert.Contains("DamageLabel: +4", Do("hit 40"));
        PlayerPrefs.SetInt("Stats_0", 0);
        Do("click SelectLevelN 4", "frames 1");
        Do("hit 39");
        // At level 4 with Stats_0 back at 0, the speed-39 hit earns less than one and makes no
        // label. Only the label from the earlier hit remains, while speed 40 earns exactly 1.
        Assert.Single(Object.FindObjectsOfType<DamageScore>());
        Assert.Contains("DamageLabel: +1", Do("hit 40"));
    }

    [Fact]
    public void No_money_while_paused_or_after_game_over()
    {
        Game();
        // The hit is made while paused and a second hit comes after the crash; neither one counts,
        // so the crash saves a round worth 0.
        Do("click ToPause true", "hit 100", "click ToPause false", "crash", "hit 100");
        Assert.Null(Find<DamageScore>());
        Assert.Equal(0, PlayerPrefs.GetInt("Score", 0));
    }

    [Fact]
    public void Switching_cameras_wraps_after_the_last()
    {
        Game();
        Assert.Contains("camera ChaseCamera", Do("click SwitchToNext"));
        Do("click SwitchToNext");
        // Three presses starting from FrontCamera lead back to it.
        string shown = Do("click SwitchToNext");
        Assert.Contains("camera FrontCamera", shown);
        Assert.DoesNotContain("TopCamera", shown);
    }

    [Fact]
    public void Pause_stops_time_and_hides_controls()
    {
        Game();
        Do("click ToPause true");
        Assert.Equal(0, Time.timeScale);
        Assert.False(MainManager.Instance.controls.activeSelf);
        Do("click ToPause false");
        Assert.Equal(1, Time.timeScale);
        Assert.True(MainManager.Instance.controls.activeSelf);
    }

    [Fact]
    public void Game_over_saves_the_round_and_the_board_counts_it_up()
    {
        PlayerPrefs.SetInt("Score", 100);
        Game();
        // The two hits earn 8 and 12, so Score goes from 100 to 120. The second crash adds nothing
        // more.
        Do("hit 40", "hit 60", "crash", "crash");
        Assert.Equal(120, PlayerPrefs.GetInt("Score", 0));
        // The screen is dark at frame 89, and on frame 90 the end camera takes over.
        Assert.Contains("AfterGameBlink: dark", Do("frames 89"));
        string eclipse = Do("frames 1");
        Assert.Contains("camera EndCamera", eclipse);
        Assert.Contains("car Tayra at (600.0, 1.0, 100.0)", eclipse);
        Do("frames 90", "frames 40");
        // The board counts up hit by hit: round 8 and total 108 first, then 20 and 120 twenty
        // frames later. Twenty frames after that the restart button appears.
        Assert.Equal(("8", "108"), (Text("RoundScore"), Text("TotalScore")));
        Do("frames 20");
        Assert.Equal(("20", "120"), (Text("RoundScore"), Text("TotalScore")));
        Assert.Contains("[GoToRestart]", Do("frames 20"));
    }

    [Fact]
    public void A_fall_into_the_water_ends_at_the_level_start()
    {
        Game();
        // Ninety-five frames after the fall the car is back at the start, and its EndGameCarCenter
        // is set to rotate.
        Do("fall", "frames 95");
        Near(new Vector3(0, 1, 0), Car().transform.position);
        Assert.True(Car().GetComponentInChildren<EndGameCarCenter>().mustRotate);
    }

    [Fact]
    public void The_place_under_the_car_is_terra_start_or_water()
    {
        Game();
        var cars = Find<CarsManager>();
        Assert.Equal(EndGamePlace.START, cars.GetPlayersPlace());
        Car().transform.position = new Vector3(600, 1, 100);
        Assert.Equal(EndGamePlace.TERRA, cars.GetPlayersPlace());
        Car().transform.position = new Vector3(600, -3, -150);
        // A car lower down and off to the side stands over water rather than land.
        Assert.Equal(EndGamePlace.WATER, cars.GetPlayersPlace());
    }

    [Theory]
    [InlineData("GoToShop", "ShopScreen")]
    [InlineData("GoToMenu", "MainMenu")]
    public void Leaving_fades_into_the_menu_on_the_chosen_screen(string button, string screen)
    {
        Game();
        // The 90 frames cover the fade and the 20 frames let the menu scene build, after which
        // exactly one of the two screens is active.
        Do("click ToPause true", "click " + button, "frames 90", "frames 20");
        var shop = Find<ShopManager>();
        Assert.Equal(new[] { screen }, new[] { shop.mainMenuScreen, shop.shopScreen }.Where(s => s.activeSelf).Select(s => s.name));
        Assert.Equal(1, PlayerPrefs.GetInt("ShowMenu", 1));
    }

    [Fact]
    public void Restart_loads_the_game_scene_again()
    {
        Game();
        var old = MainManager.Instance;
        // A new MainManager instance shows that the game scene was built again rather than kept.
        Do("click ToPause true", "click GoToRestart", "frames 90", "frames 16");
        Assert.NotSame(old, MainManager.Instance);
        Assert.True(MainManager.Instance.inGameScreen.activeSelf);
    }

    [Fact]
    public void Choosing_a_level_takes_the_car_to_its_start()
    {
        Game();
        Car().GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 5, 0);
        Do("click SelectLevelN 3");
        Near(new Vector3(400, 1, 0), Car().transform.position);
        // Choosing a level also clears the spin that was set before.
        Assert.Equal(Vector3.zero, Car().GetComponent<Rigidbody>().angularVelocity);
    }

    [Fact]
    public void Clip_plane_panel_steps_the_first_camera()
    {
        Game();
        Do("click ToPause true", "click Near01 true", "click Near001 false", "click Far100 false", "click Far10 true");
        // Near: 0.3 + 0.1 - 0.01 = 0.39. Far: 1000 - 100 + 10 = 910. The labels show both with two
        // decimals.
        Assert.Equal(0.39f, Find<Camera>("FrontCamera").nearClipPlane, 4);
        Assert.Equal(910f, Find<Camera>("FrontCamera").farClipPlane);
        Assert.Equal(("0.39", "910.00"), (Text("NearText"), Text("FarText")));
    }

    [Fact]
    public void Water_panel_steps_the_water_clip_offset()
    {
        Game();
        Do("click ToPause true", "click Water Far10 true", "click Water Near001 false");
        // The offset starts at 0.07, so 0.07 + 10 - 0.01 = 10.06.
        Assert.Equal(10.06f, Find<UnityStandardAssets.Water.WaterStandart>().clipPlaneOffset, 4);
        Assert.Equal("10.06", Text("WaterClipText"));
    }
}
