/*
 * Holds a serialized SlotType value for its game object.
 */
using Cooking.Audio;
using UnityEngine;

namespace Cooking
{
    public class HandSlotComponent : MonoBehaviour
    {
        public SlotType slotType;
    }
}
