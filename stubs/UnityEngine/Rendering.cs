// Stand-in for the Unity engine (plain, lets the game's code run; no rendering): camera, renderers, particles, assets and 2D ray picking.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Orthographic projection onto Screen.width x Screen.height pixels; the camera's rotation is ignored.</summary>
    public class Camera : Behaviour
    {
        const float nearClipPlane = 0.3f;
        public bool orthographic;
        public float orthographicSize = 5;

        /// <summary>The enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main =>
            registry.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));

        public float aspect => (float)Screen.width / Screen.height;

        Vector2 PixelsPerUnit => new Vector2(Screen.width / (2 * orthographicSize * aspect), Screen.height / (2 * orthographicSize));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = position - transform.position;
            var scale = PixelsPerUnit;
            return new Vector3(Screen.width / 2f + p.x * scale.x, Screen.height / 2f + p.y * scale.y, p.z);
        }

        /// <summary>z of the screen point is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var scale = PixelsPerUnit;
            return transform.position + new Vector3((position.x - Screen.width / 2f) / scale.x, (position.y - Screen.height / 2f) / scale.y, position.z);
        }

        /// <summary>Starts on the near plane and looks along +z.</summary>
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane)), Vector3.forward);
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = { Vector3.zero, Vector3.forward };
        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] Color m_EndColor = Color.white;

        public int positionCount
        {
            // Setter only in this stub, unlike Unity, where positionCount can also be read.
            set => Array.Resize(ref m_Positions, value);
        }

        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;

        /// <summary>Sets up to positionCount points; positionCount itself is not changed.</summary>
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));

        public Color startColor
        {
            get => m_StartColor;
            set => m_StartColor = value;
        }

        public Color endColor
        {
            get => m_EndColor;
            set => m_EndColor = value;
        }
    }

    /// <summary>Counts what it is asked to emit.</summary>
    public class ParticleSystem : Component
    {
        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public bool applyShapeToPosition { get; set; }
        }

        public int emittedCount { get; private set; }

        public void Emit(int count) => emittedCount += count;

        public void Emit(EmitParams emitParams, int count) => emittedCount += count;
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1;

        public float alpha
        {
            get => m_Alpha;
            set => m_Alpha = Mathf.Clamp01(value);
        }
    }

    public static class Gizmos
    {
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws the line in the Scene view when
        /// called from OnDrawGizmos.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };

        public GradientColorKey[] colorKeys => m_ColorKeys;
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] Vector2 m_Offset;

        public Vector2 offset => m_Offset;
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;

        public float radius
        {
            get => m_Radius;
            set => m_Radius = value;
        }
    }

    public struct RaycastHit2D
    {
        /// <summary>Null when nothing was hit.</summary>
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Enabled circle colliders on active objects whose circle (radius scaled by lossyScale)
        /// contains the ray's x,y; the one nearest along the ray wins.
        /// </summary>
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = Mathf.Infinity)
        {
            var hit = new RaycastHit2D();
            float best = float.PositiveInfinity;
            foreach (var c in Object.registry.OfType<CircleCollider2D>().Where(c => c.isActiveAndEnabled).ToList())
            {
                var scale = c.transform.lossyScale;
                var center = c.transform.TransformPoint(c.offset);
                float radius = c.radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
                float along = ray.direction.z == 0 ? 0 : (center.z - ray.origin.z) / ray.direction.z;
                // The test uses the ray's origin x and y, not the point where the ray reaches the
                // collider's depth. It therefore agrees with Unity only for rays along z, such as
                // those from ScreenPointToRay here; Unity intersects slanted rays properly.
                if (Vector2.Distance(center, ray.origin) <= radius && along >= 0 && along < best && along <= distance)
                {
                    best = along;
                    hit.collider = c;
                }
            }
            return hit;
        }
    }
}
