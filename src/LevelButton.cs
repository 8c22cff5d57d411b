/*
 * Drives one mission button in the level grid. Each enable resets it to locked, takes its id from
 * its sibling position and reads the saved level for StaticData.CurrentLine. Open unlocks it and
 * shows the Image on child 1 and the Text on child 2, and SetImage gives that Image the mission
 * sprite for the line.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour {
	public Button button;
	public Image block_image;
	public Text label;
	private bool opened;

	public int id;

	public int line;
	private int curLine;

	public void OnEnable () 
	{
		transform.GetChild(1).GetComponent<Image>().enabled = false;
		transform.GetChild(2).GetComponent<Text>().enabled = false;
		// Locked until Open, so a button opened for another line does not stay open.
		GetComponent<Button> ().interactable = false;
		block_image.enabled = true;
		// Sibling index counts from 0, so the first child is level 1; index 4 gives id 5.
		id = transform.GetSiblingIndex () + 1;


		curLine = StaticData.CurrentLine;

		int level = 0;
		switch (curLine) 
		{
			case 1:
			{
				level = StaticData.LastUsLevel;

				break;
			}

			case 2:
			{
				level = StaticData.LastUkLevel;

				break;
			}

			case 3:
			{
				level = StaticData.LastJapLevel;

				break;
			}

			case 4:
			{
				level = StaticData.LastFourLevel;

				break;
			}
		}
			

		label.text = id.ToString ();
		if (id <= level) 
		{
			Open ();
		}
		// The first level always opens, even when the saved level is 0.
		if (id == 1) 
		{
			Open();
		}
	}

	public void Open()
	{
		block_image.enabled = false;
		button.enabled = true;
		label.enabled = true;

		GetComponent<Button> ().interactable = true;

		label.text = id.ToString ();

		transform.GetChild(1).GetComponent<Image>().enabled = true;
		transform.GetChild(2).GetComponent<Text>().enabled = true;


		SetImage ();
	}

	private void SetImage()
	{
		
		Sprite[] sprites = new Sprite[15];
		switch (StaticData.CurrentLine) 
		{
			case 1:
			{
				sprites = FindObjectOfType<MenuController>().missionUsaSprites;
				break;
			}

			case 2:
			{
				sprites = FindObjectOfType<MenuController>().missionEngSprites;
				break;
			}

			case 3:
			{
				sprites = FindObjectOfType<MenuController>().missionJapSprites;
				break;
			}

			case 4:
			{
				sprites = FindObjectOfType<MenuController>().missionFourSprites;
				break;
			}
		}

		// Sprites are indexed by id - 1, so each array needs an entry for every button in the
		// grid.
		transform.GetChild(1).GetComponent<Image>().overrideSprite = sprites[id-1];
	}
}
