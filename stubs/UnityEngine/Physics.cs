// Stand-in for the Unity engine: Physics, colliders and hits; no collision world yet, so every ray hits nothing.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point, normal, barycentricCoordinate;
        public Vector2 textureCoord;
        public float distance;
        public int triangleIndex;
        public Collider collider;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }
        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray.origin, ray.direction); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { return new RaycastHit[0]; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public class TerrainCollider : Collider
    {
        public TerrainData terrainData;
    }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
    }
}
