/*
 * Checks WordAnalyzer's two posts against an HttpListener on the address it posts to. First a
 * .docx is written with one paragraph whose text holds % and +. anlayze must return the document's
 * HTML and post it as wordContent along with a title full of & and =, and both fields must read
 * back unchanged. PostUrl is checked the same way, with data that is already form-encoded.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using JalbeFen.Tools;
using Xunit;

namespace JalbeFen.Tests
{
    public class WordAnalyzerTests
    {
        [Fact]
        public void AnalyzePostsAndReturnsTheDocumentsHtml()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "analyze.docx");
            using (WordprocessingDocument doc = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                doc.AddMainDocumentPart().Document = new Document(new Body(new Paragraph(new Run(new Text("涨幅 50% + 1")))));
            }

            // the analyze service that WordAnalyzer posts to, on this machine
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:14900/SystemSetting/DataImport/");
            listener.Start();
            // Handles one request: it reads the body, closes the response and returns the body, so
            // a new task is started for each post.
            Func<string> receive = () =>
            {
                HttpListenerContext context = listener.GetContext();
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                context.Response.Close();
                return body;
            };
            Task<string> posted = Task.Run(receive);
            try
            {
                string content = WordAnalyzer.Instance.anlayze(new WordDocument { FullPath = path, Title = "A&B=C" });

                Assert.Contains("<p>涨幅 50% + 1</p>", content);
                var form = HttpUtility.ParseQueryString(posted.Result);
                // "A&B=C" would split into extra fields if it were not form-encoded, so reading it
                // back whole shows that it was encoded.
                Assert.Equal(("A&B=C", content), (form["title"], form["wordContent"]));

                // the plain post sends the title with the data
                posted = Task.Run(receive);
                WordAnalyzer.Instance.PostUrl("http://localhost:14900/SystemSetting/DataImport/Post", "A&B=C", "wordContent=x");
                form = HttpUtility.ParseQueryString(posted.Result);
                Assert.Equal(("A&B=C", "x"), (form["title"], form["wordContent"]));
            }
            finally
            {
                listener.Close();
            }
        }
    }
}
