// Stand-in for OpenXmlPowerTools (Word to HTML conversion): paragraph text and pictures only. Not the real package.
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace OpenXmlPowerTools
{
    public static class PtExtensions
    {
        public static string ToStringNewLineOnAttributes(this XElement element)
        {
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Indent = true,
                NewLineOnAttributes = true,
                OmitXmlDeclaration = true
            };
            StringBuilder builder = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(builder, settings))
            {
                element.WriteTo(writer);
            }

            return builder.ToString();
        }
    }
}
