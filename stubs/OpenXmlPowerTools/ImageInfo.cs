// Stand-in for OpenXmlPowerTools (Word to HTML conversion): paragraph text and pictures only. Not the real package.
using System.Drawing;
using System.Xml.Linq;

namespace OpenXmlPowerTools
{
    public class ImageInfo
    {
        public string ContentType { get; set; }

        public XAttribute ImgStyleAttribute { get; set; }

        public Bitmap Bitmap { get; set; }
    }
}
