/*
 * Handles the player getting in and out of train carriages and the driver's cabin. Each frame it
 * casts a ray forward from the player and shows or hides the enter-carriage and exit-cabin buttons
 * according to the tag of the object hit. Trigger volumes record the current train and carriage
 * that the buttons act on. Entering a carriage teleports the FPS controller inside, parents the
 * player to the car and hides the outer meshes around it. Leaving restores those meshes and
 * teleports the player to the nearest station spawn point. The cabin does the same with the lead
 * car's renderers.
 */
using UnityEngine;
using UnityEngine.UI;

public class RCCEnterExitPlayer : MonoBehaviour
{

	public Button getInButton;
	public Button getInCarriageButton;
	public Button getOutCarriageButton;
	public Button getInCabinButton;
	public Button getOutCabinButton;
	public float maxRayDistance = 2f;
	private bool showGui;

	private RaycastHit hit;
	private const string exitEnterButton = "ExitEnterButton";
	private bool canAct;
	private Vector3 raycastDirection;
	private bool inside;
	private Train currentCarriage;
	private Train curTrain;
	public bool inCabin = false;

	void Start ()
	{
		// Starts the Act coroutine of the RCCEnterExitCar on the car behind MainController's
		// player, and hides the button.
		getInButton.onClick.AddListener(() => 
		{
			canAct = true;
			Debug.Log("canAct = true");
			showGui = false;
			Debug.Log("!!!!!!!!!!!!!");
			showGui = false;
			getInButton.gameObject.SetActive(false);
			StartCoroutine(MainController.Instance.player.prev.GetComponent<RCCEnterExitCar>().Act(gameObject));
			canAct = false;
		});
		getInCarriageButton.onClick.AddListener(() => 
		{
			GetInCarriage();
		});
		getOutCarriageButton.onClick.AddListener(() => 
		{
			GetOutCarriage();
		});
		getInCabinButton.onClick.AddListener(() => 
		{
			GetInCabine();
		});
		getOutCabinButton.onClick.AddListener(() => 
		{
			GetOutCabine();
		});
		// The ray always points along the player's local forward axis.
		raycastDirection = new Vector3(0,0,1);	
	}
    void OnDisable()
    {
        getInButton.gameObject.SetActive(false);
    }
	void Update ()
	{
		if (canAct)
		{
			// curTrain is set by the EnterTrain trigger, and the enter-car coroutine starts once
			// each time the flag is raised.
			StartCoroutine(curTrain.transform.GetComponentInParent<RCCEnterExitCar>().Act(gameObject));
			canAct = false;
		}
		Vector3 fwd = transform.TransformDirection(raycastDirection);
		Debug.DrawRay(transform.position, fwd * maxRayDistance, Color.green, 0.5f);
		if (Physics.Raycast(transform.position, fwd, out hit, maxRayDistance))
		{
			// Hits tagged EnterTrain or ExitCarriage leave all buttons as they are.
			if (hit.transform.CompareTag("EnterTrain"))
			{
			}
			else if (!inside && hit.transform.CompareTag("EnterCarriage") && MainController.Instance.doorsOpen)
			{
				getInCarriageButton.gameObject.SetActive(true);
				getOutCarriageButton.gameObject.SetActive(false);
				currentCarriage = hit.transform.GetComponent<Train>();
			}
			else if (hit.transform.CompareTag("ExitCarriage"))
			{
			}
			else if (hit.transform.CompareTag("ExitCabine") && inCabin)
			{
				getInCarriageButton.gameObject.SetActive(false);
				getOutCarriageButton.gameObject.SetActive(false);
				getOutCabinButton.gameObject.SetActive(true);
			}
			else
			{
				getInCarriageButton.gameObject.SetActive(false);
				showGui = false;
			}
		}
		else
		{
			getInCarriageButton.gameObject.SetActive(false);
			showGui = false;
		}
	}

	/// <summary>
	/// Needs currentCarriage to be set. Besides the carriage's own meshes, it toggles the first
	/// MeshRenderer found in each child of every left and right door, and the meshes of the
	/// neighbouring prev and next cars when they exist.
	/// </summary>
	void EnableMeshes(bool enable){
		foreach (MeshRenderer g in currentCarriage.meshes) {
			g.enabled = enable;
		}

		foreach (Transform go in currentCarriage.left_doors) {
			foreach (Transform q in go.transform) {
				q.GetComponentInChildren<MeshRenderer>().enabled = enable;
			}
		}

		foreach (Transform go in currentCarriage.right_doors) {
			foreach (Transform q in go.transform) {
				q.GetComponentInChildren<MeshRenderer>().enabled = enable;
			}
		}

		if (currentCarriage.prev != null) {
			foreach (MeshRenderer g in currentCarriage.prev.meshes) {
				g.enabled = enable;
			}
		}

		if (currentCarriage.next != null) {
			foreach (MeshRenderer g in currentCarriage.next.meshes) {
				g.enabled = enable;
			}
		}
	}

	void GetInCarriage()
	{
		getOutCarriageButton.gameObject.SetActive(true);
		inside = true;
		getInCarriageButton.gameObject.SetActive(false);
		Debug.Log("ENTER");
		currentCarriage.interior.SetActive(true);
		transform.SetParent(currentCarriage.transform);

		// The player's position outside the carriage is stored on the carriage before the FPS
		// controller is moved to the first inner spawn point.
		currentCarriage.out_spawn_point = transform.position;

		MainController.Instance.fpsController.transform.position = currentCarriage.inner_spawn_points [0].position;

		currentCarriage.cabin.GetComponent<MeshCollider>().enabled = false;
		MainController.Instance.passengerButton.gameObject.SetActive(true);
		// Hiding the outer meshes last means the carriage interior is already active when they
		// disappear.
		EnableMeshes (false);
	}

	void GetOutCarriage()
	{
		// Meshes are restored before the interior is switched off and the player is unparented.
		EnableMeshes (true);
		inside = false;
		getOutCarriageButton.gameObject.SetActive(false);
		Debug.Log("EXIT");
		currentCarriage.interior.SetActive(false);
		MainController.Instance.passengerButton.gameObject.SetActive(false);
		MainController.Instance.fpsController.transform.position =  GetNearestSpawnPoint().position;
		transform.SetParent(null);

	}
    void GetInCabine()
    {
        inside = true;
        inCabin = true;
        getInCabinButton.gameObject.SetActive(false);
        // currentCarriage here comes from the EnterCabine trigger, not from the ray.
        currentCarriage.out_spawn_point = transform.position;
        // The cabin's child at index 1 is used as the spot inside the cabin.
        MainController.Instance.fpsController.transform.position = MainController.Instance.mainTrain.prev.cabin.transform.GetChild(1).position;
		MainController.Instance.mainTrain.prev.cabin.GetComponent<MeshCollider> ().enabled = true;
		// Every renderer under the lead car is switched off, and then only the cabin's own
		// renderer is switched back on, so from inside only the cabin shows.
		Renderer[] arr = MainController.Instance.mainTrain.prev.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in arr) {
			r.enabled = false;
		}
		MainController.Instance.mainTrain.prev.cabin.GetComponent<Renderer>().enabled = true;
		MainController.Instance.mainTrain.prev.cabin.GetComponent<MeshCollider> ().enabled = true;
		Debug.Log ("ENABLE CABIN");
    }

	Transform GetNearestSpawnPoint()
	{
		float best_dist = float.MaxValue;
		Transform cur = null;
		// Spawn points come from the Station on MainController's current node. The nearest is
		// found by squared distance, and the result is null if the list is empty.
		Transform[] arr = MainController.Instance.node.GetComponent<Station>().spawnPoints;
		foreach (Transform t in arr) {
			float value = Vector3.SqrMagnitude(t.position - transform.position);
			if (value < best_dist) {
				best_dist = value;
				cur = t.transform;
			}
		}
		return cur;

	}
    void GetOutCabine()
    {
        inside = false;
        inCabin = false;
        getOutCabinButton.gameObject.SetActive(false);

		MainController.Instance.fpsController.transform.position =  GetNearestSpawnPoint().position;
		// This reverses GetInCabine: all renderers of the lead car come back on, and then the
		// cabin's own renderer and collider are switched off.
		Renderer[] arr = MainController.Instance.mainTrain.prev.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in arr) {
			r.enabled = true;
		}
		MainController.Instance.mainTrain.prev.cabin.GetComponent<Renderer>().enabled = false;
		MainController.Instance.mainTrain.prev.cabin.GetComponent<MeshCollider> ().enabled = false;
        MainController.Instance.events.DisableCabinEnter(true, false);
    }
    void OnTriggerEnter(Collider coll)
    {
        if (coll.transform.CompareTag("EnterCabine"))
        {
            Debug.Log("OnTriggerEnter");
                 // The carriage is looked up on the parent chain of the trigger collider.
                 currentCarriage = coll.GetComponentInParent<Train>();
        }

        if (coll.transform.CompareTag("EnterTrain"))
        {
            curTrain = coll.GetComponentInParent<Train>();
            getInButton.gameObject.SetActive(true);
        }

    }
    void OnTriggerExit(Collider coll)
    {
        Debug.Log("OnTriggerExit");
        // Leaving an EnterTrain volume clears curTrain and hides the get-in button. Leaving an
        // EnterCabine volume does not clear currentCarriage.
        if (coll.transform.CompareTag("EnterTrain"))
        {
            curTrain = null;
            getInButton.gameObject.SetActive(false);
        }
    }
}
