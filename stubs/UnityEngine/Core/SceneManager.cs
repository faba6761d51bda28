// Stand-in for the Unity engine (UnityEngine.SceneManagement): the player registers a builder
// for each build index; LoadScene and LoadSceneAsync destroy what is not DontDestroyOnLoad and
// build the scene at the end of the frame (an async load only once allowSceneActivation is true).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation { get; set; } = true;

        public bool isDone { get; internal set; }

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{

    public struct Scene
    {
        readonly int index;

        internal Scene(int index)
        {
            this.index = index;
        }

        public int buildIndex => index;

        public string name => SceneManager.NameOf(index);

    }

    public static class SceneManager
    {
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly List<(int index, AsyncOperation op)> pending = new List<(int, AsyncOperation)>();
        internal static int activeIndex = -1;

        /// <summary>Registers the code that builds a scene, as its scene file would hold it.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

        internal static string NameOf(int index) => scenes.TryGetValue(index, out var s) ? s.name : "";

        public static int BuildIndexOf(string name)
        {
            foreach (var pair in scenes)
            {
                if (pair.Value.name == name)
                {
                    return pair.Key;
                }
            }
            throw new ArgumentException("Scene '" + name + "' is not in the build");
        }

        public static Scene GetActiveScene() => new Scene(activeIndex);

        public static void LoadScene(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            pending.Add((sceneBuildIndex, op));
            return op;
        }

        /// <summary>Builds a scene now (the player's start and tests).</summary>
        public static void LoadImmediately(int buildIndex)
        {
            EngineHost.UnloadScene();
            activeIndex = buildIndex;
            EngineHost.buildingScene = buildIndex;
            Time.levelLoadTime = Time.time;
            EngineHost.Build(scenes[buildIndex].build);
        }

        internal static void EndOfFrame()
        {
            foreach (var p in pending.ToArray())
            {
                if (p.op.allowSceneActivation)
                {
                    pending.Remove(p);
                    LoadImmediately(p.index);
                    p.op.Complete();
                    pending.Clear();
                    return;
                }
            }
        }

        internal static void Reset()
        {
            pending.Clear();
            activeIndex = -1;
            EngineHost.buildingScene = 0;
        }
    }
}
