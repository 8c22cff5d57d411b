/*
 * Plays the train's sound cues: door sounds, with an announcement before closing, a tunnel loop
 * that fades in after leaving a station and out on arrival, and random platform ambience while
 * stopped. EnterStation and LeaveStation set the on_station flag, which the ambience coroutine
 * checks, and start the matching fade. CloseDoors takes a callback so the caller's door action
 * lines up with the closing sound.
 */
using System;
using System.Collections;
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public AudioSource doors_open;
    public AudioSource doors_close;
    public AudioSource doors_open_announce;
    public AudioSource doors_close_announce;
    public AudioSource tunnel;
    /// <summary>
    /// Only elements 0 and 1 are ever played, picked in turn through cycle_bool, so at least two
    /// clips are needed.
    /// </summary>
    public AudioSource[] random_station;
    
    bool on_station;
    float speed;
    bool axelerating;
    float max_axelerating_speed;
    /// <summary>
    /// Picks which of the two ambience clips plays next; it keeps its value between stations, so
    /// the alternation carries over.
    /// </summary>
    bool cycle_bool;
    bool train_stop = true;


    public void OpenDoors()
    {
        StartCoroutine("cr_OpenDoors");
    }

    IEnumerator cr_OpenDoors()
    {
        doors_open.Play();
        yield return new WaitForSeconds(1);
    }

    public void CloseDoors(Action close_doors_methos)
    {
        StartCoroutine(cr_CloseDoors(close_doors_methos));
    }

    IEnumerator cr_CloseDoors(Action close_doors_methos)
    {
        // The announcement plays first; the close sound and the callback follow half a second
        // later, so the doors move only after the warning.
        doors_close_announce.Play();
        yield return new WaitForSeconds(0.5f);
        doors_close.Play();
        close_doors_methos();
    }

    public void EnterStation()
    {
        on_station = true;
        // Arrival fades the tunnel loop out and starts the platform ambience at the same time.
        StartCoroutine("cr_LeaveTunnel");
        StartCoroutine("cr_OnStation");
    }

    public void LeaveStation()
    {
        on_station = false;
        // The ambience stops here, so that no clip plays after departure and the next station
        // starts a loop of its own.
        StopCoroutine("cr_OnStation");
        StartCoroutine("cr_EnterTunnel");
    }

    IEnumerator cr_OnStation()
    {
        // Random.Range with integers excludes the upper bound, so the first clip comes after 4 to
        // 7 whole seconds and later clips every 30 to 39 seconds.
        yield return new WaitForSeconds(UnityEngine.Random.Range(4,8));
        random_station[cycle_bool ? 0 : 1].Play();
        cycle_bool = !cycle_bool;

        while (on_station)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(30,40));
            // The flag is read again after the long wait, so no clip plays if the train left
            // during it.
            if (!on_station) break;

            random_station[cycle_bool ? 0 : 1].Play();
            cycle_bool = !cycle_bool;
        }

    }
    IEnumerator cr_EnterTunnel()
    {
        float i = 0;
        while (i < 0.5)
        {
            tunnel.volume = i;
            yield return null;
            // Volume rises by a fifth of the frame time, 0.1 per second, so reaching 0.5 takes
            // about 5 seconds; the last value written is just below 0.5.
            i += Time.deltaTime / 5;
        }
    }

    IEnumerator cr_LeaveTunnel()
    {
        // Starts from 0.5 whatever the current volume is, and falls at the same 0.1 per second;
        // the last value written is just above zero.
        float i = 0.5f;
        while (i > 0)
        {
            tunnel.volume = i;
            yield return null;
            i -= Time.deltaTime / 5;
        }
    }
}
