// Stand-in for Unity's physics (Rigidbody, Collider, MeshCollider, Collision, Physics, ForceMode, CollisionDetectionMode): values kept, no simulation, so bodies never move by themselves.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1 }
    public enum CollisionDetectionMode { ContinuousDynamic = 2, ContinuousSpeculative = 3 }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        /// <summary>
        /// Force and torque are ignored in this stub, so velocity stays as set; Unity applies them
        /// to the body in its next physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { }
        public void AddTorque(float x, float y, float z) { }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Collision
    {
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static void SyncTransforms() { }
    }

}
