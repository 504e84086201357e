/*
 * Switches the shop object and the lerping camera on or off together; LoadingManager turns them
 * off before loading and on again afterwards.
 */
using UnityEngine;

public class MenuInit : MonoBehaviour
{
    private static MenuInit _instance;
    public static MenuInit Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<MenuInit>();
            }
            return _instance;
        }
    }

    public GameObject shopManager;
    public Camera lerpingCamera;
    public float cameraFarClipPane = 1000f;

    public void Init(bool flag)
    {
        shopManager.SetActive(flag);
        // Off collapses both clip planes to 0.
        lerpingCamera.nearClipPlane = (flag) ? 0.3f : 0;
        lerpingCamera.farClipPlane = (flag) ? cameraFarClipPane : 0;
    }
}
