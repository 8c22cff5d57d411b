/*
 * Runs a queue of passengers from one platform spot into the nearest door of the train. Init picks
 * how many passengers take part, gives each a random model and hooks up their events. GoToTrain
 * gives them all the same two-point path and starts the first one that is not yet aboard. Each
 * passenger's QueueEvent, fired after its queue_time of walking, starts the next one. Finished
 * passengers are reported to MainController, and OnDoorsClosed turns back the ones that cannot
 * make it. Init must run before GoToTrain because count is set there.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class PassangerSpot : MonoBehaviour
{
    public float queue_delay_max = 0.2f;
    public PassangerNode[] passangers;
    public RuntimeAnimatorController anim_controller;
    MainTrain train;
    int current_passanger_in_queue;
    public GameObject[] models;
    public int count;

    public int MaxCount
    {
        get {
            return passangers.Length;
        }
    }

    public void Init( int count)
    {
        // A request above the number of nodes is capped; for example, 12 with 8 nodes gives 8, and
        // a negative value gives 0.
        this.count = Mathf.Clamp(count, 0, MaxCount);
        for (int i = 0; i < this.count; i++)
        {
            passangers[i].passanger.Init(models[UnityEngine.Random.Range(0, models.Length)], anim_controller);
            passangers[i].passanger.QueueEvent += StartNextPassangerInQueue;
            passangers[i].passanger.OnFinished += OnPassangerFinished;
            // A passenger's queue spacing is its node delay plus a random extra of up to
            // queue_delay_max seconds.
            passangers[i].passanger.queue_time = passangers[i].delay + UnityEngine.Random.Range(0.0f, queue_delay_max);
        }
    }

    public void GoToTrain(MainTrain train, float delay, bool platform_at_right)
    {
        StartCoroutine(cr_delayed_start(train, delay, platform_at_right));
    }

    IEnumerator cr_delayed_start(MainTrain train, float delay, bool platform_at_right)
    {
        yield return new WaitForSeconds(delay);
        GoToTrain(train, platform_at_right);
    }

    public void GoToTrain(MainTrain train, bool platform_at_right)
    {
        Transform door = FindNearestDoorInTrain(train, platform_at_right);
        // Both points sit one unit above the door. The first is one unit out on the platform side
        // and the second one unit inside, so passengers step through the doorway.
        Vector3[] waypoints = new Vector3[] { door.transform.position + Vector3.up - train.transform.right * (platform_at_right ? -1 : 1), door.transform.position + Vector3.up + train.transform.right * (platform_at_right ? -1 : 1) };

        for (int i = 0; i < count; i++)
        {
            passangers[i].passanger.waypoints = waypoints;
        }
        current_passanger_in_queue = 0;

        // Passengers already aboard from an earlier call are skipped, and only the first remaining
        // one is started; the rest follow through QueueEvent.
        while (current_passanger_in_queue < count && passangers[current_passanger_in_queue].passanger.Reached)
            current_passanger_in_queue++;

        if (current_passanger_in_queue < count)
        {
            passangers[current_passanger_in_queue].passanger.Go();
        }
    }

    Transform FindNearestDoorInTrain(MainTrain train, bool platform_at_right)
    {
        float best_dist = float.MaxValue;
        Transform cur = null;
        // The doors on the platform side.
        Transform[] doors = train.GetAllDoors(platform_at_right);
        for (int i = 0; i < doors.Length; i++)
        {
            // Squared distance gives the same ordering as true distance without a square root. The
            // result is null when the train has no doors on that side.
            float value = Vector3.SqrMagnitude(doors[i].transform.position - transform.position);
            if (value < best_dist)
            {

                best_dist = value;
                cur = doors[i].transform;
            }
        }
        return cur;
    }

    void StartNextPassangerInQueue(Passenger prev)
    {
        current_passanger_in_queue++;
        // Moves the queue on to the next passenger that has not reached the train; once the index
        // passes count, nobody else is started.
        while (current_passanger_in_queue < count && passangers[current_passanger_in_queue].passanger.Reached)
            current_passanger_in_queue++;

        if (current_passanger_in_queue >= count)
        {
            return;
        }
        
        passangers[current_passanger_in_queue].passanger.Go();
    }
    void OnPassangerFinished(Passenger sender)
    {
        MainController.Instance.OnPassangerEntered(sender);
    }

    public void OnDoorsClosed()
    {
        for (int i = 0; i < count; i++)
        {
            // Only passengers still outside and farther from the inner point than the length of
            // the doorway step are sent back.
            if (!passangers[i].passanger.Reached && !passangers[i].passanger.HaveTimeToEnter)
                passangers[i].passanger.GoBack();
        }
    }
    [Serializable]
    public class PassangerNode
    {
        public Passenger passanger;
        public float delay;
    }

}
