/*
 * Sends one synchronous HTTP POST and returns the reply body decoded as UTF-8; the body is UTF-8
 * text sent with the ContentType property, form-encoded by default.
 */
using System.IO;
using System.Net;
using System.Text;

namespace YiArticle.Common
{
    /// <summary>
    /// HTTP 表单提交
    /// </summary>
    public class LHttpHelp
    {
        public string ContentType { get; set; } = "application/x-www-form-urlencoded";

        /// <summary>
        /// POST 请求，参数为 (url, body)，返回应答文本
        /// </summary>
        public string Post(params object[] param)
        {
            // param[0] is required: an empty argument list throws IndexOutOfRangeException, and a
            // null URL throws NullReferenceException.
            string url = param[0].ToString();
            // A missing or null second argument sends an empty body with Content-Length 0.
            byte[] data = Encoding.UTF8.GetBytes(param.Length > 1 && param[1] != null ? param[1].ToString() : "");

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = ContentType;
            request.ContentLength = data.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            // GetResponse throws WebException for error statuses such as 404 or 500, so only
            // successful replies reach the reader.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
