// Stand-in for the XNA Game Studio 3.1 graphics device (Microsoft.Xna.Framework.Graphics), written for this
// project. There is no window: the device renders each frame as text. At Present, if the frame's visible text
// differs from the last printed frame, it prints "--- frame N ---", then each non-empty string drawn with
// SpriteBatch.DrawString and alpha above 0, once, in the order first drawn, then "avatars: D drawn, M moving"
// when any avatar was drawn. Clear erases what the frame holds so far, as it does on a screen.
using System;
using System.Collections.Generic;
using System.Text;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteEffects
    {
        None,
        FlipHorizontally,
        FlipVertically,
    }

    public enum TextureAddressMode
    {
        Wrap,
        Mirror,
        Clamp,
    }

    public enum CullMode
    {
        None,
        CullClockwiseFace,
        CullCounterClockwiseFace,
    }

    public struct Color
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public Color(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; }
        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }
        public Color(float r, float g, float b) : this(ToByte(r), ToByte(g), ToByte(b), 255) { }

        static byte ToByte(float f) { return (byte)Math.Round(MathHelper.Clamp(f, 0f, 1f) * 255f); }

        public Vector3 ToVector3() { return new Vector3(R / 255f, G / 255f, B / 255f); }

        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Orange { get { return new Color(255, 165, 0); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color Purple { get { return new Color(128, 0, 128); } }
        public static Color Gray { get { return new Color(128, 128, 128); } }
    }

    public struct Viewport
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
        public float MinDepth;
        public float MaxDepth;

        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix matrix = world * view * projection;
            Vector3 vector = Vector3.Transform(source, matrix);
            float w = source.X * matrix.M14 + source.Y * matrix.M24 + source.Z * matrix.M34 + matrix.M44;
            vector /= w;
            return new Vector3((vector.X + 1f) * 0.5f * Width + X,
                               (1f - vector.Y) * 0.5f * Height + Y,
                               vector.Z * (MaxDepth - MinDepth) + MinDepth);
        }

        public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix matrix = Matrix.Invert(world * view * projection);
            Vector3 vNormalized = new Vector3((source.X - X) / Width * 2f - 1f,
                                              1f - (source.Y - Y) / Height * 2f,
                                              (source.Z - MinDepth) / (MaxDepth - MinDepth));
            Vector3 vector = Vector3.Transform(vNormalized, matrix);
            float w = vNormalized.X * matrix.M14 + vNormalized.Y * matrix.M24 + vNormalized.Z * matrix.M34 + matrix.M44;
            return vector / w;
        }
    }

    public class DisplayMode
    {
        internal DisplayMode(int iWidth, int iHeight) { Width = iWidth; Height = iHeight; }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public float AspectRatio { get { return (float)Width / Height; } }
    }

    // the Xbox 360 is always 16:9 at 1280x720
    public class GraphicsAdapter
    {
        static readonly GraphicsAdapter s_DefaultAdapter = new GraphicsAdapter();

        public static GraphicsAdapter DefaultAdapter { get { return s_DefaultAdapter; } }
        public DisplayMode CurrentDisplayMode { get { return new DisplayMode(1280, 720); } }
        public bool IsWideScreen { get { return true; } }
    }

    public class RenderState
    {
        public bool AlphaBlendEnable { get; set; }
        public bool DepthBufferEnable { get; set; }
        public bool DepthBufferWriteEnable { get; set; }
        public CullMode CullMode { get; set; }
    }

    public class SamplerState
    {
        public TextureAddressMode AddressU { get; set; }
        public TextureAddressMode AddressV { get; set; }
    }

    public class SamplerStateCollection
    {
        readonly SamplerState[] m_States = { new SamplerState(), new SamplerState(), new SamplerState(), new SamplerState() };

        public SamplerState this[int index] { get { return m_States[index]; } }
    }

    public class GraphicsDevice
    {
        // the one device of the title: avatars are drawn on it
        internal static GraphicsDevice Current;

        readonly List<string> m_FrameText = new List<string>();
        int m_iAvatarsDrawn;
        int m_iAvatarsMoving;
        string m_szLastPrintedFrame;

        internal int FrameNumber { get; private set; }

        internal GraphicsDevice(int iWidth, int iHeight)
        {
            Viewport = new Viewport { Width = iWidth, Height = iHeight, MinDepth = 0f, MaxDepth = 1f };
            // DisplayMode takes the back buffer size here (800x600 unless the game sets other
            // preferred sizes), while in XNA it reports the current mode of the display.
            DisplayMode = new DisplayMode(iWidth, iHeight);
            RenderState = new RenderState();
            SamplerStates = new SamplerStateCollection();
            Current = this;
        }

        public Viewport Viewport { get; set; }
        public DisplayMode DisplayMode { get; private set; }
        public RenderState RenderState { get; private set; }
        public SamplerStateCollection SamplerStates { get; private set; }

        public void Clear(Color color)
        {
            m_FrameText.Clear();
            m_iAvatarsDrawn = 0;
            m_iAvatarsMoving = 0;
        }

        public void Present()
        {
            // The count goes up on every Present, printed or not, so printed numbers skip repeated
            // frames. For example, frames 1 and 4 print when 2 and 3 show the same text as 1.
            // AvatarRenderer.Draw compares against this count to draw each renderer once per
            // frame.
            FrameNumber++;
            StringBuilder sb = new StringBuilder();
            foreach (string szText in m_FrameText)
                sb.Append(szText).Append('\n');
            if (m_iAvatarsDrawn > 0)
                sb.Append("avatars: " + m_iAvatarsDrawn + " drawn, " + m_iAvatarsMoving + " moving\n");

            string szFrame = sb.ToString();
            if (szFrame != m_szLastPrintedFrame)
            {
                m_szLastPrintedFrame = szFrame;
                Host.WriteLine("--- frame " + FrameNumber + " ---\n" + szFrame.TrimEnd('\n'));
            }
            Clear(Color.Black);
        }

        internal void DrawText(string szText, Color color)
        {
            if (!string.IsNullOrEmpty(szText) && color.A > 0 && !m_FrameText.Contains(szText))
                m_FrameText.Add(szText);
        }

        internal void DrawAvatar(bool bMoving)
        {
            m_iAvatarsDrawn++;
            if (bMoving)
                m_iAvatarsMoving++;
        }
    }
}
