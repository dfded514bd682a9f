/*
 * Stand-in for DOTween's plug-in options (DG.Tweening.Plugins.Options): the settings of a path
 * tween (DOPath), read by the path curve.
 */
namespace DG.Tweening.Plugins.Options
{
    public struct PathOptions
    {
        internal PathType pathType;
        internal PathMode mode;
        // Points sampled per segment of the curve.
        internal int resolution;
    }
}
