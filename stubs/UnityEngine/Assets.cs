// Stand-in for the Unity engine: textures, fonts, materials and text assets.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width, m_Height;

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    /// <summary>A readable texture; pixel rows run bottom to top.</summary>
    public sealed class Texture2D : Texture
    {
        internal Color[] pixels;

        internal Texture2D(int width, int height, Color[] pixels)
        {
            m_Width = width;
            m_Height = height;
            this.pixels = pixels;
        }

        /// <summary>Bilinear sample at normalized coordinates, wrapping around (repeat).</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * m_Width - 0.5f, y = v * m_Height - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            Color bottom = Color.Lerp(Pixel(x0, y0), Pixel(x0 + 1, y0), fx);
            Color top = Color.Lerp(Pixel(x0, y0 + 1), Pixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(bottom, top, fy);
        }

        private Color Pixel(int x, int y)
        {
            // Coordinates always wrap here, whereas Unity clamps or repeats them according to the
            // texture's wrapMode.
            x = ((x % m_Width) + m_Width) % m_Width;
            y = ((y % m_Height) + m_Height) % m_Height;
            return pixels[y * m_Width + x];
        }
    }

    public sealed class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored here; Unity uses it as the depth buffer's bit count.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
        }

        public bool autoGenerateMips { get; set; }
    }

    public sealed class Font : Object { }

    public class Material : Object { }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class TextAsset : Object
    {
        internal string m_Text;

        public string text { get { return m_Text; } }
    }

    /// <summary>Keeps the values set on it by property name.</summary>
    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value) { colors[name] = value; }
    }
}
