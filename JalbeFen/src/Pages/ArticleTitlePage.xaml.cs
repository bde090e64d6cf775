/*
 * Shows the closest similar title found by an article's originality check as a title label, a
 * similarity percentage and a column chart of per-platform values. Setting CurrentArticle caches
 * the article's check result and links that result back to the article.
 * DisplayOriginalCheckTitleSimilar reads the cached result and passes the platform values to
 * PaintChart, which rebuilds the chart's series and area on each call.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Forms.DataVisualization.Charting;
using JalbeFen.Entity;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Color = System.Drawing.Color;


namespace JalbeFen.Pages {
    public partial class ArticleTitlePage : Page {
        private Article article;
        private ArticleCheckResult CurrentArticleResult { get; set; }
        public Article CurrentArticle {
            get {
                return article;
            }
            set {
                // A null article, or one without a check result, leaves CurrentArticleResult null,
                // so the display method returns without touching the screen.
                CurrentArticleResult = value?.ArticleCheckResult;
                if (CurrentArticleResult != null) {
                    CurrentArticleResult.CurrentArticle = value;
                }
                article = value;
            }
        }
        public ArticleTitlePage() {
            InitializeComponent();
        }

        public void DisplayOriginalCheckTitleSimilar() {
            if (CurrentArticleResult == null) {
                return;
            }
            // Only the first entry of the list is shown; if that entry is null, the labels and
            // chart keep whatever they showed before.
            var similarTitles = CurrentArticleResult.getOriginalCheckTitleSimilar();
            if (similarTitles != null && similarTitles.Count > 0) {
                var similarTitle = similarTitles[0];
                if (similarTitle != null) {
                    lblArticleTitle.Content = similarTitle.ArticleTile;
                    lblSimilarDegree.Content = similarTitle.SimilarDegree.ToString() + "%";
                    // A missing platform dictionary is replaced by an empty one, so the chart is
                    // redrawn with no columns instead of failing.
                    PaintChart(this.similarChart, similarTitle.TitlePlantform ?? new Dictionary<string, double>());
                }
            } else {
                lblArticleTitle.Content = "";
                lblSimilarDegree.Content = "";
                similarChart.Series.Clear();
            }
        }

        /// <summary>
        /// Draws one column per dictionary entry, with the key as the X category and the value as
        /// the height, so {A: 40, B: 75} gives two labelled columns of 40 and 75.
        /// </summary>
        public void PaintChart(Chart chart, System.Collections.Generic.IDictionary<string, double> titlePlantforms) {
            Color c1 = Color.FromArgb(100, 255, 60, 73);

            chart.Width = 600;
            chart.Height = 200;
            chart.BackColor = Color.Azure;

            if (chart.Series.Count > 0) {
                for (int i = 0; i < chart.Series.Count; i++) {
                    chart.Series.RemoveAt(i);
                }
            }

            var mySeriesOfDouble = new Series("相似度");
            mySeriesOfDouble.ChartType = SeriesChartType.Column;
            mySeriesOfDouble.Color = c1;
            mySeriesOfDouble.BorderWidth = 1;
            mySeriesOfDouble.ShadowOffset = 1;
            mySeriesOfDouble.IsVisibleInLegend = false;
            mySeriesOfDouble.IsValueShownAsLabel = true;

            foreach (var p in titlePlantforms) {
                mySeriesOfDouble.Points.AddXY(p.Key, p.Value);
            }

            chart.Series.Add(mySeriesOfDouble);

            if (chart.ChartAreas.Count > 0) {
                for (int i = 0; i < chart.ChartAreas.Count; i++) {
                    chart.ChartAreas.RemoveAt(i);
                }
            }

            var cArea = new ChartArea();
            chart.ChartAreas.Add(cArea);
            chart.ChartAreas[0].AxisX.LineColor = Color.FromArgb(100, 228, 231, 242);
            chart.ChartAreas[0].AxisY.LineColor = Color.FromArgb(100, 228, 231, 242);
            chart.ChartAreas[0].AxisX.LineWidth = 1;
            chart.ChartAreas[0].AxisY.LineWidth = 1;
            // The format "0" prints Y axis labels as whole numbers, so a tick at 62.5 would appear
            // as 63.
            chart.ChartAreas[0].AxisY.LabelStyle.Format = "0";
            chart.ChartAreas[0].AxisX.MajorGrid.Enabled = false;
            chart.ChartAreas[0].AxisX.MajorGrid.LineColor = Color.FromArgb(100, 228, 231, 242);
            chart.ChartAreas[0].AxisY.Title = "相似度 %";
        }
    }
}
