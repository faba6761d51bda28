// Stand-in for the FMOD Studio API (FMOD.Studio): event instances, buses and the studio system.
// Nothing is heard; each instance keeps its event, parameters, pose and state in a PlayedEvent record
// (see FMODUnity.RuntimeManager.Played). A released handle stays usable.
using FMODUnity;

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    public enum PLAYBACK_STATE
    {
        PLAYING,
        STOPPED
    }

    public struct EventInstance
    {
        internal PlayedEvent data;

        internal EventInstance(PlayedEvent data)
        {
            this.data = data;
        }

        public RESULT start()
        {
            if (data == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            RuntimeManager.Start(data);
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (data == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            data.State = PLAYBACK_STATE.STOPPED;
            return RESULT.OK;
        }

        public RESULT release()
        {
            if (data == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            return RESULT.OK;
        }

        public RESULT setParameterByName(string name, float value)
        {
            if (data == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            data.Parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (data == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            data.Position = new UnityEngine.Vector3(attributes.position.x, attributes.position.y, attributes.position.z);
            return RESULT.OK;
        }
    }

    public struct Bus
    {
        // Every event is routed to every bus here: stopping a bus stops all playing instances.
        public RESULT stopAllEvents(STOP_MODE stopmode)
        {
            foreach (var played in RuntimeManager.Playing())
            {
                new EventInstance(played).stop(stopmode);
            }
            return RESULT.OK;
        }
    }

    public struct System
    {
        public RESULT setParameterByName(string name, float value)
        {
            RuntimeManager.globalParameters[name] = value;
            return RESULT.OK;
        }
    }
}
