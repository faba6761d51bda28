// Stand-in for the Unity engine (UnityEngine.Time): a fixed frame step of 1/60 s scaled by
// timeScale, so a run is repeatable.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1;

        public static float timeScale
        {
            get => scale;
            set => scale = Mathf.Max(0, value);
        }

        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;

        static float frameDelta;

        public static float unscaledDeltaTime { get; private set; }

        public static float time { get; private set; }

        public static float unscaledTime { get; private set; }

        /// <summary>
        /// This advances by the fixed frame step in BeginFrame, not by the wall clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }

        public static float timeSinceLevelLoad => time - levelLoadTime;

        internal static float levelLoadTime;

        /// <summary>
        /// The default here is 1/60 s, while Unity's default fixed timestep is 0.02 s.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = 1f / 60f;

        public static int frameCount { get; private set; }

        internal static bool inFixedStep;

        internal static void BeginFrame(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            frameDelta = step * scale;
            time += frameDelta;
            unscaledTime += step;
            realtimeSinceStartup += step;
        }

        internal static void Reset()
        {
            scale = 1;
            frameDelta = 0;
            unscaledDeltaTime = 0;
            time = 0;
            unscaledTime = 0;
            realtimeSinceStartup = 0;
            levelLoadTime = 0;
            frameCount = 0;
            fixedDeltaTime = 1f / 60f;
        }
    }
}
