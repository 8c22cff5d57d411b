/*
 * Describes one platform for both directions of travel. Passenger spots, stop signs, exit points
 * and camera mounts each come as a direct and a reverse pair, chosen by a bool. It seeds the
 * passenger spots with counts, sends waiting passengers to the train and tells the spots when the
 * doors close. NearestToStopWp reads the SubwayNode on the same object to find which waypoint lies
 * closest to the stop sign.
 */
using UnityEngine;
using System;

public class Station : MonoBehaviour
{
    public string name;

    [Header("Camera")]
    public Transform direct_cam_trans; //to adjust position. Origin direct_cam_trans is parent of camera
    public Transform revers_cam_trans; //to adjust position. Origin revers_cam_trans is parent of camera

    [Header("Passangers")]
    public bool platform_at_right;
    public PassangerSpot[] direct_spots;
    public PassangerSpot[] revers_spots;
    public GameObject direct_stop;
    public GameObject revers_stop;

    [Header("Exit points")]
    public GameObject direct_exit_point;
    public GameObject revers_exit_point;

    [Header("Spawn points")]
    public Transform[] spawnPoints;

    [Header("Stop Signal")]
    public float stop_distance_offset = 3;


    public PassangerSpot[] GetPassangerSpots(bool direct)
    {
        return direct ? direct_spots : revers_spots;
    }

    public GameObject GetStopSign(bool direct)
    {
        return direct ? direct_stop : revers_stop;
    }

    public void GetExitPoint(bool direct)
    {
        // Writes the chosen exit point into MainController instead of returning it.
        MainController.Instance.currentGetOutPosition = direct ? direct_exit_point.transform : revers_exit_point.transform;
    }

    public Transform GetCameraSpot(bool direct)
    {
        return direct ? direct_cam_trans : revers_cam_trans;
    }


    public void ActivateStationCamera(bool direct, Transform camera)
    {
        // Zeroing the local pose after parenting makes the camera take the mount's exact position
        // and rotation.
        camera.SetParent(direct ? direct_cam_trans : revers_cam_trans);
        camera.localPosition = Vector3.zero;
        camera.localEulerAngles = Vector3.zero;
    }

    public int NearestToStopWp(bool direct)
    {
        // Needs a SubwayNode on the same object; its waypoints are local to this transform, hence
        // the TransformPoint below.
        var node = GetComponent<SubwayNode>();

        var wp = direct ? node.WayPointDirect : node.WayPointRevers;
        

        int min_wp = 0;
        float min_distance = float.MaxValue;

        for (int i = 0; i < wp.Length; i++)
        {
            float dist = Vector3.Distance(GetStopSign(direct).transform.position, transform.TransformPoint( wp[i]));
            // The strict comparison keeps the lower index on ties; an empty waypoint array returns
            // 0.
            if (dist < min_distance)
            {
                min_distance = dist;
                min_wp = i;
            }

        }

        return min_wp;
    }
    public void SetStopSignal(bool active, bool direct)
    {
        var obj = direct ? direct_stop : revers_stop;
        obj.SetActive(active);
    }



    public void InitSpots(bool direct, int total_passangers)
    {
        var spots = GetPassangerSpots(direct);

        // Needs at least one spot. This is integer division: 10 passengers over 3 spots gives 3.
        int avg_count = total_passangers / spots.Length;

        int total = 0;
        int i = 0;

        // When passengers do not outnumber the spots, the first total_passangers spots get one
        // each and the rest are not initialised.
        if(total_passangers <= spots.Length)
        {
            for (int t = 0; t < total_passangers; t++)
            {
                spots[t].Init(1);
            }
        }
        else
        {
            // Each spot gets avg_count until all spots are used or the running total passes
            // total_passangers; if each spot's count ends equal to avg_count, 10 passengers over 3
            // spots totals 9.
            while (total <= total_passangers)
            {
                spots[i].Init(avg_count);
                total += spots[i].count;
                i++;
                if (i >= spots.Length) break;
            }
        }

        

    }


    //train
    public void GoToTrain(bool direct, MainTrain train)
    {
        var spots = GetPassangerSpots(direct);

        foreach (var item in spots)
        {
            // Only spots holding passengers board, each after a random delay of 0.4 to 0.8, with
            // the platform side passed on.
            if (item.count > 0)
                item.GoToTrain(train, UnityEngine.Random.Range(0.4f, 0.8f), platform_at_right);
        }
    }
    public void DoorsClosed(bool direct)
    {
        var spots = GetPassangerSpots(direct);

        foreach (var item in spots)
        {
            // Every spot is notified, empty ones included.
            item.OnDoorsClosed();
        }
    }

}
