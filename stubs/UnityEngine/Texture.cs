// Stand-in for the Unity engine: textures (Texture2D pixels, RenderTexture buffers, a one-camera WebCamTexture).
using System;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        internal int w, h;
        public int width { get { return w; } }
        public int height { get { return h; } }

        // Pixels are kept bottom row first, as Unity orders them; outside coordinates repeat (the default wrap mode).
        internal static int Wrap(int v, int size) { int r = v % size; return r < 0 ? r + size : r; }
    }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;
        readonly TextureFormat format;
        internal int updateCount;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The mipmap argument is ignored and no mip levels are kept, whereas Unity builds a mip
        /// chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            if (width <= 0 || height <= 0) throw new ArgumentException("Texture has out of range width / height");
            w = width;
            h = height;
            this.format = format;
            pixels = new Color[w * h];
            var blank = Store(Color.clear);
            for (int i = 0; i < pixels.Length; i++) pixels[i] = blank;
        }

        // 8 bits a channel; RGB24 has no alpha and reads back opaque.
        static float Q(float v) { return Mathf.Round(Mathf.Clamp01(v) * 255f) / 255f; }
        Color Store(Color c) { return new Color(Q(c.r), Q(c.g), Q(c.b), format == TextureFormat.RGB24 ? 1f : Q(c.a)); }

        public Color GetPixel(int x, int y) { return pixels[Wrap(y, h) * w + Wrap(x, w)]; }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixel(int x, int y, Color color) { pixels[Wrap(y, h) * w + Wrap(x, w)] = Store(color); }
        public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null) throw new ArgumentNullException("colors");
            if (colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > w || y + blockHeight > h)
            {
                Debug.LogError("Texture2D.SetPixels: block is out of bounds");
                return;
            }
            for (int row = 0; row < blockHeight; row++)
                for (int col = 0; col < blockWidth; col++)
                    pixels[(y + row) * w + x + col] = Store(colors[row * blockWidth + col]);
        }

        // Copies a rectangle of the active render texture (the screen when none is active) into this texture.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            var rt = RenderTexture.active;
            int sw, sh;
            Color[] src = null;
            if (rt != null) { rt.Create(); src = rt.pixels; sw = rt.width; sh = rt.height; }
            else { sw = Screen.width; sh = Screen.height; }   // nothing is drawn on the screen: it reads blank
            int sx0 = (int)source.x, sy0 = (int)source.y, bw = (int)source.width, bh = (int)source.height;
            bool outside = false;
            for (int j = 0; j < bh; j++)
                for (int i = 0; i < bw; i++)
                {
                    int sx = sx0 + i, sy = sy0 + j, dx = destX + i, dy = destY + j;
                    if (sx < 0 || sy < 0 || sx >= sw || sy >= sh || dx < 0 || dy < 0 || dx >= w || dy >= h) { outside = true; continue; }
                    pixels[dy * w + dx] = Store(src == null ? Color.clear : src[sy * sw + sx]);
                }
            if (outside) Debug.LogError("Trying to read pixel out of bounds");
        }

        // Nothing is uploaded anywhere; the texture notes that its pixels changed.
        public void Apply() { updateCount++; }
    }

    public class RenderTexture : Texture
    {
        internal Color[] pixels;
        int depthBits;
        static RenderTexture current;

        public RenderTexture(int width, int height, int depth)
        {
            w = width;
            h = height;
            depthBits = depth;
        }

        public int depth { get { return depthBits; } set { depthBits = value; } }

        public static RenderTexture active
        {
            get { return current; }
            set { current = value; if (value != null) value.Create(); }
        }

        // The colour buffer, blank until something draws (nothing does).
        public bool Create()
        {
            if (pixels == null) pixels = new Color[Math.Max(0, w) * Math.Max(0, h)];
            return true;
        }
        public void Release() { pixels = null; }
    }

    public struct WebCamDevice
    {
        readonly string deviceName;
        readonly bool frontFacing;
        internal WebCamDevice(string name, bool front) { deviceName = name; frontFacing = front; }
        public string name { get { return deviceName; } }
    }

    // The machine has one stand-in camera, which films a plain mid-grey picture.
    public class WebCamTexture : Texture
    {
        static readonly WebCamDevice[] cameras = { new WebCamDevice("Stand-in Camera", false) };
        public static WebCamDevice[] devices { get { return (WebCamDevice[])cameras.Clone(); } }

        string device;
        bool playing;
        Color[] frame;

        /// <summary>
        /// The requested frame rate is ignored.
        /// </summary>
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            device = deviceName;
            // Width and height report the requested size, or 640 by 480 when none is given,
            // straight away, whereas Unity reports a small placeholder size until the camera
            // delivers its first frame.
            w = requestedWidth > 0 ? requestedWidth : 640;
            h = requestedHeight > 0 ? requestedHeight : 480;
        }

        public string deviceName { get { return device; } set { device = value; } }
        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            bool found = string.IsNullOrEmpty(device);
            foreach (var d in cameras) if (d.name == device) found = true;
            if (!found) { Debug.LogError("Could not find specified video device"); return; }
            if (frame == null)
            {
                frame = new Color[w * h];
                for (int i = 0; i < frame.Length; i++) frame[i] = new Color(0.5f, 0.5f, 0.5f, 1f);
            }
            playing = true;
        }
        public void Stop() { playing = false; }

        // The last frame filmed; blank before the camera first plays.
        public Color GetPixel(int x, int y) { return frame == null ? Color.clear : frame[Wrap(y, h) * w + Wrap(x, w)]; }
        public Color[] GetPixels() { return frame == null ? new Color[w * h] : (Color[])frame.Clone(); }
    }
}
