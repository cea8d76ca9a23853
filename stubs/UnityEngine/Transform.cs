// Part of the plain stand-in for the Unity engine: Transform (hierarchy, local and world pose).
using System;
using System.Collections;
using System.Collections.Generic;
using Quat = System.Numerics.Quaternion;

namespace UnityEngine
{
    /// <summary>Local position, rotation (quaternion) and scale; world values composed through the parents.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Vector3 _lp;
        internal Quat _lr = Quat.Identity;
        internal Vector3 _ls = Vector3.one;
        Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Transform parent {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p, bool worldPositionStays) {
            Vector3 pos = position, scale = lossyScale;
            Quat rot = worldRotation;
            Link(p);
            if (worldPositionStays) {
                position = pos;
                _lr = p == null ? rot : Quat.Inverse(p.worldRotation) * rot;
                _ls = p == null ? scale : Divide(scale, p.lossyScale);
            }
            gameObject.Refresh();
        }

        internal void Link(Transform p) {
            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);
        }

        public Vector3 localPosition { get { return _lp; } set { _lp = value; } }
        public Vector3 localScale { get { return _ls; } set { _ls = value; } }
        public Vector3 localEulerAngles { get { return ToEuler(_lr); } set { _lr = FromEuler(value); } }

        internal Quat worldRotation { get { return _parent == null ? _lr : _parent.worldRotation * _lr; } }

        public Vector3 position {
            // Rotated non-uniform scale can make this differ from Unity. Here the position is the
            // parent's lossyScale and then its world rotation applied to the offset. Unity applies
            // the parent's full local-to-world matrix, and the two disagree when a parent is
            // scaled non-uniformly under a rotated ancestor.
            get { return _parent == null ? _lp : _parent.position + Rotate(_parent.worldRotation, Vector3.Scale(_parent.lossyScale, _lp)); }
            set { _lp = _parent == null ? value : Divide(Rotate(Quat.Inverse(_parent.worldRotation), value - _parent.position), _parent.lossyScale); }
        }

        public Vector3 eulerAngles {
            get { return ToEuler(worldRotation); }
            set { _lr = _parent == null ? FromEuler(value) : Quat.Inverse(_parent.worldRotation) * FromEuler(value); }
        }

        public Vector3 lossyScale { get { return _parent == null ? _ls : Vector3.Scale(_parent.lossyScale, _ls); } }
        public Transform GetChild(int index) { return _children[index]; }
        public Vector3 forward { get { return Rotate(worldRotation, Vector3.forward); } }

        public IEnumerator GetEnumerator() {
            for (int i = 0; i < _children.Count; i++) { yield return _children[i]; }
        }

        static Vector3 Rotate(Quat q, Vector3 v) {
            var r = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(v.x, v.y, v.z), q);
            return new Vector3(r.X, r.Y, r.Z);
        }

        static Vector3 Divide(Vector3 a, Vector3 b) {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        const double DEG = Math.PI / 180.0;

        // Unity's order: Z first, then X, then Y.
        static Quat FromEuler(Vector3 e) {
            double cx = Math.Cos(e.x * DEG / 2), sx = Math.Sin(e.x * DEG / 2), cy = Math.Cos(e.y * DEG / 2), sy = Math.Sin(e.y * DEG / 2);
            double cz = Math.Cos(e.z * DEG / 2), sz = Math.Sin(e.z * DEG / 2);
            return new Quat((float)(cy * sx * cz + sy * cx * sz), (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz), (float)(cy * cx * cz + sy * sx * sz));
        }

        static Vector3 ToEuler(Quat q) {
            double x = q.X, y = q.Y, z = q.Z, w = q.W;
            double m02 = 2 * (x * z + y * w), m22 = 1 - 2 * (x * x + y * y), m12 = 2 * (y * z - x * w);
            double m10 = 2 * (x * y + z * w), m11 = 1 - 2 * (x * x + z * z);
            double cos_x = Math.Sqrt(m02 * m02 + m22 * m22);
            double ex = Math.Atan2(-m12, cos_x), ey, ez;
            if (cos_x > 1e-6) {
                ey = Math.Atan2(m02, m22);
                ez = Math.Atan2(m10, m11);
            } else {
                ey = Math.Atan2(-2 * (x * z - y * w), 1 - 2 * (y * y + z * z));
                ez = 0;
            }
            return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
        }

        static float Degrees(double in_rad) {
            double d = in_rad / DEG;
            float r = (float)(d - 360.0 * Math.Floor(d / 360.0));
            return r >= 360f ? 0f : r;
        }
    }
}
