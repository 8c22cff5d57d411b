/*
 * Walks a spawned model along a list of waypoints. Each frame it moves forward along its own
 * facing and turns toward a shared target transform, moving to the next point once it is within
 * 0.5 units. After queue_time seconds of walking it fires QueueEvent once per Go, and at the last
 * waypoint it fires OnFinished and marks itself reached. GoBack retargets the start position and
 * stops there. Init must run first because it creates the model and the Animator that Going uses.
 */
using UnityEngine;
using System;

public class Passenger : MonoBehaviour
{
    [HideInInspector]
    public Transform passanger;
    [HideInInspector]
    public float queue_time = 1.0f;
    public float speed = 1.0f;

    public Vector3[] waypoints;
    public Transform target;

    bool going;
    Animator anim;
    int wp_id;
    float change_wp_dist = 0.5f;
    public event Action<Passenger> QueueEvent;
    public event Action<Passenger> OnFinished;

    float going_time;
    bool queue_event_casted;
    Vector3 start_position;

    bool returning;

    bool reached;

    public void Init(GameObject model, RuntimeAnimatorController anim_controller)
    {
        var temp = GameObject.Instantiate(model);
        temp.transform.SetParent(transform);

        temp.transform.localPosition = Vector3.zero;
        temp.transform.localScale = Vector3.one;
        // The random yaw turns the root object, not the spawned model, and start_position is
        // recorded after the model is attached.
        transform.Rotate(0.0f, UnityEngine.Random.Range(0.0f, 360.0f), 0.0f);
        passanger = temp.transform;
        anim = passanger.GetComponent<Animator>();
        anim.runtimeAnimatorController = anim_controller;
        start_position = transform.position;
        returning = false;
        going = false;
        reached = false;
        anim.speed = 0.6f;
        
    }

    public void Clear()
    {
        DestroyObject(passanger.gameObject);
    }

    public bool Going
    {
        get { return going; }
        set
        {
            going = value;
            // The animator's speed parameter gets half the walking speed while going and 0 when
            // stopped.
            anim.SetFloat("speed", value ? speed/2.0f : 0);
        }
    }

    public bool Reached
    {
        get { return reached; }
    }


    public void Go()
    {
        Debug.Log("GO");
        // Restarting resets the waypoint index, the queue timer and the returning flag, so Go can
        // be called again.
        wp_id = 0;
        target.position = waypoints[wp_id];
        passanger.LookAt(target);
        Going = true;
        going_time = 0;
        queue_event_casted = false;
        returning = false;
    }

    /// <summary>
    /// GoBack leaves Going unchanged, so only a passenger that is already walking actually moves
    /// back.
    /// </summary>
    public void GoBack()
    {
        wp_id = 0;
        target.position = start_position;
        passanger.LookAt(target);
        returning = true;
    }

    public bool HaveTimeToEnter
    {
        get
        {

            // This needs at least two waypoints. The passenger counts as able to enter while it is
            // closer to the last point than the last two points are to each other; with the spot's
            // path that is 2 units.
            float dist_to_target = Vector3.Distance(passanger.position, waypoints[waypoints.Length - 1]);
            float train_dist = Vector3.Distance(waypoints[waypoints.Length - 2], waypoints[waypoints.Length - 1]);
            return dist_to_target < train_dist;
        }
    }

    void Update()
    {
        if (!Going)
            return;

        QueueCheck();
        // Translate works in the model's local space, so the model walks along the direction
        // LookAt last gave it.
        passanger.Translate(0.0f, 0.0f, speed * Time.deltaTime);

        if (WP_Reached)
            OnWayPoint();

    }

    void QueueCheck()
    {
        going_time += Time.deltaTime;
        if (!queue_event_casted && going_time >= queue_time && QueueEvent != null)
        {
            QueueEvent.Invoke(this);
            queue_event_casted = true;
        }
    }

    void OnWayPoint()
    {
        // Reaching the start on the way back only stops the walk, without marking the passenger
        // reached or firing an event.
        if (returning)
        {
            Going = false;
            returning = false;
            return;
        }
        if (Last_WP)
        {
            Going = false;
            reached = true;
            if(OnFinished != null)
                OnFinished(this);
        }
        else
            NextWP();
    }

    void NextWP()
    {
        wp_id++;
        target.position = waypoints[wp_id];
        passanger.LookAt(target);
    }

    bool WP_Reached
    {
        get
        {
            return Vector3.Distance(passanger.position, target.position) <= change_wp_dist;
        }
    }

    bool Last_WP
    {
        get
        {
            return wp_id == waypoints.Length - 1;
        }
    }

}
