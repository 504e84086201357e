// Stand-in for Unity's physics (not rebuilt): box colliders for raycasts, and the types the host
// fills in when it reports a collision. There is no simulation.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A box of this size, centred on its object, not turned.
    /// </summary>
    public class Collider : Component
    {
        public Vector3 size = Vector3.one;
        public bool isTrigger;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
    }

    public enum QueryTriggerInteraction
    {
        Ignore
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest active collider on the ray's layers; one the ray starts inside is missed.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default(RaycastHit);
            float nearest = maxDistance;
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0 || (collider.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore))
                    continue;
                // The distance is measured in multiples of the direction's length, so maxDistance
                // only matches Unity, which normalizes the direction, when the direction has
                // length one.
                float distance = Enter(collider, origin, direction);
                if (distance > 0 && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider != null;
        }

        static float Enter(Collider box, Vector3 origin, Vector3 direction)
        {
            Vector3 min = box.transform.position - box.size * 0.5f, max = box.transform.position + box.size * 0.5f;
            float near = 0, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (direction[i] == 0)
                {
                    if (origin[i] < min[i] || origin[i] > max[i])
                        return -1;
                    continue;
                }
                float t1 = (min[i] - origin[i]) / direction[i], t2 = (max[i] - origin[i]) / direction[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : -1;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        /// <summary>
        /// This stub does nothing here; in Unity the call recomputes the inertia tensor from the
        /// colliders.
        /// </summary>
        public void ResetInertiaTensor()
        {
        }
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
    }

    public class WheelCollider : Component
    {
        public WheelFrictionCurve sidewaysFriction;
    }
}
