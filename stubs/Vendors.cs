// Stand-ins for the outside code that can't be had, with the called members only: the car
// controller and camera asset, the standard water, the ad system and the analytics (neither of
// these two is rebuilt: they print their calls).
using System;
using UnityEngine;

namespace com.Fyber.RequestAds { }
namespace com.Fyber.Auth { }
namespace com.Fyber.Requester { }
namespace com.Fyber.Utils { }
namespace FyberPlugin { }

namespace UnityStandardAssets.Water
{
    public class WaterStandart : MonoBehaviour
    {
        public float clipPlaneOffset = 0.07f;
    }
}

/// <summary>
/// Does not drive the car. It reports crashes: each collision's relative speed is its damage.
/// </summary>
public class RCCCarControllerV2 : MonoBehaviour
{
    public float engineTorque, brake, steerAngle, highspeedsteerAngle;
    public WheelCollider FrontLeftWheelCollider, FrontRightWheelCollider, RearLeftWheelCollider, RearRightWheelCollider;
    public bool repairNow;
    public bool engineRunning = true;

    void OnCollisionEnter(Collision collision)
    {
        MainManager.Instance.scoreForDamage(collision.relativeVelocity.magnitude, collision.contacts[0].point);
    }
}

public class RCCCarCamera : MonoBehaviour
{
    public Transform playerCar;
}

/// <summary>
/// The stand-in ad system counts as loaded from the start.
/// </summary>
public static class GBNHZinit
{
    public static void AddOnLoadListener(Action<bool> listener)
    {
        listener(true);
    }
}

public class GBNHZshow
{
    public static readonly GBNHZshow Instance = new GBNHZshow();

    public void Show(string placement)
    {
        Console.WriteLine("ad: " + placement);
    }
}

public class LANRIDORFlurry
{
    public static readonly LANRIDORFlurry Instance = new LANRIDORFlurry();

    public void pSetEventStr(string eventName)
    {
        Console.WriteLine("event: " + eventName);
    }

    public void pSetEventKeyVal(string eventName, string value)
    {
        Console.WriteLine("event: " + eventName + ", " + value);
    }

    public void pSetEventNameKeyVal(string eventName, string key, string value)
    {
        Console.WriteLine("event: " + eventName + ", " + key + ", " + value);
    }
}
