// Stand-in for Unity's Transform and RectTransform: a parent/child tree with position, scale and a
// rotation about z (2D).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        /// <summary>Rotation about z, in degrees.</summary>
        public float localAngle;

        /// <summary>
        /// Read-only in this stub; in Unity, parent also has a setter that reparents the transform.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Vector3 scale = lossyScale;
            float angle = Angle;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            if (worldPositionStays)
            {
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
                localAngle = angle - (p == null ? 0 : p.Angle);
                position = pos;
            }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        float Angle
        {
            get { return localAngle + (parentTransform == null ? 0 : parentTransform.Angle); }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (parentTransform == null)
                {
                    return localScale;
                }
                Vector3 p = parentTransform.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Vector3 up
        {
            get { return Rotate(Vector3.up, Angle); }
            // Only the x and y of the value count here, giving a turn about z alone; Unity's up
            // setter rotates the transform in three dimensions to point along the whole vector.
            set
            {
                float world = Mathf.Atan2(-value.x, value.y) * Mathf.Rad2Deg;
                localAngle = world - (parentTransform == null ? 0 : parentTransform.Angle);
            }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            return position + Rotate(new Vector3(p.x * s.x, p.y * s.y, p.z * s.z), Angle);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 d = Rotate(p - position, -Angle);
            return new Vector3(d.x / s.x, d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }

        static Vector3 Rotate(Vector3 v, float degrees)
        {
            float r = degrees * Mathf.Deg2Rad;
            float c = (float)Math.Cos(r);
            float s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        internal virtual void CopyTo(Transform t)
        {
            t.localPosition = localPosition;
            t.localScale = localScale;
            t.localAngle = localAngle;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        internal override void CopyTo(Transform t)
        {
            base.CopyTo(t);
            ((RectTransform)t).sizeDelta = sizeDelta;
        }
    }
}
