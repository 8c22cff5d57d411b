// Stand-in for the RainMaker rain effect: it keeps the intensity it is given and draws nothing.
using UnityEngine;

namespace DigitalRuby.RainMaker
{
    public class RainScript : MonoBehaviour
    {
        public float RainIntensity;
    }
}
