// Stand-in for the Unity engine (UnityEngine, UnityEngine.AI, UnityEngine.Experimental.AI,
// Unity.Collections): a plain stand-in, not the engine. It keeps one scene of GameObjects in memory, with
// transforms, components and the searches over them; nothing is rendered or simulated.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Il2CppInterop.Runtime.InteropTypes.Arrays;

namespace UnityEngine
{
    public class Object : Il2CppSystem.Object
    {
        private string m_name = "";
        internal bool m_destroyed;

        public virtual string name
        {
            get => m_name;
            set => m_name = value;
        }

        private static bool Exists(Object o) => o is not null && !o.m_destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => Exists(a) ? ReferenceEquals(a, b) : !Exists(b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => Exists(o);

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>A GameObject leaves the scene with its children; a component leaves its object.</summary>
        public static void Destroy(Object obj)
        {
            // Destruction happens here at once, so the object leaves the scene and every search
            // straight away, whereas Unity delays it until after the current frame's update.
            if (obj is GameObject gameObject)
                gameObject.DestroyTree();
            else if (obj is Component component)
                component.gameObject.m_components.Remove(component);
            if (obj is not null)
                obj.m_destroyed = true;
        }

        /// <summary>The first T on a live GameObject that is active in the hierarchy.</summary>
        public static T FindObjectOfType<T>() where T : Component =>
            GameObject.ActiveComponents.OfType<T>().FirstOrDefault();
    }

    public enum PrimitiveType
    {
        Cylinder,
        Cube,
        Quad
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_live = new();
        internal readonly List<Component> m_components = new();

        public int layer;
        public bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            var transform = new Transform();
            transform.m_gameObject = this;
            m_components.Add(transform);
            s_live.Add(this);
        }

        public Transform transform => (Transform)m_components[0];
        public GameObject gameObject => this;

        /// <summary>The components of live objects that are active in the hierarchy, in creation order.</summary>
        internal static IEnumerable<Component> ActiveComponents =>
            s_live.Where(g => g.activeInHierarchy).SelectMany(g => g.m_components);

        internal bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var primitive = new GameObject(type.ToString());
            // The MeshFilter's sharedMesh, and the MeshCollider's for a quad, stay null here,
            // whereas Unity assigns the built-in mesh of the shape.
            primitive.AddComponent<MeshFilter>();
            primitive.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Cube)
                primitive.AddComponent<BoxCollider>();
            else if (type == PrimitiveType.Cylinder)
                primitive.AddComponent<CapsuleCollider>();
            else
                primitive.AddComponent<MeshCollider>();
            return primitive;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { m_gameObject = this };
            m_components.Add(component);
            return component;
        }

        public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public Il2CppArrayBase<T> GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            if (includeInactive || activeInHierarchy)
                CollectInChildren(found, includeInactive);
            return new Il2CppArrayBase<T>(found);
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !active)
                return;
            found.AddRange(m_components.OfType<T>());
            foreach (var child in transform.m_children)
                child.gameObject.CollectInChildren(found, includeInactive);
        }

        public T GetComponentInParent<T>(bool includeInactive = false) =>
            GetComponentsInParent<T>(includeInactive).FirstOrDefault();

        public Il2CppArrayBase<T> GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (var t = transform; t is not null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    found.AddRange(t.gameObject.m_components.OfType<T>());
            return new Il2CppArrayBase<T>(found);
        }

        internal void DestroyTree()
        {
            transform.parent?.m_children.Remove(transform);
            MarkDestroyed();
        }

        private void MarkDestroyed()
        {
            m_destroyed = true;
            s_live.Remove(this);
            foreach (var component in m_components)
                component.m_destroyed = true;
            foreach (var child in transform.m_children)
                child.gameObject.MarkDestroyed();
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;

        public override string name
        {
            get => m_gameObject.name;
            set => m_gameObject.name = value;
        }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            m_gameObject.GetComponentInChildren<T>(includeInactive);

        public Il2CppArrayBase<T> GetComponentsInChildren<T>(bool includeInactive = false) =>
            m_gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>(bool includeInactive = false) =>
            m_gameObject.GetComponentInParent<T>(includeInactive);

        public Il2CppArrayBase<T> GetComponentsInParent<T>(bool includeInactive = false) =>
            m_gameObject.GetComponentsInParent<T>(includeInactive);
    }

    /// <summary>Positions add up the parent chain; rotation and scale are not applied to positions.</summary>
    public sealed class Transform : Component
    {
        internal readonly List<Transform> m_children = new();
        private Transform m_parent;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        internal Transform()
        {
        }

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get => m_parent;
            set
            {
                var world = position;
                m_parent?.m_children.Remove(this);
                m_parent = value;
                m_parent?.m_children.Add(this);
                position = world;
            }
        }

        public Vector3 position
        {
            get => (m_parent?.position ?? Vector3.zero) + localPosition;
            set => localPosition = value - (m_parent?.position ?? Vector3.zero);
        }

        /// <summary>
        /// Angles of the parent chain are added component by component, with no wrapping into 0 to
        /// 360, whereas Unity composes the rotations.
        /// </summary>
        public Vector3 eulerAngles => (m_parent?.eulerAngles ?? Vector3.zero) + localEulerAngles;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool castShadows = true;
        public Material material = new();

        /// <summary>Centred on the renderer's world position, with extents half its scale.</summary>
        public Bounds bounds => new(transform.position, transform.localScale);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Mesh : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture> m_textures = new();

        public Color color;

        public void SetTexture(string name, Texture value) => m_textures[name] = value;

        public Texture GetTexture(string name) => m_textures.GetValueOrDefault(name);
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public static Texture2D whiteTexture { get; } = new();
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public class LODGroup : Component
    {
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new(0f, 0f, 0f);
        public static Vector3 one => new(1f, 1f, 1f);

        public void Set(float newX, float newY, float newZ)
        {
            x = newX;
            y = newY;
            z = newZ;
        }

        public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt(SqrDistance(a, b));

        private static float SqrDistance(Vector3 a, Vector3 b) =>
            (a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);

        // The engine's comparison is approximate.
        public static bool operator ==(Vector3 a, Vector3 b) => SqrDistance(a, b) < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public static implicit operator Color(Vector4 v) => new() { r = v.x, g = v.y, b = v.z, a = v.w };
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);

        // Rounds half to even, as the engine does.
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Physics
    {
        /// <summary>The enabled colliders on live, active objects whose world position lies inside the
        /// axis-aligned box.</summary>
        public static Il2CppArrayBase<Collider> OverlapBox(Vector3 center, Vector3 halfExtents) =>
            new(GameObject.ActiveComponents.OfType<Collider>()
                .Where(c => c.enabled && Inside(c.transform.position - center, halfExtents)).ToList());

        private static bool Inside(Vector3 offset, Vector3 halfExtents) =>
            Math.Abs(offset.x) <= halfExtents.x && Math.Abs(offset.y) <= halfExtents.y &&
            Math.Abs(offset.z) <= halfExtents.z;

        // Positions are computed when they are read, so there is nothing to sync.
        public static void SyncTransforms()
        {
        }
    }
}

namespace UnityEngine.AI
{
    public static class NavMesh
    {
        public static int pathfindingIterationsPerFrame = 100;
    }

    public struct NavMeshHit
    {
        public bool hit;
    }

    public struct NavMeshBuildSettings
    {
        public float agentRadius;
        public float agentClimb;
        public float agentSlope;
        public bool overrideTileSize;
        public bool overrideVoxelSize;
        public float voxelSize;
        public int tileSize;
    }

    public struct NavMeshBuildSource
    {
    }

    public class NavMeshData : Object
    {
        /// <summary>The settings of the last build into this data.</summary>
        public NavMeshBuildSettings lastBuildSettings;
    }

    public static class NavMeshBuilder
    {
        /// <summary>
        /// Only the settings are stored; sources and bounds are ignored and nothing is built, and
        /// unlike Unity no AsyncOperation is returned to wait on.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateNavMeshDataAsync(NavMeshData data, NavMeshBuildSettings buildSettings,
            Il2CppSystem.Collections.Generic.List<NavMeshBuildSource> sources, Bounds localBounds) =>
            data.lastBuildSettings = buildSettings;
    }
}

namespace UnityEngine.Experimental.AI
{
    /// <summary>
    /// Unity's PathQueryStatus is a flags enum with high bit values and further detail flags; here
    /// there are only two plain values, with Failure being zero.
    /// </summary>
    public enum PathQueryStatus
    {
        Failure,
        Success
    }

    /// <summary>Names one walkable floor of a query; the default names none.</summary>
    public struct PolygonId
    {
        internal int m_floor;
    }

    public struct NavMeshLocation
    {
        public Vector3 position;
        public PolygonId polygon;
    }

    /// <summary>A query over the walkable floors that the game's side gives it, each a flat rectangle at a
    /// height: a Bounds whose centre y is the height and whose x and z extents span the floor.</summary>
    public struct NavMeshQuery
    {
        private readonly Bounds[] m_floors;

        public NavMeshQuery(params Bounds[] floors) => m_floors = floors;

        /// <summary>The point nearest to position on the floors that cover its x and z and lie within
        /// extents.y of its height.</summary>
        public NavMeshLocation MapLocation(Vector3 position, Vector3 extents, int agentTypeID, int areaMask)
        {
            // agentTypeID and areaMask are ignored, and extents.x and extents.z play no part
            // because a floor must cover the position's own x and z, whereas Unity searches a box
            // of the given extents on all three axes.
            var location = new NavMeshLocation();
            for (var i = 0; i < m_floors.Length; i++)
            {
                var height = m_floors[i].center.y;
                if (Covers(m_floors[i], position) && Math.Abs(height - position.y) <= extents.y &&
                    (!IsValid(location.polygon) || Math.Abs(height - position.y) < Math.Abs(location.position.y - position.y)))
                    location = new NavMeshLocation
                    {
                        position = new Vector3(position.x, height, position.z),
                        polygon = new PolygonId { m_floor = i + 1 }
                    };
            }
            return location;
        }

        public bool IsValid(PolygonId polygon) => polygon.m_floor > 0 && polygon.m_floor <= m_floors.Length;

        /// <summary>Hits when the target is not on the start's floor.</summary>
        public PathQueryStatus Raycast(out UnityEngine.AI.NavMeshHit hit, NavMeshLocation start,
            Vector3 targetPosition, int areaMask, Unity.Collections.NativeArray<float> costs)
        {
            // areaMask and costs are ignored, and nothing is traced along the surface as in Unity:
            // the only test is whether the target lies on the start's floor at its exact height. A
            // start whose polygon is not valid indexes outside the floors and throws.
            var floor = m_floors[start.polygon.m_floor - 1];
            hit = new UnityEngine.AI.NavMeshHit { hit = !Covers(floor, targetPosition) || targetPosition.y != floor.center.y };
            return PathQueryStatus.Success;
        }

        private static bool Covers(Bounds floor, Vector3 position) =>
            Math.Abs(position.x - floor.center.x) <= floor.extents.x && Math.Abs(position.z - floor.center.z) <= floor.extents.z;
    }
}

namespace Unity.Collections
{
    /// <summary>
    /// Unity numbers these differently, with TempJob being 3 there, and has further allocators;
    /// here TempJob is 1.
    /// </summary>
    public enum Allocator
    {
        Invalid,
        TempJob
    }

    /// <summary>A buffer description only: nothing is allocated, so releasing it just clears it.</summary>
    public struct NativeArray<T> where T : struct
    {
        public Allocator m_AllocatorLabel;
        public int m_Length;

        public void Deallocate()
        {
            m_AllocatorLabel = Allocator.Invalid;
            m_Length = 0;
        }
    }
}
