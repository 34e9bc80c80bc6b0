/*
 * Draws one string inside a box read from scene XML, placed there by its alignment. The
 * constructor reads the attributes with defaults: font size 32, a 0 by 0 box and TopLeft. Draw
 * measures the text in the named font at that size and centres it in the free space. It then pins
 * each axis to the near or far edge for left, right, top or bottom alignments.
 */
using System;
using System.Xml.Linq;
using FontStashSharp;
using Microsoft.Xna.Framework;

namespace Timberman.XNAEngine
{
    /// <summary>
    /// A line of text placed by its TextAlignment inside the bounds given by the scene XML
    /// (Font, FontSize, Width, Height, Alignment, Text).
    /// </summary>
    public class TextPrinter : GameObject2D
    {
        private readonly string _fontName;
        private readonly int _fontSize;
        private readonly Vector2 _bounds;
        private readonly TextAlignment _alignment;

        public TextPrinter(XElement data)
        {
            _fontName = (string)data.Attribute("Font");
            _fontSize = (int?)data.Attribute("FontSize") ?? 32;
            // With no Width or Height the box is empty, so the free space is negative and centred
            // text shifts up and left by half its size.
            _bounds = new Vector2((float?)data.Attribute("Width") ?? 0, (float?)data.Attribute("Height") ?? 0);
            // Alignment names are parsed case-sensitively, and an unknown name throws.
            _alignment = Enum.Parse<TextAlignment>((string)data.Attribute("Alignment") ?? "TopLeft");
            Text = (string)data.Attribute("Text");
        }

        public string Text { get; set; }

        public override void Draw(RenderContext renderContext)
        {
            if (!string.IsNullOrEmpty(Text))
            {
                var font = FontsProvider.GetFont(_fontName).GetFont(_fontSize);
                var free = _bounds - font.MeasureString(Text);
                var offset = free / 2;
                // Example: a 200 by 50 box and text measuring 120 by 30 leave 80 by 20 free.
                // Centred, the offset is 40,10; TopRight gives 80,0.
                if (_alignment == TextAlignment.Left || _alignment == TextAlignment.TopLeft || _alignment == TextAlignment.BottomLeft)
                    offset.X = 0;
                else if (_alignment == TextAlignment.Right || _alignment == TextAlignment.TopRight || _alignment == TextAlignment.BottomRight)
                    offset.X = free.X;
                if (_alignment == TextAlignment.Top || _alignment == TextAlignment.TopLeft || _alignment == TextAlignment.TopRight)
                    offset.Y = 0;
                else if (_alignment == TextAlignment.Bottom || _alignment == TextAlignment.BottomLeft || _alignment == TextAlignment.BottomRight)
                    offset.Y = free.Y;
                renderContext.SpriteBatch.DrawString(font, Text, WorldPosition + offset, DrawColor);
            }
            base.Draw(renderContext);
        }
    }
}
