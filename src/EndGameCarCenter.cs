/*
 * Drives the car's end-of-game view: mustRotate shows or hides the end camera and makes Update
 * spin this transform about its own Y axis, while WhereIsPlayer reports the ground below.
 */
using UnityEngine;

public class EndGameCarCenter : MonoBehaviour
{
    public Camera endCamera;

    private bool rotating;

    public bool mustRotate
    {
        get { return rotating; }
        set
        {
            rotating = value;
            endCamera.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// Напрямую получаем слой, на котором стоит наша машина
    /// </summary>
    /// <returns></returns>
    public EndGamePlace WhereIsPlayer()
    {
        RaycastHit rh;
        // Casts 70 units down, skipping layer 2 and triggers; a miss means WATER.
        bool isHit = Physics.Raycast(transform.position, Vector3.down, out rh, 70, ~(1 << 2), QueryTriggerInteraction.Ignore);

        return
            isHit
            ? rh.collider.CompareTag("GameOver")
                ? EndGamePlace.TERRA
                : EndGamePlace.START
            : EndGamePlace.WATER;
    }

    void Update()
    {
        if (rotating)
            transform.Rotate(new Vector3(0, CameraManager.Instance.endCameraRotationSpeed * Time.deltaTime, 0), Space.Self);
    }
}
