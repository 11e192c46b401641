// Stand-in for the tweening plug-in (DG.Tweening): DOPath moves a transform along the polyline
// through the path points, at constant speed by length, over the given duration.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Sidescroller2D
    }

    public enum Ease
    {
        Linear
    }

    public delegate void TweenCallback();

    public class Tweener
    {
        internal TweenCallback onComplete;

        // Linear is the only ease the game asks for.
        public Tweener SetEase(Ease ease)
        {
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }
    }

    public static class TweenExtensions
    {
        // The path type, mode and resolution do not change the route: it is always the polyline
        // from the transform's current position through each point.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration,
            PathType pathType, PathMode pathMode, int resolution)
        {
            Tweener tweener = new Tweener();
            List<Vector3> points = new List<Vector3>();
            points.Add(target.position);
            if (path != null)
                points.AddRange(path);
            PathTweenRunner runner = target.gameObject.AddComponent<PathTweenRunner>();
            runner.Begin(tweener, points.ToArray(), duration);
            return tweener;
        }
    }

    public class PathTweenRunner : MonoBehaviour
    {
        private Tweener tweener;
        private Vector3[] points;
        private float[] lengths; // lengths[i]: length of the route from points[0] to points[i]
        private float duration;
        private float elapsed;
        private bool done;

        internal void Begin(Tweener tweener, Vector3[] points, float duration)
        {
            this.tweener = tweener;
            this.points = points;
            this.duration = duration;
            lengths = new float[points.Length];
            for (int i = 1; i < points.Length; i++)
                lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
        }

        void Update()
        {
            if (done || tweener == null)
                return;
            elapsed += Time.deltaTime;
            float t = duration > 0f ? Math.Min(1f, Math.Max(0f, elapsed / duration)) : 1f;
            transform.position = PointAt(t * lengths[lengths.Length - 1]);
            if (t < 1f)
                return;
            done = true;
            if (tweener.onComplete != null)
                tweener.onComplete();
            Destroy(this);
        }

        private Vector3 PointAt(float distance)
        {
            for (int i = 1; i < points.Length; i++)
            {
                if (distance <= lengths[i])
                {
                    float segment = lengths[i] - lengths[i - 1];
                    float along = segment > 0f ? (distance - lengths[i - 1]) / segment : 1f;
                    return Vector3.Lerp(points[i - 1], points[i], along);
                }
            }
            return points[points.Length - 1];
        }
    }
}
