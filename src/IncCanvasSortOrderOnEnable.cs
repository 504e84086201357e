/*
 * Raises the parent Canvas sorting order by one each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class IncCanvasSortOrderOnEnable : MonoBehaviour
{
    void OnEnable()
    {
        GetComponentInParent<Canvas>().sortingOrder += 1;
    }
}
