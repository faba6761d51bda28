// Stand-in for FMOD for Unity (FMODUnity): RuntimeManager creates event instances and records every
// started one (path, id, parameters, position) so a run can tell what played; the event paths and
// ids of the game's FMODConstants serve as the loaded banks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using FMOD;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public class EventNotFoundException : Exception
    {
        public EventNotFoundException(string message) : base(message)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute
    {
    }

    // One started event instance; parameters and state follow the instance after it started.
    public class PlayedEvent
    {
        public string Path;
        public Guid Guid;
        public readonly Dictionary<string, float> Parameters = new Dictionary<string, float>();
        public Vector3 Position;
        public Transform AttachedTo;
        public PLAYBACK_STATE State = PLAYBACK_STATE.STOPPED;

        public override string ToString()
        {
            var parameters = new List<string>();
            foreach (var pair in Parameters)
            {
                parameters.Add(pair.Key + "=" + pair.Value.ToString("0.###", CultureInfo.InvariantCulture));
            }
            string where = AttachedTo != null ? " on " + AttachedTo.name : "";
            return (Path ?? Guid.ToString()) + (parameters.Count > 0 ? " (" + string.Join(", ", parameters) + ")" : "")
                + where + " at " + Position + (State == PLAYBACK_STATE.STOPPED ? " [stopped]" : "");
        }
    }

    public static class RuntimeManager
    {
        static Dictionary<string, Guid> pathToGuid;
        static Dictionary<Guid, string> guidToPath;
        static readonly List<PlayedEvent> live = new List<PlayedEvent>();
        // Global parameters as last set through the studio system.
        internal static readonly Dictionary<string, float> globalParameters = new Dictionary<string, float>();

        // Every instance started since the last TakePlayed, in order.
        public static readonly List<PlayedEvent> Played = new List<PlayedEvent>();

        /// <summary>
        /// This stub gives an uninitialised default struct; FMOD for Unity returns the live Studio
        /// system.
        /// </summary>
        public static FMOD.Studio.System StudioSystem => default;

        public static List<PlayedEvent> TakePlayed()
        {
            var taken = new List<PlayedEvent>(Played);
            Played.Clear();
            return taken;
        }

        public static EventInstance CreateInstance(string path)
        {
            LoadBanks();
            Guid guid;
            if (path != null && path.StartsWith("{", StringComparison.Ordinal) && Guid.TryParse(path, out guid))
            {
                return CreateInstance(guid);
            }
            if (path == null || !pathToGuid.TryGetValue(path, out guid))
            {
                // With no event table loaded, any path is accepted here; FMOD for Unity throws for
                // a path missing from its banks.
                if (pathToGuid.Count > 0)
                {
                    throw new EventNotFoundException("[FMOD] Event not found: \"" + path + "\"");
                }
                guid = Guid.Empty;
            }
            return new EventInstance(new PlayedEvent { Path = path, Guid = guid });
        }

        public static EventInstance CreateInstance(Guid guid)
        {
            LoadBanks();
            if (!guidToPath.TryGetValue(guid, out string path) && guidToPath.Count > 0)
            {
                throw new EventNotFoundException("[FMOD] Event not found: " + guid.ToString("B"));
            }
            return new EventInstance(new PlayedEvent { Path = path, Guid = guid });
        }

        /// <summary>
        /// The rigidbody is ignored and the position is read once at start; FMOD for Unity updates
        /// the instance's 3D attributes every frame.
        /// </summary>
        public static void AttachInstanceToGameObject(EventInstance instance, Transform transform, Rigidbody rigidBody)
        {
            if (instance.data != null)
            {
                instance.data.AttachedTo = transform;
            }
        }

        public static Bus GetBus(string path)
        {
            // Any path gives an empty handle here; FMOD for Unity looks the bus up and throws when
            // it is missing.
            return default;
        }

        internal static void Start(PlayedEvent data)
        {
            if (data.AttachedTo != null)
            {
                data.Position = data.AttachedTo.position;
            }
            data.State = PLAYBACK_STATE.PLAYING;
            if (!live.Contains(data))
            {
                live.Add(data);
            }
            if (!Played.Contains(data))
            {
                Played.Add(data);
            }
        }

        internal static List<PlayedEvent> Playing()
        {
            live.RemoveAll(p => p.State == PLAYBACK_STATE.STOPPED);
            return new List<PlayedEvent>(live);
        }

        // The game's FMODConstants pairs each "XPath" constant with its "sm_X" id: that table stands in for the banks.
        static void LoadBanks()
        {
            if (pathToGuid != null)
            {
                return;
            }
            pathToGuid = new Dictionary<string, Guid>();
            guidToPath = new Dictionary<Guid, string>();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var constants = assembly.GetType("FMODConstants", false);
                if (constants != null)
                {
                    AddEvents(constants);
                }
            }
        }

        static void AddEvents(Type type)
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var field in type.GetFields(flags))
            {
                if (field.FieldType == typeof(Guid) && field.Name.StartsWith("sm_", StringComparison.Ordinal))
                {
                    var pathField = type.GetField(field.Name.Substring(3) + "Path", flags);
                    if (pathField != null && pathField.GetValue(null) is string path)
                    {
                        var guid = (Guid)field.GetValue(null);
                        pathToGuid[path] = guid;
                        guidToPath[guid] = path;
                    }
                }
            }
            foreach (var nested in type.GetNestedTypes(flags))
            {
                AddEvents(nested);
            }
        }
    }

    public static class RuntimeUtils
    {
        public static ATTRIBUTES_3D To3DAttributes(GameObject go, Rigidbody rigidbody = null)
        {
            var transform = go.transform;
            // Only position is set here; FMOD for Unity also fills forward and up, and velocity
            // from the rigidbody.
            var attributes = new ATTRIBUTES_3D
            {
                position = ToFMODVector(transform.position)
            };
            return attributes;
        }

        static VECTOR ToFMODVector(Vector3 v)
        {
            return new VECTOR { x = v.x, y = v.y, z = v.z };
        }
    }
}
