/*
 * Builds the two scenes, menu and game, out of the game's components and wires their fields by
 * hand. Register maps index 0 to Menu and 1 to Game for the engine to call. While a scene is
 * built, components get no Awake or OnEnable until the whole build ends. Buttons are named objects
 * whose clicks call the managers' public methods, and those names are what the console's click
 * command matches. Worlds, the location and the damage label become prefabs kept out of the scene.
 * Both scenes make one car per name in carNames, in the same order, so a car index means the same
 * car in either.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.Water;

/// <summary>
/// Builds scene 0 (menu) and scene 1 (game) from the game's classes, with their fields wired as
/// the scene files would have them. Art is left out: a car is an empty object with its components.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The order is the car index used by ShopManager.allCars and CarsManager.cars.
    /// </summary>
    public static readonly string[] carNames =
    {
        "Tayra", "Veloz", "Taxar", "Hex", "Crusader", "Prospect", "Enigma",
        "Twister", "Desire", "Dominion", "Baron", "Union", "Vision", "Jazz",
    };

    public static void Register()
    {
        Engine.scenes[0] = Menu;
        Engine.scenes[1] = Game;
    }

    /// <summary>
    /// A new object starts as a root. Parenting with worldPositionStays false keeps its local
    /// position at zero under the parent.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name, types);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// The RectTransform becomes the object's transform. When T is RectTransform itself, as for the
    /// bars' filled parts, only one is made and GetComponent returns that transform.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component
    {
        return Make(name, parent, typeof(RectTransform), typeof(T)).GetComponent<T>();
    }

    static Button Click(string name, Transform parent, UnityAction call)
    {
        var button = Add<Button>(name, parent);
        button.onClick.AddListener(call);
        return button;
    }

    /// <summary>
    /// With a null call the event has no listener, so invoking it does nothing.
    /// </summary>
    static UnityEvent Event(UnityAction call)
    {
        var unityEvent = new UnityEvent();
        if (call != null)
            unityEvent.AddListener(call);
        return unityEvent;
    }

    static EventBlinker Blinker(string name, Transform parent, UnityAction onFullEclipse, UnityAction onBlinkEnd)
    {
        // The Image on a blinker makes Show print it as a darkness value.
        var blinker = Make(name, parent, typeof(RectTransform), typeof(Image), typeof(EventBlinker)).GetComponent<EventBlinker>();
        blinker.OnFullEclipse = Event(onFullEclipse);
        blinker.OnBlinkEnd = Event(onBlinkEnd);
        return blinker;
    }

    static GameObject Canvas(string name, params Type[] types)
    {
        // Any extra types are added after the canvas parts, for example ShopManager or MainManager
        // on the screen root.
        var go = Make(name, null, new[] { typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler) }.Concat(types).ToArray());
        go.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
        return go;
    }

    /// <summary>
    /// A prefab of parts, each listing `count` placements of small prefabs.
    /// </summary>
    static GameObject World(string name, params int[] counts)
    {
        var world = Make(name, null);
        for (int part = 0; part < counts.Length; part++)
        {
            // Each part gets its own empty piece prefab to place.
            var piece = Make("Piece" + part, null);
            Engine.MakePrefab(piece);
            var parent = Make("Part" + part, world.transform).AddComponent<ParentManager>();
            // Placements fill rows of 20 spaced 10 apart, with the rows starting at z 100. For
            // example, i = 45 stands at x 50, z 120, turned 315 degrees about y.
            parent.childsInfo = Enumerable.Range(0, counts[part]).Select(i => new ParentManager.ChildInfo
            {
                prefab = piece.transform,
                position = new Vector3(i % 20 * 10, 0, 100 + i / 20 * 10),
                rotation = Quaternion.Euler(0, i * 7, 0),
                scale = Vector3.one,
            }).ToArray();
        }
        // Removing the root from the scene takes all its parts with it, since they sit under it.
        Engine.MakePrefab(world);
        return world;
    }

    static LoadingManager Loader(GameObject genericBase, GameObject location)
    {
        var loader = Make("LoadingManager", null).AddComponent<LoadingManager>();
        loader.genericBase = genericBase;
        loader.location = location;
        // The loading panel is a canvas of its own, a root beside the LoadingManager.
        loader.panelLoading = Canvas("LoadingPanel");
        loader.txtLoading = Add<Text>("LoadingText", loader.panelLoading.transform);
        loader.loadingProgress = Add<Image>("LoadingBar", loader.panelLoading.transform);
        return loader;
    }

    /// <summary>
    /// With a null parent, the coordinates are world positions.
    /// </summary>
    static Transform Place(string name, Transform parent, float x, float y, float z)
    {
        var t = Make(name, parent).transform;
        t.localPosition = new Vector3(x, y, z);
        return t;
    }

    static void Menu()
    {
        var shopObject = Canvas("ShopManager", typeof(ShopManager));
        var shop = shopObject.GetComponent<ShopManager>();
        var ui = shopObject.transform;

        // Seven menu starts, 200 apart along x, from Start1 at x 0 to Start7 at x 1200.
        shop.allStarts = Enumerable.Range(1, 7).Select(i => Place("Start" + i, null, (i - 1) * 200, 0, 0)).ToArray();
        shop.allCars = carNames.Select(name =>
        {
            var car = Make(name, null);
            var target = Make("CameraLerpTarget", car.transform).AddComponent<CameraLerpTarget>();
            target.carView = Place("CarView", car.transform, 3, 1.5f, -6);
            target.locationView = Place("LocationView", car.transform, 0, 20, -60);
            // Cars start inactive, so no car shows and none of their behaviours wake until one is
            // switched on.
            car.SetActive(false);
            return car;
        }).ToArray();

        var main = shop.mainMenuScreen = Make("MainMenu", ui, typeof(RectTransform));
        Click("GoToShopScreen", main.transform, shop.GoToShopScreen);
        Click("GoToLocationScreen", main.transform, shop.GoToLocationScreen);
        Click("CheatMoney", main.transform, shop.CheatMoney);
        Click("CheatReset", main.transform, shop.CheatReset);

        var shopScreen = (shop.shopScreen = Make("ShopScreen", ui, typeof(RectTransform))).transform;
        shop.shopScore = Add<Text>("ShopScore", shopScreen);
        shop.carName = Add<Text>("CarName", shopScreen);
        shop.prevCar = Click("PreviousCar", shopScreen, shop.PreviousCar).gameObject;
        shop.nextCar = Click("NextCar", shopScreen, shop.NextCar).gameObject;
        shop.buyCarGroup = Make("BuyCarGroup", shopScreen, typeof(RectTransform));
        shop.carPrice = Add<Text>("CarPrice", shop.buyCarGroup.transform);
        shop.buyCarButton = Click("BuyCar", shop.buyCarGroup.transform, shop.BuyCar);
        shop.statViews = new[] { "Accel", "Mobil", "Prestige" }.Select((name, index) =>
        {
            var view = Add<StatView>(name, shopScreen);
            view.bar = Add<WidthBar>(name + "Bar", view.transform);
            view.bar.filled = Add<RectTransform>(name + "Filled", view.bar.transform);
            view.bar.widthAtFull = 200;
            // Each stat view passes its position (0 Accel, 1 Mobil, 2 Prestige) to UpgradeStat.
            // The button is named after that number, for example "UpgradeStat 2".
            view.buttonUpgrade = Click("UpgradeStat " + index, view.transform, () => shop.UpgradeStat(index));
            view.textCostUpgrade = Add<Text>(name + "Cost", view.transform);
            var max = Add<Text>(name + "Max", view.transform);
            max.text = "MAX";
            view.maxUpgrade = max.gameObject;
            return view;
        }).ToArray();
        Click("GetReward", shopScreen, shop.GetReward);
        Click("GoToMainMenu", shopScreen, shop.GoToMainMenu);

        var locations = (shop.locationsScreen = Make("LocationsScreen", ui, typeof(RectTransform))).transform;
        shop.locationsScore = Add<Text>("LocationsScore", locations);
        shop.prevLocation = Click("PreviousLocation", locations, shop.PreviousLocation).gameObject;
        shop.nextLocation = Click("NextLocation", locations, shop.NextLocation).gameObject;
        shop.buyLocationGroup = Make("BuyLocationGroup", locations, typeof(RectTransform));
        shop.locationPrice = Add<Text>("LocationPrice", shop.buyLocationGroup.transform);
        shop.buyLocationButton = Click("BuyLocation", shop.buyLocationGroup.transform, shop.BuyLocation);
        shop.btnPlay = Click("GoToGame", locations, shop.GoToGame).gameObject;
        // Both the shop and location screens have a GoToMainMenu button. Only the one on the
        // active screen can be found by name.
        Click("GoToMainMenu", locations, shop.GoToMainMenu);

        // When the fade reaches full darkness, it calls StartGameProcedure. Its end of blink calls
        // nothing.
        var fade = Blinker("FadeAway", ui, shop.StartGameProcedure, null);
        fade.gameObject.AddComponent<IncCanvasSortOrderOnEnable>();
        shop.fadeAwayScreen = fade.gameObject;
        // The whole shop canvas starts inactive. MenuInit is given it along with the menu camera.
        shopObject.SetActive(false);

        var camera = Make("MenuCamera", null, typeof(Camera), typeof(LerpingCamera));
        var lerping = camera.GetComponent<LerpingCamera>();
        lerping.defaultTr = Place("CameraDefault", null, 0, 3, -10);
        lerping.lerpSpeed = 2;
        var menuInit = Make("MenuInit", null).AddComponent<MenuInit>();
        menuInit.shopManager = shopObject;
        menuInit.lerpingCamera = camera.GetComponent<Camera>();

        // A world of three parts with 400, 300 and 300 placements, and no location.
        Loader(World("World", 400, 300, 300), null);

        var turntable = Make("Turntable", null).AddComponent<ConstantRotation>();
        turntable.yRotMin = -30;
        turntable.yRotMax = 30;
        turntable.rotSpeed = 10;
        Make("AdBanner", null).AddComponent<DestroyOnLoadHz>();
        Make("CheatPanel", null).AddComponent<CheatActivatior>();
    }

    static Collider Box(string name, Transform parent, Vector3 position, Vector3 size, string tag)
    {
        // The collider sits on its own child object, so the tag set below is that object's tag.
        var box = Make(name, parent).AddComponent<Collider>();
        box.transform.localPosition = position;
        box.size = size;
        box.gameObject.tag = tag;
        return box;
    }

    /// <summary>
    /// Roads under the seven starts, GameOver terrain beside them, and water with nothing under it.
    /// </summary>
    static GameObject Location()
    {
        var location = Make("Location", null);
        // Each road is centred under a level start, 20 wide and 60 long from z -30 to 30, with its
        // top at y 0.
        for (int i = 0; i < 7; i++)
            Box("Road" + (i + 1), location.transform, new Vector3(i * 200, -0.5f, 0), new Vector3(20, 1, 60), "Untagged");
        // The terrain spans x -100 to 1300 and z 30 to 170. It begins where the roads end, and its
        // GameOver tag on a solid collider is what the crash command looks for.
        Box("Terrain", location.transform, new Vector3(600, -0.5f, 100), new Vector3(1400, 1, 140), "GameOver");
        // The obstacle stands on the first road near its far end. The hit command finds it by this
        // name.
        Box("Obstacle", location.transform, new Vector3(0, 1, 25), new Vector3(4, 2, 1), "Untagged");
        var water = Make("Water", location.transform).AddComponent<WaterStandart>();
        water.transform.localPosition = new Vector3(600, 0, -150);
        // The trigger lies 3 below the water, from z -240 to -60 in the location's frame. It is
        // the only GameOver trigger, which is how the fall command tells it from the terrain.
        Box("WaterGameOver", water.transform, new Vector3(0, -3, 0), new Vector3(1400, 4, 180), "GameOver").isTrigger = true;
        Engine.MakePrefab(location);
        return location;
    }

    static void Game()
    {
        var cameras = Make("CameraManager", null).AddComponent<CameraManager>();
        // All three cameras carry the MainCamera tag.
        cameras.cameras = new[] { "FrontCamera", "ChaseCamera", "TopCamera" }.Select(name =>
        {
            var camera = Make(name, null, typeof(Camera), typeof(RCCCarCamera));
            camera.tag = "MainCamera";
            return camera.GetComponent<RCCCarCamera>();
        }).ToArray();

        var cars = Make("CarsManager", null).AddComponent<CarsManager>();
        // Level starts have the same x positions as the roads and the menu starts.
        cars.starts = Enumerable.Range(1, 7).Select(i => Place("LevelStart" + i, cars.transform, (i - 1) * 200, 0, 0)).ToArray();
        cars.offset = new Vector3(0, 1, 0);
        cars.cars = carNames.Select(name =>
        {
            // Engine.Send gives collisions and triggers to every behaviour on this object, so the
            // controller and TriggerDetector both receive them.
            var car = Make(name, cars.transform, typeof(Rigidbody), typeof(RCCCarControllerV2), typeof(TriggerDetector));
            var controller = car.GetComponent<RCCCarControllerV2>();
            controller.FrontLeftWheelCollider = Make("WheelFL", car.transform).AddComponent<WheelCollider>();
            controller.FrontRightWheelCollider = Make("WheelFR", car.transform).AddComponent<WheelCollider>();
            controller.RearLeftWheelCollider = Make("WheelRL", car.transform).AddComponent<WheelCollider>();
            controller.RearRightWheelCollider = Make("WheelRR", car.transform).AddComponent<WheelCollider>();
            var center = Place("Center", car.transform, 0, 0.5f, 0).gameObject.AddComponent<EndGameCarCenter>();
            center.endCamera = Place("EndCamera", center.transform, 0, 3, -8).gameObject.AddComponent<Camera>();
            // The end camera starts inactive, so Show does not list it.
            center.endCamera.gameObject.SetActive(false);
            return car;
        }).ToArray();

        var mainObject = Canvas("MainManager", typeof(MainManager));
        var main = mainObject.GetComponent<MainManager>();
        var ui = mainObject.transform;
        main.carsManager = cars;
        main.controls = Make("Controls", ui, typeof(RectTransform));
        Click("SwitchToNext", main.controls.transform, cameras.SwitchToNext);

        var inGame = (main.inGameScreen = Make("InGameScreen", ui, typeof(RectTransform))).transform;
        Click("ToPause true", inGame, () => main.ToPause(true));
        for (int level = 1; level <= 7; level++)
        {
            // A lambda would share the loop's single level variable, which is 8 once the loop
            // ends. Without this copy, every button would call SelectLevelN(8).
            int chosen = level;
            Click("SelectLevelN " + level, inGame, () => main.SelectLevelN(chosen));
        }

        var pause = (main.pauseScreen = Make("PauseScreen", ui, typeof(RectTransform))).transform;
        Click("ToPause false", pause, () => main.ToPause(false));
        LeaveButtons(main, pause);
        var clipping = Add<ClippingPaneSettings>("ClipPanel", pause);
        // The clipping panel works on the first camera, FrontCamera.
        clipping.targetCam = cameras.cameras[0].GetComponent<Camera>();
        clipping.nearPaneText = Add<Text>("NearText", clipping.transform);
        clipping.farPaneText = Add<Text>("FarText", clipping.transform);
        // With no prefix, the buttons are named like "Near01 true" and "Far100 false".
        StepButtons("", clipping.transform, clipping.Near001, clipping.Near01, clipping.Far10, clipping.Far100);
        var waterPanel = Add<WaterSettings>("WaterPanel", pause);
        waterPanel.ClipText = Add<Text>("WaterClipText", waterPanel.transform);
        StepButtons("Water ", waterPanel.transform, waterPanel.Near001, waterPanel.Near01, waterPanel.Far10, waterPanel.Far100);

        var afterGame = (main.afterGameScreen = Make("AfterGameScreen", ui, typeof(RectTransform))).transform;
        Blinker("AfterGameBlink", afterGame, main.EclipseProcedure, main.BlinkEndProcedure);
        main.afterGameScoreBoard = Make("ScoreBoard", afterGame, typeof(RectTransform));
        main.afterGameRoundScore = Add<Text>("RoundScore", main.afterGameScoreBoard.transform);
        main.afterGameTotalScore = Add<Text>("TotalScore", main.afterGameScoreBoard.transform);
        main.afterGameButtons = Make("AfterGameButtons", afterGame, typeof(RectTransform));
        LeaveButtons(main, main.afterGameButtons.transform);

        main.fadeAwayScreen = Blinker("FadeAway", ui, main.FadeAwayProcedure, null).gameObject;

        var label = Make("DamageLabel", null, typeof(RectTransform), typeof(DamageScore), typeof(Text));
        label.GetComponent<DamageScore>().targetText = label.GetComponent<Text>();
        Engine.MakePrefab(label);
        main.damageNotificationPrefab = label;
        main.endGameWater = Place("EndGameWater", null, 600, 2, -60);
        main.endGameTerra = Place("EndGameTerra", null, 600, 1, 100);

        // Decorations come in two parts, and the location prefab is passed as well.
        Loader(World("Decorations", 120, 80), Location());
    }

    static void LeaveButtons(MainManager main, Transform parent)
    {
        Click("GoToShop", parent, main.GoToShop);
        Click("GoToMenu", parent, main.GoToMenu);
        Click("GoToRestart", parent, main.GoToRestart);
    }

    /// <summary>
    /// Two buttons a step, true adds and false takes away.
    /// </summary>
    static void StepButtons(string prefix, Transform parent, params Action<bool>[] steps)
    {
        // Each step gives two buttons named by prefix, method name and direction, for example
        // "Water Far10 true" calling Far10(true). A foreach variable is fresh on each pass, so
        // each lambda keeps its own step and direction.
        foreach (var step in steps)
        {
            foreach (bool increase in new[] { true, false })
                Click(prefix + step.Method.Name + " " + increase.ToString().ToLower(), parent, () => step(increase));
        }
    }
}
