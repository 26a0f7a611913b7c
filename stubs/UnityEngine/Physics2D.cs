// Stand-in for Unity's 2D parts: sprites, renderers, Rigidbody2D, 2D colliders and raycasts, the
// orthographic camera and TextMesh.
using System;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Rect rect;
        public float pixelsPerUnit;

        /// <summary>The pivot is not kept: nothing draws.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture.name };
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;

        /// <summary>The sprite's size times the scale, around the object's position.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float w = sprite == null ? 0 : sprite.rect.width / sprite.pixelsPerUnit;
                float h = sprite == null ? 0 : sprite.rect.height / sprite.pixelsPerUnit;
                return new Bounds(transform.position, new Vector3(Math.Abs(w * s.x), Math.Abs(h * s.y), 0));
            }
        }
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;

        /// <summary>A force on a body of mass 1 for one step.</summary>
        public void AddForce(Vector2 force)
        {
            // Uses Time.deltaTime and a fixed mass of 1, whereas Unity scales by the body's mass
            // and applies forces over the fixed physics step.
            velocity = new Vector2(velocity.x + force.x * Time.deltaTime, velocity.y + force.y * Time.deltaTime);
        }

        /// <summary>One physics step: gravity unless kinematic, then the velocity moves the body.</summary>
        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                velocity.y -= 9.81f * dt;
            }
            // Moves without any collision, so bodies pass through colliders, unlike Unity's
            // physics.
            transform.position += (Vector3)velocity * dt;
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal Vector3 Center
        {
            get { return transform.TransformPoint(offset); }
        }

        /// <summary>Distance along the ray to this collider and the surface normal there, or -1.</summary>
        internal virtual float Cast(Vector3 origin, Vector3 dir, out Vector3 normal)
        {
            normal = Vector3.zero;
            return -1;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = .5f;

        internal override float Cast(Vector3 origin, Vector3 dir, out Vector3 normal)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            Vector3 oc = origin - Center;
            oc.z = 0;
            float b = oc.x * dir.x + oc.y * dir.y;
            float c = oc.x * oc.x + oc.y * oc.y - r * r;
            normal = -dir;
            if (c <= 0)
            {
                return 0;
            }
            float disc = b * b - c;
            if (disc < 0 || b > 0)
            {
                return -1;
            }
            float t = -b - (float)Math.Sqrt(disc);
            normal = (origin + dir * t - Center).normalized;
            normal.z = 0;
            return t;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override float Cast(Vector3 origin, Vector3 dir, out Vector3 normal)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = Center;
            float hx = Math.Abs(size.x * s.x) / 2, hy = Math.Abs(size.y * s.y) / 2;
            normal = -dir;
            float tMin = float.MinValue, tMax = float.MaxValue;
            Vector3 n = Vector3.zero;
            if (!Slab(origin.x - c.x, dir.x, hx, ref tMin, ref tMax, ref n, new Vector3(1, 0, 0)) ||
                !Slab(origin.y - c.y, dir.y, hy, ref tMin, ref tMax, ref n, new Vector3(0, 1, 0)) || tMax < 0)
            {
                return -1;
            }
            if (tMin <= 0)
            {
                return 0;
            }
            normal = n;
            return tMin;
        }

        static bool Slab(float o, float d, float h, ref float tMin, ref float tMax, ref Vector3 n, Vector3 axis)
        {
            if (Math.Abs(d) < 1e-7f)
            {
                return o > -h && o < h;
            }
            float t1 = (-h - o) / d, t2 = (h - o) / d;
            Vector3 n1 = -axis;
            if (t1 > t2)
            {
                float t = t1;
                t1 = t2;
                t2 = t;
                n1 = axis;
            }
            if (t1 > tMin)
            {
                tMin = t1;
                n = n1;
            }
            tMax = Math.Min(tMax, t2);
            return tMin <= tMax;
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    /// <summary>
    /// Has no conversion to bool, unlike Unity's RaycastHit2D, so a miss shows only as a null
    /// collider.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }

    public static class Physics2D
    {
        /// <summary>The nearest hit of active, enabled colliders on the mask's layers.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = new RaycastHit2D();
            Vector3 dir = ((Vector3)direction).normalized;
            foreach (Behaviour b in Host.behaviours.ToArray())
            {
                Collider2D col = b as Collider2D;
                if (col == null || !col.enabled || !col.gameObject.activeInHierarchy || (layerMask & (1 << col.gameObject.layer)) == 0)
                {
                    continue;
                }
                Vector3 normal;
                float t = col.Cast(origin, dir, out normal);
                if (t >= 0 && t <= distance && (best.collider == null || t < best.distance))
                {
                    best = new RaycastHit2D { collider = col, distance = t, normal = normal, point = (Vector3)origin + dir * t };
                }
            }
            return best;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// The screen size is fixed here; Unity takes it from the display.
        /// </summary>
        public int pixelWidth = 1000;
        public int pixelHeight = 1600;

        /// <summary>
        /// Takes the first camera on an active object, ignoring its enabled flag and tag, whereas
        /// Unity returns the enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Behaviour b in Host.behaviours)
                {
                    if (b is Camera && b.gameObject.activeInHierarchy)
                    {
                        return (Camera)b;
                    }
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize * 2;
            float w = h * pixelWidth / pixelHeight;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / pixelWidth - .5f) * w, c.y + (p.y / pixelHeight - .5f) * h, c.z + p.z);
        }
    }
}
