// Stand-in for the Unity engine (UnityEngine.ParticleSystem): modules hold what is set; a hidden
// driver emits particles over time along the system's forward axis, moves them with gravity in world
// space and, with the collision module on, ray-tests their paths against colliders and sends
// OnParticleCollision once a frame per system and hit object (to both, as Unity does). Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public sealed class ParticleSystem : Component
    {
        // Settings, copied by Instantiate.
        float duration = 5f;
        bool loop = true;
        bool playOnAwake = true;
        MinMaxCurve startLifetime = 5f;
        MinMaxCurve startSpeed = 5f;
        bool startSize3D;
        MinMaxCurve startSizeX = 1f;
        MinMaxCurve startSizeY = 1f;
        MinMaxCurve startSizeZ = 1f;
        MinMaxCurve gravityModifier = 0f;
        int maxParticles = 1000;
        float simulationSpeed = 1f;
        bool emissionEnabled = true;
        MinMaxCurve rateOverTime = 10f;
        bool collisionEnabled;
        LayerMask collidesWith = -1;
        bool sendCollisionMessages;
        MinMaxCurve bounce = 1f;
        MinMaxCurve dampen = 0f;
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
            public float size;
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

        public bool isStopped => !playing;

        public int particleCount => particles.Count;

        public float time => systemTime;

        public bool IsAlive(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren))
            {
                if (ps.emitting || ps.particles.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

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

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var ps in Systems(withChildren))
            {
                ps.controlled = true;
                ps.emitting = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
                {
                    ps.particles.Clear();
                }
                if (ps.particles.Count == 0)
                {
                    ps.playing = false;
                }
            }
        }

        public void Clear(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren))
            {
                ps.controlled = true;
                ps.particles.Clear();
                if (!ps.emitting)
                {
                    ps.playing = false;
                }
            }
        }

        public void Emit(int count)
        {
            controlled = true;
            Spawn(count);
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
            float normalized = duration > 0f ? systemTime / duration : 0f;
            for (int i = 0; i < count && particles.Count < maxParticles; i++)
            {
                particles.Add(new Live
                {
                    position = t.position,
                    velocity = t.forward * startSpeed.Sample(normalized),
                    lifetime = startLifetime.Sample(normalized),
                    gravity = gravityModifier.Sample(normalized),
                    size = startSizeX.Sample(normalized)
                });
            }
        }

        /// <summary>One frame of the system, run by the driver after every LateUpdate.</summary>
        internal void Step(float deltaTime)
        {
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
            float dt = deltaTime * simulationSpeed;
            if (emitting)
            {
                systemTime += dt;
                if (!loop && systemTime >= duration)
                {
                    emitting = false;
                }
                else
                {
                    if (emissionEnabled)
                    {
                        emitAccumulator += Mathf.Max(0f, rateOverTime.Sample(duration > 0f ? systemTime / duration : 0f)) * dt;
                        int n = (int)emitAccumulator;
                        emitAccumulator -= n;
                        Spawn(n);
                    }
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
                    p.velocity = (tangent - normalPart * bounce.Sample(0f)) * (1f - dampen.Sample(0f));
                    p.position = hit.point + n * 0.001f;
                    p.age += p.lifetime * lifetimeLoss.Sample(0f);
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

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                mode = ParticleSystemCurveMode.Constant;
                this.constant = constant;
                constantMin = 0f;
                constantMax = constant;
                curveMultiplier = 0f;
                curve = null;
                curveMin = null;
                curveMax = null;
            }

            public MinMaxCurve(float min, float max) : this(max)
            {
                mode = ParticleSystemCurveMode.TwoConstants;
                constantMin = min;
            }

            public MinMaxCurve(float multiplier, AnimationCurve curve) : this(0f)
            {
                mode = ParticleSystemCurveMode.Curve;
                curveMultiplier = multiplier;
                this.curve = curve;
                curveMax = curve;
            }

            public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) : this(0f)
            {
                mode = ParticleSystemCurveMode.TwoCurves;
                curveMultiplier = multiplier;
                curveMin = min;
                curveMax = max;
                curve = max;
            }

            public ParticleSystemCurveMode mode { get; set; }

            public float constant { get; set; }

            public float constantMin { get; set; }

            public float constantMax { get; set; }

            public float curveMultiplier { get; set; }

            public AnimationCurve curve { get; set; }

            public AnimationCurve curveMin { get; set; }

            public AnimationCurve curveMax { get; set; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);

            public float Evaluate(float time) => Evaluate(time, 1f);

            public float Evaluate(float time, float lerpFactor)
            {
                switch (mode)
                {
                    case ParticleSystemCurveMode.TwoConstants:
                        return Mathf.Lerp(constantMin, constantMax, lerpFactor);
                    case ParticleSystemCurveMode.Curve:
                        return curve == null ? 0f : curve.Evaluate(time) * curveMultiplier;
                    case ParticleSystemCurveMode.TwoCurves:
                        float min = curveMin == null ? 0f : curveMin.Evaluate(time);
                        float max = curveMax == null ? 0f : curveMax.Evaluate(time);
                        return Mathf.Lerp(min, max, lerpFactor) * curveMultiplier;
                    default:
                        return constant;
                }
            }

            internal float Sample(float time) => mode == ParticleSystemCurveMode.Constant ? constant : Evaluate(time, Random.value);

            /// <summary>Unity's "...Multiplier" view: the constant, the upper constant (scaling the lower), or the curve multiplier.</summary>
            internal float Multiplier
            {
                get => mode == ParticleSystemCurveMode.Constant ? constant
                    : mode == ParticleSystemCurveMode.TwoConstants ? constantMax : curveMultiplier;
            }

            internal MinMaxCurve WithMultiplier(float value)
            {
                var c = this;
                switch (mode)
                {
                    case ParticleSystemCurveMode.Constant:
                        c.constant = value;
                        c.constantMax = value;
                        break;
                    case ParticleSystemCurveMode.TwoConstants:
                        c.constantMin = constantMax != 0f ? constantMin * value / constantMax : value;
                        c.constantMax = value;
                        break;
                    default:
                        c.curveMultiplier = value;
                        break;
                }
                return c;
            }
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

            public float startLifetimeMultiplier
            {
                get => ps.startLifetime.Multiplier;
                set => ps.startLifetime = ps.startLifetime.WithMultiplier(value);
            }

            public MinMaxCurve startSpeed
            {
                get => ps.startSpeed;
                set => ps.startSpeed = value;
            }

            public float startSpeedMultiplier
            {
                get => ps.startSpeed.Multiplier;
                set => ps.startSpeed = ps.startSpeed.WithMultiplier(value);
            }

            public bool startSize3D
            {
                get => ps.startSize3D;
                set => ps.startSize3D = value;
            }

            /// <summary>The same curve as startSizeX, as in Unity.</summary>
            public MinMaxCurve startSize
            {
                get => ps.startSizeX;
                set => ps.startSizeX = value;
            }

            public float startSizeMultiplier
            {
                get => ps.startSizeX.Multiplier;
                set => ps.startSizeX = ps.startSizeX.WithMultiplier(value);
            }

            public MinMaxCurve startSizeX
            {
                get => ps.startSizeX;
                set => ps.startSizeX = value;
            }

            public float startSizeXMultiplier
            {
                get => ps.startSizeX.Multiplier;
                set => ps.startSizeX = ps.startSizeX.WithMultiplier(value);
            }

            public MinMaxCurve startSizeY
            {
                get => ps.startSizeY;
                set => ps.startSizeY = value;
            }

            public float startSizeYMultiplier
            {
                get => ps.startSizeY.Multiplier;
                set => ps.startSizeY = ps.startSizeY.WithMultiplier(value);
            }

            public MinMaxCurve startSizeZ
            {
                get => ps.startSizeZ;
                set => ps.startSizeZ = value;
            }

            public float startSizeZMultiplier
            {
                get => ps.startSizeZ.Multiplier;
                set => ps.startSizeZ = ps.startSizeZ.WithMultiplier(value);
            }

            public MinMaxCurve gravityModifier
            {
                get => ps.gravityModifier;
                set => ps.gravityModifier = value;
            }

            public float gravityModifierMultiplier
            {
                get => ps.gravityModifier.Multiplier;
                set => ps.gravityModifier = ps.gravityModifier.WithMultiplier(value);
            }

            public int maxParticles
            {
                get => ps.maxParticles;
                set => ps.maxParticles = Math.Max(0, value);
            }

            public float simulationSpeed
            {
                get => ps.simulationSpeed;
                set => ps.simulationSpeed = value;
            }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;

            internal EmissionModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public bool enabled
            {
                get => ps.emissionEnabled;
                set => ps.emissionEnabled = value;
            }

            public MinMaxCurve rateOverTime
            {
                get => ps.rateOverTime;
                set => ps.rateOverTime = value;
            }

            public float rateOverTimeMultiplier
            {
                get => ps.rateOverTime.Multiplier;
                set => ps.rateOverTime = ps.rateOverTime.WithMultiplier(value);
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

            public float bounceMultiplier
            {
                get => ps.bounce.Multiplier;
                set => ps.bounce = ps.bounce.WithMultiplier(value);
            }

            public MinMaxCurve dampen
            {
                get => ps.dampen;
                set => ps.dampen = value;
            }

            public float dampenMultiplier
            {
                get => ps.dampen.Multiplier;
                set => ps.dampen = ps.dampen.WithMultiplier(value);
            }

            public MinMaxCurve lifetimeLoss
            {
                get => ps.lifetimeLoss;
                set => ps.lifetimeLoss = value;
            }

            public float lifetimeLossMultiplier
            {
                get => ps.lifetimeLoss.Multiplier;
                set => ps.lifetimeLoss = ps.lifetimeLoss.WithMultiplier(value);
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
