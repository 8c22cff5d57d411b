/*
 * Sets up and drives a chain of cars behind this locomotive. Init activates the chain chosen by
 * StaticData.SelectedTrain and lines each car up behind the one ahead. Move pulls every car toward
 * the rear point of the car in front of it. GetAllDoors collects the doors of every car behind the
 * locomotive, which is where passengers walk to. Entering a LightOutTrigger sets the in_tunnel
 * flag until the train leaves it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainTrain : Train
{
    public float heigth;
    public float offset;
    public bool in_tunnel;

    public DayAndNight ambient_light;
    public float min_cam_rotation_speed = 5.0f;
    public float max_cam_rotation_speed = 20.0f;
    public Train[] different_trains;
    public Transform camera_watch_point;
    public void Init(Transform start, Transform next)
    {
        this.transform.position = start.position;
        transform.LookAt(next);
        int max_passangers = 0;
        if (StaticData.CurrentLevel > 0)
            max_passangers = StaticData.GetMission(StaticData.CurrentLevel).is_freight_train ? 10 : 0;

        // The selected head car's parent object is activated as a whole, so the entire chosen
        // chain is switched on.
        prev = different_trains[StaticData.SelectedTrain];
        prev.transform.parent.gameObject.SetActive(true);

        Train cur = prev;
        Train temp = this;
        // Walks the prev links so that each car copies the rotation of the one ahead and is placed
        // at that car's backward point, leaving the chain straight behind the locomotive.
        while(cur != null)
        {
            cur.transform.rotation = temp.transform.rotation;
            cur.transform.position = temp.backward.position;
            temp = cur;
            cur = cur.prev;
        }

        MainController.Instance.camera_positions[1] = prev.cabinLookPoint;
    }
    public override void Move(float speed, Transform target)
    {

        // speed is a distance per call, not per second, and MoveTowards stops exactly at the
        // target rather than passing it.
        transform.position = Vector3.MoveTowards(transform.position, target.position, speed);
        transform.LookAt(target);
        if(prev != null)
        {
            // The next car chases this car's backward point, so one call moves the whole chain
            // down the prev links.
            prev.Move(speed, backward);
        }
    }
    void OnTriggerEnter(Collider trigger)
    {
        if (trigger.tag == "LightOutTrigger")
        {
            MainController.Instance.SwapCamera(-2);
            in_tunnel = true;
        }
    }

    void OnTriggerExit(Collider trigger)
    {
        if (trigger.tag == "LightOutTrigger")
        {
            in_tunnel = false;
        }
    }

    public Transform[] GetAllDoors(bool right)
    {
        List<Transform> result = new List<Transform>();
        // Starts at prev, so the locomotive's own doors are never included.
        Train cur = prev;
        while (cur != null)
        {
            result.AddRange(cur.GetDoors(right));
            cur = cur.prev;
        }
        return result.ToArray();
    }

   

}
