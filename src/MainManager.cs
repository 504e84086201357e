/*
 * Drives one round of play: starting it, scoring damage, pausing, and the game-over sequence
 * before leaving the scene. GoToGame, which LoadingManager calls when loading ends, shows the
 * in-game screen and clears the round's scores. scoreForDamage turns each hit into points, shows a
 * floating label and records the value. InitializeGameOver saves the new total at once, and
 * EndGameScores later replays the recorded values while counting the old total up to it. The GoTo
 * methods only show the fade screen and set the flags that FadeAwayProcedure reads to choose a
 * scene.
 */
using FyberPlugin;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainManager : MonoBehaviour
{
    private static MainManager _instance;
    /// <summary>
    /// Looked up with FindObjectOfType on first use and then cached.
    /// </summary>
    public static MainManager Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<MainManager>();
            }
            return _instance;
        }
    }

    public CarsManager carsManager;
    public GameObject controls;

    public GameObject inGameScreen;
    public GameObject pauseScreen;
    public GameObject afterGameScreen;
    public GameObject fadeAwayScreen;

    public GameObject afterGameScoreBoard;
    public Text afterGameRoundScore;
    public Text afterGameTotalScore;
    public GameObject afterGameButtons;

    public GameObject damageNotificationPrefab;
    public Transform endGameWater;
    public Transform endGameTerra;

    int defaultScore = 0;

    /// <summary>
    /// Indexed by selectedCar - 1, with one entry per car; damage is divided by this value times
    /// the level's entry.
    /// </summary>
    int[] carScoreDividers = new int[]
    {
        1,
        1,
        1,
        1,
        1,
        1,
        1,
        1,
        1,
        1,
        1,
        1,
        1,
        1,
    };

    /// <summary>
    /// Indexed by selectedLevel - 1, so levels run from 1 to 7.
    /// </summary>
    int[] levelScoreDividers = new int[]
    {
        5,
        5,
        16,
        40,
        16,
        8,
        30,
    };

    EndGamePlace finishPlace;

    int selectedLevel;
    int selectedCar;

    int roundMoney = 0;
    int oldScore = 0;
    List<int> scoreValues;

    void Awake()
    {
        selectedLevel = PlayerPrefs.GetInt("LevelSelected", 1);
        selectedCar = PlayerPrefs.GetInt("CarSelected", 1);

        ActivateCars(false);
        ActivateControls(false);
        // Passing null hides all four screens, since none of them equals null.
        SwitchToScreen(null);
	}

    public void scoreForDamage(float damage, Vector3 contactPoint)
	{
        if (!inGameScreen.activeSelf)
        {
            return;
        }

        // compute score
        int score = (int)(damage / (carScoreDividers[(selectedCar - 1)] * levelScoreDividers[(selectedLevel - 1)])
            + PrestigeModifier());
		// Score is damage over the two dividers plus half the car's prestige, truncated: 100
		// damage on level 3 (divider 16) with prestige 2 gives 6.25 + 1 = 7.25, so 7. A hit worth
		// less than 1 gives 0 and leaves no label and no record.
		if (score == 0)
        {
            return;
        }

        // instantiate label prefab showing damage
        GameObject notification = Instantiate<GameObject>(damageNotificationPrefab, (inGameScreen.activeSelf)
            ? inGameScreen.transform
            : afterGameScreen.transform, false);

        // setup label prefab to appear at contact point
        RectTransform trans = notification.transform as RectTransform;
        DamageScore damage_score = notification.GetComponent<DamageScore>();
        Vector2 pointInScreen = Camera.main.WorldToScreenPoint(contactPoint);

        trans.position = pointInScreen;
        damage_score.SetText("+" + score.ToString());
        damage_score.timeToLive = 2.0f;
        damage_score.distToTravel = 150;

        // add this earned value to the round money
        roundMoney += score;

        // scoreValues is created in GoToGame, which also shows the in-game screen this method
        // requires; EndGameScores replays these values later.
        scoreValues.Add(score);
    }

    Vector2 beforeLastViewportPoint = Vector2.zero;
    Vector2 lastViewportPoint = Vector2.zero;
    /// <summary>
    /// Replays one recorded score on the after-game screen at a random spot and adds it to both
    /// displayed totals; oldScore here still holds the total from before the round, so the replay
    /// counts up to the value already saved.
    /// </summary>
    public void fakeScoreForDamage(int score)
    {
        GameObject notification = Instantiate<GameObject>(damageNotificationPrefab, afterGameScreen.transform, false);

        // setup label prefab to appear at a random point
        RectTransform trans = notification.transform as RectTransform;
        DamageScore damage_score = notification.GetComponent<DamageScore>();
        Vector2 referenceResolution = FindObjectOfType<CanvasScaler>().referenceResolution;

        float cX;
        // Each coordinate is rerolled until it lies at least 0.1 from both of the last two labels
        // on that axis; the ranges, 0.65 wide for x and 0.5 for y, always leave room outside the
        // two excluded bands of 0.2 each.
        do { cX = UnityEngine.Random.Range(0.25f, 0.9f); }
        while (Mathf.Abs(cX - lastViewportPoint.x) < 0.1f || Mathf.Abs(cX - beforeLastViewportPoint.x) < 0.1f);

        float cY;
        do { cY = UnityEngine.Random.Range(0.2f, 0.7f); }
        while (Mathf.Abs(cY - lastViewportPoint.y) < 0.1f || Mathf.Abs(cY - beforeLastViewportPoint.y) < 0.1f);

        Vector2 viewportPoint = new Vector2(cX, cY);

        beforeLastViewportPoint = lastViewportPoint;
        lastViewportPoint = viewportPoint;

        // The point is a fraction of the canvas reference resolution: (0.5, 0.4) on 1920 by 1080
        // gives (960, 432).
        trans.anchoredPosition = new Vector2(referenceResolution.x * viewportPoint.x, referenceResolution.y * viewportPoint.y);
        damage_score.SetText("+" + score.ToString());
        damage_score.timeToLive = 1.0f;
        damage_score.distToTravel = 150;

        roundMoney += score;
        oldScore += score;
        afterGameRoundScore.text = roundMoney.ToString();
        afterGameTotalScore.text = oldScore.ToString();
    }

    private float PrestigeModifier()
    {
        return 0.5f * carsManager.GetPrestige();
    }

	void SwitchToScreen(GameObject target)
    {
        inGameScreen.SetActive(inGameScreen == target);
        pauseScreen.SetActive(pauseScreen == target);
        afterGameScreen.SetActive(afterGameScreen == target);
        fadeAwayScreen.SetActive(fadeAwayScreen == target);
    }

    #region GAME_OVER
    public void InitializeGameOver(bool byTerrain)
    {
        // TriggerDetector may report again while the sequence runs; once either screen is up,
        // further calls do nothing, so the score is saved once per round.
        if (fadeAwayScreen.activeSelf || afterGameScreen.activeSelf)
        {
            return;
        }

        finishPlace = (byTerrain)
            ? EndGamePlace.TERRA
            : carsManager.GetPlayersPlace();

        ActivateControls(false);

        oldScore = PlayerPrefs.GetInt("Score", defaultScore);
        // The total is stored right away, before the replay shows it.
        PlayerPrefs.SetInt("Score", roundMoney + oldScore);

        afterGameScoreBoard.SetActive(false);
        afterGameButtons.SetActive(false);
        SwitchToScreen(afterGameScreen);
    }
	#endregion GAME_OVER

    #region GAME_END
    public void EclipseProcedure()
    {
        switch (finishPlace)
        {
            case EndGamePlace.TERRA:
                carsManager.TakeCarToGameOver(finishPlace, endGameTerra);
                break;
            case EndGamePlace.WATER:
                carsManager.TakeCarToGameOver(finishPlace, endGameWater);
                break;
            default:
                carsManager.TakeCarToGameOver(finishPlace, null);
                break;
        }
        GBNHZshow.Instance.Show("win");
    }

    public void BlinkEndProcedure()
    {
        StartCoroutine(EndGameScores());
    }

    bool shouldFadeToMainMenu = false;
    bool shouldRestart = false;
    public void FadeAwayProcedure()
    {
        if (shouldRestart)
        {
            // Restart takes priority over the menu flag; scene 1 is loaded again for a new round.
            SceneManager.LoadScene(1, LoadSceneMode.Single);
        }
        else
        {
            // ShopManager.Awake reads ShowMenu: 1 opens the main menu and 0 opens the shop.
            PlayerPrefs.SetInt("ShowMenu", shouldFadeToMainMenu ? 1 : 0);
            SceneManager.LoadScene(0, LoadSceneMode.Single);
        }
    }

    private IEnumerator EndGameScores()
    {
        // roundMoney is cleared so the replay can rebuild it label by label from scoreValues.
        roundMoney = 0;
        afterGameRoundScore.text = roundMoney.ToString();
        afterGameTotalScore.text = oldScore.ToString();

        afterGameScoreBoard.SetActive(true);

        yield return new WaitForSeconds(0.6f);

        // With five scores, the buttons appear after 0.6 + 5 × 0.3 = 2.1 seconds; these waits use
        // scaled time.
        foreach (var score in scoreValues)
        {
            fakeScoreForDamage(score);
            yield return new WaitForSeconds(0.3f);
        }

        afterGameButtons.SetActive(true);
    }
    #endregion GAME_END

    #region APP_STEERING
    public void SelectLevelN(int level)
    {
        selectedLevel = level;
        GoToGame();
    }

    public void GoToGame()
    {
        CameraManager.Instance.ActivateCameras(true);
        ActivateCars(true);
        ActivateControls(true);
        SwitchToScreen(inGameScreen);

        // A new list each round, so EndGameScores replays only this round's hits.
        scoreValues = new List<int>();
        roundMoney = 0;
    }

    public void ToPause(bool flag)
    {
        if (flag)
        {
            // A time scale of 0 freezes physics and scaled-time waits; the GoTo methods below set
            // it back to 1 before leaving.
            Time.timeScale = 0.0f;
            ActivateControls(false);
            SwitchToScreen(pauseScreen);
            GBNHZshow.Instance.Show("pause");
        }
        else
        {
            Time.timeScale = 1.0f;
            ActivateControls(true);
            SwitchToScreen(inGameScreen);
        }
    }

    public void GoToShop()
    {
        Time.timeScale = 1.0f;
        ActivateControls(false);
        SwitchToScreen(fadeAwayScreen);
        shouldFadeToMainMenu = false;
    }

    public void GoToMenu()
    {
        Time.timeScale = 1.0f;
        ActivateControls(false);
        SwitchToScreen(fadeAwayScreen);
        shouldFadeToMainMenu = true;
    }

    public void GoToRestart()
    {
        Time.timeScale = 1.0f;
        ActivateControls(false);
        SwitchToScreen(fadeAwayScreen);
        shouldRestart = true;
    }
    #endregion APP_STEERING

    #region GETTERS
    public int GetSelectedLevel()
    {
        return selectedLevel;
    }

    public int GetSelectedCar()
    {
        return selectedCar;
    }

    public void ActivateCars(bool flag = true)
    {
        // SetActive(true) on an object that is already active changes nothing, so FakeStart is
        // called instead.
        if (flag && carsManager.gameObject.activeSelf)
        {
            carsManager.FakeStart();
        }
        else
        {
            carsManager.gameObject.SetActive(flag);
        }
    }

    public void ActivateControls(bool flag = true)
    {
        controls.SetActive(flag);
    }
    #endregion
}
