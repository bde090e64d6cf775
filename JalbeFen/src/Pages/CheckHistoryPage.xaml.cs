/*
 * Keeps a scrolling log of check messages in a rich text box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;



namespace JalbeFen.Pages {
    /// <summary>
    /// CheckHistoryPage.xaml 的交互逻辑
    /// </summary>
    public partial class CheckHistoryPage : Page {
        public CheckHistoryPage() {
            InitializeComponent();
        }

        /// <summary>
        /// Each message becomes its own paragraph at the end of the document, and the view then
        /// scrolls so the newest message is visible.
        /// </summary>
        public void DisplayCheckMessage(string message) {
            Run r = new Run(message);
            Paragraph p = new Paragraph();
            p.Inlines.Add(r);
            richTextCheckHistory.Document.Blocks.Add(p);
            richTextCheckHistory.ScrollToEnd();
        }
    }
}
