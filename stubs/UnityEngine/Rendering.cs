// Stand-in for the game engine's drawing, camera, 2D physics, GUI and device keyboard. A renderer is
// not rebuilt: meshes keep their arrays, bounds are measured from them (or from a TextMesh's text),
// captured textures are blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];
        public int[] triangles = new int[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];

        public void Clear()
        {
            vertices = new Vector3[0]; colors = new Color[0]; triangles = new int[0]; normals = new Vector3[0]; uv = new Vector2[0];
        }

        internal Mesh Copy() => new Mesh
        {
            name = name, vertices = (Vector3[])vertices.Clone(), colors = (Color[])colors.Clone(),
            triangles = (int[])triangles.Clone(), normals = (Vector3[])normals.Clone(), uv = (Vector2[])uv.Clone()
        };
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        /// <summary>The filter's own mesh, made when it has none.</summary>
        public Mesh mesh
        {
            get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; }
            set { sharedMesh = value; }
        }

        // A clone draws its own copy, so editing one never changes the other.
        internal override void OnCloned(Component source) { if (sharedMesh != null) sharedMesh = sharedMesh.Copy(); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material _Material;

        public Material material
        {
            get => _Material ?? (_Material = new Material());
            set => _Material = value;
        }

        internal override void OnCloned(Component source) { if (_Material != null) _Material = _Material.Copy(); }

        /// <summary>World bounds of the TextMesh's text, or of the mesh's vertices.</summary>
        public Bounds bounds
        {
            get
            {
                var text = GetComponent<TextMesh>();
                if (text != null) return text.Measure();
                var filter = GetComponent<MeshFilter>();
                var points = (filter?.sharedMesh?.vertices ?? new Vector3[0]).Select(v => transform.TransformPoint(v)).ToList();
                if (points.Count == 0) return new Bounds(transform.position, Vector3.zero);
                Vector3 min = new Vector3(points.Min(p => p.x), points.Min(p => p.y), points.Min(p => p.z));
                Vector3 max = new Vector3(points.Max(p => p.x), points.Max(p => p.y), points.Max(p => p.z));
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        /// <summary>Width of one character at characterSize 1, and the height of a line.</summary>
        public const float Advance = 1f;

        public string text = "";
        public Color color = Color.white;
        public float characterSize = 1f;
        public Font font;
        public TextAnchor anchor;
        public bool richText = true;

        /// <summary>The text as shown: rich-text tags left out.</summary>
        public string shownText => richText ? Regex.Replace(text ?? "", "</?(color|b|i|size|material|quad)(=[^>]*)?>", "") : text ?? "";

        internal Bounds Measure()
        {
            var lines = shownText.Split('\n');
            Vector3 scale = transform.lossyScale;
            float width = lines.Max(l => l.Length) * Advance * characterSize * Math.Abs(scale.x);
            float height = (shownText.Length == 0 ? 0 : lines.Length) * Advance * characterSize * Math.Abs(scale.y);
            return new Bounds(transform.position, new Vector3(width, height, 0));
        }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat { RGB24, RGBA32 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        // A capture stays blank: no renderer draws into it.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        /// <summary>A valid blank (mid-grey) baseline JPEG of the texture's size.</summary>
        public byte[] EncodeToJPG()
        {
            var s = new MemoryStream();
            void W(params int[] b) { foreach (var x in b) s.WriteByte((byte)x); }
            W(0xFF, 0xD8);
            W(0xFF, 0xDB, 0, 67, 0); for (int i = 0; i < 64; i++) W(1);
            W(0xFF, 0xC0, 0, 11, 8, height >> 8, height & 255, width >> 8, width & 255, 1, 1, 0x11, 0);
            // One Huffman code, "0", for DC difference 0 and for end-of-block.
            foreach (int table in new[] { 0x00, 0x10 }) { W(0xFF, 0xC4, 0, 20, table, 1); for (int i = 0; i < 15; i++) W(0); W(0); }
            W(0xFF, 0xDA, 0, 8, 1, 1, 0, 0, 63, 0);
            int blocks = ((width + 7) / 8) * ((height + 7) / 8), bits = blocks * 2;
            for (int i = 0; i < bits / 8; i++) W(0);
            if (bits % 8 != 0) W(0xFF >> (bits % 8));
            W(0xFF, 0xD9);
            return s.ToArray();
        }
    }

    public class TextAsset : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> _Textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, float> _Floats = new Dictionary<string, float>();

        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetTexture(string name, Texture value) => _Textures[name] = value;
        public Texture GetTexture(string name) => _Textures.TryGetValue(name, out var t) ? t : null;
        public void SetFloat(string name, float value) => _Floats[name] = value;

        internal Material Copy()
        {
            var m = new Material { name = name };
            foreach (var t in _Textures) m._Textures[t.Key] = t.Value;
            foreach (var f in _Floats) m._Floats[f.Key] = f.Value;
            return m;
        }
    }

    /// <summary>An orthographic camera looking along +z; screen and viewport map onto its view rectangle.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        float? _Aspect;

        public float aspect { get => _Aspect ?? (float)Screen.width / Screen.height; set => _Aspect = value; }

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 v) => ViewportToWorldPoint(new Vector3(v.x / Screen.width, v.y / Screen.height, v.z));

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3(((w.x - p.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                               ((w.y - p.y) / (2f * orthographicSize) + 0.5f) * Screen.height, w.z - p.z);
        }
    }

    public class Collider2D : Behaviour
    {
        internal virtual bool OverlapPoint(Vector2 point) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset = Vector2.zero;

        internal override bool OverlapPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return Math.Abs(local.x - offset.x) <= size.x / 2f && Math.Abs(local.y - offset.y) <= size.y / 2f;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>With a zero direction a point test: the enabled box on an active object of the mask nearest the camera (lowest z).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = Object.FindObjectsOfType<Collider2D>()
                .Where(c => c.enabled && ((1 << c.gameObject.layer) & layerMask) != 0 && c.OverlapPoint(origin))
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
            return new RaycastHit2D { collider = hit };
        }
    }

    public static class GUI
    {
        /// <summary>True on the frame a click falls inside the rect (GUI y runs down from the top).</summary>
        public static bool Button(Rect rect, string text)
        {
            if (!Input.GetMouseButtonDown(0)) return false;
            Vector3 m = Input.mousePosition;
            return rect.Contains(new Vector2(m.x, Screen.height - m.y));
        }
    }

    /// <summary>Editor-only drawing: does nothing in a player.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public enum TouchScreenKeyboardType { Default }

    /// <summary>The device keyboard: its text, done and active are what the device (a test) sets.</summary>
    public class TouchScreenKeyboard
    {
        public static bool hideInput;
        public string text;
        public bool done;
        public bool active = true;
        public static TouchScreenKeyboard current { get; private set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert) =>
            current = new TouchScreenKeyboard { text = text };
    }
}
