/*
 * Each parameterless method plays the fridge open or close audio event at this object's transform.
 */
using Cooking.Audio;
using UnityEngine;

namespace Cooking
{
    public class RefrigeratorAnimationEventReceiver : MonoBehaviour
    {
        public void OnOpen()
        {
            AudioManager.Play(FMODConstants.Events.Fridge.Open, transform);
        }

        public void OnClose()
        {
            AudioManager.Play(FMODConstants.Events.Fridge.Close, transform);
        }
    }
}
