// Stand-in for OpenXmlPowerTools (Word to HTML conversion): paragraph text and pictures only. Not the real package.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;
using Wp = DocumentFormat.OpenXml.Drawing.Wordprocessing;

namespace OpenXmlPowerTools
{
    public static class HtmlConverter
    {
        private const double EmusPerPoint = 12700;

        public static XElement ConvertToHtml(WordprocessingDocument doc, HtmlConverterSettings settings)
        {
            MainDocumentPart mainPart = doc.MainDocumentPart;
            Body docBody = mainPart?.Document?.Body;
            XElement body = new XElement(Xhtml.body);
            if (docBody != null)
            {
                // Only paragraphs that sit directly in the body are converted, so tables and their
                // text are dropped, unlike OpenXmlPowerTools, which converts tables, lists and
                // numbering.
                foreach (Paragraph paragraph in docBody.Elements<Paragraph>())
                {
                    body.Add(ConvertParagraph(mainPart, paragraph, settings));
                }
            }

            // The head holds only the page title, while OpenXmlPowerTools also writes generated
            // CSS there.
            return new XElement(Xhtml.html,
                new XElement(Xhtml.head, new XElement(Xhtml.title, settings.PageTitle)),
                body);
        }

        private static XElement ConvertParagraph(MainDocumentPart mainPart, Paragraph paragraph, HtmlConverterSettings settings)
        {
            XElement p = new XElement(Xhtml.p);
            foreach (OpenXmlElement element in paragraph.Descendants())
            {
                // Text and pictures inside a drawing (text boxes) are not part of the paragraph.
                if (element.Ancestors<Drawing>().Any())
                {
                    continue;
                }

                Text text = element as Text;
                if (text != null)
                {
                    // Text goes in as bare strings with no run formatting such as bold or fonts,
                    // unlike OpenXmlPowerTools, which emits styled spans.
                    p.Add(text.Text);
                    continue;
                }

                Drawing drawing = element as Drawing;
                if (drawing != null && settings.ImageHandler != null)
                {
                    ImageInfo imageInfo = GetImageInfo(mainPart, drawing);
                    if (imageInfo != null)
                    {
                        p.Add(settings.ImageHandler(imageInfo));
                    }
                }
            }

            return p;
        }

        private static ImageInfo GetImageInfo(MainDocumentPart mainPart, Drawing drawing)
        {
            A.Blip blip = drawing.Descendants<A.Blip>().FirstOrDefault();
            string embed = blip?.Embed?.Value;
            if (string.IsNullOrEmpty(embed))
            {
                return null;
            }

            OpenXmlPart part;
            if (!mainPart.TryGetPartById(embed, out part))
            {
                return null;
            }

            ImagePart imagePart = part as ImagePart;
            if (imagePart == null)
            {
                return null;
            }

            Bitmap bitmap = LoadBitmap(imagePart);
            if (bitmap == null)
            {
                return null;
            }

            XAttribute style = null;
            Wp.Extent extent = drawing.Descendants<Wp.Extent>().FirstOrDefault();
            if (extent?.Cx != null && extent.Cy != null)
            {
                style = new XAttribute(NoNamespace.style, string.Format(CultureInfo.InvariantCulture,
                    "width: {0}pt; height: {1}pt", extent.Cx.Value / EmusPerPoint, extent.Cy.Value / EmusPerPoint));
            }

            return new ImageInfo
            {
                ContentType = imagePart.ContentType,
                ImgStyleAttribute = style,
                Bitmap = bitmap
            };
        }

        private static Bitmap LoadBitmap(ImagePart imagePart)
        {
            // GDI+ needs the stream for the bitmap's lifetime, so the bytes are copied into memory.
            MemoryStream memory = new MemoryStream();
            using (Stream stream = imagePart.GetStream())
            {
                stream.CopyTo(memory);
            }

            memory.Position = 0;
            try
            {
                return new Bitmap(memory);
            }
            catch (ArgumentException)
            {
                // Not an image format that GDI+ can read.
                return null;
            }
        }
    }
}
