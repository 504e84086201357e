/*
 * Shows and adjusts the clip plane offset of the first WaterStandart found in the scene. UI
 * buttons call the step methods, whose flag picks the sign. The four methods step the offset by
 * 0.01, 0.1, 10 or 100. Update keeps ClipText in sync with two decimals.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaterSettings : MonoBehaviour {

    public Text ClipText;

    /// <summary>
    /// Stays null until Update finds water; while null, the step methods do nothing.
    /// </summary>
    UnityStandardAssets.Water.WaterStandart targetWater;

    void Update() {
        // The lookup runs only while no reference is held, and runs again if the water object is
        // destroyed.
        if (targetWater == null)
            targetWater = GameObject.FindObjectOfType<UnityStandardAssets.Water.WaterStandart>();
        if (targetWater != null)
            ClipText.text = targetWater.clipPlaneOffset.ToString("F");
    }

    public void Near001(bool increase) {
        if (targetWater == null) return;
        if (increase)
            targetWater.clipPlaneOffset += 0.01f;
        else
            targetWater.clipPlaneOffset -= 0.01f;
    }

    public void Near01(bool increase) {
        if (targetWater == null) return;
        if (increase)
            targetWater.clipPlaneOffset += 0.1f;
        else
            targetWater.clipPlaneOffset -= 0.1f;
    }

    public void Far10(bool increase) {
        if (targetWater == null) return;
        if (increase)
            targetWater.clipPlaneOffset += 10f;
        else
            targetWater.clipPlaneOffset -= 10f;
    }

    public void Far100(bool increase) {
        if (targetWater == null) return;
        if (increase)
            targetWater.clipPlaneOffset += 100f;
        else
            targetWater.clipPlaneOffset -= 100f;
    }
}
