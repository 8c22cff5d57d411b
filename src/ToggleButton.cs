/*
 * Reports clicks through a public OnClick delegate; IsOn only stores the state, and nothing here
 * puts the two sprites on image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour
{
    public Action<ToggleButton> OnClick;

    bool is_on;

    public bool IsOn
    {
        get { return is_on; }
        set { is_on = value; }
    }

    public Image image; 
    public Sprite image_on;
    public Sprite image_off;

    public void Click()
    {
        if (OnClick != null)
            OnClick(this);
    }
}
