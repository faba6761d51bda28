// Stand-in for Cinemachine's paths: CinemachinePathBase (positions as distances along the path,
// path length from sampled distances) and CinemachinePath (waypoints joined by cubic
// Bezier segments built from each waypoint's tangent, in the path's local space).
using System;
using Cinemachine.Utility;
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachinePathBase : MonoBehaviour
    {
        /// <summary>Samples per segment for the distance table.</summary>
        public int m_Resolution = 20;

        public abstract float MinPos { get; }

        public abstract float MaxPos { get; }

        public abstract bool Looped { get; }

        public abstract Vector3 EvaluatePosition(float pos);

        public abstract Vector3 EvaluateTangent(float pos);

        public abstract Quaternion EvaluateOrientation(float pos);

        public virtual float StandardizePos(float pos)
        {
            if (Looped && MaxPos > 0)
            {
                pos = pos % MaxPos;
                if (pos < 0)
                {
                    pos += MaxPos;
                }
                return pos;
            }
            return Mathf.Clamp(pos, MinPos, MaxPos);
        }

        public float PathLength
        {
            get
            {
                var table = DistanceTable();
                return table[table.Length - 1];
            }
        }

        public float StandardizeUnit(float pos)
        {
            float max = PathLength;
            if (Looped && max > 0)
            {
                pos = pos % max;
                if (pos < 0)
                {
                    pos += max;
                }
                return pos;
            }
            return Mathf.Clamp(pos, 0, max);
        }

        public Vector3 EvaluatePositionAtUnit(float pos) => EvaluatePosition(ToNativePathUnits(pos));

        public Quaternion EvaluateOrientationAtUnit(float pos) => EvaluateOrientation(ToNativePathUnits(pos));

        public float ToNativePathUnits(float pos)
        {
            var table = DistanceTable();
            float length = table[table.Length - 1];
            if (length < UnityVectorExtensions.Epsilon)
            {
                return MinPos;
            }
            float distance = StandardizeUnit(pos);
            float stepSize = 1f / Mathf.Max(1, m_Resolution);
            int hi = Array.BinarySearch(table, distance);
            if (hi >= 0)
            {
                return MinPos + hi * stepSize;
            }
            hi = ~hi;
            if (hi >= table.Length)
            {
                return MaxPos;
            }
            int lo = hi - 1;
            float t = Mathf.InverseLerp(table[lo], table[hi], distance);
            return MinPos + (lo + t) * stepSize;
        }

        /// <summary>Cumulative distance at each sample, m_Resolution samples per path unit.</summary>
        float[] DistanceTable()
        {
            int res = Mathf.Max(1, m_Resolution);
            float span = MaxPos - MinPos;
            int count = Mathf.Max(0, Mathf.RoundToInt(span * res));
            var table = new float[count + 1];
            Vector3 prev = EvaluatePosition(MinPos);
            for (int i = 1; i <= count; i++)
            {
                Vector3 p = EvaluatePosition(MinPos + (float)i / res);
                table[i] = table[i - 1] + Vector3.Distance(prev, p);
                prev = p;
            }
            return table;
        }
    }

    public class CinemachinePath : CinemachinePathBase
    {
        [Serializable]
        public struct Waypoint
        {
            public Vector3 position;
            public Vector3 tangent;
            public float roll;
        }

        public bool m_Looped;
        public Waypoint[] m_Waypoints = new Waypoint[0];

        public override float MinPos => 0;

        public override float MaxPos
        {
            get
            {
                int count = m_Waypoints == null ? 0 : m_Waypoints.Length;
                if (count <= 1)
                {
                    return 0;
                }
                return m_Looped ? count : count - 1;
            }
        }

        public override bool Looped => m_Looped;

        public override Vector3 EvaluatePosition(float pos)
        {
            if (m_Waypoints == null || m_Waypoints.Length == 0)
            {
                return transform.position;
            }
            Segment(pos, out var a, out var b, out float t);
            float u = 1 - t;
            Vector3 local = u * u * u * a.position
                + 3 * u * u * t * (a.position + a.tangent)
                + 3 * u * t * t * (b.position - b.tangent)
                + t * t * t * b.position;
            return transform.TransformPoint(local);
        }

        public override Vector3 EvaluateTangent(float pos)
        {
            if (m_Waypoints == null || m_Waypoints.Length == 0)
            {
                return transform.rotation * Vector3.forward;
            }
            Segment(pos, out var a, out var b, out float t);
            float u = 1 - t;
            Vector3 p1 = a.position + a.tangent;
            Vector3 p2 = b.position - b.tangent;
            Vector3 local = 3 * u * u * (p1 - a.position) + 6 * u * t * (p2 - p1) + 3 * t * t * (b.position - p2);
            return transform.rotation * local;
        }

        public override Quaternion EvaluateOrientation(float pos)
        {
            Quaternion result = transform.rotation;
            if (m_Waypoints != null && m_Waypoints.Length > 0)
            {
                Segment(pos, out var a, out var b, out float t);
                float roll = Mathf.Lerp(a.roll, b.roll, t);
                Vector3 forward = EvaluateTangent(pos);
                if (!forward.AlmostZero())
                {
                    Vector3 up = transform.rotation * Vector3.up;
                    result = Quaternion.LookRotation(forward, up) * Quaternion.AngleAxis(roll, Vector3.forward);
                }
            }
            return result;
        }

        void Segment(float pos, out Waypoint a, out Waypoint b, out float t)
        {
            int count = m_Waypoints.Length;
            pos = StandardizePos(pos);
            if (count == 1)
            {
                a = b = m_Waypoints[0];
                t = 0;
                return;
            }
            int index = Mathf.FloorToInt(pos);
            if (!m_Looped && index >= count - 1)
            {
                index = count - 2;
            }
            index = Mathf.Clamp(index, 0, count - 1);
            t = pos - index;
            a = m_Waypoints[index];
            b = m_Waypoints[(index + 1) % count];
        }
    }
}
