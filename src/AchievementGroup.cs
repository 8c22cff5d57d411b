/*
 * Lays out the earned achievements each time the panel is enabled. Views with Level above 0 are
 * gathered in array order, and parents[n-1] gives the slot positions for n of them, so each parent
 * group needs n children. With none earned, the empty label is shown instead.
 */
using UnityEngine;
using System.Collections.Generic;



public class AchievementGroup : MonoBehaviour {

	public Transform[] parents;
	public AchivView[] achievs;
	public GameObject no_achieves_label;

	void OnEnable () {
		List<AchivView> achiev_to_show = new List<AchivView> ();
		// An achievement is shown once its level is above 0.
		foreach (AchivView achiev in achievs)
			if (achiev.Level > 0)
				achiev_to_show.Add(achiev);
		if (achiev_to_show.Count == 0) {
			no_achieves_label.SetActive(true);
			return;
		}
		// For example, three earned achievements go to the first three children of parents[2].
		Transform parent_group = parents [achiev_to_show.Count - 1];

		Transform[] parents_transforms = new Transform[achiev_to_show.Count];
		for(int i = 0; i < parent_group.childCount; i++){
			parents_transforms[i] = parent_group.GetChild(i);
		}

		for (int i = 0; i < achiev_to_show.Count; i++) {
			achiev_to_show[i].transform.position = parents_transforms[i].position;
		}
	}
}
