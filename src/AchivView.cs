/*
 * Holds one achievement's level: setting Level also writes "LEVEL n" to the label, and the view
 * hides itself when enabled at level 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchivView : MonoBehaviour {
	public Text level_label;
	public string key;
	public CanvasGroup alpha;

	private int level;

	public int Level{
		get {
			return level;
		}
		set{
			level = value;
			level_label.text="LEVEL "+value;
		}
	}

	void OnEnable () {
		if (level == 0) {
			gameObject.SetActive(false);
		}
	}
}
