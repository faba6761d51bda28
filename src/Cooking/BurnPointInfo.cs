/*
 * Serializable record of one point: a local position and direction, plus progress and texture
 * offset values.
 */
using Mai.Clone;
using UnityEngine;

namespace Cooking
{
    // 烤肉的烤痕
    [System.Serializable]
    public class BurnPointInfo
    {
        public Vector3 localPosition;
        public Vector3 localDirection;

        public float progress;
        public float textureOffset;
    }
}
