namespace JalbeFen.Entity
{
    /// <summary>
    /// One related article found by an originality check. PublishTime is kept as a string, so no
    /// date parsing or validation happens here.
    /// </summary>
    public class OriginalCheckRelatedArticle
    {
        public string ArticleTitle { get; set; }

        /// <summary>
        /// 文章简介
        /// </summary>
        public string ArticleDescription { get; set; }

        public string Author { get; set; }

        /// <summary>
        /// 链接地址
        /// </summary>
        public string LinkAdd { get; set; }

        /// <summary>
        /// 平台名称
        /// </summary>
        public string PlatformName { get; set; }

        /// <summary>
        /// 相似度
        /// </summary>
        public double SimilarDegree { get; set; }

        /// <summary>
        /// 相关发布时间
        /// </summary>
        public string PublishTime { get; set; }

        public string compLinkAdd { get; set; }
    }
}
