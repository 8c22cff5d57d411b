/*
 * One car of a train, linked to its neighbours through next and prev. Move places each car behind
 * the car ahead of it and then calls itself down the prev chain. Awake hides parts of the cabin
 * model and caches the cabin's look point.
 */
using UnityEngine;

public class Train : MonoBehaviour
{
    public Transform[] left_doors;
    public Transform[] right_doors;

    public GameObject interior;

    public GameObject enterCabinRight;
    public GameObject enterCabinLeft;


    public MeshRenderer[] meshes;

    

    public Transform forward;
    public Transform backward;
    public Transform look_transform;

    public Train next;
    public Train prev;
    public bool headTrain;


    [Header("For get in-out")]
    public Transform[] inner_spawn_points;
    public Transform[] direct_enter_points;
    public Transform[] revers_enter_points;
    public Vector3 out_spawn_point;


    [Header("Cabine")]
    public GameObject cabin;
    public Transform cabinLookPoint;
    public float rotation_speed = 0.01f;

    private void Awake()
    {
        // Cars without a cabin skip all setup.
        if (cabin == null) return;

        cabin.GetComponent<Renderer>().enabled = false;

        if (headTrain)
        {
            // Head cars need children 3 and 4 on the cabin; their mesh and collider are turned
            // off.
            cabin.transform.GetChild(3).GetComponent<MeshRenderer>().enabled = false;
            cabin.transform.GetChild(3).GetComponent<BoxCollider>().enabled = false;

            cabin.transform.GetChild(4).GetComponent<MeshRenderer>().enabled = false;
            cabin.transform.GetChild(4).GetComponent<BoxCollider>().enabled = false;
        }

        cabin.GetComponent<MeshCollider>().enabled = false;

        // Overwrites any value set in the Inspector with the cabin's first child.
        cabinLookPoint = cabin.transform.GetChild(0);
    }

    public Transform[] GetDoors(bool is_right)
    {
        return is_right ? right_doors : left_doors;
    }

    

    public virtual void Move(float move_speed, Transform target)
    {
        if (next != null)
        {
            // The car sits at the backward point of the car ahead and faces its look_transform;
            // the arguments do not set the position here.
            transform.position = next.backward.position;
            transform.LookAt(next.look_transform);
        }

        // Calling Move through prev moves the whole chain in one call, each car after the one
        // ahead of it.
        if (prev != null)
            prev.Move(move_speed, backward);
    }



    void OnDrawGizmos()
    {
        
    }
}
