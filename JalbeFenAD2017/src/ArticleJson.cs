/*
 * Holds one article's text, its identifying and contact fields, the outcomes of four checks as
 * status strings and ApiResult objects, and two image byte arrays, with no behaviour beyond
 * construction.
 */
using System;

namespace JalbeFen.Entity
{
    public class ArticleJson
    {
        public long Id { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public string RiskCheck { get; set; }

        public string OriginalAnalysis { get; set; }

        public string TitleAnalysis { get; set; }

        public string LabelExtract { get; set; }

        public string RiskStatus { get; set; }

        public DateTime EntryDate { get; set; }

        public string FilePath { get; set; }

        public string IdentityCode { get; set; }

        public string MobileNo { get; set; }

        public long UserId { get; set; }

        public ApiResult RiskCheckApiResult { get; set; }

        public ApiResult OriginalAnalysisApiResult { get; set; }

        public ApiResult LabelExtractApiResult { get; set; }

        public ApiResult TitleAnalysisApiResult { get; set; }

        public byte[] SelectoinImage { get; set; }

        public byte[] CheckResultImage { get; set; }

        public ArticleJson()
        {
            // Each of the four ApiResult properties gets its own new instance built from the same
            // arguments, so a new object never starts with a null result and no two properties
            // share one instance.
            RiskCheckApiResult = new ApiResult(1, "", "");
            OriginalAnalysisApiResult = new ApiResult(1, "", "");
            LabelExtractApiResult = new ApiResult(1, "", "");
            TitleAnalysisApiResult = new ApiResult(1, "", "");
        }
    }
}
