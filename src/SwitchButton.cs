/*
 * A two-state UI switch: Click only reports itself to listeners, and Switch flips isOn and moves
 * target to the matching position.
 */
using UnityEngine;
using System;

public class SwitchButton : MonoBehaviour
{
    public event Action<SwitchButton> OnClick;

    public bool isOn;
    public RectTransform target;
    public Vector2 OnPosition;
    public Vector2 OffPosition;

    public void Click()
    {
        if (OnClick != null)
            OnClick(this);
    }

    public void Switch()
    {
        isOn = !isOn;
        target.anchoredPosition = isOn ? OnPosition : OffPosition;
    }
}
