/*
 * Shows one car stat's level bar and its upgrade controls.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatView : MonoBehaviour
{
    public WidthBar bar;
    public Button buttonUpgrade;
    public Text textCostUpgrade;
    public GameObject maxUpgrade;

    public void ShowData(bool carOwned = false, int statLevel = 0, int maxLevel = 10, int upgradeCost = 0, bool enoughMoney = true)
    {
        bar.ShowLevel(statLevel);
        // An unowned car shows neither the upgrade button nor the max marker; an owned car shows
        // the button below maxLevel and the marker at maxLevel.
        buttonUpgrade.gameObject.SetActive(carOwned && statLevel < maxLevel);
        maxUpgrade.SetActive(carOwned && statLevel == maxLevel);
        textCostUpgrade.text = upgradeCost.ToString();
        buttonUpgrade.interactable = enoughMoney;
    }
}
