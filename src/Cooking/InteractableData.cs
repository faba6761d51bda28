/*
 * Asset describing one interaction target: its button, guide text, cursor sprites, sound, and
 * whether chopsticks may be used on it.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.Serialization;

namespace Cooking{
    [CreateAssetMenu(fileName = "InteractableData", menuName = "Cooking/InteractableData", order = 1)]
    public class InteractableData : ScriptableObject{
        public OperationButton buttonType;
        [FormerlySerializedAs("interactGuide")]
        [SerializeField] public string _interactGuide;
        [FormerlySerializedAs("interactionGuide")]
        public LocalizedString interactGuide;
        public Sprite defaultCursor;
        public Sprite activeCursor;
        [FMODUnity.EventRef] 
        public string interactSound;
        public bool canUseChopsticks;
        /// <summary>
        /// Runtime flag that the cursor controller raises for one frame; it is not saved with the
        /// asset.
        /// </summary>
        [System.NonSerialized] public bool isInteractingThisFrame;
    }
}
