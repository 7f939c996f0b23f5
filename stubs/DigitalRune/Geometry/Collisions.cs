// Stand-in for DigitalRune Geometry's collision detection (DigitalRune.Geometry.Collisions). Contacts are computed when
// asked, from bounding boxes refined per shape (sphere, plane, triangle mesh) and exact ray tests; no contact cache.
using System;
using System.Collections.Generic;
using System.Linq;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;

namespace DigitalRune.Geometry.Collisions
{
    public enum CollisionObjectType
    {
        Default,
        Trigger,
    }

    public class CollisionObject
    {
        public CollisionObject(IGeometricObject geometricObject) { GeometricObject = geometricObject; }

        public IGeometricObject GeometricObject { get; private set; }
        public int CollisionGroup { get; set; }
        public CollisionObjectType Type { get; set; }
        public bool Enabled { get; set; } = true;
    }

    public class Contact
    {
        public Vector3F Position { get; set; }

        /// <summary>Points from object A to object B.</summary>
        public Vector3F Normal { get; set; }
    }

    public class ContactSet
    {
        private readonly List<Contact> _contacts = new List<Contact>();

        /// <summary>
        /// Each set here holds exactly one contact, whereas DigitalRune's contact sets can hold
        /// several contacts for one pair.
        /// </summary>
        internal ContactSet(CollisionObject objectA, CollisionObject objectB, Contact contact)
        {
            ObjectA = objectA;
            ObjectB = objectB;
            _contacts.Add(contact);
        }

        public CollisionObject ObjectA { get; private set; }
        public CollisionObject ObjectB { get; private set; }
        public int Count { get { return _contacts.Count; } }
        public Contact this[int index] { get { return _contacts[index]; } }
    }

    public interface ICollisionFilter
    {
        void Set(int groupA, int groupB, bool enable);
    }

    public class CollisionFilter : ICollisionFilter
    {
        private readonly HashSet<(int, int)> _disabled = new HashSet<(int, int)>();

        public void Set(int groupA, int groupB, bool enable)
        {
            var pair = (Math.Min(groupA, groupB), Math.Max(groupA, groupB));
            if (enable)
                _disabled.Remove(pair);
            else
                _disabled.Add(pair);
        }

        internal bool Get(int groupA, int groupB)
        {
            return !_disabled.Contains((Math.Min(groupA, groupB), Math.Max(groupA, groupB)));
        }
    }

    public class CollisionDetection
    {
        internal readonly CollisionFilter Filter = new CollisionFilter();

        public ICollisionFilter CollisionFilter { get { return Filter; } }
        /// <summary>
        /// This is only stored; nothing in this stub reads it.
        /// </summary>
        public bool FullContactSetPerFrame { get; set; }
    }

    public class CollisionDomain
    {
        public CollisionDetection CollisionDetection { get; } = new CollisionDetection();
        public bool EnableMultithreading { get; set; }

        /// <summary>The objects that can be hit (kept by the simulation: its rigid bodies).</summary>
        internal List<CollisionObject> CollisionObjects { get; } = new List<CollisionObject>();

        /// <summary>The contact of two objects of this domain, or null when they do not touch.</summary>
        public ContactSet GetContacts(CollisionObject objectA, CollisionObject objectB)
        {
            if (!CollisionObjects.Contains(objectA) || !CollisionObjects.Contains(objectB) || !CanCollide(objectA, objectB))
                return null;
            return Collide(objectA, objectB);
        }

        /// <summary>
        /// The contacts of an object (also one not added to the domain) with the objects of the domain. For a ray the
        /// contact sets are ordered by distance (nearest first) and triggers are not hit.
        /// </summary>
        public IEnumerable<ContactSet> GetContacts(CollisionObject collisionObject)
        {
            RayShape ray = collisionObject.GeometricObject.Shape as RayShape;
            Pose pose = collisionObject.GeometricObject.Pose;
            Vector3F origin = Vector3F.Zero, direction = Vector3F.Zero;
            if (ray != null)
            {
                origin = pose.ToWorldPosition(ray.Origin);
                direction = pose.ToWorldDirection(ray.Direction).Normalized;
            }
            var found = new List<(float, ContactSet)>();
            foreach (CollisionObject other in CollisionObjects)
            {
                float distance;
                Vector3F normal;
                if (other == collisionObject || !CanCollide(collisionObject, other))
                    continue;
                if (ray == null)
                {
                    ContactSet set = Collide(collisionObject, other);
                    if (set != null)
                        found.Add((0, set));
                }
                else if (other.Type != CollisionObjectType.Trigger && Cast(other, origin, direction, ray.Length, out distance, out normal))
                {
                    found.Add((distance, new ContactSet(collisionObject, other, new Contact { Position = origin + direction * distance, Normal = -normal })));
                }
            }
            return found.OrderBy(f => f.Item1).Select(f => f.Item2).ToList();
        }

        internal bool CanCollide(CollisionObject a, CollisionObject b)
        {
            return a.Enabled && b.Enabled && CollisionDetection.Filter.Get(a.CollisionGroup, b.CollisionGroup);
        }

        /// <summary>World ray against one object; the normal is the hit surface's, facing the ray.</summary>
        internal static bool Cast(CollisionObject target, Vector3F origin, Vector3F direction, float length, out float distance, out Vector3F normal)
        {
            Pose pose = target.GeometricObject.Pose;
            bool hit = target.GeometricObject.Shape.RayCast(pose.ToLocalPosition(origin), pose.ToLocalDirection(direction), length, out distance, out normal);
            normal = pose.ToWorldDirection(normal);
            return hit;
        }

        /// <summary>Nearest hit of a world ray among the solid objects that collide with self (which is never hit).</summary>
        internal bool RayCast(CollisionObject self, Vector3F origin, Vector3F direction, float length, out float distance, out Vector3F normal)
        {
            distance = float.MaxValue;
            normal = Vector3F.Zero;
            foreach (CollisionObject other in CollisionObjects)
            {
                float d;
                Vector3F n;
                if (other != self && other.Type != CollisionObjectType.Trigger && !(other.GeometricObject.Shape is RayShape)
                    && CanCollide(self, other) && Cast(other, origin, direction, length, out d, out n) && d < distance)
                {
                    distance = d;
                    normal = n;
                }
            }
            return distance <= length;
        }

        private static ContactSet Collide(CollisionObject objectA, CollisionObject objectB)
        {
            IGeometricObject a = objectA.GeometricObject, b = objectB.GeometricObject;
            Aabb boxA = a.Shape.GetAabb(a.Pose), boxB = b.Shape.GetAabb(b.Pose);
            if (!boxA.Overlaps(boxB) || !a.Shape.Overlaps(a.Pose, boxB) || !b.Shape.Overlaps(b.Pose, boxA))
                return null;

            Contact contact = new Contact();
            if (a.Shape is PlaneShape || b.Shape is PlaneShape)
            {
                IGeometricObject plane = a.Shape is PlaneShape ? a : b;
                Vector3F n = plane.Pose.ToWorldDirection(Vector3F.UnitY);
                Vector3F center = (plane == a ? boxB : boxA).Center;
                // The plane's normal is its local +Y. The contact is the other object's
                // bounding-box centre projected onto the plane.
                contact.Position = center - n * Vector3F.Dot(center - plane.Pose.Position, n);
                contact.Normal = plane == a ? n : -n;
            }
            else
            {
                contact.Position = (Vector3F.Max(boxA.Minimum, boxB.Minimum) + Vector3F.Min(boxA.Maximum, boxB.Maximum)) / 2;
                Vector3F normal = boxB.Center - boxA.Center;
                contact.Normal = normal.TryNormalize() ? normal : Vector3F.UnitY;
            }
            return new ContactSet(objectA, objectB, contact);
        }
    }
}
