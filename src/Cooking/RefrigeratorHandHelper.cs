/*
 * Describes the hand slots that foods can occupy and picks a slot for each chosen food. A
 * HandSlotTemplate is a set of HandSlots, and the controller clones the template picked by
 * RefrigeratorHandHelper.Choose for each visit. FindSlot returns the first free slot of the
 * requested type, or else retries along slotTypeFallback. Each HandSlot pairs its in-hand pose
 * with the placer and local pose used when its food is plated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mai;
using Mai.Extensions;
using Mai.Xml.Utils;
using Clone = Mai.Clone;
using UnityEngine;

namespace Cooking
{
    /// SlotType:    
    /// LargeSquare  (large thick squares: ham,)                   ->  GroundPork (other items)                                    -> LongFat(... )
    /// GroundPork   (items in a few pieces: squid, gourd, corn)   ->  LongFat (other items)
    /// Small        (small square, spherical, small or thin items)-> LongThin (other items)                                      -> LongFat
    /// LongThin     (thin long items: onion, celery, )            -> LongFat (other items)
    /// LongFat      (fat long items: sausage, )

    [Serializable]
    public class HandSlot : Clone.IClone<HandSlot>
    {
        public Vector3 localPosition;
        public Quaternion localRotation;
        public SlotType type;
        public Transform parent;
        public FoodPlacer targetFoodPlacer;
        public Vector3 targetLocalPosition;
        public Quaternion targetLocalRotation;
        /// <summary>
        /// MoveToSlot sets this and MoveBack clears it; FindSlot skips any slot that has it set.
        /// </summary>
        public bool isUsed;

        /// <summary>
        /// Copies every field except isUsed, which starts false. The parent and placer references
        /// are shared with the source slot.
        /// </summary>
        public HandSlot Clone()
        {
            return new HandSlot
            {
                localPosition = localPosition,
                localRotation = localRotation,
                parent = parent,
                type = type,
                targetFoodPlacer = targetFoodPlacer,
                targetLocalPosition = targetLocalPosition,
                targetLocalRotation = targetLocalRotation,
                isUsed = false
            };
        }
    }

    [Serializable]
    public class HandSlotTemplate : Clone.IClone<HandSlotTemplate>
    {
        public HandSlot[] slots;

        public static Dictionary<SlotType, SlotType> slotTypeFallback = new()
        {
            { SlotType.LargeSquare, SlotType.GroundPork },
            { SlotType.GroundPork, SlotType.LongFat },
            { SlotType.Small, SlotType.LongThin },
            { SlotType.LongThin, SlotType.LongFat }
        };

        /// <summary>
        /// The recursion ends because no fallback leads back to an earlier type. Small tries Small,
        /// then LongThin, then LongFat, and returns null when LongFat is full too. The slot is not
        /// claimed here; MoveToSlot marks it used.
        /// </summary>
        public HandSlot FindSlot(SlotType type)
        {
            foreach (var s in slots)
            {
                if (!s.isUsed && s.type == type)
                {
                    return s;
                }
            }

            if (slotTypeFallback.ContainsKey(type))
            {
                return FindSlot(slotTypeFallback[type]);
            }

            return null;
        }

        public HandSlotTemplate Clone()
        {
            return new HandSlotTemplate
            {
                slots = slots.Map(s => s.Clone())
            };
        }
    }

    [Serializable]
    public class RefrigeratorHandHelper
    {
        public List<HandSlotTemplate> handSlotsTemplates;
        public int currIndex;
        public Transform handTrans;
        public HandSlotTemplate prev;

        public HandSlotTemplate Choose()
        {
            // The last pick is passed in, then replaced by the new pick, which is also returned.
            prev = RandomHelper.RandomChoose(handSlotsTemplates.ToArray(), prev);
            return prev;
        }
    }
}
