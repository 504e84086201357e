/*
 * Eases the camera toward whichever CameraLerpTarget has activeNow set, or toward defaultTr when
 * none does, starting from defaultTr's pose.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class LerpingCamera : MonoBehaviour
{
    private CameraLerpTarget cachedTarget;

    public Transform defaultTr;

    /// <summary>
    /// Скорость поворота
    /// </summary>
    public float lerpSpeed;

    void Start()
    {
        transform.position = defaultTr.position;
        transform.rotation = defaultTr.rotation;
    }

    void Update()
    {
        Transform targetTransform;

        // The cached target is kept only while active in the hierarchy and still flagged
        // activeNow.
        if (
            cachedTarget != null &&
            cachedTarget.gameObject.activeInHierarchy &&
            cachedTarget.activeNow
            )
        {
            targetTransform = cachedTarget.transform;
        }
        else
        {
            // With no flagged target, this search repeats every frame.
            cachedTarget = FindObjectsOfType<CameraLerpTarget>().FirstOrDefault(p => p.activeNow);
            if (cachedTarget != null)
            {
                targetTransform = cachedTarget.transform;
            }
            else
            {
                targetTransform = defaultTr;
            }
        }

        // Each frame covers a fraction of the remaining gap, e.g. lerpSpeed 5 at 0.02 s moves 10%
        // of the way.
        transform.position = Vector3.Lerp(transform.position, targetTransform.position, lerpSpeed * Time.deltaTime);
        transform.rotation = Quaternion.Lerp(transform.rotation, targetTransform.rotation, lerpSpeed * Time.deltaTime);
    }
}
