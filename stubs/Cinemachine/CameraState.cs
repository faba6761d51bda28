// Stand-in for Cinemachine's CameraState and LensSettings: the pose and lens a virtual camera's
// pipeline computes and the brain puts on the Unity camera.
using System;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct LensSettings
    {
        public static LensSettings Default = new LensSettings(40f, 10f, 0.1f, 5000f, 0f);

        public float FieldOfView;
        public float OrthographicSize;
        public float NearClipPlane;
        public float FarClipPlane;
        public float Dutch;

        public LensSettings(float verticalFOV, float orthographicSize, float nearClip, float farClip, float dutch)
        {
            FieldOfView = verticalFOV;
            OrthographicSize = orthographicSize;
            NearClipPlane = nearClip;
            FarClipPlane = farClip;
            Dutch = dutch;
        }

        public static LensSettings Lerp(LensSettings lensA, LensSettings lensB, float t)
        {
            t = Mathf.Clamp01(t);
            return new LensSettings(
                Mathf.Lerp(lensA.FieldOfView, lensB.FieldOfView, t),
                Mathf.Lerp(lensA.OrthographicSize, lensB.OrthographicSize, t),
                Mathf.Lerp(lensA.NearClipPlane, lensB.NearClipPlane, t),
                Mathf.Lerp(lensA.FarClipPlane, lensB.FarClipPlane, t),
                Mathf.Lerp(lensA.Dutch, lensB.Dutch, t));
        }
    }

    public struct CameraState
    {
        public LensSettings Lens;
        public Vector3 ReferenceUp;
        public Vector3 RawPosition;
        public Quaternion RawOrientation;
        public Vector3 PositionCorrection;
        public Quaternion OrientationCorrection;

        public static CameraState Default
        {
            get
            {
                var state = new CameraState();
                state.Lens = LensSettings.Default;
                state.ReferenceUp = Vector3.up;
                state.RawPosition = Vector3.zero;
                state.RawOrientation = Quaternion.identity;
                state.PositionCorrection = Vector3.zero;
                state.OrientationCorrection = Quaternion.identity;
                return state;
            }
        }

        public Quaternion CorrectedOrientation => RawOrientation * OrientationCorrection;

        public Vector3 FinalPosition => RawPosition + PositionCorrection;

        public Quaternion FinalOrientation
        {
            get
            {
                if (Mathf.Abs(Lens.Dutch) > 0.0001f)
                {
                    return CorrectedOrientation * Quaternion.AngleAxis(Lens.Dutch, Vector3.forward);
                }
                return CorrectedOrientation;
            }
        }

        public static CameraState Lerp(CameraState stateA, CameraState stateB, float t)
        {
            t = Mathf.Clamp01(t);
            var state = new CameraState();
            state.Lens = LensSettings.Lerp(stateA.Lens, stateB.Lens, t);
            state.ReferenceUp = Vector3.Slerp(stateA.ReferenceUp, stateB.ReferenceUp, t);
            state.RawPosition = Vector3.Lerp(stateA.RawPosition, stateB.RawPosition, t);
            state.RawOrientation = Quaternion.Slerp(stateA.RawOrientation, stateB.RawOrientation, t);
            state.PositionCorrection = Vector3.Lerp(stateA.PositionCorrection, stateB.PositionCorrection, t);
            state.OrientationCorrection = Quaternion.Slerp(stateA.OrientationCorrection, stateB.OrientationCorrection, t);
            return state;
        }
    }
}
