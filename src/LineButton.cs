/*
 * Sets each line button to open or closed when it is enabled. Lines above StaticData.LastLine get
 * the close sprite, are not interactable, show the Image on child 2 and hide their Text.
 * isFreeRide and isOpenLevel then force the open state.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineButton : MonoBehaviour {
	public int id;
	public Image img;
	public Sprite close;
	public Sprite open;
	public bool isFreeRide;
	public bool isOpenLevel;

	void OnEnable () {
		// With LastLine 2, buttons with id 1 and 2 open and id 3 is closed.
		if (id > StaticData.LastLine) 
		{
			img.sprite = close;
			GetComponent<Button> ().interactable = false;

			transform.GetChild(2).GetComponent<Image>().enabled = true;
			transform.GetComponentInChildren<Text> ().enabled = false;
		}
		else 
		{
			img.sprite = open;
			GetComponent<Button> ().interactable = true;

			transform.GetChild(2).GetComponent<Image>().enabled = false;
			transform.GetComponentInChildren<Text> ().enabled = true;
		}

		if (isFreeRide) 
		{
			img.sprite = open;
			GetComponent<Button> ().interactable = true;

			transform.GetChild(2).GetComponent<Image>().enabled = false;
			transform.GetComponentInChildren<Text> ().enabled = true;
		}

		// A button marked as an open level shows as open whatever the checks above set.
		if (isOpenLevel)
		{
			img.sprite = open;
			GetComponent<Button> ().interactable = true;

			transform.GetChild(2).GetComponent<Image>().enabled = false;
			transform.GetComponentInChildren<Text> ().enabled = true;
		}



	}

	private void Open()
	{

	}
}
