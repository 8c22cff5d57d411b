/*
 * Sets the rain effect's intensity half a second after the level starts, reading mission data
 * through MainController. Story missions turn rain on or off from the current level's mission
 * entry; freeride missions roll a random number instead.
 */
using UnityEngine;
using DigitalRuby.RainMaker;

public class SetWeatherOnLevel : MonoBehaviour
{
    [SerializeField]
    private RainScript rain;

    public float[] rainIntensityOnLevel;

    private GameObject player;

    private void Start()
    {
        player = MainController.Instance.player.gameObject;
        Invoke("ChangeWeather", 0.5f);
    }

    private void ChangeWeather()
    {
        Debug.Log("RAIN");
        Debug.Log(MainController.Instance);
        Debug.Log(MainController.Instance.events);
        Debug.Log(MainController.Instance.events.Mission);
        if (MainController.Instance.events.Mission.freeride == false)
        {
            // Intensity is 1 when the mission's rain flag is set and 0 otherwise.
            rain.RainIntensity = StaticData.GetMission(StaticData.CurrentLevel).rain == true ? 1 : 0;
        }
        else
        {
            int rnd = 0;
            rnd = Random.Range(0, 11);
            rain.RainIntensity = rnd <= 11 ? 1 : 0;
            Debug.Log(rnd);
        }     
    }
}
