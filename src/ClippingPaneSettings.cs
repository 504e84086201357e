using UnityEngine;
using UnityEngine.UI;

public class ClippingPaneSettings : MonoBehaviour
{
    /// <summary>
    /// Где меняем
    /// </summary>
    public Camera targetCam;

    /// <summary>
    /// Пользовательский интерфейс - вывод значений near (до)
    /// </summary>
    public Text nearPaneText;

    /// <summary>
    /// Пользовательский интерфейс - вывод значений far (после)
    /// </summary>
    public Text farPaneText;

    /// <summary>
    /// Обновление UI с значениями отсечения камер
    /// </summary>
    void Update()
    {
        // Refreshed every frame so button changes show at once. "F" gives two decimals.
        nearPaneText.text = targetCam.nearClipPlane.ToString("F");
        farPaneText.text = targetCam.farClipPlane.ToString("F");
    }

    /// <summary>
    /// Над значениями near 
    /// </summary>
    /// <param name="increase">Увеличение или уменьшение</param>
    public void Near001(bool increase)
    {
        if (increase)
            targetCam.nearClipPlane += 0.01f;
        else
            targetCam.nearClipPlane -= 0.01f;
    }

    public void Near01(bool increase)
    {
        if (increase)
            targetCam.nearClipPlane += 0.1f;
        else
            targetCam.nearClipPlane -= 0.1f;
    }

    /// <summary>
    /// Над значениями far
    /// </summary>
    /// <param name="increase">Увеличение или уменьшение</param>
    public void Far10(bool increase)
    {
        if (increase)
            targetCam.farClipPlane += 10;
        else
            targetCam.farClipPlane -= 10;
    }

    public void Far100(bool increase)
    {
        if (increase)
            targetCam.farClipPlane += 100;
        else
            targetCam.farClipPlane -= 100;
    }
}
