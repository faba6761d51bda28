/*
 * Punches a transform's rotation by force degrees on x and z over duration, with 10 vibrations and
 * 0.4 elasticity, and returns the tween.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Cooking.Classes {
    [Serializable]
    public class LiftShakingHelper {
        [SerializeField]
        private float force = 5f;
        [SerializeField]
        private float duration = 0.3f;
        
        public Tweener Shake(Transform trans, bool isLifting) {
            return trans.DOPunchRotation(new Vector3(force, 0, force), this.duration, 10, 0.4f);
        }
    }
}
