/*
 * Watches for objects tagged GameOver: a solid collision counts as ending on terrain and a trigger
 * does not. The report waits for LateUpdate, and MainManager ignores repeats once its end screens
 * show.
 */
using UnityEngine;

public class TriggerDetector : MonoBehaviour
{
    bool gameover = false;
    bool byTerrain = false;

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("GameOver"))
        {
            gameover = true;
            byTerrain = true;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("GameOver"))
        {
            gameover = true;
            byTerrain = false;
        }
    }

    void LateUpdate()
    {
        if (gameover)
        {
            MainManager.Instance.InitializeGameOver(byTerrain);
            gameover = false;
        }
    }
}
