/*
 * Holds one rail segment's waypoints from its RailData and links to the nodes before and after it.
 * The direct and reverse waypoint arrays swap when inversed is set. With DrawLines on, it draws
 * both paths as debug lines and marks the first direct point with a cube; ExecuteInEditMode lets
 * this run while the scene is being edited.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SubwayNode : MonoBehaviour
{
    public RailData data;

    public NodeType type;

    

    public GameObject source;
    public SubwayNode next;
    public SubwayNode prev;

    public bool inversed;

    public bool DrawLines;

    
    Station station;

    /// <summary>
    /// The Station is looked up only for Station nodes. GetStation returns null for every other type.
    /// </summary>
    private void Awake()
    {
        if(type == NodeType.Station)
        {
            station = GetComponent<Station>();
        }
    }



    public Station GetStation()
    {
        return station;
    }

    /// <summary>
    /// Interest points
    /// </summary>
    public Vector3[] WayPointDirect
    {
        get
        {
            // inversed swaps which stored array serves as direct, so a segment placed backwards
            // reuses the same data.
            return inversed ? data.ReversWayPoints : data.DirectWayPoints;
        }
    }
    public Vector3[] WayPointRevers
    {
        get
        {
            return inversed ? data.DirectWayPoints : data.ReversWayPoints;
        }
    }

    public int DirectWaypointsCount
    {
        get
        {
            // Reads the stored direct array even when inversed is set, so it can differ from
            // WayPointDirect.Length.
            return data.DirectWayPoints.Length;
        }
    }


    private void Update()
    {
        if (!DrawLines) return;


        if (WayPointDirect != null && WayPointRevers != null)
        {
            // Points are local to the parent of source, and consecutive pairs are joined, so fewer
            // than two points draw nothing; reverse is red, direct blue.
            for (int i = 0; i < WayPointRevers.Length - 1; i++)
            {
                Debug.DrawLine(source.transform.parent.TransformPoint(WayPointRevers[i]), source.transform.parent.TransformPoint(WayPointRevers[i+1]), Color.red);
            }

            for (int i = 0; i < WayPointDirect.Length - 1; i++)
            {
                Debug.DrawLine(source.transform.parent.TransformPoint(WayPointDirect[i]), source.transform.parent.TransformPoint(WayPointDirect[i+1]), Color.blue);
            }
        }
    }

    private void OnDrawGizmos()
    {
        if (!DrawLines) return;

        if (WayPointDirect == null || WayPointDirect.Length == 0) return;


        // Draws a one-unit cube at the first direct waypoint.
        Gizmos.DrawCube(source.transform.parent.TransformPoint(WayPointDirect[0]), Vector3.one);
    }
}
