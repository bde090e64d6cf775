/*
 * Shows a title analysis for the current article in five text blocks: the title, an emotion
 * description, whether the title has section breaks, forbidden-word hints and a category, each
 * read from the article's check result. CurrentArticle must be set before
 * DisplayTitleAnalysisDetails is called. With no result, every step returns early and leaves the
 * blocks as they were, so ClearScreen is what blanks them.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using JalbeFen.Entity;

namespace JalbeFen.Pages
{
    /// <summary>
    /// TitleAnalysisPage.xaml 的交互逻辑
    /// </summary>
    public partial class TitleAnalysisPage : Page
    {
        public TitleAnalysisPage()
        {
            InitializeComponent();
        }

        #region 成员变量

        private JalbeFen.Entity.Article article;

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

                // Points the result's CurrentArticle back at this article; DisplayArticleTitle
                // later reads the title through that link.
                CurrentArticleResult = value?.ArticleCheckResult;
                if (CurrentArticleResult != null)
                {
                    CurrentArticleResult.CurrentArticle = value;
                }
                
                article = value;
            }
        }

        #endregion 属性

        public void DisplayTitleAnalysisDetails()
        {
            // Each step reads the result on its own, so this order only decides which block is
            // filled first.
            DisplayArticleTitle();
            DisplayEmotion();
            DisplayTitleSection();
            DisplayForbiddenHints();
            DisplayCategory();
        }

        #region 数据处理过程

        /// <summary>
        /// 显示情绪描述
        /// </summary>
        private void DisplayEmotion()
        {
            if ( CurrentArticleResult == null) return; 

            txtEmotionDescription.Text =  CurrentArticleResult.getAnalysisTitleEmotion();
         }

        /// <summary>
        /// 显示标题分段情况
        /// </summary>
        private void DisplayTitleSection()
        {
            if (CurrentArticleResult == null) return;
           
            // The result reports a yes-or-no answer, shown as one of two fixed labels.
            if (CurrentArticleResult.getAnalysisTitleSection())
            {
                txtTitleSection.Text = "带有分段符";
            }
            else
            {
                txtTitleSection.Text = "没有分段符";
            }
           
        }

        /// <summary>
        /// 显示文章标题
        /// </summary>
        private void DisplayArticleTitle()
        {
             if (CurrentArticleResult == null) return;

             // The title comes through the result's link to the article; after CurrentArticle is
             // set, it is the same object as the article field.
             txtArticleTitle.Text = CurrentArticleResult.CurrentArticle.Title;
        }

        private void DisplayForbiddenHints()
        {
            if ( CurrentArticleResult == null) return;

            string result = CurrentArticleResult.getAnalysisTitleHints();

            txtForbiddenHints.Text = result;

        }

        private void DisplayCategory()
        {
            if (CurrentArticleResult == null) return;

            string category = CurrentArticleResult.getAnalysisTitleCategory();

            // Trimmed so surrounding whitespace from the result does not show.
            txtCategory.Text = category.Trim();
        }

        #endregion 数据处理过程

        #region 数据处理过程
        /// <summary>
        /// Blanks all five blocks that DisplayTitleAnalysisDetails fills, since the display methods
        /// leave old text in place when there is no result.
        /// </summary>
        public void ClearScreen()
        {
            txtEmotionDescription.Text = "";
            txtTitleSection.Text = "";
            txtArticleTitle.Text = "";
            txtForbiddenHints.Text = "";
            txtCategory.Text = "";
        }

        #endregion 数据处理过程


    }
}
