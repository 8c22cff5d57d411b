/*
 * Counts down a given number of seconds on a label as minutes and seconds, then calls the supplied
 * callback once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class Timer : MonoBehaviour
{
    public Text label;

    int time;
    System.Action method;

    public void Init(int time, System.Action method)
    {
        gameObject.SetActive(true);
        this.time = time;
        this.method = method;
        StartCoroutine("cr_Timer");
    }

    IEnumerator cr_Timer()
    {
        int i = this.time;

        // One WaitForSeconds object is reused for every tick.
        var wfs = new WaitForSeconds(1);

        while (i > 0)
        {
            label.text = TimeToString(i);
            yield return wfs;
            i--;
        }

        // Runs one second after the label last showed 1; a start of 0 or less calls it at once and
        // leaves the label untouched.
        method();
    }

    string TimeToString(int time)
    {
        
        int sec = time % 60;
        
        // 125 seconds gives "2 : 05"; seconds under 10 get a leading zero.
        return (time / 60).ToString() + " : " + (sec < 10 ? "0" : String.Empty) + sec.ToString();
    }
}
