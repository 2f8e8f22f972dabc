// Stand-in for the Unity engine: Camera (projection between world, viewport and screen; Render draws nothing).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] float m_Depth;
        [SerializeField] RenderTexture m_TargetTexture;
        [SerializeField] float m_Aspect;   // 0: follows the pixel rect
        internal int renders;

        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

        // The viewport rect in pixels of the target (the render texture, else the screen), clipped to it.
        internal Rect PixelRect
        {
            get
            {
                float w, h;
                TargetSize(out w, out h);
                float x0 = Mathf.Clamp01(m_Rect.xMin) * w, x1 = Mathf.Clamp01(m_Rect.xMax) * w;
                float y0 = Mathf.Clamp01(m_Rect.yMin) * h, y1 = Mathf.Clamp01(m_Rect.yMax) * h;
                return new Rect(x0, y0, Mathf.Max(0f, x1 - x0), Mathf.Max(0f, y1 - y0));
            }
        }
        public float aspect
        {
            get
            {
                if (m_Aspect > 0f) return m_Aspect;
                var r = PixelRect;
                if (r.height > 0f) return r.width / r.height;
                float w, h;
                TargetSize(out w, out h);
                return h > 0f ? w / h : 1f;
            }
            set { m_Aspect = value; }
        }

        void TargetSize(out float w, out float h)
        {
            var t = m_TargetTexture;
            if (t != null) { w = t.width; h = t.height; }
            else { w = Screen.width; h = Screen.height; }
        }

        // The first enabled camera of the running scene tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (var c in Engine.AllComponents())
                    if (c is Camera cam && cam.isActiveAndEnabled && cam.CompareTag("MainCamera")) return cam;
                return null;
            }
        }

        // Half extents of the view at distance 1 (perspective) or of the view box (orthographic).
        void HalfExtents(out float hw, out float hh)
        {
            hh = m_Orthographic ? m_OrthographicSize : Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            hw = hh * aspect;
        }

        // Viewport: (0,0) bottom-left, (1,1) top-right of the camera's rect; z is the distance along forward.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var t = transform;
            var local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float hw, hh;
            HalfExtents(out hw, out hh);
            float d = m_Orthographic ? 1f : local.z;
            return new Vector3(0.5f + local.x / (2f * hw * d), 0.5f + local.y / (2f * hh * d), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hw, hh;
            HalfExtents(out hw, out hh);
            float d = m_Orthographic ? 1f : position.z;
            var local = new Vector3((position.x - 0.5f) * 2f * hw * d, (position.y - 0.5f) * 2f * hh * d, position.z);
            var t = transform;
            return t.position + t.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            var r = PixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        // There is no renderer: the target is allocated and stays blank.
        public void Render()
        {
            renders++;
            if (m_TargetTexture != null) m_TargetTexture.Create();
        }
    }
}
