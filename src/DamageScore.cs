using UnityEngine;
using UnityEngine.UI;

public class DamageScore : MonoBehaviour
{
    RectTransform rect;

    private float startY;
    private Vector2 posStart;
    private Vector2 posFinish;

    private float timePassed;

    /// <summary>
    /// Через сколько времени уничтожиться
    /// </summary>
    public float timeToLive;

    /// <summary>
    /// На сколько подняться вверх, пока живет
    /// </summary>
    public float distToTravel;

    /// <summary>
    /// Ссылка на вывод текста
    /// </summary>
    public Text targetText;

    /// <summary>
    /// Установка текущего текста для вывода
    /// </summary>
    /// <param name="text"></param>
    public void SetText(string text)
    {
        targetText.text = text;
    }

    void Start()
    {
        // Moves straight up by distToTravel over timeToLive seconds, which must be positive. With
        // 50 over 1 s, it has risen 25 at 0.5 s.
        timePassed = 0;
        rect = transform as RectTransform;
        posStart = rect.anchoredPosition;
        posFinish = new Vector2(posStart.x, posStart.y + distToTravel);
    }

    void Update()
    {
        timePassed += Time.deltaTime;

        if(timePassed > timeToLive)
        {
            // Destroy takes effect after this frame, so the Lerp below still runs. Lerp clamps t
            // to 1.
            Destroy(gameObject);
        }

        rect.anchoredPosition = Vector2.Lerp(posStart, posFinish, timePassed / timeToLive);
    }
}
