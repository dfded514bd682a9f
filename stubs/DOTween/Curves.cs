/*
 * Stand-in for the shapes of DOTween's path, jump and shake tweens: a Catmull-Rom curve through
 * the waypoints (from the start position) followed at an even speed; a jump that arcs up and
 * lands numJumps times; a shake whose random swings fade out so it ends back where it began.
 */
using System;
using UnityEngine;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    internal sealed class PathCurve
    {
        private readonly Vector3[] waypoints;
        private readonly PathOptions options;
        private Vector3[] points;
        private float[] lengths;

        internal PathCurve(Vector3[] waypoints, PathOptions options)
        {
            this.waypoints = waypoints;
            this.options = options;
        }

        // The point at fraction t of the path's length; the path begins at start.
        internal Vector3 Evaluate(Vector3 start, float t)
        {
            if (points == null)
            {
                Build(start);
            }
            float total = lengths[lengths.Length - 1];
            if (total <= 0f || t >= 1f)
            {
                return points[points.Length - 1];
            }
            float d = Math.Max(t, 0f) * total;
            int i = 1;
            while (i < lengths.Length - 1 && lengths[i] < d)
            {
                i++;
            }
            float span = lengths[i] - lengths[i - 1];
            float f = span > 0f ? (d - lengths[i - 1]) / span : 1f;
            return points[i - 1] + (points[i] - points[i - 1]) * f;
        }

        // Samples the curve into a polyline and measures it.
        private void Build(Vector3 start)
        {
            Vector3[] c = new Vector3[waypoints.Length + 1];
            c[0] = start;
            Array.Copy(waypoints, 0, c, 1, waypoints.Length);
            int res = Math.Max(1, options.resolution);
            int segments = c.Length - 1;
            points = new Vector3[segments * res + 1];
            points[0] = start;
            for (int s = 0; s < segments; s++)
            {
                Vector3 p0 = c[Math.Max(s - 1, 0)];
                Vector3 p1 = c[s];
                Vector3 p2 = c[s + 1];
                Vector3 p3 = c[Math.Min(s + 2, segments)];
                for (int k = 1; k <= res; k++)
                {
                    float u = (float)k / res;
                    points[s * res + k] = CatmullRom(p0, p1, p2, p3, u);
                }
            }
            lengths = new float[points.Length];
            for (int i = 1; i < points.Length; i++)
            {
                lengths[i] = lengths[i - 1] + (points[i] - points[i - 1]).magnitude;
            }
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float u)
        {
            float u2 = u * u;
            float u3 = u2 * u;
            return (p1 * 2f + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * u2 + (p1 * 3f - p0 - p2 * 3f + p3) * u3) * 0.5f;
        }
    }

    internal static class JumpCurve
    {
        // Straight from start to end, lifted on y by numJumps arcs of height jumpPower.
        internal static Func<Vector3, Vector3, float, Vector3> Make(float jumpPower, int numJumps)
        {
            int jumps = Math.Max(1, numJumps);
            return (start, end, t) =>
            {
                Vector3 p = start + (end - start) * t;
                p.y += jumpPower * Math.Abs((float)Math.Sin(Math.PI * t * jumps));
                return p;
            };
        }
    }

    internal static class ShakeCurve
    {
        // vibrato swings a second, each a random offset within strength that fades to nothing;
        // randomness (0..180) is how far a swing may stray from plain back-and-forth.
        internal static Func<Vector3, Vector3, float, Vector3> Make(float duration, Vector3 strength, int vibrato, float randomness)
        {
            int n = Math.Max(2, (int)Math.Round(vibrato * duration));
            float r = Math.Min(Math.Max(randomness / 180f, 0f), 1f);
            Vector3[] offsets = new Vector3[n + 1];
            for (int i = 1; i < n; i++)
            {
                float fade = 1f - (float)i / n;
                float sign = (i & 1) == 1 ? 1f : -1f;
                offsets[i] = new Vector3(
                    strength.x * fade * (sign * (1f - r) + r * UnityEngine.Random.Range(-1f, 1f)),
                    strength.y * fade * (sign * (1f - r) + r * UnityEngine.Random.Range(-1f, 1f)),
                    strength.z * fade * (sign * (1f - r) + r * UnityEngine.Random.Range(-1f, 1f)));
            }
            return (start, end, t) =>
            {
                float x = Math.Min(Math.Max(t, 0f), 1f) * n;
                int i = Math.Min((int)x, n - 1);
                return start + offsets[i] + (offsets[i + 1] - offsets[i]) * (x - i);
            };
        }
    }
}
