/*
 * Destroys its game object when the GBNHZinit on-load listener fires, ignoring the callback
 * argument.
 */
using UnityEngine;
using com.Fyber.RequestAds;
using com.Fyber.Auth;
using com.Fyber.Requester;
using com.Fyber.Utils;

public class DestroyOnLoadHz : MonoBehaviour
{
    void Awake()
    {
        GBNHZinit.AddOnLoadListener(always => Destroy(gameObject));
    }
}
