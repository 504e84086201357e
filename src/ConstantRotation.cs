/*
 * Swings the object back and forth about world Y, reversing whenever the summed angle leaves the
 * yRotMin to yRotMax range.
 */
using UnityEngine;

public class ConstantRotation : MonoBehaviour
{
    /// <summary>
    /// Значения автоповоротов
    /// </summary>
    public float yRotMin;

    public float yRotMax;

    /// <summary>
    /// Толкание по или против часовой
    /// </summary>
    public float rotSpeed;

    private float rotValue = 0;

    private int direction = -1;

    void Update()
    {
        rotValue += rotSpeed * direction * Time.deltaTime;

        // Checked after the step, so one frame may overshoot the bound.
        if(rotValue < yRotMin || rotValue > yRotMax)
        {
            direction *= -1;
        }

        transform.Rotate(new Vector3(0, rotSpeed * direction * Time.deltaTime, 0), Space.World);
    }
}
