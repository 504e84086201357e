using UnityEngine;

/// <summary>
/// Sits on each menu car. LerpingCamera eases to the active target that has activeNow set.
/// </summary>
public class CameraLerpTarget : MonoBehaviour
{
    public bool activeNow = true;

    /// <summary>
    /// Вид на машину
    /// </summary>
    public Transform carView;

    /// <summary>
    /// Вид на локацию, где стоит машина
    /// </summary>
    public Transform locationView;

    /// <summary>
    /// True moves this target to the location view, false back to the car view.
    /// </summary>
    public void FocusLocationView(bool flag)
    {
        Transform view = flag ? locationView : carView;
        transform.position = view.position;
        transform.rotation = view.rotation;
    }
}
