// Stand-in for UnityEngine's shape value types (Rect, Bounds, Ray).
namespace UnityEngine
{
    /// <summary>A 2D rectangle from its corner (x, y) and size.</summary>
    public struct Rect
    {
        private float _x;
        private float _y;
        private float _width;
        private float _height;

        public Rect(float x, float y, float width, float height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        public float x { get { return _x; } }
        public float y { get { return _y; } }
        public float width { get { return _width; } }
        public float height { get { return _height; } }
        public Vector2 size { get { return new Vector2(_width, _height); } }
    }

    /// <summary>An axis-aligned box. The default value is the origin with zero size.</summary>
    public struct Bounds
    {
        private Vector3 _center;
        private Vector3 _extents;

        /// <summary>Host side: a box of the given center and full size (what a renderer reports).</summary>
        public Bounds(Vector3 center, Vector3 size)
        {
            _center = center;
            _extents = size * 0.5f;
        }

        public Vector3 center { get { return _center; } }
        public Vector3 size { get { return _extents * 2f; } }

        /// <summary>Grows this box to hold the other box too.</summary>
        public void Encapsulate(Bounds bounds)
        {
            Vector3 min = _center - _extents;
            Vector3 max = _center + _extents;
            Vector3 otherMin = bounds._center - bounds._extents;
            Vector3 otherMax = bounds._center + bounds._extents;
            min = new Vector3(Mathf.Min(min.x, otherMin.x), Mathf.Min(min.y, otherMin.y), Mathf.Min(min.z, otherMin.z));
            max = new Vector3(Mathf.Max(max.x, otherMax.x), Mathf.Max(max.y, otherMax.y), Mathf.Max(max.z, otherMax.z));
            _extents = (max - min) * 0.5f;
            _center = min + _extents;
        }
    }

    /// <summary>A half-line from origin along direction (direction is normalized).</summary>
    public struct Ray
    {
        private Vector3 _origin;
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            _origin = origin;
            _direction = direction.normalized;
        }

        /// <summary>Host side: read by the physics stand-in.</summary>
        public Vector3 origin { get { return _origin; } }
        /// <summary>Host side: read by the physics stand-in.</summary>
        public Vector3 direction { get { return _direction; } }
    }
}
