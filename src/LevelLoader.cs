using UnityEngine;

/// <summary>
/// Marks Map to survive the scene change, then loads the game scene on the first frame.
/// </summary>
public class LevelLoader : MonoBehaviour {

	public GameObject Map;
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad (Map);
		Application.LoadLevel ("Game");
	}
}
