/*
 * Shows a speed limit sign with a randomly chosen value and blinks it for a grace period. After
 * that it raises OnBrake on every frame in which the speed read from MainController is above the
 * limit, until Hide is called. Activate and Hide switch both the sign and this object on or off.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SpeedLimit : MonoBehaviour
{
    public float[] SpeedTypes = { 40, 50, 60 };
    public GameObject the_sign;
    public Text label;

    public event Action OnTime;
    public event Action OnBrake;

    bool active;
    float check_speed;
    bool started;
    

    public void Activate()
    {
        // The integer overload excludes the maximum, so any index of SpeedTypes can be picked.
        int random = UnityEngine.Random.Range(0, SpeedTypes.Length);

        check_speed = SpeedTypes[random];

        label.text = check_speed.ToString();

        the_sign.gameObject.SetActive(true);
        this.gameObject.SetActive(true);
        active = true;

        StartCoroutine("cr_Start");
    }

    IEnumerator cr_Start()
    {
        started = false;
        // Five off-on cycles of one second each give a 10-second window before checking begins.
        for (int i = 0; i < 5; i++)
        {
            the_sign.gameObject.SetActive(false);
            yield return new WaitForSeconds(1);
            the_sign.gameObject.SetActive(true);
            yield return new WaitForSeconds(1);
        }
        started = true;
    }

    public void Hide()
    {
        active = false;
        // Stopping the blink leaves started as it was; the next Activate resets it through
        // cr_Start.
        StopAllCoroutines();
        gameObject.SetActive(false);
        the_sign.gameObject.SetActive(false);
    }

    public bool Active
    {
        get { return active; }
    }

    public bool BrakeLimit()
    {
        // Strictly greater: with a limit of 50, exactly 50 passes and 50.1 triggers.
        return MainController.Instance.kmh > (check_speed);
    }

    void Update()
    {
        if (!active) return;

        if (started)
        {
            // OnBrake fires on every frame while the speed is over the limit, not once.
            if (BrakeLimit())
            {
                if (OnBrake != null)
                    OnBrake();
            }
        }
    }
}
