/*
 * Turns its own game object off as soon as it is enabled.
 */
using UnityEngine;

public class CheatActivatior : MonoBehaviour
{
    void OnEnable()
    {
        gameObject.SetActive(false);
    }
}
