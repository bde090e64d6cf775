/*
 * Fills a grid with one row per checked sentence of the current article, showing the sentence text
 * in column 0 and per-source scores in the columns after it. Setting CurrentArticle picks up the
 * article's check result and links that result back to the article.
 * DisplayOriginalCheckSentencesV2 or V3 then clears old rows, appends new ones through the row and
 * column helpers, and redraws the borders. The constructor stores the grid in a shared global
 * instance, so outside code reaches the same grid these methods rebuild. In the V2 layout, score
 * cells act as links that open a web search for the sentence.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using JalbeFen.Entity;

namespace JalbeFen.Pages
{
    /// <summary>
    /// SentencesPage.xaml 的交互逻辑
    /// </summary>
    public partial class SentencesPage : Page
    {
        public SentencesPage()
        {
            InitializeComponent();
            // Publishes this page's grid to the shared instance; each new page replaces the
            // reference stored there.
            JalbeFen.Tools.GlobalData.Instance.WeekSentencesGrid = this.gridSentences;
        }


        #region 成员变量

        private Entity.Article article;

        private Entity.ArticleCheckResult currentArticleResult = null;

        #endregion 成员变量

        #region 属性

        private Entity.ArticleCheckResult CurrentArticleResult
        {
            get { return currentArticleResult; }
            set { currentArticleResult = value; }
        }

        public JalbeFen.Entity.Article CurrentArticle
        {
            get
            {
                return article;
            }
            set
            {
                // Takes the check result from the new article and points its CurrentArticle back
                // at it, so code reading the article through the result sees this one; a null
                // value clears the result too, and the display methods then add no sentence rows.
                CurrentArticleResult = value?.ArticleCheckResult;
                if (CurrentArticleResult != null)
                {
                    CurrentArticleResult.CurrentArticle = value;
                }

                article = value;
            }
        }

        #endregion 属性

        public void DisplayOriginalCheckSentencesV3()
        {
            // NaN makes the height automatic, so the grid grows or shrinks with the rows added
            // next.
            this.gridSentences.Height = Double.NaN;

            // Keeps row 0 and the first five children; everything after them, including borders
            // drawn by an earlier PaintGridBorder call, is removed along with every row past the
            // first.
            if (this.gridSentences.RowDefinitions.Count > 1)
            {
                this.gridSentences.Children.RemoveRange(5, this.gridSentences.Children.Count - 5);
                this.gridSentences.RowDefinitions.RemoveRange(1, this.gridSentences.RowDefinitions.Count - 1);
            }

            if (CurrentArticleResult != null)
            {
                List<OriginalCheckSentence> senteces = CurrentArticleResult.getOriginalCheckSentencesV3();

                if (senteces != null && senteces.Count > 0)
                {
                    // Sentence rows start at 1, below the kept row 0, one grid row per sentence in
                    // list order.
                    int row = 1;
                    foreach (OriginalCheckSentence sentence in senteces)
                    {
                        AddSentenceRowV3(this.gridSentences, row, sentence);
                        row++;
                    }
                }
            }

            // Borders are drawn even when no sentence was added, so an empty result still shows
            // lines around row 0.
            PaintGridBorder(this.gridSentences);
        }

        #region V2 数据处理过程

        /// <summary>
        /// Same reset as the V3 path but keeps the first four children instead of five; calling it
        /// on a grid with only one row leaves the children untouched.
        /// </summary>
        public void ClearData()
        {
            this.gridSentences.Height = Double.NaN;

            if (this.gridSentences.RowDefinitions.Count > 1)
            {
                this.gridSentences.Children.RemoveRange(4, this.gridSentences.Children.Count - 4);
                this.gridSentences.RowDefinitions.RemoveRange(1, this.gridSentences.RowDefinitions.Count - 1);
            }
        }

        public void DisplayOriginalCheckSentencesV2()
        {
            // Clearing first keeps repeated calls from stacking rows and borders.
            ClearData();

            if (CurrentArticleResult != null)
            {
                List<OriginalCheckSentenceV2> senteces = CurrentArticleResult.getOriginalCheckSentencesV2();

                if (senteces != null && senteces.Count > 0)
                {
                    int row = 1;
                    foreach (OriginalCheckSentenceV2 sentence in senteces)
                    {
                        AddSentenceRowV2(this.gridSentences, row, sentence);
                        row++;
                    }
                }
            }

            PaintGridBorder(this.gridSentences);
        }

       
        /// <summary>
        /// Adds a fixed 30-pixel row, puts the sentence in column 0, then one cell per
        /// SentencePlantform entry; a null dictionary leaves a row with only the sentence.
        /// </summary>
        private void AddSentenceRowV3(Grid g, int row, OriginalCheckSentence sentence)
        {
            RowDefinition rowDef = new RowDefinition();
            rowDef.Height = new GridLength(30);
            g.RowDefinitions.Add(rowDef);

            Label label = new Label();
            label.Width = Double.NaN;
            label.Height = 30;
            label.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            g.Children.Add(label);
            label.SetValue(Grid.RowProperty, row);
            label.SetValue(Grid.ColumnProperty, 0);
            // The name uses the index of the row just added, which equals row while rows are
            // appended in order from 1.
            label.Name = "Label" + (g.RowDefinitions.Count - 1).ToString();
            label.Content = sentence.Sentence;

            if (sentence.SentencePlantform != null)
            {
                
                // Columns follow the dictionary's enumeration order after the sentence column;
                // three entries fill columns 1, 2 and 3.
                int column = 1;
                foreach (KeyValuePair<string, double> entry in sentence.SentencePlantform)
                {
                    AddSentenceColumnV3(g, row, column, entry);
                    column++;
                }
            }
        }

         /// <summary>
         /// A V2 row always has three score columns, each built from one named score of the
         /// sentence, whereas V3 takes as many as the dictionary holds.
         /// </summary>
         private void AddSentenceRowV2(Grid g, int row, OriginalCheckSentenceV2 sentence)
        {
            var convert = new BrushConverter();
            var brush = convert.ConvertFromInvariantString("#FF3B5998") as Brush;
             

            RowDefinition rowDef = new RowDefinition();
            // A default GridLength is auto, so the row sizes to its tallest child, here the
            // 40-pixel label.
            rowDef.Height = new GridLength() ;
            g.RowDefinitions.Add(rowDef);

            Label label = new Label();
            label.Width = Double.NaN;
            label.Height =40; 
            label.FontSize = 14;
            label.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            label.VerticalContentAlignment = VerticalAlignment.Center;
            g.Children.Add(label);
            label.SetValue(Grid.RowProperty, row);
            label.SetValue(Grid.ColumnProperty, 0);
            label.Name = "Label" + (g.RowDefinitions.Count - 1).ToString();
            label.Content = sentence.Sentence;

            AddSentenceColumnV2(g, row, 1, new KeyValuePair<string, double>("RVBaiDu", sentence.RVBaiDu), sentence);
            AddSentenceColumnV2(g, row, 2, new KeyValuePair<string, double>("RV360", sentence.RV360), sentence);
            AddSentenceColumnV2(g, row, 3, new KeyValuePair<string, double>("RVSouGou", sentence.RVSouGou), sentence);           

        }

        /// <summary>
        /// Opens the address stored in the clicked text block's Tag through the shell; marking the
        /// event handled stops it from bubbling further.
        /// </summary>
        private void RelatedArticleClick(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;

            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(tb.Tag.ToString()));

            e.Handled = true;
        }


        #endregion V2 数据处理过程


        #region 数据处理过程

        /// <summary>
        /// Shows the raw value with a percent sign, so 12.5 becomes "12.5%"; no scaling is applied,
        /// unlike the V2 cells.
        /// </summary>
        private void AddSentenceColumnV3(Grid g, int row, int column, KeyValuePair<string, double> entry)
        {
            Label lable = new Label();
            lable.Width = 50;
            lable.Height = 30;
            g.Children.Add(lable);
            lable.SetValue(Grid.RowProperty, row);
            lable.SetValue(Grid.ColumnProperty, column);
            // Row and column numbers are joined without a separator.
            lable.Name = "Lable" + row.ToString() + column.ToString();
            lable.Content = entry.Value.ToString() + "%";
        }

        /// <summary>
        /// Builds one clickable score cell; only the entry's value is used, not its key.
        /// </summary>
        private void AddSentenceColumnV2(Grid g, int row, int column, KeyValuePair<string, double> entry, OriginalCheckSentenceV2 sentence)
        {
            var convert = new BrushConverter();
            var brush = convert.ConvertFromInvariantString("#FF3B5998") as Brush;
     
            TextBlock tbBaiDu = new TextBlock();
            tbBaiDu.Width = 60;
            tbBaiDu.Height = 30;
            tbBaiDu.FontSize = 14;

            tbBaiDu.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            tbBaiDu.SetValue(Grid.RowProperty, row);
            tbBaiDu.SetValue(Grid.ColumnProperty, column);
            tbBaiDu.Name = "RVBaiDu" + (g.RowDefinitions.Count - 1).ToString();
            // A value of -1 means no score: the cell stays empty but still carries the link.
            if (entry.Value == -1)
            {
                tbBaiDu.Text = "";
            }
            else
            {
                // Scores are fractions scaled to whole percentages: 0.456 becomes 45.6, formatted
                // with "f0" to "46", shown as "46%".
                tbBaiDu.Text = (entry.Value * 100).ToString("f0") + "%";
            }

            // The link is a web search whose query is the URL-encoded sentence text, so every
            // score cell in a row opens the same search.
            tbBaiDu.Tag = @"https://so.csdn.net/so/search/s.do?p=1&t=blog&q=" + System.Web.HttpUtility.UrlEncode(sentence.Sentence);

            tbBaiDu.Foreground = brush;
            tbBaiDu.TextDecorations = System.Windows.TextDecorations.Underline;
            tbBaiDu.Cursor = Cursors.Hand;
             tbBaiDu.Margin = new System.Windows.Thickness(2);
            // Each new cell gets its own subscription to the click handler.
            tbBaiDu.MouseDown += RelatedArticleClick;
            g.Children.Add(tbBaiDu);
        }

        /// <summary>
        /// Draws one horizontal Border per row plus one extra, and one vertical Border per column
        /// plus one extra, all added after the content children.
        /// </summary>
        static void PaintGridBorder(Grid grid)
        {
            int rows = grid.RowDefinitions.Count;
            int columns = grid.ColumnDefinitions.Count;
            // Border i gives row i a top line; the extra one at i == rows has only a bottom line,
            // and because no row has an index equal to the count, WPF places it in the last row.
            // With 3 rows this makes 4 borders: the tops of rows 0 to 2 and the bottom of row 2.
            for (int i = 0; i < rows + 1; i++)
            {
                Border border = new Border()
                {
                    BorderBrush = new SolidColorBrush(Colors.SlateGray),
                    BorderThickness = i == rows ? new Thickness(0, 0, 0, 1) : new Thickness(0, 1, 0, 0),
                };
                Grid.SetRow(border, i);
                Grid.SetColumnSpan(border, columns);
                grid.Children.Add(border);
            }

            // Same pattern for columns: a left line per column plus a right line on the last, each
            // spanning all rows.
            for (int i = 0; i < columns + 1; i++)
            {
                Border border = new Border()
                {
                    BorderBrush = new SolidColorBrush(Colors.SlateGray),
                    BorderThickness = i == columns ? new Thickness(0, 0, 1, 0) : new Thickness(1, 0, 0, 0),
                };
                Grid.SetColumn(border, i);
                Grid.SetRowSpan(border, rows);
                grid.Children.Add(border);
            }
        }

        #endregion 数据处理过程
    }
}
