/*
 * Converts a Word file on disk to HTML, saves its images under the application's base directory,
 * and posts the title and HTML as a form to a local web endpoint. `anlayze` reads the file's bytes
 * and passes them to `ConvertToHtml`. That method opens them with the Open XML SDK and runs the
 * OpenXmlPowerTools HTML converter, whose image callback writes each picture into a folder named
 * for this call. `anlayze` then hands the HTML to `postAnalyzeUrl`. `WordAnalyzer` is a lazily
 * created singleton, and `WordDocument` carries the path and title in.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;

namespace JalbeFen.Tools
{
    /// <summary>
    /// Word 解析工具
    /// </summary>
    public class WordAnalyzer
    {
        #region 单例
        /// <summary>
        /// Stays null until the first read of `Instance`, which is the only place that assigns it.
        /// </summary>
        private static WordAnalyzer instance = null;
        /// <summary>
        /// Used only to serialize the first creation of the instance.
        /// </summary>
        private static readonly object padlock = new object();

        /// <summary>
        /// Private, so `Instance` is the only way to obtain an object.
        /// </summary>
        private WordAnalyzer()
        {
        }

        /// <summary>
        /// 单个实例
        /// </summary>
        public static WordAnalyzer Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops a second thread that also saw null from creating
                // another one.
                if (instance == null)
                {
                    lock (padlock)
                    {
                        if (instance == null)
                        {
                            instance = new WordAnalyzer();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        /// <summary>
        /// 提交不格式化数据
        /// </summary>
        /// <param name="url"></param>
        /// <param name="title"></param>
        /// <param name="postDataStr"></param>
        /// <returns></returns>
        public string postAnalyzeUrl(string url,string title,string postDataStr)
        {
            // The request always goes to this fixed local endpoint.
            string destUrl = "http://localhost:14900/SystemSetting/DataImport/RestfulWordAnalyze";

            // Both fields are URL-encoded so that `&`, `=` and non-ASCII text in the HTML cannot
            // split the form; a title of "a&b" is sent as "a%26b".
            string requestString = "title=" + System.Web.HttpUtility.UrlEncode(title) + "&wordContent=" + System.Web.HttpUtility.UrlEncode(postDataStr);
            Encoding encoding = Encoding.UTF8;
            // The body is measured in UTF-8 bytes, not characters, because Chinese characters take
            // several bytes each and `ContentLength` must match exactly.
            byte[] bs = encoding.GetBytes(requestString);
            HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(destUrl);
            req.CookieContainer = new CookieContainer();
            CookieContainer cc = req.CookieContainer;
            req.Referer = "http://localhost:14900";
            req.Accept = "*/*";
            req.Headers["Accept-Language"] = "zh-CN,zh;q=0.8";
            // Advertising gzip means the reply may arrive compressed, which is why the response
            // header is checked below.
            req.Headers["Accept-Encoding"] = "gzip, deflate";
            req.UserAgent = "";
            req.KeepAlive = true;
            req.ContentType = "application/x-www-form-urlencoded";
            req.Method = "POST";
            // The length has to be set before `GetRequestStream` is called, since the body is
            // written straight after.
            req.ContentLength = bs.Length;
            using (Stream reqStream = req.GetRequestStream())
            {
                reqStream.Write(bs, 0, bs.Length);
            }
            // `GetResponse` throws `WebException` for error status codes, so a failing server
            // reply surfaces to the caller as an exception rather than as text.
            HttpWebResponse httpWebResponse = (HttpWebResponse)req.GetResponse();
            Stream stream = httpWebResponse.GetResponseStream();
            // The header is lower-cased before the check, so "GZIP" and "gzip" are both unwrapped.
            if (httpWebResponse.Headers["Content-Encoding"] != null && httpWebResponse.Headers["Content-Encoding"].ToLower().Contains("gzip"))
            {
                stream = new GZipStream(stream, CompressionMode.Decompress);
            }
            // The reply is always decoded as UTF-8, whatever charset the server declares.
            StreamReader reader = new StreamReader(stream, encoding);
            string html = reader.ReadToEnd();
            reader.Close();
            stream.Close();

            return html;
        }

        /// <summary>
        /// post方法获得响应
        /// </summary>
        /// <returns></returns>
        public string PostUrl(string url, string title, string postData)
        {
            // Only the title is encoded here. `postData` is appended raw below, so the caller must
            // pass already-encoded key=value pairs.
            string requestString = "title=" + System.Web.HttpUtility.UrlEncode(title);
            byte[] requestByteArray = System.Text.Encoding.UTF8.GetBytes(requestString);
            string responseData = "";
            HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(url);
            webReq.Method = "POST";
            webReq.ContentType = "application/x-www-form-urlencoded";//设置编码格式
            // For example, title "x" and postData "a=1" give the body "title=x&a=1".
            byte[] postdatabyte = Encoding.UTF8.GetBytes(requestString + "&" + postData);
            webReq.ContentLength = postdatabyte.Length;
            using (Stream stream = webReq.GetRequestStream())
            {
                stream.Write(postdatabyte, 0, postdatabyte.Length);
                stream.Close();
            }
            HttpWebResponse response = (HttpWebResponse)webReq.GetResponse();
            Stream responseStream = response.GetResponseStream();
            using (StreamReader sr = new StreamReader(responseStream, Encoding.UTF8))
            {
                responseData = sr.ReadToEnd();
            }
            return responseData;
        }

        /// <summary>
        /// 进行解析
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public string anlayze(WordDocument doc)
        {
            // The whole file is loaded into memory before conversion.
            string fullPath = doc.FullPath;
            byte[] wordBytes;
            using (System.IO.FileStream fs = new System.IO.FileStream(fullPath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                long fl = fs.Length;
                wordBytes = new byte[fl];
                fs.Read(wordBytes, 0, wordBytes.Length);
                fs.Close();
            }
            // `BaseDirectory` ends with a separator, so the plain string concatenations in
            // `ConvertToHtml` form valid paths.
            string host = System.AppDomain.CurrentDomain.BaseDirectory;
            string imagePath = "Images\\WordImage\\";
            string content = ConvertToHtml(wordBytes, host, imagePath);
            // The service's reply is kept in `postResult`; the method returns the converted HTML
            // itself.
            string postResult = postAnalyzeUrl("", doc.Title, content);
            return content;
        }

        public string ConvertToHtml(byte[] wordBytes,string host,string imgSavePath)
        {
            // The date and GUID are fixed once per call, so every image from one conversion lands
            // in the same folder and separate conversions never collide.
            var da = new
            {
                host = host,
                datePath = DateTime.Now.ToString("yyyyMMdd"),
                guidPath = Guid.NewGuid().ToString("N"),
            };
            byte[] byteArray = wordBytes;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Copying into an expandable `MemoryStream` gives `Open(..., true)` a writable,
                // resizable stream, and edits made there do not touch the caller's array.
                memoryStream.Write(byteArray, 0, byteArray.Length);
                using (DocumentFormat.OpenXml.Packaging.WordprocessingDocument doc =
                         DocumentFormat.OpenXml.Packaging.
                         WordprocessingDocument.Open(memoryStream, true))
                {
                    // With host "C:\app\" and imgSavePath "Images\WordImage\", this becomes
                    // "C:\app\Images\WordImage\" followed by the yyyyMMdd folder, a backslash and
                    // the 32-character GUID.
                    string imgSavedPath = da.host + imgSavePath +da.datePath + "\\" + da.guidPath;
                    // Captured by the callback and raised once per image it handles, which yields
                    // image1, image2 and so on. Unsupported images still use up a number.
                    int imageCounter = 0;
                    OpenXmlPowerTools.HtmlConverterSettings settings =
                        new OpenXmlPowerTools.HtmlConverterSettings()
                        {
                            PageTitle = "已导入 Word",
                            ImageHandler = imageInfo =>
                            {
                                // The folder is created on the first image, so a document with no
                                // pictures creates no folder.
                                DirectoryInfo localDirInfo = new DirectoryInfo(imgSavedPath);
                                if (!localDirInfo.Exists)
                                {
                                    localDirInfo.Create();
                                }
                                ++imageCounter;
                                // Takes the MIME subtype; "image/jpeg" gives "jpeg". A content
                                // type without "/" would throw an index exception here.
                                string extension = imageInfo.ContentType.Split('/')[1].ToLower();
                                System.Drawing.Imaging.ImageFormat imageFormat = null;
                                if (extension == "png")
                                {
                                    // Convert png to gif for Internet Explorer 6 compatability
                                    extension = "gif";
                                    imageFormat = System.Drawing.Imaging.ImageFormat.Gif;
                                }
                                else if (extension == "gif")
                                    imageFormat = System.Drawing.Imaging.ImageFormat.Gif;
                                else if (extension == "bmp")
                                    imageFormat = System.Drawing.Imaging.ImageFormat.Bmp;
                                else if (extension == "jpeg")
                                    imageFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
                                else if (extension == "tiff")
                                {
                                    // Convert tiff to gif for browser compatability
                                    extension = "gif";
                                    imageFormat = System.Drawing.Imaging.ImageFormat.Gif;
                                }
                                else if (extension == "x-wmf")
                                {
                                    // Windows metafiles arrive as "x-wmf" and are saved with a
                                    // plain wmf extension.
                                    extension = "wmf";
                                    imageFormat = System.Drawing.Imaging.ImageFormat.Wmf;
                                }

                                // If the image format isn't one that we expect, ignore it,
                                // and don't return markup for the link.
                                if (imageFormat == null)
                                    return null;

                                // The file name on disk, for example "...\image3.gif" for the
                                // third image.
                                string imageFileName = imgSavedPath + "\\image" +
                                    imageCounter.ToString() + "." + extension;

                                // The src path uses host plus the fixed Images\WordImage\ folder,
                                // so it matches the saved file only when imgSavePath has that same
                                // value, as `anlayze` passes.
                                string _webPath = da.host + "Images\\WordImage\\" + da.datePath + "\\" + da.guidPath + "\\image" +
                                    imageCounter.ToString() + "." + extension;

                                // The element is built before saving but returned only if the save
                                // succeeds.
                                var contItemImg =
                                    new System.Xml.Linq.XElement(OpenXmlPowerTools.Xhtml.img,
                                            new System.Xml.Linq.XAttribute(OpenXmlPowerTools.NoNamespace.src, _webPath),
                                            imageInfo.ImgStyleAttribute);

                                try
                                {
                                    // GDI+ reports save failures as `ExternalException`. Returning
                                    // null then leaves that image without any markup.
                                    imageInfo.Bitmap.Save(imageFileName, imageFormat);
                                }
                                catch (System.Runtime.InteropServices.ExternalException)
                                {
                                    return null;
                                }
                                return contItemImg;
                            }
                        };
                    // The converter calls `ImageHandler` once for each image it meets while
                    // building the HTML tree.
                    System.Xml.Linq.XElement htmlElement = OpenXmlPowerTools.HtmlConverter.ConvertToHtml(doc, settings);
                    // Serializes the tree with each attribute on its own line.
                    string html = OpenXmlPowerTools.PtExtensions.ToStringNewLineOnAttributes(htmlElement);
                    // A copy is also written to htm.html in the base directory, replaced on every
                    // call.
                    System.IO.File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "htm.html", html,Encoding.UTF8);
                    return html;
                }
            }
        }
    }

    /// <summary>
    /// Word 文档解析
    /// </summary>
    public class WordDocument
    {
        /// <summary>
        /// 文件完整路径
        /// </summary>
        public string FullPath { get; set; }
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 来源路径
        /// </summary>
        public string SourcePath { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }
    }
}
