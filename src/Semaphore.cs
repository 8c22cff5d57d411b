/*
 * Roadside traffic light that cycles red for 20 seconds, green for 15 and yellow for 10, starting
 * at a random point in the cycle. While active it faces the player, shows the rounded-down
 * distance, shows its indicator within distance_to_show and blinks once a second while yellow.
 * Every frame the light is behind the player, it raises OnOverlap with whether it is red. Activate
 * must run before Update because it builds the model.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Semaphore : MonoBehaviour
{
    private float sec = 1.0f;
    private SemaphoreColor[] colors = new SemaphoreColor[] 
	{
        new SemaphoreColor(Color.red, 20),
        new SemaphoreColor(Color.green, 15),
        new SemaphoreColor(Color.yellow,10)
    };

    public GameObject Indicator;
    public Image Light;
    public Text label;
    public GameObject stop_signal;
    public Light[] lights;
    
    Transform player;
    bool active;
    float time;
    public float distance_to_show = 300;

    public event Action<bool> OnOverlap;

    public void Activate(Transform player, float time)
    {
        // The random offset fast-forwards the cycle in 1-second steps. Example: an offset of 25.3
        // gives 26 ticks, during which red runs out after 20, leaving green with 9 seconds.
        model = new SemaphoreModel(colors, UnityEngine.Random.Range(0.0f, time));

        this.player = player;
        gameObject.SetActive(true);
        this.time = time;
        active = true;

    }

    public void Hide()
    {
        active = false;
        gameObject.SetActive(false);
        Indicator.SetActive(false);
    }


   

    public bool Active
    {
        get { return active; }
    }
    
    public bool Overlaped()
    {
        // A negative local z in the player's space means the semaphore is now behind the player.
        return player.transform.InverseTransformPoint(transform.position).z < 0;
    }

    [Serializable]
    public class SemaphoreColor
    {
        public Color color;
        public float time;
        public SemaphoreColor(Color color, float time)
        {
            this.color = color;
            this.time = time;
        }
    }

    SemaphoreModel model;

    /// <summary>
    /// The head of the queue is the current color. When its time runs out, the head moves to the
    /// back and the next color's duration is loaded.
    /// </summary>
    class SemaphoreModel
    {
        float time;
        System.Collections.Generic.Queue<SemaphoreColor> queue = new System.Collections.Generic.Queue<SemaphoreColor>();
        public SemaphoreModel(SemaphoreColor[] colors, float offset)
        {


            for (var i = 0; i < colors.Length; i++)
            {
                queue.Enqueue(colors[i]);
            }

            time = queue.Peek().time;

            for (var i = 0; i < offset; i++)
                Tick(1f);

        }

        public Color CurrentColor
        {
            get
            {
                return queue.Peek().color;
            }
        }
        public void Tick(float t)
        {
            time -= t;
            // Leftover time below zero is dropped, and at most one color change happens per Tick.
            if (time <= 0)
            {
                Swap();
                time = queue.Peek().time;
            }
        }

        void Swap()
        {
            var cur = queue.Dequeue();
            queue.Enqueue(cur);
        }
    }


    void Update()
    {
        if (player == null || !active)
            return;

        transform.LookAt(player);
        time -= Time.deltaTime;
        float distance_to_player = Vector3.Distance(player.transform.position, transform.position);

        label.text = ((int)distance_to_player).ToString() + " m";

        Indicator.SetActive(distance_to_player < distance_to_show);
        model.Tick(Time.deltaTime);
        Light.color = model.CurrentColor;
        foreach (var i in lights)
            i.color = model.CurrentColor;

        // Comparing with Color.yellow works because the colors array holds that exact constant.
        // Any other color forces the light back on, which ends the blinking.
        if (model.CurrentColor == Color.yellow)
        {
            sec -= Time.deltaTime;
            if (sec < 0)
            {
                Light.gameObject.SetActive(!Light.gameObject.activeSelf);
                sec = 1;
            }
        }
        else
        {
            Light.gameObject.SetActive(true);
        }


        // This fires on every frame while the light is behind the player, not just once.
        if (Overlaped() && OnOverlap != null)
            OnOverlap(model.CurrentColor == Color.red);



    }
}
