// Stand-in for Unity's Camera (UnityEngine.Camera): lens settings, Camera.main, and a real
// perspective (or orthographic) projection between screen, viewport and world; it looks along
// +Z of its transform, screen origin bottom-left, Screen.width x Screen.height pixels unless it
// renders into a texture. Nothing is drawn.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2
    }

    public class Camera : Behaviour
    {
        float m_FieldOfView = 60f;
        float m_NearClipPlane = 0.3f;
        float m_FarClipPlane = 1000f;
        bool m_Orthographic;
        float m_OrthographicSize = 5f;
        int m_CullingMask = -1;
        Color m_BackgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        RenderTexture m_TargetTexture;

        /// <summary>The first enabled camera on an active GameObject tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }

        public float nearClipPlane
        {
            get { return m_NearClipPlane; }
            set { m_NearClipPlane = value; }
        }

        public float farClipPlane
        {
            get { return m_FarClipPlane; }
            set { m_FarClipPlane = value; }
        }

        /// <summary>Width over height of the pixel rect.</summary>
        public float aspect
        {
            // Always derived from the pixel size here; Unity's aspect can also be assigned, and an
            // assigned value then overrides the computed ratio.
            get { return (float)pixelWidth / Math.Max(1, pixelHeight); }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public int cullingMask
        {
            get { return m_CullingMask; }
            set { m_CullingMask = value; }
        }

        public Color backgroundColor
        {
            get { return m_BackgroundColor; }
            set { m_BackgroundColor = value; }
        }

        public CameraClearFlags clearFlags
        {
            get { return m_ClearFlags; }
            set { m_ClearFlags = value; }
        }

        public RenderTexture targetTexture
        {
            get { return m_TargetTexture; }
            set { m_TargetTexture = value; }
        }

        /// <summary>
        /// Always the full screen or target texture; Unity's pixelWidth and pixelHeight also scale
        /// by the camera's viewport rect, which this stub has no way to set.
        /// </summary>
        public int pixelWidth => m_TargetTexture != null ? m_TargetTexture.width : Screen.width;

        public int pixelHeight => m_TargetTexture != null ? m_TargetTexture.height : Screen.height;

        public void Render()
        {
        }

        public void RenderWithShader(Shader shader, string replacementTag)
        {
        }

        /// <summary>Takes the other camera's settings, its transform pose and its layer.</summary>
        public void CopyFrom(Camera other)
        {
            if (other == null)
            {
                return;
            }
            m_FieldOfView = other.m_FieldOfView;
            m_NearClipPlane = other.m_NearClipPlane;
            m_FarClipPlane = other.m_FarClipPlane;
            m_Orthographic = other.m_Orthographic;
            m_OrthographicSize = other.m_OrthographicSize;
            m_CullingMask = other.m_CullingMask;
            m_BackgroundColor = other.m_BackgroundColor;
            m_ClearFlags = other.m_ClearFlags;
            m_TargetTexture = other.m_TargetTexture;
            transform.SetPositionAndRotation(other.transform.position, other.transform.rotation);
            gameObject.layer = other.gameObject.layer;
        }

        // ---- Projection ----

        float TanHalfFov => (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>Camera-space point (x right, y up, z forward) of a viewport point at depth z.</summary>
        Vector3 ViewportToLocal(Vector3 v, float z)
        {
            float nx = v.x * 2f - 1f;
            float ny = v.y * 2f - 1f;
            if (m_Orthographic)
            {
                return new Vector3(nx * m_OrthographicSize * aspect, ny * m_OrthographicSize, z);
            }
            float t = TanHalfFov;
            return new Vector3(nx * t * aspect * z, ny * t * z, z);
        }

        Vector3 LocalToWorld(Vector3 local) => transform.position + transform.rotation * local;

        public Vector3 ViewportToWorldPoint(Vector3 position) => LocalToWorld(ViewportToLocal(position, position.z));

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        /// <summary>A ray from the near plane through the viewport point.</summary>
        public Ray ViewportPointToRay(Vector3 pos)
        {
            Vector3 origin = LocalToWorld(ViewportToLocal(pos, m_NearClipPlane));
            Vector3 direction = m_Orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
            return new Ray(origin, direction.normalized);
        }

        public Ray ScreenPointToRay(Vector3 pos) => ViewportPointToRay(ScreenToViewportPoint(pos));

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = local.z;
            float halfW;
            float halfH;
            if (m_Orthographic)
            {
                halfH = m_OrthographicSize;
                halfW = m_OrthographicSize * aspect;
            }
            else
            {
                float depth = Math.Abs(z) < 1e-7f ? (z < 0 ? -1e-7f : 1e-7f) : z;
                halfH = TanHalfFov * depth;
                halfW = halfH * aspect;
            }
            return new Vector3((local.x / halfW + 1f) * 0.5f, (local.y / halfH + 1f) * 0.5f, z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }
    }
}
