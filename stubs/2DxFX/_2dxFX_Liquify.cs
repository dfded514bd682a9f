/*
 * Stand-in for 2DxFX's Liquify shader component (global namespace): a renderer effect that melts a
 * sprite by TurnToLiquid. Nothing is drawn; it holds the amount set.
 */
using UnityEngine;

public class _2dxFX_Liquify : MonoBehaviour
{
    public float TurnToLiquid;
}
