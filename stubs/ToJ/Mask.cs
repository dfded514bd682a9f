/*
 * Stand-in for ToJ's alpha Mask (ToJ): a renderer effect that masks the sprites beneath it. Nothing
 * is drawn; it holds whether masking is on.
 */
using UnityEngine;

namespace ToJ
{
    public class Mask : MonoBehaviour
    {
        public bool isMaskingEnabled = true;
    }
}
