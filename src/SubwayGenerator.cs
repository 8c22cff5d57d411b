using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a line's track under MainController.subway, straight along +z: a Finish node at each end,
/// a run-up into the first station, a Station node for each station and three rail nodes between
/// two stations, the middle one long. A node's direct track runs at x = +2 and its reverse track
/// at x = -2, with a waypoint every 5 units, and its first waypoint is the previous node's last one.
/// </summary>
public class SubwayGenerator : MonoBehaviour
{
    public SubwayData DATA = new SubwayData();

    const float step = 5f;
    const float run_up = 100f;
    const float turn_length = 70f;
    const float station_length = 150f;
    const float rail_length = 200f;
    // A speed limit shows only on the middle rail node, and checks the speed after a ten-second
    // blink: at 60 units a second a train stays on this node for about 17 s.
    const float limit_rail_length = 1000f;
    // The direct stop sign stands this far along a station node; the reverse one as far from its
    // other end.
    const float stop_at = 120f;
    // How far the first car stands behind the locomotive, so that the exit and spawn points are
    // beside it when the train stops at the sign.
    const float first_car_behind = 14f;

    GameObject passenger_model;
    RuntimeAnimatorController passenger_animator;

    public void Load(int line)
    {
        Transform subway = MainController.Instance.subway;
        List<string> stations = DATA.Lines[line - 1].stations;

        // Blank placeholders for the passengers' model and animations; the model itself is kept
        // out of sight, its copies stand on the platforms.
        passenger_model = new GameObject("Passenger model");
        passenger_model.transform.SetParent(transform);
        passenger_model.transform.position = new Vector3(0, -1000, 0);
        passenger_model.AddComponent<Animator>();
        passenger_model.AddComponent<MeshRenderer>();
        passenger_animator = new RuntimeAnimatorController();

        List<SubwayNode> nodes = new List<SubwayNode>();
        // The near end's turn lies before z = 0. Leaving a Finish node turns the train around, so a
        // free ride starts on the plain run-up after it.
        float z = -turn_length;
        Vector3[] loop = Loop();
        Vector3[] turn = Mirror(loop, turn_length);
        nodes.Add(AddNode(subway, "Line start turn", NodeType.Finish, ref z, turn_length, Reversed(turn), turn, ""));
        nodes.Add(AddNode(subway, "Line start", NodeType.Rail, ref z, run_up, Straight(2, 0, run_up), Straight(-2, run_up, 0), ""));
        for (int i = 0; i < stations.Count; i++)
        {
            if (i > 0)
            {
                for (int r = 1; r <= 3; r++)
                {
                    float length = r == 2 ? limit_rail_length : rail_length;
                    nodes.Add(AddNode(subway, "Rail " + stations[i - 1] + " " + r, NodeType.Rail, ref z, length,
                        Straight(2, 0, length), Straight(-2, length, 0), r == 2 ? "some_train_enable" : ""));
                }
            }
            SubwayNode station = AddNode(subway, stations[i], NodeType.Station, ref z, station_length,
                Straight(2, 0, station_length), Straight(-2, station_length, 0), "");
            AddStation(station, stations[i]);
            nodes.Add(station);
        }
        // The far end turns the train around onto the reverse track.
        nodes.Add(AddNode(subway, "Line end", NodeType.Finish, ref z, 0, loop, Reversed(loop), ""));

        // An end node's missing neighbour is the node itself.
        for (int i = 0; i < nodes.Count; i++)
        {
            nodes[i].prev = nodes[i == 0 ? i : i - 1];
            nodes[i].next = nodes[i == nodes.Count - 1 ? i : i + 1];
        }
        // Nodes are built inactive, so that each node's Awake sees its fields.
        foreach (SubwayNode node in nodes)
        {
            node.gameObject.SetActive(true);
        }
    }

    SubwayNode AddNode(Transform subway, string name, NodeType type, ref float z, float length, Vector3[] direct, Vector3[] revers, string log)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(subway);
        go.transform.localPosition = new Vector3(0, 0, z);
        z += length;

        SubwayNode node = go.AddComponent<SubwayNode>();
        node.type = type;
        node.data = new RailData { DirectWayPoints = direct, ReversWayPoints = revers, log = log };
        return node;
    }

    /// <summary>
    /// A station with a platform at the right of each direction: its stop sign on a waypoint of
    /// that direction's track, a camera spot, an exit point beside the first car, spawn points and
    /// passenger spots.
    /// </summary>
    void AddStation(SubwayNode node, string name)
    {
        node.gameObject.AddComponent<MeshRenderer>();
        Station station = node.gameObject.AddComponent<Station>();
        station.name = name;
        station.platform_at_right = true;
        station.stop_distance_offset = 10f;
        Transform t = node.transform;
        float back = station_length - stop_at;

        station.direct_stop = Point(t, name + " stop sign", new Vector3(2, 0, stop_at), 0).gameObject;
        station.direct_stop.AddComponent<MeshRenderer>();
        station.revers_stop = Point(t, name + " stop sign back", new Vector3(-2, 0, back), 180).gameObject;
        station.revers_stop.AddComponent<MeshRenderer>();
        station.direct_cam_trans = Point(t, name + " camera", new Vector3(7, 3, stop_at + 10), 200);
        station.revers_cam_trans = Point(t, name + " camera back", new Vector3(-7, 3, back - 10), 20);
        station.direct_exit_point = Point(t, name + " exit", new Vector3(5, 0, stop_at - first_car_behind), -90).gameObject;
        station.revers_exit_point = Point(t, name + " exit back", new Vector3(-5, 0, back + first_car_behind), 90).gameObject;
        station.spawnPoints = new Transform[]
        {
            Point(t, name + " spawn 1", new Vector3(5, 0, stop_at - first_car_behind), -90),
            Point(t, name + " spawn 2", new Vector3(5, 0, stop_at - first_car_behind - 8), -90),
            Point(t, name + " spawn back 1", new Vector3(-5, 0, back + first_car_behind), 90),
            Point(t, name + " spawn back 2", new Vector3(-5, 0, back + first_car_behind + 8), 90),
        };
        station.direct_spots = new PassangerSpot[]
        {
            Spot(t, name + " spot 1", new Vector3(6.5f, 0, stop_at - 28)),
            Spot(t, name + " spot 2", new Vector3(6.5f, 0, stop_at - 12)),
        };
        station.revers_spots = new PassangerSpot[]
        {
            Spot(t, name + " spot back 1", new Vector3(-6.5f, 0, back + 28)),
            Spot(t, name + " spot back 2", new Vector3(-6.5f, 0, back + 12)),
        };
    }

    PassangerSpot Spot(Transform parent, string name, Vector3 position)
    {
        Transform t = Point(parent, name, position, 0);
        PassangerSpot spot = t.gameObject.AddComponent<PassangerSpot>();
        spot.models = new GameObject[] { passenger_model };
        spot.anim_controller = passenger_animator;
        spot.passangers = new PassangerSpot.PassangerNode[3];
        for (int i = 0; i < spot.passangers.Length; i++)
        {
            Passenger passenger = Point(t, name + " passenger " + (i + 1), new Vector3(0, 0, i), 0).gameObject.AddComponent<Passenger>();
            passenger.target = Point(t, name + " target " + (i + 1), Vector3.zero, 0);
            spot.passangers[i] = new PassangerSpot.PassangerNode { passanger = passenger, delay = 0.5f };
        }
        return spot;
    }

    static Transform Point(Transform parent, string name, Vector3 position, float yaw)
    {
        Transform t = new GameObject(name).transform;
        t.SetParent(parent);
        t.localPosition = position;
        t.localEulerAngles = new Vector3(0, yaw, 0);
        return t;
    }

    static Vector3[] Straight(float x, float from, float to)
    {
        int count = (int)(Mathf.Abs(to - from) / step);
        Vector3[] points = new Vector3[count + 1];
        for (int i = 0; i <= count; i++)
        {
            points[i] = new Vector3(x, 0, Mathf.Lerp(from, to, (float)i / count));
        }
        return points;
    }

    /// <summary>
    /// The turn at the far end, local to its start: from the direct track out and round a circle of
    /// radius 20 onto the reverse track, wide enough that each waypoint lies ahead of the one before.
    /// </summary>
    static Vector3[] Loop()
    {
        List<Vector3> path = new List<Vector3> { new Vector3(2, 0, 0) };
        for (int i = 0; i <= 36; i++)
        {
            float a = Mathf.PI * i / 36;
            path.Add(new Vector3(20 * Mathf.Cos(a), 0, 40 + 20 * Mathf.Sin(a)));
        }
        path.Add(new Vector3(-2, 0, 0));

        // A waypoint every step along the path, and one at its end.
        List<Vector3> points = new List<Vector3> { path[0] };
        float left = step;
        for (int i = 1; i < path.Count; i++)
        {
            float length = Vector3.Distance(path[i - 1], path[i]);
            float along = 0;
            while (length - along >= left)
            {
                along += left;
                points.Add(Vector3.MoveTowards(path[i - 1], path[i], along));
                left = step;
            }
            left -= length - along;
        }
        if (Vector3.Distance(points[points.Count - 1], path[path.Count - 1]) < 1f)
        {
            points.RemoveAt(points.Count - 1);
        }
        points.Add(path[path.Count - 1]);
        return points.ToArray();
    }

    static Vector3[] Reversed(Vector3[] points)
    {
        Vector3[] reversed = (Vector3[])points.Clone();
        System.Array.Reverse(reversed);
        return reversed;
    }

    /// <summary>
    /// The far end's turn seen from the near end: it starts on the reverse track at the node's end
    /// and comes back on the direct track.
    /// </summary>
    static Vector3[] Mirror(Vector3[] loop, float length)
    {
        Vector3[] points = new Vector3[loop.Length];
        for (int i = 0; i < loop.Length; i++)
        {
            points[i] = new Vector3(-loop[i].x, loop[i].y, length - loop[i].z);
        }
        return points;
    }
}
