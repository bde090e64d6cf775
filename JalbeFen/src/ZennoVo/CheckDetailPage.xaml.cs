/*
 * Shows the detail view for one checked article: a caller assigns CurrentArticle, which also
 * caches its ArticleCheckResult, then calls the Display methods to fill the summary text blocks.
 * Four tab buttons each swap one of the owned sub-pages into frameDetailPages, hand it the current
 * article and restyle the buttons to mark the active tab. The click handlers also write page-state
 * flags on the shared GlobalData singleton, and the score colouring compares against its
 * OriginalScoreStandard. ClearScreen empties the text blocks and asks each sub-page except
 * ArticleTitlePage to clear itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JalbeFen.Entity;
using JalbeFen.Pages;
using JalbeFen.Tools;

namespace JalbeFen.ZennoVo
{
    /// <summary>
    /// CheckDetailPage.xaml 的交互逻辑
    /// </summary>
    public partial class CheckDetailPage : UserControl
    {
        /// <summary>
        /// Result cached by the CurrentArticle setter; the category, label, hint, emotion, score
        /// and title-section displays read it, so CurrentArticle must be set before any of them
        /// runs.
        /// </summary>
        private ArticleCheckResult CurrentArticleResult { get => currentArticleResult; set => currentArticleResult = value; }
        public RiskCheckPage RiskCheckPage;
        public OriginalCheckPage OriginalCheckPage;
        public ArticleTitlePage ArticleTitlePage;
        public TitleAnalysisPage TitleAnalysisPage;
        public ExtractLabelPage ExtractLabelPage;
        private ArticleCheckResult currentArticleResult;
        private Article article;
        public CheckDetailPage()
        {
            // The sub-pages are built once per control and reused for every article, which is why
            // ClearScreen resets them between articles.
            RiskCheckPage = new RiskCheckPage();
            OriginalCheckPage = new OriginalCheckPage();
            ArticleTitlePage = new ArticleTitlePage();
            TitleAnalysisPage = new TitleAnalysisPage();
            ExtractLabelPage = new ExtractLabelPage();
            InitializeComponent();
        }

        public Article CurrentArticle
        {
            get => article;
            set
            {
                // The value must not be null: reading value.ArticleCheckResult throws before
                // either field changes. The cached result and the article therefore always come
                // from the same object.
                CurrentArticleResult = value.ArticleCheckResult;
                article = value;
            }
        }

        public void DisplayArticleCategory()
        {
            // Trimmed so surrounding whitespace from the result is not shown; the hint and emotion
            // texts below are shown exactly as returned.
            txtArticleField.Text = CurrentArticleResult.getAnalysisTitleCategory().Trim();
        }

        public void DisplayArticleLabels()
        {
            txtArticleLabels.Text = CurrentArticleResult.getArticleTags().Trim();
        }

        public void DisplayTitleForbiddenWords()
        {
            txtForbiddenWords.Text = CurrentArticleResult.getAnalysisTitleHints();
        }

        public void DisplayEmotionDescription()
        {
            txtEmotionDescription.Text = CurrentArticleResult.getAnalysisTitleEmotion();
        }

        /// <summary>
        /// The five score displays share one rule: a score of 0 shows as empty text, any other is
        /// shown with the suffix appended, and the colour is set even when the text is empty. A
        /// score strictly above GlobalData.Instance.OriginalScoreStandard gets badBrush, otherwise
        /// goodBrush; with a standard of 30, a score of 31 is coloured bad while 30 is coloured
        /// good.
        /// </summary>
        public void DisplayDayuOriginalScore()
        {
            BrushConverter brushConverter = new BrushConverter();
            Brush badBrush = brushConverter.ConvertFromInvariantString("#F15353") as Brush;
            Brush goodBrush = brushConverter.ConvertFromInvariantString("#42D2CA") as Brush;
            txtOriginalDayuScore.Text = CurrentArticleResult.getDayuOriginScore() == 0 ? "" : CurrentArticleResult.getDayuOriginScore().ToString() + "连";
            if (CurrentArticleResult.getDayuOriginScore() > GlobalData.Instance.OriginalScoreStandard)
            {
                txtOriginalDayuScore.Foreground = badBrush;
            }
            else
            {
                txtOriginalDayuScore.Foreground = goodBrush;
            }
        }

        /// <summary>
        /// Same zero-and-threshold rule as the Dayu display, applied to get360OriginScoreV2.
        /// </summary>
        public void Display360OriginalScore()
        {
            BrushConverter brushConverter = new BrushConverter();
            Brush badBrush = brushConverter.ConvertFromInvariantString("#F15353") as Brush;
            Brush goodBrush = brushConverter.ConvertFromInvariantString("#42D2CA") as Brush;
            txtOriginal360Score.Text = CurrentArticleResult.get360OriginScoreV2() == 0 ? "" : CurrentArticleResult.get360OriginScoreV2().ToString() + "连";
            if (CurrentArticleResult.get360OriginScoreV2() > GlobalData.Instance.OriginalScoreStandard)
            {
                txtOriginal360Score.Foreground = badBrush;
            }
            else
            {
                txtOriginal360Score.Foreground = goodBrush;
            }
        }

        public void DisplaySougouOriginalScore()
        {
            BrushConverter brushConverter = new BrushConverter();
            Brush badBrush = brushConverter.ConvertFromInvariantString("#F15353") as Brush;
            Brush goodBrush = brushConverter.ConvertFromInvariantString("#42D2CA") as Brush;
            txtOriginalSougouScore.Text = CurrentArticleResult.getSougouOriginScoreV2() == 0 ? "" : CurrentArticleResult.getSougouOriginScoreV2().ToString() + "连";
            if (CurrentArticleResult.getSougouOriginScoreV2() > GlobalData.Instance.OriginalScoreStandard)
            {
                txtOriginalSougouScore.Foreground = badBrush;
            }
            else
            {
                txtOriginalSougouScore.Foreground = goodBrush;
            }
        }

        public void DisplayBaiduOriginalScore()
        {
            BrushConverter brushConverter = new BrushConverter();
            Brush badBrush = brushConverter.ConvertFromInvariantString("#F15353") as Brush;
            Brush goodBrush = brushConverter.ConvertFromInvariantString("#42D2CA") as Brush;
            txtOriginalBaiduScore.Text = CurrentArticleResult.getBaiduOriginScoreV2() == 0 ? "" : CurrentArticleResult.getBaiduOriginScoreV2().ToString() + "连";         
            if (CurrentArticleResult.getBaiduOriginScoreV2() > GlobalData.Instance.OriginalScoreStandard)
            {
                txtOriginalBaiduScore.Foreground = badBrush;
            }
            else
            {
                txtOriginalBaiduScore.Foreground = goodBrush;
            }
        }

        /// <summary>
        /// The total follows the same rule, so it is coloured against the same threshold as each
        /// individual score.
        /// </summary>
        public void DisplayOriginTotalScore()
        {

            BrushConverter brushConverter = new BrushConverter();
            Brush badBrush = brushConverter.ConvertFromInvariantString("#F15353") as Brush;
            Brush goodBrush = brushConverter.ConvertFromInvariantString("#42D2CA") as Brush;
            txtOriginalTotalScore.Text = CurrentArticleResult.getOriginTotalScoreV2() == 0 ? "" : CurrentArticleResult.getOriginTotalScoreV2().ToString() + "连";
            if (CurrentArticleResult.getOriginTotalScoreV2() > GlobalData.Instance.OriginalScoreStandard)
            {
                txtOriginalTotalScore.Foreground = badBrush;
            }
            else
            {
                txtOriginalTotalScore.Foreground = goodBrush;
            }
        }


        public void DisplayArticleTitle()
        {
            // Reads the article field directly, so it needs CurrentArticle set but does not use
            // the cached result.
            txtTitle.Text = article.Title;
        }

        /// <summary>
        /// 显示合规检测
        /// </summary>
        public void DisplayRiskCheck()
        {
            
            // Only three RiskStatus values are recognised; any other, including null, leaves
            // txtRiskOverview holding its previous text, so ClearScreen is what resets it between
            // articles.
            if (CurrentArticle.RiskStatus == "正常")
            {
                txtRiskOverview.Text = "文章无风险，敬请放心发布";
            }
            else if (CurrentArticle.RiskStatus == "PENDING")
            {
                txtRiskOverview.Text = "警告：存在可能风险，请核实";
            }
            else if (CurrentArticle.RiskStatus == "违规")
            {
                txtRiskOverview.Text = "警告：存在严重风险，不要发布";
            }
        }


        public void DisplayRiskCheckDetails()
        {
            // The sub-page renders from the article it holds, so the assignment has to come before
            // the display call.
            RiskCheckPage.CurrentArticle = CurrentArticle;
            RiskCheckPage.DisplayRiskCheckDetails();
        }

        public void DisplayOriginalCheckDetailsV3()
        {
            // V3 renders the scores, the V3 sentence view, related articles and title similarity;
            // V2 below renders only the scores and the V2 sentence view.
            OriginalCheckPage.CurrentArticle = CurrentArticle;
            OriginalCheckPage.DisplayOriginalScores();
            OriginalCheckPage.DisplaySentencesPageV3();
            OriginalCheckPage.DisplayRelatedArticlesPage();
            OriginalCheckPage.DisplayTitleSimilar();
        }

        public void DisplayOriginalCheckDetailsV2()
        {
            OriginalCheckPage.CurrentArticle = CurrentArticle;
            OriginalCheckPage.DisplayOriginalScores();
            OriginalCheckPage.DisplaySentencesPageV2();
        }

        public void DisplayTitleAnalysisDetails()
        {
            TitleAnalysisPage.CurrentArticle = CurrentArticle;
            TitleAnalysisPage.DisplayTitleAnalysisDetails();
        }

        public void DisplayExtractLabelDetails()
        {
            ExtractLabelPage.CurrentArticle = CurrentArticle;
            ExtractLabelPage.DisplayExtractLabelDetails();
        }

        public void DisplayTitleSection()
        {
            // A true result selects the sensitive-title message, false the compliant one.
            if (CurrentArticleResult.getAnalysisTitleSection())
            {
                txtTitleSection.Text = "该文章标题涉敏";
            }
            else
            {
                txtTitleSection.Text = "该文章标题合规（无涉敏词）";
            }
        }

        public void ClearScreen()
        {
            // Only text is reset; the score foreground colours keep their last brush until the
            // next score display sets them.
            txtTitle.Text = "";
            txtArticleField.Text = "";
            txtArticleLabels.Text = "";
            txtForbiddenWords.Text = "";
            txtEmotionDescription.Text = "";
            txtOriginalTotalScore.Text = "";
            txtOriginalDayuScore.Text = "";
            txtOriginal360Score.Text = "";
            txtOriginalSougouScore.Text = "";
            txtOriginalBaiduScore.Text = "";
            txtOriginalBaiduScore.Text = "";
            txtRiskOverview.Text = "";
            // Each sub-page clears its own content; ArticleTitlePage is not asked to.
            RiskCheckPage.ClearScreen();
            OriginalCheckPage.ClearScreen();
            TitleAnalysisPage.ClearScreen();
            ExtractLabelPage.ClearScreen();
        }
        /// <summary>
        /// Indexes 1 to 4 map to the risk, original, title and tags buttons; any other value
        /// changes nothing. The chosen button gets selectedBackgroundBrush as background and
        /// normalBackgroundBrush as foreground, the others get the normal pair, so one tab looks
        /// active. The brushes are rebuilt on every call.
        /// </summary>
        private void ChangeButtonStyle(int buttonIndex)
        {
            BrushConverter brushConverter = new BrushConverter();
            Brush selectedBackgroundBrush = brushConverter.ConvertFromInvariantString("#D9E5FF") as Brush;
            Brush normalBackgroundBrush = brushConverter.ConvertFromInvariantString("#FFFFFF") as Brush;
            Brush normalForegroundBrush = brushConverter.ConvertFromInvariantString("#1A1D1F") as Brush;
            switch (buttonIndex)
            {
                case 1:
                    btnRiskCheck.Background = selectedBackgroundBrush;
                    btnOriginalCheck.Background = normalBackgroundBrush;
                    btnTitleCheck.Background = normalBackgroundBrush;
                    btnArticleTags.Background = normalBackgroundBrush;
                    btnRiskCheck.Foreground = normalBackgroundBrush;
                    btnOriginalCheck.Foreground = normalForegroundBrush;
                    btnTitleCheck.Foreground = normalForegroundBrush;
                    btnArticleTags.Foreground = normalForegroundBrush;
                    break;
                case 2:
                    btnRiskCheck.Background = normalBackgroundBrush;
                    btnOriginalCheck.Background = selectedBackgroundBrush;
                    btnTitleCheck.Background = normalBackgroundBrush;
                    btnArticleTags.Background = normalBackgroundBrush;
                    btnRiskCheck.Foreground = normalForegroundBrush;
                    btnOriginalCheck.Foreground = normalBackgroundBrush;
                    btnTitleCheck.Foreground = normalForegroundBrush;
                    btnArticleTags.Foreground = normalForegroundBrush;
                    break;
                case 3:
                    btnRiskCheck.Background = normalBackgroundBrush;
                    btnOriginalCheck.Background = normalBackgroundBrush;
                    btnTitleCheck.Background = selectedBackgroundBrush;
                    btnArticleTags.Background = normalBackgroundBrush;
                    btnRiskCheck.Foreground = normalForegroundBrush;
                    btnOriginalCheck.Foreground = normalForegroundBrush;
                    btnTitleCheck.Foreground = normalBackgroundBrush;
                    btnArticleTags.Foreground = normalForegroundBrush;
                    break;
                case 4:
                    btnRiskCheck.Background = normalBackgroundBrush;
                    btnOriginalCheck.Background = normalBackgroundBrush;
                    btnTitleCheck.Background = normalBackgroundBrush;
                    btnArticleTags.Background = selectedBackgroundBrush;
                    btnRiskCheck.Foreground = normalForegroundBrush;
                    btnOriginalCheck.Foreground = normalForegroundBrush;
                    btnTitleCheck.Foreground = normalForegroundBrush;
                    btnArticleTags.Foreground = normalBackgroundBrush;
                    break;
            }
        }
        private void BtnRiskCheck_Click(object sender, RoutedEventArgs e)
        {
            frameDetailPages.Content = RiskCheckPage;
            // IsCheckPage takes precedence: if both it and IsHistoryPage are set, only
            // IsCheckRiskPage is raised; if neither is set, no risk flag changes.
            if (GlobalData.Instance.IsCheckPage)
            {
                GlobalData.Instance.IsCheckRiskPage = true;
            }
            else if (GlobalData.Instance.IsHistoryPage)
            {
                GlobalData.Instance.IsHistoryRiskPage = true;
            }
            // Only IsCheckOriginPage is cleared here; the risk flag not chosen above keeps its
            // previous value.
            GlobalData.Instance.IsCheckOriginPage = false;
            ChangeButtonStyle(1);
        }

        private void BtnOriginalCheck_Click(object sender, RoutedEventArgs e)
        {
            // Only hands over the article; no display call is made, so the page shows what
            // DisplayOriginalCheckDetailsV2 or V3 last rendered into it.
            if (OriginalCheckPage != null)
            {
                OriginalCheckPage.CurrentArticle = CurrentArticle;
            }
            if (ArticleTitlePage != null)
            {
                ArticleTitlePage.CurrentArticle = CurrentArticle;
            }
            // Both risk flags are cleared and the origin flag raised, so GlobalData marks only the
            // original tab as active.
            GlobalData.Instance.IsCheckRiskPage = false;
            GlobalData.Instance.IsHistoryRiskPage = false;
            GlobalData.Instance.IsCheckOriginPage = true;
            frameDetailPages.Content = OriginalCheckPage;
            ChangeButtonStyle(2);
        }

        private void CheckDetailUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Running the full risk-click path on load starts the GlobalData flags and button
            // styles in the risk-tab state; the handler repeats this frame assignment.
            frameDetailPages.Content = RiskCheckPage;
            BtnRiskCheck_Click(sender, e);
        }

        private void BtnTitleCheck_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the original tab, this tab and the tags tab re-render their page from the
            // current article on every click.
            frameDetailPages.Content = TitleAnalysisPage;
            TitleAnalysisPage.CurrentArticle = CurrentArticle;
            TitleAnalysisPage.DisplayTitleAnalysisDetails();
            // All three page flags are cleared because neither the title tab nor the tags tab has
            // a flag of its own.
            GlobalData.Instance.IsCheckRiskPage = false;
            GlobalData.Instance.IsHistoryRiskPage = false;
            GlobalData.Instance.IsCheckOriginPage = false;
            ChangeButtonStyle(3);
        }

        private void BtnArticleTags_Click(object sender, RoutedEventArgs e)
        {
            frameDetailPages.Content = ExtractLabelPage;
            ExtractLabelPage.CurrentArticle = CurrentArticle;
            ExtractLabelPage.DisplayExtractLabelDetails();
            GlobalData.Instance.IsCheckRiskPage = false;
            GlobalData.Instance.IsHistoryRiskPage = false;
            GlobalData.Instance.IsCheckOriginPage = false;
            ChangeButtonStyle(4);
        }
    }
}
