/*
 * Slides one station marker down a minimap as the train moves, dividing world distance by
 * multipler.
 */
using UnityEngine;
using UnityEngine.UI;

public class Minimap : MonoBehaviour {

    public RectTransform station;
    public Text label;
    public float offset = 100.0f;
    public float multipler = 500.0f;

    public bool Empty
    {
        get
        {
            // The marker counts as empty once it has slid below -offset, and after that
            // OnTrainMove stops moving it.
            return station.anchoredPosition.y < -offset;
        }
    }

    public void AddStation(float dist, string name)
    {
        Debug.Log("AddStation in minmap");
        // Example: a dist of 5000 with multipler 500 puts the marker at y 10.
        station.anchoredPosition = new Vector2(station.anchoredPosition.x,  dist / multipler);
        label.text = name;
    }

    public void OnTrainMove(float motion)
    {
        if (Empty)
            return;
       
        station.anchoredPosition += Vector2.down * (motion / multipler);
       
    }

}
