// Stand-in for the Unity engine (own code, not Unity's): physics, rendering, audio and scene
// components, plain and without simulation or output.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic;

        public Vector3 velocity;

        // The force, in world axes, is added to the velocity.
        public void AddForce(Vector3 force) => velocity += force;
    }

    public class CharacterController : Component
    {
        // Translates, never below the flat floor at y = 0.
        public void Move(Vector3 motion)
        {
            Vector3 p = transform.position + motion;
            if (p.y < 0f)
                p.y = 0f;
            transform.position = p;
        }
    }

    public static class Physics
    {
        // True where the sphere reaches the floor at y = 0.
        public static bool CheckSphere(Vector3 position, float radius, int layerMask) => position.y - radius <= 0f;
    }

    public class Collider : Component
    {
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }

        public Rigidbody rigidbody { get; internal set; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }

    /// <summary>A named placeholder; length is how long a clip plays when it does not loop.</summary>
    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>A named placeholder for an image.</summary>
    public class Sprite : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, time;
        public bool loop;
        float pan;

        public bool isPlaying { get; private set; }

        public float panStereo
        {
            get => pan;
            set => pan = Math.Max(-1f, Math.Min(1f, value));
        }

        public void Play()
        {
            isPlaying = true;
            time = 0f;
        }

        public void Stop() => isPlaying = false;

        void Update()
        {
            if (isPlaying && !loop && (time += Time.deltaTime) >= clip.length)
                isPlaying = false;
        }
    }

    public class AsyncOperation
    {
        internal int index;

        public float progress { get; internal set; }

        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Progress rises over a few frames to 0.9, then the scene is replaced and isDone is set.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        Vector3 destination;
        bool hasDestination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }

        // Moves straight toward the destination at speed while not stopped.
        void Update()
        {
            if (isStopped || !hasDestination)
                return;
            Vector3 d = destination - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = d.magnitude <= step ? destination : transform.position + d * (step / d.magnitude);
        }
    }
}
