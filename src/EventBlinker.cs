/*
 * Fades the Image from clear to black over half of blinkDuration, fires OnFullEclipse, fades back
 * to clear over the other half, then fires OnBlinkEnd; each enable restarts it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EventBlinker : MonoBehaviour
{
    public float blinkDuration = 3;

    public UnityEvent OnFullEclipse;

    public UnityEvent OnBlinkEnd;

    private float timer;

    private Image  img;

    void OnEnable()
    {
        timer = 0;
        img = GetComponent<Image>();
        img.color = Color.clear;
    }

    void Update()
    {
        if (timer < blinkDuration / 2)
        {
            timer += Time.deltaTime;

            if (timer >= blinkDuration / 2)
            {
                // Clamped so each event fires once and the lerp ends exactly.
                timer = blinkDuration / 2;
                OnFullEclipse.Invoke();
            }

            img.color = Color.Lerp(Color.clear, Color.black, timer / (blinkDuration / 2));
        }
        else if(timer < blinkDuration)
        {
            timer += Time.deltaTime;

            if (timer >= blinkDuration)
            {
                timer = blinkDuration;
                OnBlinkEnd.Invoke();
            }

            // With duration 3 and timer 2.25, the factor is 2.25 / 1.5 - 1 = 0.5.
            img.color = Color.Lerp(Color.black, Color.clear, timer / (blinkDuration / 2) - 1);
        }
    }
}
