/*
 * Holds one article's text, review and analysis strings, status fields and image bytes, along with
 * a check-result object and four API results. The parameterless constructor builds the linked
 * check-result object and fills every API result slot with a default. The six-argument constructor
 * chains to it first and then sets the identifier, title and four analysis strings.
 */
using System;

namespace JalbeFen.Entity
{
    //文章数据类型
    public class Article
    {
        //ID
        public long Id { get; set; }
        //标题
        public string Title { get; set; }
        //原始文章
        public string Content { get; set; }
        //风险审查
        public string RiskCheck { get; set; }
        //原文分析
        public string OriginalAnalysis { get; set; }
        //标题分析
        public string TitleAnalysis { get; set; }
        //标签提取
        public string LabelExtract { get; set; }
        //风险审查状态
        public string RiskStatus { get; set; }
        //录入日期
        public DateTime EntryDate { get; set; }
        //文档路径
        public string FilePath { get; set; }
        //是否收费
        public string IsCharged { get; set; }
        //用户ID
        public long UserId { get; set; }
        //复审次数
        public int ReCheckCount { get; set; }
        //进入创作系统后返回的手机号
        public string MobileNo { get; set; }
        //选中图片
        public byte[] SelectoinImage { get; set; }
        //审查结果图片
        public byte[] CheckResultImage { get; set; }
        //审查结果信息
        public ArticleCheckResult ArticleCheckResult { get; set; }

        //风险审查结果
        public ApiResult RiskCheckApiResult { get; set; }
        //原文分析结果
        public ApiResult OriginalAnalysisApiResult { get; set; }
        //标签提取结果
        public ApiResult LabelExtractApiResult { get; set; }
        //标题分析结果
        public ApiResult TitleAnalysisApiResult { get; set; }
        //审查码
        public string IdentityCode { get; set; }

        //构造
        public Article()
        {
            this.ArticleCheckResult = new ArticleCheckResult();
            // The back-reference lets the check-result object reach its owning article, so the two
            // objects point at each other.
            this.ArticleCheckResult.CurrentArticle = this;
            // Each slot starts non-null with code 1 and empty message and data, so callers can
            // read it before a real result replaces it.
            RiskCheckApiResult = new ApiResult(1,"","");
            OriginalAnalysisApiResult = new ApiResult(1, "", "");
            LabelExtractApiResult = new ApiResult(1, "", "");
            TitleAnalysisApiResult = new ApiResult(1, "", "");
        }
        /// <summary>
        /// Chaining to this() creates the defaults before any field is set.
        /// </summary>
        public Article(long id, string title, string RiskCheck, string OriginalAnalysis, string TitleAnalysis, string LabelExtract) : this()
        {
            Id = id;
            Title = title;
            // The parameter has the same name as the property, so this. is needed to assign the
            // property rather than the parameter itself.
            this.RiskCheck = RiskCheck;
            this.OriginalAnalysis = OriginalAnalysis;
            this.TitleAnalysis = TitleAnalysis;
            this.LabelExtract = LabelExtract;
        }
    }
}
