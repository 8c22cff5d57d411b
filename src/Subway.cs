/*
 * Collects every SubwayNode under this object once, at Start.
 */
using UnityEngine;

public class Subway : MonoBehaviour
{
    SubwayNode[] nodes;

    public bool direct = true;

    public void Start()
    {
        nodes = transform.GetComponentsInChildren<SubwayNode>();
    }
   
}
