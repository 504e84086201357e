using UnityEngine;
using System.Collections;
using System.Linq;

/// <summary>
/// Exactly one car from cars is shown per level, chosen by MainManager's selected car, which is
/// numbered from 1.
/// </summary>
public class CarsManager : MonoBehaviour
{
    /// <summary>
    /// Содержит все машины из класса, которыми может управлять пользователь
    /// </summary>
    public GameObject[] cars;

    /// <summary>
    /// Начало пути для каждого уровня
    /// </summary>
    public Transform[] starts;

    public Vector3 offset;

    public void FakeStart() { Start(); }

    private void Awake()
    {
        // All cars start hidden, so after Start only the selected one is visible.
        cars.ToList().ForEach(car => { car.SetActive(false); });
    }

    /// <summary>
    /// Placement runs again from FakeStart, so every value is reset here rather than assumed fresh.
    /// </summary>
    private void Start()
    {
        // The selected car and level are numbered from 1. The arrays are numbered from 0.
        int carIndex = MainManager.Instance.GetSelectedCar() - 1;
        var car = cars[carIndex];
        ApplyStatsToCar(carIndex);

        // Leftover speed and spin are cleared before the car is moved to the start.
        var rb = car.GetComponent<Rigidbody>();
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.rotation = Quaternion.Euler(Vector3.zero);
        rb.ResetInertiaTensor();
        car.GetComponent<RCCCarControllerV2>().repairNow = true;

        car.transform.position = starts[MainManager.Instance.GetSelectedLevel() - 1].position + offset;
        car.transform.rotation = Quaternion.Euler(Vector3.zero);

        CameraManager.Instance.SetCamerasForPlayerCar(car.transform);

        car.SetActive(true);
    }

    private CarStats stats;

    /// <summary>
    /// Класс для хранения статистики по машине
    /// </summary>
    public class CarStats
    {
        /// <summary>
        /// Ускорение (пошаговые изменения)
        /// </summary>
        public int accel;

        /// <summary>
        /// Управляемость (пошаговые изменения)
        /// </summary>
        public int mobil;

        /// <summary>
        /// Показатель престижа (накачальность)
        /// </summary>
        public int prestige;

        /// <summary>
        /// accel sits above bit 8, mobil in bits 4-7, prestige in bits 0-3. mobil or prestige above
        /// 15 spills into the next field. accel 3, mobil 5, prestige 2 gives 768+80+2 = 850.
        /// </summary>
        public int Encode() { return (accel << 8) + (mobil << 4) + (prestige); }

        public static implicit operator CarStats(int code) 
        {
            CarStats ret = new CarStats();
            // Reverses Encode: 850 gives 850>>8 = 3, (850>>4)%16 = 5, 850%16 = 2.
            ret.accel = code >> 8;
            ret.mobil = (code >> 4) % (1 << 4);
            ret.prestige = code % (1 << 4);
            return ret;
        }

        /// <summary>
        /// Key 0 is accel and 1 is mobil. Any other key reads or writes prestige.
        /// </summary>
        public int this[int key]
        {
            set
            {
                switch (key)
                {
                    case 0: accel = value; break;
                    case 1: mobil = value; break;
                    default: prestige = value; break;
                }
            }
            get
            {
                switch (key)
                {
                    case 0: return accel;
                    case 1: return mobil;
                    default: return prestige;
                };
            }
        }
    }
    


    /// <summary>
    /// Применение настроек прокачки для управления и ускорения
    /// </summary>
    private void ApplyStatsToCar(int carIndex)
    {
        // Stored per car index as an Encode value. Nothing saved yet means every stat at level 0,
        // as the shop shows it.
        stats = PlayerPrefs.GetInt("Stats_" + carIndex, 0);

        var carctrl = cars[carIndex].GetComponent<RCCCarControllerV2>();
        // Each upgrade step adds fixed amounts. accel 3 gives torque 2600 and brake 1800. mobil 5
        // gives steer 45, high-speed steer 11 and stiffness 0.265.
        carctrl.engineTorque = 2000 + 200 * stats.accel;
        carctrl.brake = 1500 + 100 * stats.accel;
        carctrl.steerAngle = 35 + 2 * stats.mobil;
        carctrl.highspeedsteerAngle = 6 + stats.mobil;

        var wcs = new[] {
            carctrl.FrontLeftWheelCollider,
            carctrl.FrontRightWheelCollider,
            carctrl.RearLeftWheelCollider,
            carctrl.RearRightWheelCollider
        };

        wcs.ToList().ForEach(w =>
        {
            // WheelFrictionCurve is a struct, so a whole new curve must be assigned. Only
            // stiffness changes, and the other fields are copied over.
            w.sidewaysFriction = new WheelFrictionCurve
            {
                asymptoteSlip = w.sidewaysFriction.asymptoteSlip,
                asymptoteValue = w.sidewaysFriction.asymptoteValue,
                extremumSlip = w.sidewaysFriction.extremumSlip,
                extremumValue = w.sidewaysFriction.extremumValue,
                stiffness = 0.1f + 0.033f * stats.mobil
            };
        });
    }

    /// <summary>
    /// Отправляем текущую машину в GameOver
    /// </summary>
    public void TakeCarToGameOver(EndGamePlace place, Transform target)
    {
        var carmod = cars[MainManager.Instance.GetSelectedCar() - 1];
        // The coroutine hides the car now and shows it again after the frame ends.
        StartCoroutine(RespawnCar());
        Rigidbody rb = carmod.GetComponent<Rigidbody>();
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.rotation = Quaternion.Euler(Vector3.zero);
        rb.ResetInertiaTensor();

        // For water, the passed target is ignored and the car goes back to the level start.
        if (place == EndGamePlace.WATER)
            target = starts[MainManager.Instance.GetSelectedLevel() - 1];

        carmod.transform.position = target.position;
        carmod.transform.rotation = target.rotation;
        if (place == EndGamePlace.WATER) carmod.transform.position += offset; // Гроб - до дна

        CameraManager.Instance.ShutdownAllCameras();
        // All chase cameras are switched off first. Setting mustRotate then turns on only the
        // car's end camera. The car stays hidden until the frame ends, so inactive children count.
        carmod.GetComponentInChildren<EndGameCarCenter>(true).mustRotate = true;

        var rccModControll = carmod.GetComponent<RCCCarControllerV2>();
        rccModControll.engineRunning = false;
        rccModControll.enabled = false;
        // Being kinematic keeps physics from moving the car while the end view rotates.
        rb.isKinematic = true;
    }

    private IEnumerator RespawnCar()
    {
        var carmod = cars[MainManager.Instance.GetSelectedCar() - 1];
        carmod.SetActive(false);
        yield return new WaitForEndOfFrame();
        carmod.SetActive(true);
    }

    /// <summary>
    /// Отправляет уровень престижа (показатель накачанности)
    /// </summary>
    /// <returns></returns>
    public float GetPrestige()
    {
        // stats is set only by ApplyStatsToCar, so calling this before Start has run throws.
        return stats.prestige;
    }

    public EndGamePlace GetPlayersPlace()
    {
        return cars[MainManager.Instance.GetSelectedCar() - 1].GetComponentInChildren<EndGameCarCenter>().WhereIsPlayer();
    }
}
