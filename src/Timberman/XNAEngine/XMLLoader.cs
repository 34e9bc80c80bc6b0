/*
 * Parses an XML file from the Content folder through TitleContainer, closing the stream once
 * loading ends.
 */
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace Timberman.XNAEngine
{
    public static class XMLLoader
    {
        public static XDocument LoadDocument(string path)
        {
            using (var stream = TitleContainer.OpenStream("Content/" + path))
                return XDocument.Load(stream);
        }
    }
}
