/*
 * Tracks up to ten scorch marks on a piece of food and feeds them to shader properties every
 * frame. While burning is active, UpdateBurn takes the underside of the collider as the heated
 * spot and either deepens a nearby existing mark or adds a new one. Marks are stored in local
 * space so they follow the object as it moves. UpdateWorldVectors then converts them to world
 * space and writes them into a MaterialPropertyBlock. Update runs UpdateBurn before
 * UpdateWorldVectors, so matching compares against the world positions written on the previous
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Cooking
{
    // Enable food could play the burning effect when they are being heated
    public class Burnable : MonoBehaviour
    {
        public Collider collider;
        public Transform model;

        [Header("Burning State")] 
        public bool isBurning;
        /// <summary>
        /// A new heat spot merges into an existing mark only if it is closer than this distance and
        /// within samePointMaxAngle of that mark's direction.
        /// </summary>
        public float samePointMaxDistance = 0.1f;
        public float samePointMaxAngle = 80f;
        /// <summary>
        /// Upper limit for a mark's progress; repeated heating stops deepening a mark once it
        /// reaches this value.
        /// </summary>
        public float maxBurnDepth = 1f;

        /// <summary>
        /// ActiveBurning sets this, but UpdateBurn overwrites it every frame with a point on the
        /// collider, so the stored direction and strength are the values that actually take effect.
        /// </summary>
        public Vector3 burningPosition;
        public Vector3 burningDirection = Vector3.up;
        public float burningStrength = 0.1f;

        public MaterialPropertyBlock matPropBlock;
        public Renderer[] renderers;

        [SerializeField]
        protected List<BurnPointInfo> burnPoints = new List<BurnPointInfo>();
        /// <summary>
        /// Shader-side copies of burnPoints. In burnPositions, w carries the burn progress; in
        /// burnDirections, w carries the random texture offset. Both arrays are always
        /// maxBurnPointLength long, even when fewer marks exist.
        /// </summary>
        protected Vector4[] burnPositions = new Vector4[maxBurnPointLength];
        protected Vector4[] burnDirections = new Vector4[maxBurnPointLength];
        /// <summary>
        /// Limits both the shader arrays and how many marks can be created.
        /// </summary>
        private const int maxBurnPointLength = 10;

        /// <summary>
        /// Property IDs are resolved once and reused so each frame avoids string lookups.
        /// </summary>
        private static readonly int BurnPositions = Shader.PropertyToID("_BurnPositions");
        private static readonly int BurnDirections = Shader.PropertyToID("_BurnDirections");
        private static readonly int BurnPointsLength = Shader.PropertyToID("_BurnPointLength");

        void Awake()
        {
        }

        void Start()
        {
        }

        private void Update()
        {
            UpdateBurn();
            UpdateWorldVectors();
        }

        public void ActiveBurning(Vector3 burningPosition, Vector3 burningDirection, float burningStrength)
        {
            isBurning = true;

            this.burningPosition = burningPosition;
            this.burningDirection = burningDirection;
            this.burningStrength = burningStrength;
        }

        public void DeactiveBurning()
        {
            isBurning = false;
        }

        protected void UpdateWorldVectors()
        {
            // When there are no marks, only the count of 0 is written and the vector arrays are
            // left unchanged.
            int burnPointsLength = Mathf.Min(burnPoints.Count, maxBurnPointLength);

            if (burnPointsLength == 0)
            {
                matPropBlock.SetInt(BurnPointsLength, burnPointsLength);
                return;
            }

            for (int i = 0; i < burnPointsLength; i++)
            {
                var point = burnPoints[i];

                // The local position is converted back to world space every frame, so a mark stays
                // on the food when it is moved or rotated.
                Vector4 worldPosition = transform.TransformPoint(point.localPosition);
                worldPosition.w = point.progress;
                burnPositions[i] = worldPosition;

                Vector4 worldDirection = transform.TransformDirection(point.localDirection);
                worldDirection.w = point.textureOffset;
                burnDirections[i] = worldDirection;
            }

            // The full fixed-size arrays are sent, and _BurnPointLength tells the shader how many
            // leading entries are valid.
            matPropBlock.SetVectorArray(BurnPositions, burnPositions);
            matPropBlock.SetVectorArray(BurnDirections, burnDirections);
            matPropBlock.SetInt(BurnPointsLength, burnPointsLength);
        }

        private void UpdateBurn()
        {
            if (!isBurning)
            {
                return;
            }
            
            // The collider point closest to a spot 10 units below the centre of its bounds is used
            // as the heated spot, which is roughly the bottom surface resting on the heat.
            Vector3 point = collider.bounds.center;
            point.y -= 10;
            burningPosition = collider.ClosestPoint(point);
            // Comparison reads burnPositions and burnDirections, which hold world-space values
            // from the previous frame's UpdateWorldVectors. Vector3.Angle discards their w
            // components.
            int burnPointsLength = Mathf.Min(burnPoints.Count, maxBurnPointLength);
            for (int i = 0; i < burnPointsLength; i++)
            {
                //如果火源与已有某个烧焦位置距离小于0.1，且已有烧焦位置方向与火源方向的「角度」小于80，判断为同一个烧焦位置
                if ((burningPosition - (Vector3)burnPositions[i]).magnitude < samePointMaxDistance && Vector3.Angle(burningDirection, burnDirections[i]) < samePointMaxAngle)
                {
                    // With strength 0.1 and a 0.02 s frame, progress grows by 0.002 per frame
                    // until it reaches maxBurnDepth. Returning here means each frame deepens at
                    // most one mark.
                    burnPoints[i].progress = Mathf.Min(maxBurnDepth, burnPoints[i].progress + burningStrength * Time.deltaTime);
                    return;
                }
            }

            //否则增加一个新的烧焦位置
            if (burnPoints.Count < maxBurnPointLength) AddBurnPoint(burningPosition, burningDirection, burningStrength * Time.deltaTime);
        }

        /// <summary>
        /// Converts the world-space spot into local space and gives it a random texture offset in
        /// [0,1], so different marks sample different parts of the burn texture.
        /// </summary>
        private void AddBurnPoint(Vector3 position, Vector3 direction, float depth = 0)
        {
            var localPoint = transform.InverseTransformPoint(position);
            var localDirection = transform.InverseTransformDirection(direction);
            burnPoints.Add(new BurnPointInfo()
            {
                localPosition = localPoint,
                localDirection = localDirection,
                progress = depth,
                textureOffset = Random.value
            });
        }
    }
}
