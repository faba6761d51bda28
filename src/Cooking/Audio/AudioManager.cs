/*
 * Plays FMOD Studio events through a singleton that persists across scenes. Each Play or PlayClip
 * overload follows one path. GetInstance creates an EventInstance from an event path or GUID,
 * places it at a transform (or at the manager's own transform), and attaches it there.
 * PlayInstance then optionally sets one parameter, starts the event and releases it. Music volume
 * is a global Studio parameter, and pressing M flips the isMuted flag to switch it between 1 and
 * 0. StopAllAudio stops every event routed through the master bus.
 */
using Mai;
using System;
using FMOD;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;


namespace Cooking.Audio
{
    public class AudioManager : MonoSingleton<AudioManager>
    {
        #region Public Fields
        public static string MusicFirstScene = "Music/Main";
        public static string SpeedParameter = "Speed"; 
        public static string MusicVolumeParameter = "MusicVolume"; 
        public static string SoundVolumeParameter = "SoundVolume"; 
        #endregion
        
        #region Private Fields
        /// <summary>
        /// Starts false, so the first M press sets MusicVolume to 0 and the second sets it back to
        /// 1.
        /// </summary>
        private bool isMuted;
        #endregion
        
        #region Unity Cycle
        void Awake()
        {
            DontDestroyOnLoadAndStopIfMeReturnTrue();
        }
        
        #endregion
        
        #region Public Methods

        public void StartMusic()
        {
            // No transform is passed, so the music event is attached to this manager's own
            // transform.
            Instance.PlayClip(MusicFirstScene);
        }
        
        private void Update()
        {
            if(Input.GetKeyDown(KeyCode.M))
            {
                ToggleMusic();
            }
        }

        private void ToggleMusic()
        {
            isMuted = !isMuted;
            // This is a global parameter, so it reaches every event that reads MusicVolume, not
            // only the music started by StartMusic.
            SetGlobalParameter(MusicVolumeParameter, isMuted ? 0 : 1);
        }

        public EventInstance GetInstance (string eventUrl, Transform trans = null)
        {
            EventInstance instance = RuntimeManager.CreateInstance(eventUrl);
            return GetInstance(instance, trans);
        }

        public EventInstance GetInstance (Guid guid, Transform trans = null)
        {
            EventInstance instance = RuntimeManager.CreateInstance(guid);
            return GetInstance(instance, trans);
        }

        public EventInstance GetInstance (EventInstance instance, Transform trans = null)
        {
            
            // The Rigidbody is looked up before trans is replaced. When falling back to the
            // manager's transform, rb stays null and only the GameObject's position is used.
            Rigidbody rb = trans == null ? null : trans.GetComponent<Rigidbody>();
            
            if (trans == null)
            {
                trans = transform;
            }
           
            // Setting the 3D attributes here gives the instance a correct position right away,
            // before the attachment starts tracking the transform.
            instance.set3DAttributes(RuntimeUtils.To3DAttributes(trans.gameObject, rb));
            
            RuntimeManager.AttachInstanceToGameObject(instance, trans, rb);
            
            return instance;
        }

        public EventInstance PlayInstance (EventInstance instance)
        {
            // Release is called straight after start, so FMOD frees the instance once it finishes
            // playing. The returned handle is only good while the event is still alive.
            instance.start();
            instance.release();
            return instance;
        }
        
        public EventInstance PlayInstance (EventInstance instance, string parameterName, float value)
        {
            // The parameter is set before start, so the event begins with this value rather than
            // its default.
            instance.setParameterByName(parameterName, value);
            return PlayInstance(instance);
        }

        public EventInstance PlayClip (string eventRef, Transform trans = null)
        {
            return PlayInstance(GetInstance(eventRef, trans));
        }

        public EventInstance PlayClip (Guid guid, Transform trans = null)
        {
            return PlayInstance(GetInstance(guid, trans));
        }

        public EventInstance PlayClip (string eventRef, string parameterName, float value, Transform trans = null)
        {
            return PlayInstance(GetInstance(eventRef, trans), parameterName, value);
        }

        public EventInstance PlayClip (Guid guid, string parameterName, float value, Transform trans = null)
        {
            return PlayInstance(GetInstance(guid, trans), parameterName, value);
        }
        
        /// <summary>
        /// The static shorthands below do the same work as PlayClip, routed through Instance, so
        /// callers need no reference to the manager.
        /// </summary>
        public static EventInstance Play(string eventUrl, Transform trans = null)
        {
            return Instance.PlayInstance(Instance.GetInstance(eventUrl, trans));
        }

        public static EventInstance Play(string eventUrl, string parameterName, float value, Transform trans = null)
        {
            return Instance.PlayInstance(Instance.GetInstance(eventUrl, trans), parameterName, value);
        }

        public static EventInstance Play(Guid guid, Transform trans = null)
        {
            return Instance.PlayInstance(Instance.GetInstance(guid, trans));
        }

        /// <summary>
        /// Unlike the other overloads, trans has no default here and must be passed, even if it is
        /// null.
        /// </summary>
        public static EventInstance Play(Guid guid, string parameterName, float value, Transform trans)
        {
            return Instance.PlayInstance(Instance.GetInstance(guid, trans), parameterName, value);
        }

        public void SetGlobalParameter(string parameterName, float value)
        {
            RuntimeManager.StudioSystem.setParameterByName(parameterName, value);
        }

        public void StopAllAudio(STOP_MODE stopMode)
        {
            // "bus:/" is the FMOD Studio master bus, so this stops every event in every group.
            // STOP_MODE chooses between fading out and cutting off at once.
            Bus bus = RuntimeManager.GetBus("bus:/");
            bus.stopAllEvents(stopMode);
        }
        #endregion
    }
}
