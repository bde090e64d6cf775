// Stand-in for OpenXmlPowerTools (Word to HTML conversion): paragraph text and pictures only. Not the real package.
using System;
using System.Xml.Linq;

namespace OpenXmlPowerTools
{
    public class HtmlConverterSettings
    {
        public string PageTitle { get; set; }

        public Func<ImageInfo, XElement> ImageHandler { get; set; }
    }
}
