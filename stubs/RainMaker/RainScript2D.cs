// Stand-in for the DigitalRuby RainMaker asset's 2D rain: the settings the demo changes. Nothing is
// drawn.
using UnityEngine;

namespace DigitalRuby.RainMaker
{
    public class RainScript2D : MonoBehaviour
    {
        public float RainIntensity;
        public int CollisionMask = -1;
    }
}
