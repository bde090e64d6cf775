/*
 * Shows the risk-check outcome of one article as a fixed grid of status rows, each a text block
 * plus an icon, and an optional panel of hint text. Setting CurrentArticle takes the article's
 * check result and links that result back to the article. DisplayRiskCheckDetails then rebuilds
 * the screen from that result: it resets every row to the "未发现" (not found) state and marks rows
 * "高危" (high risk) from the hints. ClearScreen resets the same controls without reading any data.
 * The article must be set before a display call, or nothing is drawn.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using JalbeFen.Entity;

namespace JalbeFen.Pages
{
    /// <summary>
    /// RiskCheckPage.xaml 的交互逻辑
    /// </summary>
    public partial class RiskCheckPage : Page
    {
        public RiskCheckPage()
        {
            // Builds the XAML tree, so the named txtRiskStatus*, imgRiskStatus* and hint controls
            // exist before any other member touches them.
            InitializeComponent();
        }
        /// <summary>
        /// Backing field for CurrentArticle; it stays null until the setter runs.
        /// </summary>
        private Article article = null;
        /// <summary>
        /// The setter also swaps CurrentArticleResult, so changing the article changes what the
        /// next DisplayRiskCheckDetails call draws.
        /// </summary>
        public Article CurrentArticle { 
            get {
                return this.article;
            }
            set {
                // A null article, or one without a check result, leaves CurrentArticleResult null,
                // which makes DisplayRiskCheckDetails return at once.
                this.CurrentArticleResult = value?.ArticleCheckResult;

                if(CurrentArticleResult != null)
                {
                    // Links the result back to the owning article before the field is updated.
                    CurrentArticleResult.CurrentArticle = value;
                }

                this.article = value;
            }
    }

        /// <summary>
        /// The check result the display reads; it is set only through the CurrentArticle setter.
        /// </summary>
        private ArticleCheckResult CurrentArticleResult { get; set; } = null;
        /// <summary>
        /// The hints from the latest display call, refetched on every call rather than cached.
        /// </summary>
        public List<Violation> HintList { get; set; } = null;
        /// <summary>
        /// Hint kinds, matched to HintList by position: entry i of this list gives the kind of hint
        /// i.
        /// </summary>
        public List<int> RTypeList { get; set; } = null;

        /// <summary>
        /// Redraws all rows from CurrentArticleResult. Each call starts from the neutral state, so
        /// marks from an earlier article never carry over.
        /// </summary>
        public void DisplayRiskCheckDetails()
        {
            if (CurrentArticleResult == null)
            {
                // Returns without touching the controls, so whatever was shown before stays on
                // screen; ClearScreen is the way to blank it.
                return;
            }
            this.HintList = this.CurrentArticleResult.getRiskCheckDetails();
            this.RTypeList = this.CurrentArticleResult.getRiskCheckRtype();
            // Puts the seven status texts back to "未发现" in dark gray (#2c2c2c) before any hint can
            // mark them.
            this.txtRiskStatus1.Text = "未发现";
            this.txtRiskStatus1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2c2c2c"));
            this.txtRiskStatus2.Text = "未发现";
            this.txtRiskStatus2.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2c2c2c"));
            this.txtRiskStatus3.Text = "未发现";
            this.txtRiskStatus3.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2c2c2c"));
            this.txtRiskStatus4.Text = "未发现";
            this.txtRiskStatus4.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2c2c2c"));
            this.txtRiskStatus5.Text = "未发现";
            this.txtRiskStatus5.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2c2c2c"));
            this.txtRiskStatus6.Text = "未发现";
            this.txtRiskStatus6.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2c2c2c"));
            this.txtRiskStatus7.Text = "未发现";
            this.txtRiskStatus7.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2c2c2c"));
            // Gives every row, including the eighth icon, the lvan.jpg image that goes with the
            // neutral state.
            this.imgRiskStatus1.Source = new BitmapImage(new Uri(@"/Resources/Images/lvan.jpg", UriKind.RelativeOrAbsolute));
            this.imgRiskStatus2.Source = new BitmapImage(new Uri(@"/Resources/Images/lvan.jpg", UriKind.RelativeOrAbsolute));
            this.imgRiskStatus3.Source = new BitmapImage(new Uri(@"/Resources/Images/lvan.jpg", UriKind.RelativeOrAbsolute));
            this.imgRiskStatus4.Source = new BitmapImage(new Uri(@"/Resources/Images/lvan.jpg", UriKind.RelativeOrAbsolute));
            this.imgRiskStatus5.Source = new BitmapImage(new Uri(@"/Resources/Images/lvan.jpg", UriKind.RelativeOrAbsolute));
            this.imgRiskStatus6.Source = new BitmapImage(new Uri(@"/Resources/Images/lvan.jpg", UriKind.RelativeOrAbsolute));
            this.imgRiskStatus7.Source = new BitmapImage(new Uri(@"/Resources/Images/lvan.jpg", UriKind.RelativeOrAbsolute));
            this.imgRiskStatus8.Source = new BitmapImage(new Uri(@"/Resources/Images/lvan.jpg", UriKind.RelativeOrAbsolute));
            // The violation marker and both hint panels start hidden and are shown only when a
            // matching hint is found below.
            this.imgRiskStatus8.Visibility = Visibility.Hidden;
            this.txtViolatonlabel.Visibility = Visibility.Hidden;
            this.txtRiskHintsTitleLabel.Visibility = Visibility.Hidden;
            this.txtRiskHintsTitle.Visibility = Visibility.Hidden;
            this.txtRiskHintsContentLabel.Visibility = Visibility.Hidden;
            this.txtRiskHintsContent.Visibility = Visibility.Hidden;
            // Accumulate hint text across the loop; each is written to its text block once, after
            // the loop.
            string strVTitle = "";
            string strVContent = "";
            if (this.HintList != null && this.HintList.Count > 0)
            {
                int index = 0;
                // Any hint at all shows the violation marker and label, even if none of its kinds
                // or types match a case below.
                this.imgRiskStatus8.Visibility = Visibility.Visible;
                this.txtViolatonlabel.Visibility = Visibility.Visible;
                foreach (Violation violation in this.HintList)
                {
                    // Reads RTypeList by the same index as HintList, so RTypeList must hold at
                    // least as many entries as there are hints or the indexer throws.
                    int type = RTypeList[index];
                    switch (type)
                    {
                        // Kind 1 hints go to the title panel, and their violation type marks row 1
                        // or 2.
                        case 1:
                            this.txtRiskHintsTitleLabel.Visibility = Visibility.Visible;
                            this.txtRiskHintsTitle.Visibility = Visibility.Visible;
                            // The test uses the index over all hints, not only kind 1, so the
                            // first title hint gets a leading line break unless it is hint 0. The
                            // break is stripped later anyway.
                            if (index == 0)
                            {
                                strVTitle = violation.Hint;
                            }
                            else
                            {
                                strVTitle = strVTitle + "\r\n" + violation.Hint;
                            }
                            // Mapping for kind 1: types 100 and 600 mark row 1, types 200 and 400
                            // mark row 2, and other types mark nothing. Marks only ever turn on,
                            // so a row hit twice stays red (#ed4546) with hazard.png.
                            switch (violation.Type)
                            {
                                case 100:
                                    this.txtRiskStatus1.Text = "高危";
                                    this.txtRiskStatus1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ed4546"));
                                    this.imgRiskStatus1.Source = new BitmapImage(new Uri(@"/Resources/Images/hazard.png", UriKind.RelativeOrAbsolute));
                                    break;
                                case 200:
                                    this.txtRiskStatus2.Text = "高危";
                                    this.txtRiskStatus2.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ed4546"));
                                    this.imgRiskStatus2.Source = new BitmapImage(new Uri(@"/Resources/Images/hazard.png", UriKind.RelativeOrAbsolute));
                                    break;
                                case 400:
                                    this.txtRiskStatus2.Text = "高危";
                                    this.txtRiskStatus2.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ed4546"));
                                    this.imgRiskStatus2.Source = new BitmapImage(new Uri(@"/Resources/Images/hazard.png", UriKind.RelativeOrAbsolute));
                                    break;
                                case 600:
                                    this.txtRiskStatus1.Text = "高危";
                                    this.txtRiskStatus1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ed4546"));
                                    this.imgRiskStatus1.Source = new BitmapImage(new Uri(@"/Resources/Images/hazard.png", UriKind.RelativeOrAbsolute));
                                    break;
                                default:
                                    break;
                            }
                            break;
                        // Kind 2 hints go to the content panel. Types 100, 200, 400 and 600 mark
                        // rows 2, 3, 4 and 5, so one type lights a different row than under kind
                        // 1.
                        case 2:
                            this.txtRiskHintsContentLabel.Visibility = Visibility.Visible;
                            this.txtRiskHintsContent.Visibility = Visibility.Visible;
                            if (index == 0)
                            {
                                strVContent = violation.Hint;
                            }
                            else
                            {
                                // Content hints are joined with no separator, unlike title hints.
                                strVContent = strVContent + violation.Hint;
                            }
                            switch (violation.Type)
                            {
                                case 100:
                                    this.txtRiskStatus2.Text = "高危";
                                    this.txtRiskStatus2.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ed4546"));
                                    this.imgRiskStatus2.Source = new BitmapImage(new Uri(@"/Resources/Images/hazard.png", UriKind.RelativeOrAbsolute));
                                    break;
                                case 200:
                                    this.txtRiskStatus3.Text = "高危";
                                    this.txtRiskStatus3.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ed4546"));
                                    this.imgRiskStatus3.Source = new BitmapImage(new Uri(@"/Resources/Images/hazard.png", UriKind.RelativeOrAbsolute));
                                    break;
                                case 400:
                                    this.txtRiskStatus4.Text = "高危";
                                    this.txtRiskStatus4.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ed4546"));
                                    this.imgRiskStatus4.Source = new BitmapImage(new Uri(@"/Resources/Images/hazard.png", UriKind.RelativeOrAbsolute));
                                    break;
                                case 600:
                                    this.txtRiskStatus5.Text = "高危";
                                    this.txtRiskStatus5.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ed4546"));
                                    this.imgRiskStatus5.Source = new BitmapImage(new Uri(@"/Resources/Images/hazard.png", UriKind.RelativeOrAbsolute));
                                    break;
                                default:
                                    break;
                            }
                            break;
                        // Kinds other than 1 and 2 still advance the index but change no row. Rows
                        // 6 and 7 are never marked by this method.
                        default:
                            break;
                    }

                    index++;
                }
                // Strips every occurrence of "1.", "2.", "3.", the full-width period and line
                // breaks. For example, the hints "1.Foo。" and "2.Bar。" join as "1.Foo。\r\n2.Bar。"
                // and end as "FooBar".
                strVTitle = strVTitle.Replace("1.", "");
                strVTitle = strVTitle.Replace("2.", "");
                strVTitle = strVTitle.Replace("3.", "");
                strVTitle = strVTitle.Replace("。", "");
                strVTitle = strVTitle.Replace("\r\n", "");

                strVContent = strVContent.Replace("1.", "");
                strVContent = strVContent.Replace("2.", "");
                strVContent = strVContent.Replace("3.", "");
                strVContent = strVContent.Replace("。", "");
                strVContent = strVContent.Replace("\r\n", "");

                // Written even when a panel stays hidden, so a hidden block can hold an empty
                // string.
                this.txtRiskHintsTitle.Text = strVTitle;
                this.txtRiskHintsContent.Text = strVContent;

            }


        }

        /// <summary>
        /// Returns the controls to the same neutral look DisplayRiskCheckDetails starts from,
        /// without reading CurrentArticle or the hint lists.
        /// </summary>
        public void ClearScreen()
        {
            this.txtRiskStatus1.Text = "未发现";
            this.txtRiskStatus1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2c2c2c"));
            this.txtRiskStatus2.Text = "未发现";
            this.txtRiskStatus2.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2c2c2c"));
            this.txtRiskStatus3.Text = "未发现";
            this.txtRiskStatus3.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2c2c2c"));
            this.txtRiskStatus4.Text = "未发现";
            this.txtRiskStatus4.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2c2c2c"));
            this.txtRiskStatus5.Text = "未发现";
            this.txtRiskStatus5.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2c2c2c"));
            this.txtRiskStatus6.Text = "未发现";
            this.txtRiskStatus6.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2c2c2c"));
            this.txtRiskStatus7.Text = "未发现";
            this.txtRiskStatus7.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2c2c2c"));
            this.imgRiskStatus1.Source = new BitmapImage(new Uri(@"/Resources/Images/lvan.jpg", UriKind.RelativeOrAbsolute));
            this.imgRiskStatus2.Source = new BitmapImage(new Uri(@"/Resources/Images/lvan.jpg", UriKind.RelativeOrAbsolute));
            this.imgRiskStatus3.Source = new BitmapImage(new Uri(@"/Resources/Images/lvan.jpg", UriKind.RelativeOrAbsolute));
            this.imgRiskStatus4.Source = new BitmapImage(new Uri(@"/Resources/Images/lvan.jpg", UriKind.RelativeOrAbsolute));
            this.imgRiskStatus5.Source = new BitmapImage(new Uri(@"/Resources/Images/lvan.jpg", UriKind.RelativeOrAbsolute));
            this.imgRiskStatus6.Source = new BitmapImage(new Uri(@"/Resources/Images/lvan.jpg", UriKind.RelativeOrAbsolute));
            this.imgRiskStatus7.Source = new BitmapImage(new Uri(@"/Resources/Images/lvan.jpg", UriKind.RelativeOrAbsolute));
            // Unlike the display reset, this leaves the eighth icon's image as it is and only
            // hides it.
            this.imgRiskStatus8.Visibility = Visibility.Hidden;
            this.txtViolatonlabel.Visibility = Visibility.Hidden;
            this.txtRiskHintsTitleLabel.Visibility = Visibility.Hidden;
            this.txtRiskHintsTitle.Visibility = Visibility.Hidden;
            this.txtRiskHintsContentLabel.Visibility = Visibility.Hidden;
            this.txtRiskHintsContent.Visibility = Visibility.Hidden;
            // Also empties the hint texts, which the display path does not do when there are no
            // hints; there they are only hidden.
            this.txtRiskHintsTitle.Text = "";
            this.txtRiskHintsContent.Text = "";
        }


    }
}
