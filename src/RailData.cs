using UnityEngine;

/// <summary>
/// A node's track. Waypoints are local to the node, one array for each direction. log holds marks
/// for the node, such as "some_train_enable", which starts the oncoming train on it.
/// </summary>
[System.Serializable]
public class RailData
{
    public Vector3[] DirectWayPoints;
    public Vector3[] ReversWayPoints;
    public string log;
}
