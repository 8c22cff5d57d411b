/*
 * Pop-up notice showing a penalty type and value for three seconds and then fading out over about
 * one second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Penalty : MonoBehaviour {

    public Text type_label;
    public Text value_label;
    public CanvasGroup alpha_group;

    public void Show(string type, int value)
    {
        type_label.text = type;
        value_label.text = value.ToString();
        alpha_group.alpha = 1;
        gameObject.SetActive(true);
        // Stopping the earlier fade means a new penalty restarts the full three-second display
        // instead of fading out early.
        StopAllCoroutines();
        // Starting the coroutine by name requires the string to match the method name cr_Hide.
        StartCoroutine("cr_Hide");
    }

    IEnumerator cr_Hide()
    {
        float tt_show = 3.0f;
        float tt_hide = 1.0f;

        yield return new WaitForSeconds(tt_show);
        // Alpha follows the remaining fade time, going from 1 down toward 0, before the object is
        // deactivated.
        while(tt_hide > 0)
        { 
            alpha_group.alpha = tt_hide;
            tt_hide -= Time.deltaTime;
            yield return null;
        }

        gameObject.SetActive(false);
    }
}
