// Stand-in for the Unity engine (UnityEngine.ParticleSystem): modules hold what is set; a hidden
// driver emits particles over time along the system's forward axis, moves them with gravity in world
// space and, with the collision module on, ray-tests their paths against colliders and sends
// OnParticleCollision once a frame per system and hit object (to both, as Unity does). Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        // Settings, copied by Instantiate.
        float duration = 5f;
        bool loop = true;
        bool playOnAwake = true;
        MinMaxCurve startLifetime = 5f;
        MinMaxCurve startSpeed = 5f;
        MinMaxCurve startSizeX = 1f;
        MinMaxCurve startSizeY = 1f;
        MinMaxCurve startSizeZ = 1f;
        MinMaxCurve gravityModifier = 0f;
        int maxParticles = 1000;
        MinMaxCurve rateOverTime = 10f;
        bool collisionEnabled;
        LayerMask collidesWith = -1;
        bool sendCollisionMessages;
        MinMaxCurve bounce = 1f;
        MinMaxCurve lifetimeLoss = 0f;

        // Run state, fresh in each copy.
        [NonSerialized] List<Live> particles = new List<Live>();
        [NonSerialized] bool playing;
        [NonSerialized] bool emitting;
        [NonSerialized] bool controlled;
        [NonSerialized] float systemTime;
        [NonSerialized] float emitAccumulator;

        sealed class Live
        {
            public Vector3 position;
            public Vector3 velocity;
            public float age;
            public float lifetime;
            public float gravity;
        }

        public ParticleSystem()
        {
            ParticleSystemDriver.Ensure();
        }

        public MainModule main => new MainModule(this);

        public EmissionModule emission => new EmissionModule(this);

        public CollisionModule collision => new CollisionModule(this);

        /// <summary>True from Play until emission has stopped and the last particle has died, as in Unity.</summary>
        public bool isPlaying => playing;

        public bool isEmitting => emitting;

        public void Play(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren))
            {
                ps.controlled = true;
                if (!ps.emitting)
                {
                    ps.systemTime = 0f;
                    ps.emitAccumulator = 0f;
                }
                ps.playing = true;
                ps.emitting = true;
            }
        }

        public void Stop()
        {
            foreach (var ps in Systems(true))
            {
                ps.controlled = true;
                ps.emitting = false;
                if (ps.particles.Count == 0)
                {
                    ps.playing = false;
                }
            }
        }

        List<ParticleSystem> Systems(bool withChildren)
        {
            var list = new List<ParticleSystem> { this };
            if (withChildren && gameObject != null)
            {
                foreach (var ps in GetComponentsInChildren<ParticleSystem>(true))
                {
                    if (ps != this)
                    {
                        list.Add(ps);
                    }
                }
            }
            return list;
        }

        void Spawn(int count)
        {
            if (count <= 0 || gameObject == null)
            {
                return;
            }
            var t = transform;
            for (int i = 0; i < count && particles.Count < maxParticles; i++)
            {
                // Every particle starts at the transform's position and moves along its forward
                // axis, with no spread. Unity's default cone shape spreads start directions.
                // Particles here also stay in world space once spawned, unlike Unity's default
                // local simulation space, where they follow the moving transform.
                particles.Add(new Live
                {
                    position = t.position,
                    velocity = t.forward * startSpeed.constant,
                    lifetime = startLifetime.constant,
                    gravity = gravityModifier.constant
                });
            }
        }

        /// <summary>One frame of the system, run by the driver after every LateUpdate.</summary>
        internal void Step(float deltaTime)
        {
            // Play on awake happens here, on the first driver step after a LateUpdate, rather than
            // when the object wakes as in Unity. A Play or Stop call made before that step marks
            // the system as controlled and skips the automatic start.
            if (!controlled)
            {
                controlled = true;
                if (playOnAwake)
                {
                    Play(false);
                }
            }
            if (!playing && particles.Count == 0)
            {
                return;
            }
            float dt = deltaTime;
            if (emitting)
            {
                systemTime += dt;
                if (!loop && systemTime >= duration)
                {
                    emitting = false;
                }
                else
                {
                    emitAccumulator += Mathf.Max(0f, rateOverTime.constant) * dt;
                    int n = (int)emitAccumulator;
                    emitAccumulator -= n;
                    Spawn(n);
                    if (loop && duration > 0f && systemTime >= duration)
                    {
                        systemTime -= duration;
                    }
                }
            }

            var gravity = Physics.gravity;
            var hitObjects = new List<GameObject>();
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                var p = particles[i];
                p.age += dt;
                if (p.age >= p.lifetime)
                {
                    particles.RemoveAt(i);
                    continue;
                }
                p.velocity += gravity * (p.gravity * dt);
                var move = p.velocity * dt;
                float distance = move.magnitude;
                // The path is tested as a thin ray, so the particle's size plays no part. Unity's
                // world collision also accounts for the particle's radius.
                if (collisionEnabled && distance > 0f
                    && Physics.Raycast(p.position, move / distance, out RaycastHit hit, distance, collidesWith, QueryTriggerInteraction.Ignore))
                {
                    var other = hit.collider.gameObject;
                    if (!hitObjects.Contains(other))
                    {
                        hitObjects.Add(other);
                    }
                    var n = hit.normal;
                    var normalPart = n * Vector3.Dot(p.velocity, n);
                    var tangent = p.velocity - normalPart;
                    p.velocity = tangent - normalPart * bounce.constant;
                    p.position = hit.point + n * 0.001f;
                    p.age += p.lifetime * lifetimeLoss.constant;
                    if (p.age >= p.lifetime)
                    {
                        particles.RemoveAt(i);
                    }
                }
                else
                {
                    p.position += move;
                }
            }
            if (!emitting && particles.Count == 0)
            {
                playing = false;
            }
            if (sendCollisionMessages)
            {
                hitObjects.Reverse();
                foreach (var other in hitObjects)
                {
                    gameObject.SendMessage("OnParticleCollision", other, SendMessageOptions.DontRequireReceiver);
                    if (other)
                    {
                        other.SendMessage("OnParticleCollision", gameObject, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }

        /// <summary>Only constants are set (from a float), so a curve is its constant.</summary>
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;

            internal MainModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public float duration
            {
                get => ps.duration;
                set => ps.duration = value;
            }

            public bool loop
            {
                get => ps.loop;
                set => ps.loop = value;
            }

            public bool playOnAwake
            {
                get => ps.playOnAwake;
                set => ps.playOnAwake = value;
            }

            public MinMaxCurve startLifetime
            {
                get => ps.startLifetime;
                set => ps.startLifetime = value;
            }

            public MinMaxCurve startSpeed
            {
                get => ps.startSpeed;
                set => ps.startSpeed = value;
            }

            public float startSizeMultiplier
            {
                get => ps.startSizeX.constant;
                set => ps.startSizeX = value;
            }

            public float startSizeXMultiplier
            {
                get => ps.startSizeX.constant;
                set => ps.startSizeX = value;
            }

            public float startSizeYMultiplier
            {
                get => ps.startSizeY.constant;
                set => ps.startSizeY = value;
            }

            public float startSizeZMultiplier
            {
                get => ps.startSizeZ.constant;
                set => ps.startSizeZ = value;
            }

            public MinMaxCurve gravityModifier
            {
                get => ps.gravityModifier;
                set => ps.gravityModifier = value;
            }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;

            internal EmissionModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public MinMaxCurve rateOverTime
            {
                get => ps.rateOverTime;
                set => ps.rateOverTime = value;
            }

            public float rateOverTimeMultiplier
            {
                get => ps.rateOverTime.constant;
                set => ps.rateOverTime = value;
            }
        }

        public struct CollisionModule
        {
            readonly ParticleSystem ps;

            internal CollisionModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public bool enabled
            {
                get => ps.collisionEnabled;
                set => ps.collisionEnabled = value;
            }

            public LayerMask collidesWith
            {
                get => ps.collidesWith;
                set => ps.collidesWith = value;
            }

            public bool sendCollisionMessages
            {
                get => ps.sendCollisionMessages;
                set => ps.sendCollisionMessages = value;
            }

            public MinMaxCurve bounce
            {
                get => ps.bounce;
                set => ps.bounce = value;
            }

            public MinMaxCurve lifetimeLoss
            {
                get => ps.lifetimeLoss;
                set => ps.lifetimeLoss = value;
            }
        }
    }

    /// <summary>Hidden object that runs every active particle system after all LateUpdates of a frame.</summary>
    [DefaultExecutionOrder(32000)]
    internal sealed class ParticleSystemDriver : MonoBehaviour
    {
        static ParticleSystemDriver instance;

        internal static void Ensure()
        {
            if (instance == null)
            {
                // Unity creates no such object. It lives across scene loads, and any code that
                // looks up every GameObject may find it as well.
                var go = new GameObject("[ParticleSystems]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<ParticleSystemDriver>();
            }
        }

        void LateUpdate()
        {
            float dt = Time.deltaTime;
            foreach (var ps in FindObjectsOfType<ParticleSystem>())
            {
                ps.Step(dt);
            }
        }
    }
}
