// A plain stand-in for the Unity engine's 2D physics, which cannot run on these machines: box queries
// by layer, and bodies that fall and stop flush against solid colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which rotates the query box by the angle argument, every box query in this
    /// stub ignores the angle and tests an axis-aligned box.
    /// </summary>
    public static class Physics2D
    {
        // Boxes that only touch at an edge, give or take rounding, do not overlap.
        const float Epsilon = 0.0001f;

        internal static bool Overlap(Vector2 aMin, Vector2 aMax, Vector2 bMin, Vector2 bMax) =>
            aMin.x < bMax.x - Epsilon && bMin.x < aMax.x - Epsilon && aMin.y < bMax.y - Epsilon && bMin.y < aMax.y - Epsilon;

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            Vector2 min = point - size * 0.5f, max = point + size * 0.5f;
            return Collider2D.all.Where(c => c.Live(layerMask) && c.Boxes(min, max).Any()).ToArray();
        }

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask) =>
            OverlapBoxAll(point, size, angle, layerMask).FirstOrDefault();

        /// <summary>Only the zero-length ray is served: it hits the collider that holds the origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            new RaycastHit2D { collider = OverlapBox(origin, Vector2.zero, 0, layerMask) };
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public struct LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default" };
        int value;

        /// <summary>
        /// A layer name that is not defined is added to the list here and given the next index,
        /// where Unity returns -1 for a name it does not know.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!layers.Contains(layerName)) layers.Add(layerName);
            return layers.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();
        public bool isTrigger;

        internal override void Added()
        {
            all.Add(this);
            base.Added();
        }

        internal bool Live(int layerMask) => (layerMask & 1 << gameObject.layer) != 0 && gameObject.inScene && gameObject.activeInHierarchy;

        /// <summary>This collider's boxes that overlap the box from min to max.</summary>
        internal virtual IEnumerable<(Vector2 min, Vector2 max)> Boxes(Vector2 min, Vector2 max) => Enumerable.Empty<(Vector2, Vector2)>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal override IEnumerable<(Vector2 min, Vector2 max)> Boxes(Vector2 min, Vector2 max)
        {
            Vector2 centre = (Vector2)transform.position + offset;
            if (Physics2D.Overlap(centre - size * 0.5f, centre + size * 0.5f, min, max))
                yield return (centre - size * 0.5f, centre + size * 0.5f);
        }
    }

    public enum ForceMode2D
    {
        Impulse
    }

    public class Rigidbody2D : Component
    {
        internal static readonly List<Rigidbody2D> all = new List<Rigidbody2D>();
        public Vector2 velocity;
        public float mass = 1;

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += force * (1 / mass);
        }

        internal override void Added()
        {
            all.Add(this);
            base.Added();
        }

        internal static void Step(float deltaTime)
        {
            foreach (Rigidbody2D body in all.Where(b => b.gameObject.inScene && b.gameObject.activeInHierarchy).ToArray())
            {
                body.velocity.y -= 9.81f * deltaTime;
                // Short moves, so that no step passes through a whole cell.
                int steps = (int)MathF.Ceiling(Math.Max(Math.Abs(body.velocity.x), Math.Abs(body.velocity.y)) * deltaTime / 0.25f);
                for (int i = 0; i < steps; i++)
                {
                    body.Move(new Vector2(body.velocity.x * deltaTime / steps, 0));
                    body.Move(new Vector2(0, body.velocity.y * deltaTime / steps));
                }
            }
        }

        /// <summary>Moves along one axis and, where that enters a solid collider, backs out flush with it.</summary>
        void Move(Vector2 step)
        {
            transform.position += (Vector3)step;
            BoxCollider2D box = GetComponent<BoxCollider2D>();
            if (box == null) return;

            Vector2 centre = (Vector2)transform.position + box.offset;
            Vector2 min = centre - box.size * 0.5f, max = centre + box.size * 0.5f;
            float back = 0;
            bool hit = false;
            foreach (Collider2D solid in Collider2D.all.Where(c => !c.isTrigger && c.GetComponent<Rigidbody2D>() == null && c.Live(-1)))
            {
                foreach ((Vector2 otherMin, Vector2 otherMax) in solid.Boxes(min, max))
                {
                    float push = step.x > 0 ? otherMin.x - max.x : step.x < 0 ? otherMax.x - min.x : step.y > 0 ? otherMin.y - max.y : otherMax.y - min.y;
                    if (Math.Abs(push) >= Math.Abs(back)) back = push;
                    hit = true;
                }
            }
            if (!hit) return;

            if (step.x != 0)
            {
                transform.position += new Vector3(back, 0, 0);
                velocity.x = 0;
            }
            else
            {
                transform.position += new Vector3(0, back, 0);
                velocity.y = 0;
            }
        }
    }
}
