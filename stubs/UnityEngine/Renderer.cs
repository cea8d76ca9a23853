// Part of the plain stand-in for the Unity engine: renderers, materials and bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public class Material : Object
    {
        readonly HashSet<string> _properties;
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Material(params string[] in_property_names) { _properties = new HashSet<string>(in_property_names); }

        public Material(Material in_source) {
            name = in_source.name;
            _properties = new HashSet<string>(in_source._properties);
            _colors = new Dictionary<string, Color>(in_source._colors);
        }

        public bool HasProperty(string in_name) { return _properties.Contains(in_name); }

        public void SetColor(string in_name, Color in_color) {
            if (_properties.Contains(in_name)) { _colors[in_name] = in_color; }
        }

        public Color GetColor(string in_name) { return _colors.TryGetValue(in_name, out Color c) ? c : Color.black; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        Material _own_material;

        /// <summary>First read makes a copy of the shared material that this renderer owns, as the engine does.</summary>
        public Material material {
            get {
                if (sharedMaterial == null) { return null; }
                if (!ReferenceEquals(_own_material, sharedMaterial)) {
                    _own_material = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    sharedMaterial = _own_material;
                }
                return _own_material;
            }
            set { sharedMaterial = _own_material = value; }
        }

        // A unit box scaled by the world scale; with a TextMesh the box is the text:
        // x = length × 0.5 × characterSize × lossyScale.x, y = characterSize × lossyScale.y.
        public Bounds bounds {
            get {
                // Ignores rotation and any mesh: Unity's bounds are the world axis-aligned box
                // around the actual rotated mesh, while here the size is a unit box, or the text
                // box, scaled by lossyScale alone.
                Vector3 s = transform.lossyScale;
                Vector3 size = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
                TextMesh text = GetComponent<TextMesh>();
                if (text != null) {
                    size.x *= (text.text == null ? 0 : text.text.Length) * 0.5f * text.characterSize;
                    size.y *= text.characterSize;
                }
                return new Bounds(transform.position, size);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
