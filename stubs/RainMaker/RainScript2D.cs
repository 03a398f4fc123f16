// Stand-in for Rain Maker's 2D rain (DigitalRuby.RainMaker.RainScript2D): holds the settings, draws no rain.
using UnityEngine;

namespace DigitalRuby.RainMaker
{
    public class RainScript2D : MonoBehaviour
    {
        // 0 is no rain, 1 the heaviest.
        public float RainIntensity;

        // The layers the drops collide with.
        public LayerMask CollisionMask;
    }
}
