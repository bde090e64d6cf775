/*
 * Lists the related articles found by an article's originality check as grid rows, each with a
 * clickable title, author, platform, similarity percentage and publish time. Setting
 * CurrentArticle caches the check result. DisplayOriginalCheckRelatedArticles trims the grid back
 * to its first five children and first row, calls AddArticleRow once per article with rows
 * numbered from 1, and ends with PaintGridBorder to draw the cell lines. Clicking a title opens
 * the link stored in its Tag.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using JalbeFen.Entity;


namespace JalbeFen.Pages {
    public partial class ArticlesPage : Page {
        private Article article;
        private ArticleCheckResult CurrentArticleResult { get; set; }
        public Article CurrentArticle {
            get {
                return article;
            }
            set {
                // With no check result, the display method exits early and leaves the grid
                // unchanged.
                CurrentArticleResult = value?.ArticleCheckResult;
                if (CurrentArticleResult != null) {
                    CurrentArticleResult.CurrentArticle = value;
                }
                article = value;
            }
        }
        public ArticlesPage() {
            InitializeComponent();
        }

        public void DisplayOriginalCheckRelatedArticles() {
            if (CurrentArticleResult == null) {
                return;
            }
            // NaN makes the grid take its height from its content, so it grows with the number of
            // rows added.
            gridRelatedArticles.Height = double.NaN;
            // Keeps the first five children and row 0 and removes everything after them, including
            // rows and border lines added by an earlier call, so repeated calls do not stack
            // duplicates.
            if (gridRelatedArticles.Children.Count > 5) {
                gridRelatedArticles.Children.RemoveRange(5, gridRelatedArticles.Children.Count - 5);
                gridRelatedArticles.RowDefinitions.RemoveRange(1, gridRelatedArticles.RowDefinitions.Count - 1);
            }

            var articles = CurrentArticleResult.getOriginalCheckRelatedArticles();
            if (articles != null && articles.Count > 0) {
                // Data rows start at 1 because row 0 is the one kept by the trim above.
                var i = 1;
                foreach (var item in articles) {
                    AddArticleRow(gridRelatedArticles, i, item);
                    i++;
                }
            }

            // Borders are added even when the list is empty, and then they only outline the
            // remaining row.
            PaintGridBorder(gridRelatedArticles);
        }

        private void RelatedArticleClick(object sender, MouseButtonEventArgs e) {
            TextBlock tb = sender as TextBlock;
            Uri uri;
            // Opens the Tag only when it parses as an absolute http or https URI; anything else is
            // ignored, and the event is marked handled in both cases.
            if (tb != null && tb.Tag != null && Uri.TryCreate(tb.Tag.ToString(), UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)) {
                System.Diagnostics.Process.Start(new ProcessStartInfo(uri.AbsoluteUri));
            }
            e.Handled = true;
        }

        private void AddArticleRow(Grid g, int row, OriginalCheckRelatedArticle article) {
            var bc = new BrushConverter();
            Brush brush = bc.ConvertFromInvariantString("#3399ff") as Brush;

            RowDefinition rd = new RowDefinition();
            // A default GridLength is Auto, so each row takes the height of its 30-pixel cells.
            rd.Height = new GridLength();
            g.RowDefinitions.Add(rd);

            TextBlock t = new TextBlock();
            t.Width = double.NaN;
            t.Height = 30;
            t.HorizontalAlignment = HorizontalAlignment.Left;
            t.SetValue(Grid.RowProperty, row);
            t.SetValue(Grid.ColumnProperty, 0);
            // The name suffix is the index of the new row definition; on the first call after
            // trimming the count is 2, which gives txtAricle1 and matches row.
            t.Name = "txtAricle" + (g.RowDefinitions.Count - 1).ToString();
            t.Text = article.ArticleTitle;
            // The link is kept in Tag so that RelatedArticleClick can read it on mouse down.
            t.Tag = article.compLinkAdd;
            t.Foreground = brush;
            t.TextDecorations = TextDecorations.Underline;
            t.Cursor = Cursors.Hand;
            t.Margin = new Thickness(2);
            t.MouseDown += RelatedArticleClick;
            g.Children.Add(t);

            Label l1 = new Label();
            l1.Width = double.NaN;
            l1.Height = 30;
            l1.HorizontalAlignment = HorizontalAlignment.Center;
            l1.SetValue(Grid.RowProperty, row);
            l1.SetValue(Grid.ColumnProperty, 1);
            l1.Name = "labAuthor" + (g.RowDefinitions.Count - 1).ToString();
            l1.Content = article.Author;
            g.Children.Add(l1);

            Label l2 = new Label();
            l2.Width = double.NaN;
            l2.Height = 30;
            l2.HorizontalAlignment = HorizontalAlignment.Center;
            l2.SetValue(Grid.RowProperty, row);
            l2.SetValue(Grid.ColumnProperty, 2);
            l2.Name = "labfrom" + (g.RowDefinitions.Count - 1).ToString();
            l2.Content = article.PlatformName;
            g.Children.Add(l2);

            Label l3 = new Label();
            l3.Width = double.NaN;
            l3.Height = 30;
            l3.HorizontalAlignment = HorizontalAlignment.Center;
            l3.SetValue(Grid.RowProperty, row);
            l3.SetValue(Grid.ColumnProperty, 3);
            l3.Name = "labxsd" + (g.RowDefinitions.Count - 1).ToString();
            l3.Content = article.SimilarDegree.ToString() + "%";
            g.Children.Add(l3);

            Label l4 = new Label();
            l4.Width = double.NaN;
            l4.Height = 30;
            l4.HorizontalAlignment = HorizontalAlignment.Center;
            l4.SetValue(Grid.RowProperty, row);
            l4.SetValue(Grid.ColumnProperty, 4);
            l4.Name = "labtime" + (g.RowDefinitions.Count - 1).ToString();
            l4.Content = article.PublishTime;
            g.Children.Add(l4);
        }

        private static void PaintGridBorder(Grid grid) {
            // Adds row + 1 horizontal and col + 1 vertical borders: each row gets a top line, and
            // the extra index past the last row draws a bottom line. Grid places an out-of-range
            // index in the last row or column, so 3 rows and 5 columns give 4 horizontal and 6
            // vertical borders.
            int row = grid.RowDefinitions.Count;
            int col = grid.ColumnDefinitions.Count;
            for (int i = 0; i < row + 1; i++) {
                var border = new Border {
                    BorderBrush = new SolidColorBrush(Colors.SlateGray),
                    BorderThickness = i == row ? new Thickness(0, 0, 0, 1) : new Thickness(0, 1, 0, 0)
                };
                Grid.SetRow(border, i);
                Grid.SetColumnSpan(border, col);
                grid.Children.Add(border);
            }

            for (int j = 0; j < col + 1; j++) {
                var border = new Border {
                    BorderBrush = new SolidColorBrush(Colors.SlateGray),
                    BorderThickness = j == col ? new Thickness(0, 0, 1, 0) : new Thickness(1, 0, 0, 0)
                };
                Grid.SetColumn(border, j);
                Grid.SetRowSpan(border, row);
                grid.Children.Add(border);
            }
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e) {
        }

        private void Hyperlink_MouseDown(object sender, MouseButtonEventArgs e) {
        }

        /// <summary>
        /// Opens the NavigateUri of the clicked Hyperlink through the shell and marks the click
        /// handled.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e) {
            var link = sender as Hyperlink;
            System.Diagnostics.Process.Start(new ProcessStartInfo(link.NavigateUri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
