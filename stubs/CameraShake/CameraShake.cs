/*
 * Stand-in for Thinksquirrel's Camera Shake (Thinksquirrel.CShake): ShakeAll shakes every camera
 * that has a shake component. A shake only moves the rendered view for a moment, and nothing is
 * rendered here, so it changes nothing.
 */
using UnityEngine;

namespace Thinksquirrel.CShake
{
    public class CameraShake : MonoBehaviour
    {
        public static void ShakeAll()
        {
        }
    }
}
