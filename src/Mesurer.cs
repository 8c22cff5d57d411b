/*
 * Dial gauge: setting Value stores it and turns the arrow about z by the fraction value/max_value
 * of max_angle, keeping the arrow's x and y angles.
 */
using UnityEngine;

public class Mesurer : MonoBehaviour
{
    public float max_value;

    [SerializeField]
    float value;

    public float Value
    {
        get { return value; }
        set
        {
            this.value = value;
            // Example: with max_value 200 and max_angle 180, a value of 50 gives 45 degrees.
            arrow.eulerAngles = new Vector3(arrow.eulerAngles.x, arrow.eulerAngles.y, (value / max_value) * max_angle);
        }
    }

    public RectTransform arrow;
    public float min_angle;
    public float max_angle;
}
