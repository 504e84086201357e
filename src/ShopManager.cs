/*
 * Runs the shop, car choice and location choice between rounds, and keeps every lasting value in
 * PlayerPrefs. The Next, Previous, Buy and Upgrade methods write selection, score, ownership and
 * stat keys, then call RefreshAll. RefreshAll reloads all of these keys into arrays and calls
 * RefreshVisual, which updates the visible screen and places the chosen car at the chosen
 * location's start point. Cars and levels are 1-based in selectedCar and selectedLevel but 0-based
 * in the arrays and key names.
 */
using FyberPlugin;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using static CarsManager;

public class ShopManager : MonoBehaviour
{
    private static ShopManager _instance;
    public static ShopManager Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<ShopManager>();
            }
            return _instance;
        }
    }

    [Header("3D")]
    public GameObject[] allCars;
    public Transform[] allStarts;

    [Header("Screens")]
    public GameObject mainMenuScreen;
    public GameObject shopScreen;
    public GameObject locationsScreen;
    public GameObject fadeAwayScreen;

    #region SHOP_SCREEN
    [Header("ShopScreen")]
    public Text shopScore;
    public Text carName;
    public GameObject buyCarGroup;
    public Button buyCarButton;
    public Text carPrice;
    public GameObject prevCar;
    public GameObject nextCar;
    public StatView[] statViews;
    #endregion SHOP_SCREEN

    #region LOCATIONS_SCREEN
    [Header("Locations")]
    public Text locationsScore;
    public Text locationPrice;
    public Button buyLocationButton;
    public GameObject btnPlay;
    public GameObject buyLocationGroup;
    public GameObject prevLocation;
    public GameObject nextLocation;
    #endregion LOCATIONS_SCREEN

    int _score = 0;
    /// <summary>
    /// A display copy of the stored score; setting it updates both score labels but does not write
    /// PlayerPrefs.
    /// </summary>
    int score
    {
        get
        {
            return _score;
        }

        set
        {
            _score = value;
            shopScore.text = value.ToString();
            locationsScore.text = value.ToString();
        }
    }

    int defaultScore = 0;

    int selectedLevel;
    int selectedCar;

    bool[] ownedLevels;
    /// <summary>
    /// The price of level N sits at index N - 1.
    /// </summary>
    int[] levelCosts = new int[]
    {
        0,
        2000,
        3000,
        4000,
        5000,
        6000,
        7000,
    };

    bool[] ownedCars;
    int[] carCosts = new int[]
    {
        0,
        2000,
        3000,
        4000,
        5000,
        6000,
        7000,
        8000,
        9000,
        10000,
        11000,
        12000,
        13000,
        14000,
    };

    /// <summary>
    /// One row per stat, in the order acceleration, mobility, prestige; entry k is the price to
    /// raise a stat from level k to k + 1, so ten entries give a top level of 10.
    /// </summary>
    int[][] statCosts = new int[][]
    {
        new int[] {106, 211, 316, 421, 526, 631, 736, 841, 946, 1051},
        new int[] {106, 211, 316, 421, 526, 631, 736, 841, 946, 1051},
        new int[] {106, 211, 316, 421, 526, 631, 736, 841, 946, 1051},
    };

    CarStats[] carStats;

    string[] carNames = new string[]
    {
        "Tayra",
        "Veloz",
        "Taxar",
        "Hex",
        "Crusader",
        "Prospect",
        "Enigma",
        "Twister",
        "Desire",
        "Dominion",
        "Baron",
        "Union",
        "Vision",
        "Jazz",
    };

    void SwitchToScreen(GameObject target)
    {
        mainMenuScreen.SetActive(mainMenuScreen == target);
        shopScreen.SetActive(shopScreen == target);
        locationsScreen.SetActive(locationsScreen == target);
        fadeAwayScreen.SetActive(fadeAwayScreen == target);
    }

    void Awake()
    {
        // ShowMenu is set back to 1 at once, so a 0 written by MainManager.FadeAwayProcedure opens
        // the shop for one load only.
        bool flag = PlayerPrefs.GetInt("ShowMenu", 1) == 1;
        PlayerPrefs.SetInt("ShowMenu", 1);
        if (flag)
        {
            GoToMainMenu();
        }
        else
        {
            GoToShopScreen();
        }
    }

    public void GetReward()
    {
        // Adds 100 to the stored score; RefreshVisual reads it back into the labels.
        PlayerPrefs.SetInt("Score", score + 100);
        LANRIDORFlurry.Instance.pSetEventStr("Gold Earned Shop");
        RefreshVisual();
    }

    public void GoToMainMenu()
    {
        SwitchToScreen(mainMenuScreen);

        allCars.ToList().ForEach(car => car.SetActive(false));
    }

    public void GoToShopScreen()
    {
        SwitchToScreen(shopScreen);
        RefreshAll();
    }

    public void GoToLocationScreen()
    {
        SwitchToScreen(locationsScreen);
        RefreshAll();
    }

    public void GoToGame()
    {
        SwitchToScreen(fadeAwayScreen);
        RefreshAll();
    }

    public void StartGameProcedure()
    {
        LANRIDORFlurry.Instance.pSetEventStr("Start Level " + selectedLevel);
        SceneManager.LoadScene(1, LoadSceneMode.Single);
    }

    public void PreviousCar()
    {
        // No range check here: RefreshVisual hides prevCar at car 1 and nextCar at the last car,
        // which keeps the index in range. An unowned car is only previewed, because CarSelected
        // stays at the last owned car; RefreshVisual is used here since RefreshAll would reload
        // that stored choice and jump back.
        selectedCar--;
        if (ownedCars[selectedCar - 1])
        {
            PlayerPrefs.SetInt("CarSelected", selectedCar);
            RefreshAll();
        }
        else
        {
            RefreshVisual();
        }
    }

    public void NextCar()
    {
        selectedCar++;
        if (ownedCars[selectedCar - 1])
        {
            PlayerPrefs.SetInt("CarSelected", selectedCar);
            RefreshAll();
        }
        else
        {
            RefreshVisual();
        }
    }

    public void PreviousLocation()
    {
        // Same pattern as the car arrows, using LevelSelected and the location arrows.
        selectedLevel--;
        if (ownedLevels[selectedLevel - 1])
        {
            PlayerPrefs.SetInt("LevelSelected", selectedLevel);
            RefreshAll();
        }
        else
        {
            RefreshVisual();
        }
    }

    public void NextLocation()
    {
        selectedLevel++;
        if (ownedLevels[selectedLevel - 1])
        {
            PlayerPrefs.SetInt("LevelSelected", selectedLevel);
            RefreshAll();
        }
        else
        {
            RefreshVisual();
        }
    }

    public void BuyCar()
    {
        // No affordability check here; RefreshVisual leaves buyCarButton interactable only when
        // the score covers the price.
        PlayerPrefs.SetInt("CarSelected", selectedCar);
        PlayerPrefs.SetInt("Score", score - carCosts[selectedCar - 1]);
        PlayerPrefs.SetInt("Car_" + (selectedCar - 1) + "_owned", 1);

        LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Item", carNames[selectedCar - 1]);
        GBNHZshow.Instance.Show("buyitem");
        RefreshAll();
    }

    public void UpgradeStat(int index)
    {
        // The price is read at the current level, before the increment: acceleration at level 0
        // costs 106 and moves to level 1. Upgrade buttons are hidden at the top level, so the
        // index stays within statCosts.
        PlayerPrefs.SetInt("Score", score - statCosts[index][carStats[selectedCar - 1][index]]);
        ++carStats[selectedCar - 1][index];
        // All of a car's stats are stored as one int through Encode. RefreshAll reads them back
        // through CarStats' conversion from int.
        PlayerPrefs.SetInt("Stats_" + (selectedCar - 1), carStats[selectedCar - 1].Encode());

        LANRIDORFlurry.Instance.pSetEventNameKeyVal("Upgrade", 
            index == 0 ? "acceleration" : (index == 1 ? "mobility" : "prestige"),
            carStats[selectedCar - 1][index].ToString());
        GBNHZshow.Instance.Show("upgrade");

        RefreshAll();
    }

    public void BuyLocation()
    {
        PlayerPrefs.SetInt("LevelSelected", selectedLevel);
        PlayerPrefs.SetInt("Score", score - levelCosts[selectedLevel - 1]);
        PlayerPrefs.SetInt("Level_" + (selectedLevel - 1) + "_owned", 1);


        LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Location", selectedLevel.ToString());
        GBNHZshow.Instance.Show("buyloc");
        RefreshAll();
    }

    void RefreshAll()
    {
        selectedLevel = PlayerPrefs.GetInt("LevelSelected", 1);
        selectedCar = PlayerPrefs.GetInt("CarSelected", 1);

        ownedLevels = new bool[levelCosts.Length];
        for (int i = 0; i < ownedLevels.Length; i++)
        {
            // Keys are 0-based: level 1 is Level_0_owned, which defaults to owned.
            ownedLevels[i] = PlayerPrefs.GetInt("Level_" + i + "_owned", i == 0 ? 1 : 0) == 1;
        }

        ownedCars = new bool[allCars.Length];
        carStats = new CarStats[allCars.Length];
        for (int i = 0; i < allCars.Length; i++)
        {
            ownedCars[i] = PlayerPrefs.GetInt("Car_" + i + "_owned", i == 0 ? 1 : 0) == 1;
            // A car with no stored stats starts from the int 0.
            carStats[i] = PlayerPrefs.GetInt("Stats_" + i,
                0);
        }

        RefreshVisual();
    }

    void RefreshVisual()
    {
        // Always reloaded from PlayerPrefs, so any key written before this call shows up in the
        // labels.
        score = PlayerPrefs.GetInt("Score", defaultScore);

        // Only the visible screen's widgets are updated; the other screen is refreshed when it is
        // opened through RefreshAll.
        if (shopScreen.activeSelf)
        {
            carName.text = carNames[selectedCar - 1];
            buyCarGroup.SetActive(!ownedCars[selectedCar - 1]);
            carPrice.text = carCosts[selectedCar - 1].ToString();

            buyCarButton.interactable = (score >= carCosts[selectedCar - 1]);
            prevCar.SetActive(selectedCar > 1);
            nextCar.SetActive(selectedCar < allCars.Length);

            for (int i = 0; i < statViews.Length; i++)
            {
                bool hasIt = ownedCars[selectedCar - 1];
                int statLevel = carStats[selectedCar - 1][i];
                int maxLevel = statCosts[i].Length;
                // At the top level the cost is passed as 0, and StatView then hides the upgrade
                // button.
                int upgradeCost = (statLevel < maxLevel) ? statCosts[i][statLevel] : 0;
                bool enoughMoney = (score >= upgradeCost);
                statViews[i].ShowData(hasIt, statLevel, maxLevel, upgradeCost, enoughMoney);
            }
        }

        if (locationsScreen.activeSelf)
        {
            locationPrice.text = levelCosts[selectedLevel - 1].ToString();
            btnPlay.SetActive(ownedLevels[selectedLevel - 1]);

            buyLocationButton.interactable = (score >= levelCosts[selectedLevel - 1]);
            buyLocationGroup.SetActive(!ownedLevels[selectedLevel - 1]);
            prevLocation.SetActive(selectedLevel > 1);
            nextLocation.SetActive(selectedLevel < allStarts.Length);
        }

        // Exactly one car stays active; it is moved to the start point of the selected level with
        // zero rotation.
        for (int i = 0; i < allCars.Length; i++)
        {
            allCars[i].SetActive(selectedCar - 1 == i);
        }

        allCars[selectedCar - 1].transform.position = allStarts[(selectedLevel - 1)].transform.position;
        allCars[selectedCar - 1].transform.rotation = Quaternion.Euler(Vector3.zero);
        // The camera target is told whether the locations screen is showing.
        allCars[selectedCar - 1].GetComponentInChildren<CameraLerpTarget>().FocusLocationView(locationsScreen.activeSelf);
    }

    // cheats
    public void CheatReset()
    {
        // Removes every key this class writes except ShowMenu, then reloads scene 0 so the shop
        // starts from its defaults.
        PlayerPrefs.DeleteKey("Score");
        PlayerPrefs.DeleteKey("CarSelected");
        PlayerPrefs.DeleteKey("LevelSelected");
        for (int i = 0; i < allCars.Length; i++)
        {
            PlayerPrefs.DeleteKey($"Car_{ i }_owned");
            PlayerPrefs.DeleteKey($"Stats_{ i }");
        }
        for (int i = 0; i < levelCosts.Length; i++)
        {
            PlayerPrefs.DeleteKey($"Level_{ i }_owned");
        }
        PlayerPrefs.Save();
        SceneManager.LoadScene(0, LoadSceneMode.Single);
    }

    public void CheatMoney()
    {
        // The setter updates the labels, and the next line stores the new value.
        score += 5000;
        PlayerPrefs.SetInt("Score", score);
    }
}
