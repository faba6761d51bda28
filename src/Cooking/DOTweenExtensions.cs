/*
 * Adds a world-space punch rotation to Transform. The sequence turns by deltaEuler and then back,
 * each leg taking half the duration; for example, 0.4 seconds gives two 0.2-second legs.
 */
using DG.Tweening;
using UnityEngine;

namespace Cooking
{
    public static class DOTweenExtensions
    {
      public static Tween DOPunchWorldRotation(this Transform trans, Vector3 deltaEuler, float duration)
      {
        duration /= 2;

        Sequence sequence = DOTween.Sequence();
        var originalQuat = trans.rotation;
        var addedQuat = Quaternion.Euler(deltaEuler) * originalQuat;
        
        sequence
        .Append(trans.DORotateQuaternion(addedQuat, duration))
        .Append(trans.DORotateQuaternion(originalQuat, duration));

        return sequence;
      }
    }
}
