using UnityEngine;
using System.Linq;

/// <summary>
/// Only one CameraManager is expected per scene. The cameras array order is both the [N] switching
/// order and the index used by SwitchToIndex.
/// </summary>
public class CameraManager : MonoBehaviour
{
    private static CameraManager _instance;

    /// <summary>
    /// Looked up in the scene on first use and then cached. Stays null if no CameraManager exists.
    /// </summary>
    public static CameraManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<CameraManager>();

            return _instance;
        }
    }

    /// <summary>
    /// Управляемые камеры, в порядке переключения нажатием на [N]
    /// </summary>
    public RCCCarCamera[] cameras;

    public float cameraFarClipPane = 1000f;

    public float endCameraRotationSpeed = 5f;

    /// <summary>
    /// Бзовое состояние камер (вкл / выкл)
    /// * вкл - включается передняя камера игрока
    /// * выкл - не активно ничего
    /// </summary>
    /// <param name="flag"></param>
    public void ActivateCameras(bool flag = true)
    {
        // With flag false, both clip planes are set to 0, so the cameras stay switched on but draw
        // nothing.
        cameras.Select(c => c.GetComponent<Camera>()).ToList().ForEach(cam =>
        {
            cam.nearClipPlane = flag ? 0.3f : 0;
            cam.farClipPlane = flag ? cameraFarClipPane : 0;
        });

        // Whatever the flag, the first camera in the array ends up as the only active one.
        SwitchToIndex(0);
    }

    /// <summary>
    /// Полное отключение видимости: выключает все камеры
    /// </summary>
    public void ShutdownAllCameras()
    {
        cameras.Select(c => c.gameObject).ToList().ForEach(go => go.SetActive(false));
    }

    /// <summary>
    /// Выбор камеры из массива, которые включать (или не, но тогда все будет выключено)
    /// </summary>
    /// <param name="index">Индекс камеры из массива (нумерация с 0)</param>
    private void SwitchToIndex(int index)
    {
        ShutdownAllCameras();
        cameras[index >= cameras.Length ? 0 : index].gameObject.SetActive(true);
    }

    /// <summary>
    /// Переключение на следующую камеру при нажатии на [N]
    /// </summary>
    public void SwitchToNext()
    {
        // FindIndex gives -1 when no camera is active, so this lands on camera 0. With 3 cameras
        // and camera 2 active, index 3 wraps to 0.
        SwitchToIndex(1 + cameras.Select(c => c.gameObject).ToList().FindIndex(go => go.activeSelf));
    }

    /// <summary>
    /// Установка машины игрока для всех камер
    /// </summary>
    /// <param name="car"></param>
    public void SetCamerasForPlayerCar(Transform car)
    {
        foreach (var cam in cameras)
        {
            cam.playerCar = car;
        }
    }
}
