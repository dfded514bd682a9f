/*
 * Stand-in for Digital Ruby's Thunder and Lightning sphere bolt (DigitalRuby.ThunderAndLightning):
 * a renderer effect that draws bolts inside a sphere. Nothing is drawn; it holds the radius set.
 */
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    public class LightningBoltShapeSphereScript : MonoBehaviour
    {
        public float Radius = 1f;
    }
}
