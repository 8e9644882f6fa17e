// A plain stand-in for the Unity engine's rendering side, which cannot run on these machines: it keeps
// what the scripts set (sprites, animator values, particles, UI) and draws nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Vector2[] vertices = new Vector2[0];
        public ushort[] triangles = new ushort[0];
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public bool flipX;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object value) ? (float)value : 0;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object value) && (bool)value;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        Color startColor;

        public MainModule main => new MainModule { system = this };

        public void Play() => isPlaying = true;

        /// <summary>A copy that still sets its system, as the engine's modules do.</summary>
        public struct MainModule
        {
            internal ParticleSystem system;

            public Color startColor
            {
                get => system.startColor;
                set => system.startColor = value;
            }
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>Half the view's height in world units.</summary>
        public float orthographicSize = 5;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();

        /// <summary>Orthographic: the screen's centre is the camera's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2 * orthographicSize / Screen.height;
            return new Vector3(transform.position.x + (position.x - Screen.width / 2f) * unitsPerPixel,
                transform.position.y + (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
        }
    }

    /// <summary>The editor's drawing: nothing is drawn here.</summary>
    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject
    {
    }

    public class Tilemap : Component
    {
        readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) tiles.Remove(position);
            else tiles[position] = tile;
        }

        public bool HasTile(Vector3Int position) => tiles.ContainsKey(position);
    }

    /// <summary>Each filled cell x, y of the Tilemap on its object is a box from x, y to x + 1, y + 1.</summary>
    public class TilemapCollider2D : Collider2D
    {
        internal override IEnumerable<(Vector2 min, Vector2 max)> Boxes(Vector2 min, Vector2 max)
        {
            Tilemap tilemap = GetComponent<Tilemap>();
            for (int x = Mathf.FloorToInt(min.x); x <= Mathf.FloorToInt(max.x); x++)
                for (int y = Mathf.FloorToInt(min.y); y <= Mathf.FloorToInt(max.y); y++)
                    if (tilemap.HasTile(new Vector3Int(x, y, 0)) && Physics2D.Overlap(new Vector2(x, y), new Vector2(x + 1, y + 1), min, max))
                        yield return (new Vector2(x, y), new Vector2(x + 1, y + 1));
        }
    }
}
