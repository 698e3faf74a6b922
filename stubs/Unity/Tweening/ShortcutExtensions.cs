// Stand-in for DOTween's shortcut tweens (DG.Tweening.ShortcutExtensions) on transforms, UI graphics and materials.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            Tweener.Make(target, () => target.localScale, v => target.localScale = v, Vector3.one * endValue, duration, (a, b, p) => Move(a, b, p, false));

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Tweener.Make(target, () => target.position, v => target.position = v, endValue, duration, (a, b, p) => Move(a, b, p, snapping));

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Axis(target, false, 0, endValue, duration, snapping);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Axis(target, false, 1, endValue, duration, snapping);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Tweener.Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, (a, b, p) => Move(a, b, p, snapping));

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Axis(target, true, 0, endValue, duration, snapping);

        /// <summary>
        /// DOPath and DOLocalPath both take pathMode and ignore it. In DOTween, pathMode controls
        /// how SetLookAt orients the target along the path.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10) => Path(target, false, path, duration, pathType, resolution);

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10) => Path(target, true, path, duration, pathType, resolution);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Tweener.Make(target, () => target.color.a, a =>
            {
                var c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, (a, b, p) => a + (b - a) * p);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            Tweener.Make(target, () => target.color, c => target.color = c, endValue, duration, Color.LerpUnclamped);

        public static Tweener DOVector(this Material target, Vector4 endValue, string property, float duration) =>
            Tweener.Make(target, () => target.GetVector(property), v => target.SetVector(property, v), endValue, duration, Vector4.LerpUnclamped);

        static float Snap(float x, bool snapping) => snapping ? (float)Math.Round(x) : x;

        static Vector3 Move(Vector3 a, Vector3 b, float p, bool snapping)
        {
            var v = Vector3.LerpUnclamped(a, b, p);
            return new Vector3(Snap(v.x, snapping), Snap(v.y, snapping), Snap(v.z, snapping));
        }

        // One axis of the position; the other axes keep whatever they are at each update.
        static Tweener Axis(Transform target, bool local, int axis, float endValue, float duration, bool snapping)
        {
            Vector3 Get() => local ? target.localPosition : target.position;
            return Tweener.Make(target, () => axis == 0 ? Get().x : Get().y, x =>
            {
                var v = Get();
                if (axis == 0) v.x = x; else v.y = x;
                if (local) target.localPosition = v; else target.position = v;
            }, endValue, duration, (a, b, p) => Snap(a + (b - a) * p, snapping));
        }

        // From the current position through the waypoints, each stretch taking time in proportion to its length.
        static Tweener Path(Transform target, bool local, Vector3[] waypoints, float duration, PathType pathType, int resolution)
        {
            var points = new List<Vector3>();
            var lengths = new List<double>(); // distance along the path to each point
            return new Tweener(target, duration, () =>
            {
                points.Clear();
                points.Add(local ? target.localPosition : target.position);
                points.AddRange(waypoints);
                if (pathType == PathType.CatmullRom) Curve(points, Math.Max(1, resolution));
                lengths.Clear();
                for (int i = 0; i < points.Count; i++)
                    lengths.Add(i == 0 ? 0 : lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]));
            }, p =>
            {
                int lap = (int)Math.Floor(p); // Incremental loops carry on from the end
                double d = (p - lap) * lengths[^1];
                int i = 1;
                while (i < points.Count - 1 && lengths[i] < d) i++;
                var at = points.Count < 2 ? points[0] : lengths[i] <= lengths[i - 1] ? points[i]
                    : Vector3.LerpUnclamped(points[i - 1], points[i], (float)((d - lengths[i - 1]) / (lengths[i] - lengths[i - 1])));
                at += (points[^1] - points[0]) * lap;
                if (local) target.localPosition = at; else target.position = at;
            });
        }

        // Replaces the points by a Catmull-Rom curve through them, sampled with straight pieces.
        static void Curve(List<Vector3> p, int resolution)
        {
            var curve = new List<Vector3> { p[0] };
            for (int i = 0; i < p.Count - 1; i++)
            {
                Vector3 p0 = p[Math.Max(i - 1, 0)], p1 = p[i], p2 = p[i + 1], p3 = p[Math.Min(i + 2, p.Count - 1)];
                for (int j = 1; j <= resolution; j++)
                {
                    float t = (float)j / resolution;
                    curve.Add(0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (t * t) + (3 * p1 - p0 - 3 * p2 + p3) * (t * t * t)));
                }
            }
            p.Clear();
            p.AddRange(curve);
        }
    }
}
