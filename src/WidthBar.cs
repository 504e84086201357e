/*
 * Shows a level as a bar filled to level tenths of widthAtFull, hiding the fill at zero or below.
 */
using UnityEngine;
using UnityEngine.UI;

public class WidthBar : MonoBehaviour {

    int maxParts;
    public RectTransform filled;
    public float widthAtFull;

    public void ShowLevel(int level) {
        maxParts = 10;
        filled.gameObject.SetActive(level > 0);
        // For example, level 3 with widthAtFull 200 gives width 60; height is unchanged.
        filled.sizeDelta = new Vector2(((float)level / maxParts) * widthAtFull, filled.sizeDelta.y);
    }


}
