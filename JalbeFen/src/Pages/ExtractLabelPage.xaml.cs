/*
 * Shows the category and tags derived from an article's check result in two text boxes. Setting
 * CurrentArticle caches the result. DisplayExtractLabelDetails fills the boxes from that result,
 * and ClearScreen empties them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using JalbeFen.Entity;

namespace JalbeFen.Pages {
    public partial class ExtractLabelPage : Page {
        private Article article;
        private ArticleCheckResult CurrentArticleResult { get; set; }
        public Article CurrentArticle {
            get {
                return article;
            }
            set {
                CurrentArticleResult = value?.ArticleCheckResult;
                if (CurrentArticleResult != null) {
                    CurrentArticleResult.CurrentArticle = value;
                }
                article = value;
            }
        }
        public ExtractLabelPage() {
            InitializeComponent();
        }

        public void DisplayExtractLabelDetails() {
            if (CurrentArticleResult == null) {
                return;
            }
            // Surrounding whitespace is trimmed; with no cached result the method returns early
            // and the boxes keep their previous text.
            txtCategory.Text = CurrentArticleResult.getAnalysisTitleCategory().Trim();
            txtTitleLabels.Text = CurrentArticleResult.getArticleTags().Trim();
        }

        public void ClearScreen() {
            txtCategory.Text = "";
            txtTitleLabels.Text = "";
        }
    }
}
