// Stand-in for the XNA Game Studio 3.1 sprite types (Microsoft.Xna.Framework.Graphics), written for this
// project: textures are blank placeholder PNGs (only their size is read), fonts are .spritefont descriptions
// whose size, spacing and character regions give the metrics, and DrawString puts its text on the frame.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Xna.Framework.Graphics
{
    public class Texture2D
    {
        internal Texture2D(int iWidth, int iHeight) { Width = iWidth; Height = iHeight; }

        public int Width { get; private set; }
        public int Height { get; private set; }

        // the size stands in the PNG header (IHDR), big-endian, at bytes 16 and 20
        internal static Texture2D FromPng(string szPath)
        {
            byte[] header = new byte[24];
            using (FileStream fs = File.OpenRead(szPath))
                fs.ReadExactly(header, 0, header.Length);
            return new Texture2D(BigEndian(header, 16), BigEndian(header, 20));
        }

        static int BigEndian(byte[] bytes, int iOffset)
        {
            return bytes[iOffset] << 24 | bytes[iOffset + 1] << 16 | bytes[iOffset + 2] << 8 | bytes[iOffset + 3];
        }
    }

    public class SpriteFont
    {
        readonly float m_fCharacterWidth;
        readonly float m_fSpacing;

        SpriteFont(float fSize, float fSpacing, List<char> characters)
        {
            // point size to pixels at 96 dpi; the glyphs are taken as 0.55 em wide
            float fPixels = fSize * 96f / 72f;
            LineSpacing = (int)Math.Ceiling(fPixels * 1.2f);
            m_fCharacterWidth = fPixels * 0.55f;
            m_fSpacing = fSpacing;
            Characters = characters.AsReadOnly();
        }

        public int LineSpacing { get; private set; }
        public ReadOnlyCollection<char> Characters { get; private set; }

        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Split('\n');
            int iLongest = lines.Max(szLine => szLine.TrimEnd('\r').Length);
            // Every character counts as one fixed width plus spacing, and none is checked against
            // Characters; XNA adds up each glyph's own width and kerning, and throws for a
            // character the font lacks unless the font has a default character.
            return new Vector2(iLongest * (m_fCharacterWidth + m_fSpacing), lines.Length * LineSpacing);
        }

        internal static SpriteFont FromDescription(string szPath)
        {
            XElement asset = XElement.Load(szPath, LoadOptions.PreserveWhitespace).Element("Asset");
            float fSize = float.Parse(asset.Element("Size").Value, CultureInfo.InvariantCulture);
            float fSpacing = float.Parse(asset.Element("Spacing").Value, CultureInfo.InvariantCulture);

            List<char> characters = new List<char>();
            foreach (XElement region in asset.Element("CharacterRegions").Elements("CharacterRegion"))
            {
                char cStart = region.Element("Start").Value[0];
                char cEnd = region.Element("End").Value[0];
                for (char c = cStart; c <= cEnd; c++)
                    characters.Add(c);
            }
            return new SpriteFont(fSize, fSpacing, characters);
        }
    }

    public class SpriteBatch
    {
        public SpriteBatch(GraphicsDevice graphicsDevice) { GraphicsDevice = graphicsDevice; }

        public GraphicsDevice GraphicsDevice { get; private set; }

        /// <summary>
        /// Begin and End keep no state, so drawing outside a Begin/End pair goes through; XNA
        /// throws InvalidOperationException for that.
        /// </summary>
        public void Begin() { }
        public void End() { }

        // sprites are art, and the text screen shows no art
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color) { }
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) { }
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth) { }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            // The font and position are ignored here; XNA draws the font's glyphs at position.
            GraphicsDevice.DrawText(text, color);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            GraphicsDevice.DrawText(text, color);
        }
    }
}
