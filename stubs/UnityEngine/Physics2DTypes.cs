// Stand-in for UnityEngine (Unity engine): 2D physics components and result types (bodies, colliders, layers, hits).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    /// <summary>A 32-bit layer mask. Layer names are project settings: the host names its layers with SetLayerName.</summary>
    public struct LayerMask
    {
        static readonly string[] names = new string[32];

        static LayerMask()
        {
            ResetLayerNames();
        }

        int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        /// <summary>Stand-in setup: names a user layer (8..31), as the project's tag manager would.</summary>
        public static void SetLayerName(int layer, string name)
        {
            names[layer] = name ?? "";
        }

        internal static void ResetLayerNames()
        {
            for (int i = 0; i < 32; i++) names[i] = "";
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < 32 ? names[layer] : "";
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }
    }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness { get; set; }
        public float friction { get; set; } = 0.4f;
    }

    public class Rigidbody2D : Component
    {
        float rot;
        internal Vector2 force;
        internal bool hasMovePosition;
        internal Vector2 movePosition;
        internal bool hasMoveRotation;
        internal float moveRotation;

        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        /// <summary>When false the body and every collider attached to it take no part in physics or queries.</summary>
        public bool simulated { get; set; } = true;
        /// <summary>A kinematic body that also gets contacts with kinematic and static colliders (set in the scene).</summary>
        public bool useFullKinematicContacts { get; set; }
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public PhysicsMaterial2D sharedMaterial { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { Vector3 p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); }
        }

        /// <summary>Rotation about z in degrees, not wrapped to 0..360.</summary>
        public float rotation
        {
            get
            {
                float z = transform.eulerAngles.z;
                if (Mathf.Abs(Mathf.DeltaAngle(rot, z)) > 0.001f) rot = z;
                return rot;
            }
            set
            {
                rot = value;
                Vector3 e = transform.eulerAngles;
                transform.rotation = Quaternion.Euler(e.x, e.y, value);
            }
        }

        internal bool IsDynamic { get { return bodyType == RigidbodyType2D.Dynamic; } }
        internal float InverseMass { get { return IsDynamic && mass > 0f ? 1f / mass : 0f; } }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (!IsDynamic) return;
            if (mode == ForceMode2D.Impulse) velocity += force * InverseMass;
            else this.force += force;
        }

        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(transform.TransformDirection(relativeForce), mode);
        }

        /// <summary>Moves the body to the position during the next physics step.</summary>
        public void MovePosition(Vector2 position)
        {
            hasMovePosition = true;
            movePosition = position;
        }

        /// <summary>Turns the body to the angle during the next physics step.</summary>
        public void MoveRotation(float angle)
        {
            hasMoveRotation = true;
            moveRotation = angle;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>Active, enabled and on a simulated body (or none).</summary>
        internal bool InWorld
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                Rigidbody2D rb = attachedRigidbody;
                return rb == null || rb.simulated;
            }
        }

        internal abstract Shape2D WorldShape();

        internal float Scale
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        public Bounds bounds
        {
            get
            {
                Shape2D s = WorldShape();
                Vector2 size = s.max - s.min;
                return new Bounds(new Vector3((s.min.x + s.max.x) * 0.5f, (s.min.y + s.max.y) * 0.5f, transform.position.z), new Vector3(size.x, size.y, 0f));
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            return InWorld && WorldShape().Contains(point);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape2D WorldShape()
        {
            return Shape2D.Circle(transform.TransformPoint(offset), radius * Scale);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Shape2D WorldShape()
        {
            Vector2 h = size * 0.5f;
            Vector2 o = offset;
            return Shape2D.Polygon(new Vector2[]
            {
                transform.TransformPoint(new Vector2(o.x - h.x, o.y - h.y)),
                transform.TransformPoint(new Vector2(o.x + h.x, o.y - h.y)),
                transform.TransformPoint(new Vector2(o.x + h.x, o.y + h.y)),
                transform.TransformPoint(new Vector2(o.x - h.x, o.y + h.y))
            });
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        Vector2[] pts = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        /// <summary>The chain's points in local space (at least two).</summary>
        public Vector2[] points
        {
            get { return (Vector2[])pts.Clone(); }
            set { if (value != null && value.Length >= 2) pts = (Vector2[])value.Clone(); }
        }

        public int pointCount { get { return pts.Length; } }
        public int edgeCount { get { return pts.Length - 1; } }

        internal override Shape2D WorldShape()
        {
            Vector2[] w = new Vector2[pts.Length];
            for (int i = 0; i < pts.Length; i++) w[i] = transform.TransformPoint(pts[i] + offset);
            return Shape2D.Chain(w);
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    /// <summary>A contact as seen by one side: collider/rigidbody/gameObject are the other side.</summary>
    public class Collision2D
    {
        internal ContactPoint2D[] contactList = new ContactPoint2D[0];

        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Rigidbody2D otherRigidbody { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        /// <summary>
        /// Each read of contacts returns the collision's own array, so a caller that changes its
        /// elements changes what later reads and GetContact see; in Unity this property returns a
        /// newly allocated array on each read.
        /// </summary>
        public ContactPoint2D[] contacts { get { return contactList; } }
        public int contactCount { get { return contactList.Length; } }

        public ContactPoint2D GetContact(int index)
        {
            return contactList[index];
        }
    }

    public struct RaycastHit2D
    {
        public Vector2 centroid { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }
}
