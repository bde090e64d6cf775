/*
 * Shows the originality-check result of one article: a score panel with a total and four
 * per-source scores, an advice line, and a frame that hosts one of three detail sub-pages. Setting
 * CurrentArticle stores the article, picks up its check result and links that result back to the
 * article. DisplayOriginalScores then reads the scores from that result, and the Display methods
 * hand the same article to a sub-page before showing it. The three tab buttons and Page_Loaded
 * each pick a sub-page and then restyle the buttons to mark it as selected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using JalbeFen.Entity;
using JalbeFen.Tools;

namespace JalbeFen.Pages
{
    /// <summary>
    /// OriginalCheckPage.xaml 的交互逻辑
    /// </summary>
    public partial class OriginalCheckPage : Page
    {
        /// <summary>
        /// The three sub-pages are built once in the constructor and reused on every tab switch, so
        /// each keeps its own state between switches and is only re-pointed at the current article.
        /// </summary>
        public SentencesPage SentencesPage;  // 页面：相似段落列表
        private ArticleTitlePage ArticleTitlePage;   // 页面：标题列表
        private ArticlesPage ArticlesPage;  // 页面：相似文章列表

        /// <summary>
        /// Stays null when no article is set or the article has no check result;
        /// DisplayOriginalScores relies on this to do nothing in that case.
        /// </summary>
        ArticleCheckResult CurrentArticleResult = null; // 记录本页面初始化时的检查结果

        private Article article;

        /// <summary>
        /// The sub-pages exist before InitializeComponent, so any tab handler or Page_Loaded can
        /// use them without a null check.
        /// </summary>
        public OriginalCheckPage() {
            SentencesPage = new SentencesPage();
            ArticleTitlePage = new ArticleTitlePage();
            ArticlesPage = new ArticlesPage();
            InitializeComponent();
        }

        public Article CurrentArticle { 
            get {
                return article;
            }
            // Assigning null clears both the article and the cached result. Otherwise the result's
            // CurrentArticle is pointed back at this article, so the result and the article
            // reference each other.
            set {
                CurrentArticleResult = value?.ArticleCheckResult;
                if (CurrentArticleResult != null) {
                    CurrentArticleResult.CurrentArticle = value;
                }
                article = value;
            }
        }

        /// <summary>
        /// 页面控制：切换按钮样式
        /// </summary>
        /// <param name="buttonIndex"></param>
        private void ChangeButtonStyle(int buttonIndex) {
            // The brushes are parsed from hex strings on every call. Index 1, 2 or 3 selects the
            // sentences, title or articles button.
            BrushConverter brushConverter = new BrushConverter();
            System.Windows.Media.Brush selectedBackgroundBrush = brushConverter.ConvertFromInvariantString("#32B9FF") as System.Windows.Media.Brush;
            System.Windows.Media.Brush normalBackgroundBrush = brushConverter.ConvertFromInvariantString("#E3E8ED") as System.Windows.Media.Brush;
            System.Windows.Media.Brush normalForegroundBrush = brushConverter.ConvertFromInvariantString("#4B5361") as System.Windows.Media.Brush;

            switch (buttonIndex) {
                case 1:
                    this.btnSentences.Background = selectedBackgroundBrush;
                    this.btnArticleTitle.Background = normalBackgroundBrush;
                    this.btnArticles.Background = normalBackgroundBrush;
                    // The selected button takes the light grey background colour as its text
                    // colour, set against the blue selected background. The other two buttons get
                    // the dark grey text colour.
                    this.btnSentences.Foreground = normalBackgroundBrush;
                    this.btnArticleTitle.Foreground = normalForegroundBrush;
                    this.btnArticles.Foreground = normalForegroundBrush;
                    break;
                case 2:
                    this.btnSentences.Background = normalBackgroundBrush;
                    this.btnArticleTitle.Background = selectedBackgroundBrush;
                    this.btnArticles.Background = normalBackgroundBrush;
                    this.btnSentences.Foreground = normalForegroundBrush;
                    this.btnArticleTitle.Foreground = normalBackgroundBrush;
                    this.btnArticles.Foreground = normalForegroundBrush;
                    break;
                case 3:
                    this.btnSentences.Background = normalBackgroundBrush;
                    this.btnArticleTitle.Background = normalBackgroundBrush;
                    this.btnArticles.Background = selectedBackgroundBrush;
                    this.btnSentences.Foreground = normalForegroundBrush;
                    this.btnArticleTitle.Foreground = normalForegroundBrush;
                    this.btnArticles.Foreground = normalBackgroundBrush;
                    break;
                // Any other index leaves every button style as it was.
                default:                   
                    break;
            }
        }

        /// <summary>
        /// 页面控制：显示相似段落
        /// </summary>
        public void DisplaySentencesPageV2() {
            // The article is assigned before the display call, so the sub-page renders data for
            // the current article and not for the one it showed last.
            SentencesPage.CurrentArticle = CurrentArticle;
            frameArticles.Content = SentencesPage;
            SentencesPage.DisplayOriginalCheckSentencesV2();
        }

        /// <summary>
        /// 页面控制：显示相似段落
        /// </summary>
        public void DisplaySentencesPageV3() {
            // Follows the same steps as DisplaySentencesPageV2 but uses the sub-page's V3
            // rendering.
            SentencesPage.CurrentArticle = CurrentArticle;
            frameArticles.Content = SentencesPage;
            SentencesPage.DisplayOriginalCheckSentencesV3();
        }

        /// <summary>
        /// 页面控制：显示文章列表
        /// </summary>
        public void DisplayRelatedArticlesPage() {
            // Same order of steps: assign the article, place the page in the frame, then render
            // the related-article list.
            ArticlesPage.CurrentArticle = CurrentArticle;
            frameArticles.Content = ArticlesPage;
            ArticlesPage.DisplayOriginalCheckRelatedArticles();
        }

        /// <summary>
        /// 页面控制：显示标题列表
        /// </summary>
        public void DisplayTitleSimilar() {
            // Same order of steps, this time for the title-similarity list.
            ArticleTitlePage.CurrentArticle = CurrentArticle;
            frameArticles.Content = ArticleTitlePage;
            ArticleTitlePage.DisplayOriginalCheckTitleSimilar();
        }

        /// <summary>
        /// 展示原创检查分数，以及切换文章时更新分数
        /// </summary>
        public void DisplayOriginalScores() {
            // 查重分数显示
            if (CurrentArticleResult == null) {
                // Nothing is shown or recoloured without a check result, so the previous text
                // stays until ClearScreen is called.
                return;
            }

            BrushConverter brushConverter = new BrushConverter();
            System.Windows.Media.Brush highScoreBrush = brushConverter.ConvertFromInvariantString("#0079FE") as System.Windows.Media.Brush;
            System.Windows.Media.Brush lowScoreBrush = brushConverter.ConvertFromInvariantString("#666666") as System.Windows.Media.Brush;

            try {
                // A score of 0 appears as an empty box rather than "0分". For example, a total of
                // 85 shows "85分", while 0 shows nothing.
                txtOriginalTotalScore.Text = CurrentArticleResult.getOriginTotalScoreV2() == 0 ? "" : CurrentArticleResult.getOriginTotalScoreV2().ToString() + "分";
                txtOriginalBaiduScore.Text = CurrentArticleResult.getBaiduOriginScoreV2() == 0 ? "" : CurrentArticleResult.getBaiduOriginScoreV2().ToString() + "分";
                txtOriginalSougouScore.Text = CurrentArticleResult.getSougouOriginScoreV2() == 0 ? "" : CurrentArticleResult.getSougouOriginScoreV2().ToString() + "分";
                txtOriginal360Score.Text = CurrentArticleResult.get360OriginScoreV2() == 0 ? "" : CurrentArticleResult.get360OriginScoreV2().ToString() + "分";
                txtOriginalDayuScore.Text = CurrentArticleResult.getDayuOriginScore() == 0 ? "" : CurrentArticleResult.getDayuOriginScore().ToString() + "分";
            } catch (Exception e) {
                // If any score getter throws, the whole result is serialized to JSON and logged
                // with the exception. Boxes already filled keep their new text, and the method
                // goes on to the advice and colouring below.
                string jsonArticleResult = Newtonsoft.Json.JsonConvert.SerializeObject(CurrentArticleResult);
                LogManager.WriteMethodExceptionLog(jsonArticleResult, "OriginalCheckPage-40行",e);
            }  

            // Only a total strictly below the standard gives the "too low" advice, so a total
            // equal to the standard gets the passing advice.
            if (CurrentArticleResult.getOriginTotalScoreV2() < Tools.GlobalData.Instance.OriginalScoreStandard) {
                txtOrignalAdvice.Text = "修改建议：原创率过低，请调整至标准线以上再发布。";
            } else {
                txtOrignalAdvice.Text = "达标建议：原创率正文原创率意见超标，可以发布。但仍有修改空间，换种方式表达提升原创率哦～";
            }

            // Colouring uses a strict greater-than. With a standard of 60, a total of 60 gets the
            // passing advice but the grey low-score colour, while 61 turns blue.
            if (CurrentArticleResult.getOriginTotalScoreV2() > Tools.GlobalData.Instance.OriginalScoreStandard) {
                this.txtOriginalTotalScore.Foreground = highScoreBrush;
            } else {
                this.txtOriginalTotalScore.Foreground = lowScoreBrush;
            }

            // Each per-source score is compared with the same global standard, independently of
            // the total.
            if (CurrentArticleResult.getBaiduOriginScoreV2() > Tools.GlobalData.Instance.OriginalScoreStandard) {
                this.txtOriginalBaiduScore.Foreground = highScoreBrush;
            } else {
                this.txtOriginalBaiduScore.Foreground = lowScoreBrush;
            }

            if (CurrentArticleResult.getSougouOriginScoreV2() > Tools.GlobalData.Instance.OriginalScoreStandard) {
                this.txtOriginalSougouScore.Foreground = highScoreBrush;
            } else {
                this.txtOriginalSougouScore.Foreground = lowScoreBrush;
            }

            if (CurrentArticleResult.get360OriginScoreV2() > Tools.GlobalData.Instance.OriginalScoreStandard) {
                this.txtOriginal360Score.Foreground = highScoreBrush;
            } else {
                this.txtOriginal360Score.Foreground = lowScoreBrush;
            }

            if (CurrentArticleResult.getDayuOriginScore() > Tools.GlobalData.Instance.OriginalScoreStandard) {
                this.txtOriginalDayuScore.Foreground = highScoreBrush;
            } else {
                this.txtOriginalDayuScore.Foreground = lowScoreBrush;
            }
        }

        /// <summary>
        /// Empties the five score boxes and the advice line, and clears only the sentences
        /// sub-page. The title and articles sub-pages keep their data until they are next
        /// displayed.
        /// </summary>
        public void ClearScreen() {
            txtOriginalTotalScore.Text = "";
            txtOriginalBaiduScore.Text = "";
            txtOriginalSougouScore.Text = "";
            txtOriginal360Score.Text = "";
            txtOriginalDayuScore.Text = "";
            txtOrignalAdvice.Text = "";

            SentencesPage.ClearData();
        }

        /// <summary>
        /// 页面操作：显示相似段落列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSentences_Click(object sender, RoutedEventArgs e) {
            // The content is shown first and the button style changed after it. Each tab handler
            // follows this same pair of calls with its own index.
            DisplaySentencesPageV2();
            ChangeButtonStyle(1);
        }

        /// <summary>
        /// 页面操作：显示标题列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnArticleTitle_Click(object sender, RoutedEventArgs e) {
            DisplayTitleSimilar();
            ChangeButtonStyle(2);
        }

        /// <summary>
        /// 页面操作：显示文章列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnArticles_Click(object sender, RoutedEventArgs e) {
            DisplayRelatedArticlesPage();
            ChangeButtonStyle(3);
        }

        private void TextBlock_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        }

        /// <summary>
        /// 页面初次加载时显示第一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e) {
            // On first load the page opens on the sentences tab with its button marked as
            // selected, just as a click on that button would do.
            DisplaySentencesPageV2();
            ChangeButtonStyle(1);
        }

        private void TxtLink_MouseDown(object sender, MouseButtonEventArgs e) {
        }
    }
}
