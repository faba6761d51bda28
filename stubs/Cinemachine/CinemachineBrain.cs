// Stand-in for Cinemachine's CinemachineBrain: on the Unity camera, each LateUpdate it runs the
// active virtual cameras' pipelines, picks the live one (highest Priority, most recently activated
// wins ties), blends from the previous view with m_DefaultBlend, and puts the camera at the result.
using System;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct CinemachineBlendDefinition
    {
        public enum Style
        {
            Cut,
            EaseInOut
        }

        public Style m_Style;
        public float m_Time;

        public CinemachineBlendDefinition(Style style, float time)
        {
            m_Style = style;
            m_Time = time;
        }

        public float BlendTime => m_Style == Style.Cut ? 0f : m_Time;

        internal float Ease(float t)
        {
            t = Mathf.Clamp01(t);
            switch (m_Style)
            {
                case Style.EaseInOut:
                    return t * t * (3f - 2f * t);
                default:
                    return t;
            }
        }
    }

    [DefaultExecutionOrder(10000)]
    public class CinemachineBrain : MonoBehaviour
    {
        public CinemachineBlendDefinition m_DefaultBlend =
            new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.EaseInOut, 2f);

        CinemachineVirtualCameraBase live;
        bool hasOutput;
        CameraState output;
        bool blending;
        CameraState blendFrom;
        CinemachineBlendDefinition blend;
        float blendElapsed;

        public ICinemachineCamera ActiveVirtualCamera => live == null ? null : live;

        public bool IsBlending => blending && live != null;

        void LateUpdate()
        {
            float deltaTime = Time.deltaTime;
            CinemachineCore.Instance.UpdateAllActiveVirtualCameras(Vector3.up, deltaTime);
            var next = CinemachineCore.Instance.PickLive();

            if (next != live)
            {
                blending = live != null && next != null && hasOutput && m_DefaultBlend.BlendTime > 0f;
                if (blending)
                {
                    blendFrom = output;
                    blend = m_DefaultBlend;
                    blendElapsed = 0f;
                }
                live = next;
            }
            else if (blending)
            {
                blendElapsed += deltaTime;
                if (blendElapsed >= blend.BlendTime)
                {
                    blending = false;
                }
            }

            if (live == null)
            {
                blending = false;
                return;
            }

            var state = live.State;
            if (blending)
            {
                state = CameraState.Lerp(blendFrom, state, blend.Ease(blendElapsed / blend.BlendTime));
            }
            output = state;
            hasOutput = true;

            transform.position = state.FinalPosition;
            transform.rotation = state.FinalOrientation;
            var cam = GetComponent<Camera>();
            if (cam != null)
            {
                cam.fieldOfView = state.Lens.FieldOfView;
                cam.orthographicSize = state.Lens.OrthographicSize;
                cam.nearClipPlane = state.Lens.NearClipPlane;
                cam.farClipPlane = state.Lens.FarClipPlane;
            }
        }
    }
}
