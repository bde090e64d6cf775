/*
 * Checks how ArticleCheckResult reads the JSON texts that an Article stores from the four checks:
 * risk, title analysis, tag extraction and originality. Sample replies are held in constants and
 * passed through Result, which sets them on a new Article and takes its ArticleCheckResult, so the
 * getters are tested the way the program reaches them. Separate cases feed an empty string and a
 * cut-off JSON text to pin down the empty and error paths. The last case points LogManager at a
 * folder beside the test binaries to check the day's log file.
 */
using System;
using System.IO;
using System.Linq;
using JalbeFen.Entity;
using Xunit;

namespace JalbeFen.Tests
{
    public class ArticleCheckResultTests
    {
        /// <summary>
        /// Two risk words, at where 1 and 2 with types 400 and 100 and levels 2 and 3; the tests
        /// expect the where values back as the Rtype list and the two hints joined with no
        /// separator.
        /// </summary>
        private const string RiskCheck = @"{""code"":1,""msg"":""成功"",""data"":{
            ""sentences"":[{""sentence"":""这是最好的产品""}],
            ""words"":[{""where"":1,""type"":400,""level"":2,""violation"":{""hint"":""标题含有极限词：最好""}},
                       {""where"":2,""type"":100,""level"":3,""violation"":{""hint"":""正文含有敏感词：赌博""}}]}}";

        /// <summary>
        /// The category holds both levels as label:value pairs, and the reader is expected to give
        /// only the values joined by a space, "科技 数码". After JSON decoding the hint ends in the
        /// literal characters backslash-r-backslash-n, which must be stripped. Section "1" reads as
        /// true.
        /// </summary>
        private const string TitleAnalysis = @"{""code"":1,""msg"":""成功"",""data"":{
            ""category"":""一级分类:科技,二级分类:数码"",""emotion"":""积极"",
            ""hints"":""标题含有极限词：最好\\r\\n"",""section"":""1""}}";

        /// <summary>
        /// The code is -7, yet the tags are still expected to be read, each written as &lt;label -
        /// weight&gt; and joined by commas.
        /// </summary>
        private const string LabelExtract = @"{""code"":-7,""msg"":""成功"",""data"":{
            ""tags"":[{""label"":""手机"",""weight"":0.5},{""label"":""数码"",""weight"":0.25}]}}";

        /// <summary>
        /// dayuScore is the text "-", which the reader is expected to turn into 0; score 86.5
        /// serves as both the total and the Baidu score.
        /// </summary>
        private const string OriginalAnalysis = @"{""code"":1,""msg"":""成功"",""data"":{
            ""articleId"":7,""score"":86.5,""sougouScore"":80.1,""score360"":90.2,""dayuScore"":""-"",
            ""scoreResult"":true,""sentencesResult"":true,""relatedArticleResult"":false,""titleResult"":true,
            ""sentences"":[{""sentence"":""第一句"",""similarDegree"":12.5,""rvBaiDu"":10,""rv360"":15,""rvSouGou"":12,
                           ""plantform"":[{""name"":""百度"",""similarDegree"":10},{""name"":""360"",""similarDegree"":15}]}],
            ""relatedArticles"":[{""title"":""相关文章"",""description"":""简介"",""author"":""作者"",""link"":""http://localhost/a"",
                                 ""platform"":""百度"",""similarDegree"":30,""publishTime"":""2018-01-01""}],
            ""titleSimilar"":[{""title"":""相似标题"",""similarDegree"":40,""plantform"":[{""name"":""搜狗"",""similarDegree"":40}]}]}}";

        /// <summary>
        /// Goes through Article so that parsing follows the same path as in the program; a check
        /// passed as null is left unset on the article.
        /// </summary>
        private static ArticleCheckResult Result(string risk, string title, string label, string original)
        {
            Article article = new Article { RiskCheck = risk, TitleAnalysis = title, LabelExtract = label, OriginalAnalysis = original };
            return article.ArticleCheckResult;
        }

        [Fact]
        public void ReadsCodeAndMessage()
        {
            ArticleCheckResult acr = new ArticleCheckResult();
            // The code comes back as text with its sign, so -7 reads as "-7".
            Assert.Equal("1", acr.getResultCode(RiskCheck));
            Assert.Equal("-7", acr.getResultCode(LabelExtract));
            Assert.Equal("成功", acr.getResultMsg(TitleAnalysis));
        }

        [Fact]
        public void ReadsRiskCheck()
        {
            ArticleCheckResult acr = Result(RiskCheck, null, null, null);

            var details = acr.getRiskCheckDetails();
            Assert.Equal(new[] { 400, 100 }, details.Select(v => v.Type));
            Assert.Equal(new[] { 2, 3 }, details.Select(v => v.Level));
            Assert.Equal("正文含有敏感词：赌博", details[1].Hint);
            Assert.Equal(new[] { 1, 2 }, acr.getRiskCheckRtype());
            Assert.Equal("标题含有极限词：最好正文含有敏感词：赌博", acr.getRiskCheckDetailDescription());
            // A reply that carries sentences is expected to give the constant
            // JSON_RISK_CHECK_SENTENCES_ROW_HINT, not the sentence text.
            Assert.Equal(Constants.JSON_RISK_CHECK_SENTENCES_ROW_HINT, acr.getRiskCheckContent());
            Assert.Equal(Constants.RISK_CHECK_RESULT_CHECKED, acr.RiskStatus);

            // an article built from its stored results reads them the same way
            Assert.Equal(2, new Article(1, "标题", RiskCheck, null, null, null).ArticleCheckResult.getRiskCheckDetails().Count);
        }

        [Fact]
        public void NoRiskWordsGiveNoDetails()
        {
            // An empty words array gives null details but an empty Rtype list and an empty
            // description; empty input further down gives null for both lists, so callers must
            // handle both forms.
            ArticleCheckResult acr = Result(@"{""code"":1,""msg"":""成功"",""data"":{""sentences"":[],""words"":[]}}", null, null, null);

            Assert.Null(acr.getRiskCheckDetails());
            Assert.Empty(acr.getRiskCheckRtype());
            Assert.Equal("", acr.getRiskCheckDetailDescription());
        }

        [Fact]
        public void ReadsTitleAnalysisAndTags()
        {
            ArticleCheckResult acr = Result(null, TitleAnalysis, LabelExtract, null);

            Assert.Equal("科技 数码", acr.getAnalysisTitleCategory());
            Assert.Equal("积极", acr.getAnalysisTitleEmotion());
            Assert.Equal("标题含有极限词：最好", acr.getAnalysisTitleHints());
            Assert.True(acr.getAnalysisTitleSection());
            Assert.Equal("<手机 - 0.5>,<数码 - 0.25>", acr.getArticleTags());
        }

        [Fact]
        public void ReadsOriginalityScores()
        {
            ArticleCheckResult acr = Result(null, null, null, OriginalAnalysis);

            Assert.Equal(86.5, acr.getOriginTotalScoreV2());
            Assert.Equal(86.5, acr.getBaiduOriginScoreV2());
            Assert.Equal(80.1, acr.getSougouOriginScoreV2());
            Assert.Equal(90.2, acr.get360OriginScoreV2());
            Assert.Equal(0, acr.getDayuOriginScore());
            // These three getters take the JSON text as an argument instead of reading the stored
            // field.
            Assert.Equal(7, acr.getOriginalCheckArticleId(OriginalAnalysis));
            Assert.True(acr.getOriginalScoreResult(OriginalAnalysis));
            Assert.False(acr.getOriginalRelatedArticleResult(OriginalAnalysis));
        }

        [Fact]
        public void ReadsSentencesRelatedArticlesAndSimilarTitles()
        {
            ArticleCheckResult acr = Result(null, null, null, OriginalAnalysis);

            var v2 = acr.getOriginalCheckSentencesV2().Single();
            // V2 reads each sentence's per-platform rv fields; V3 reads similarDegree and turns
            // the plantform array into a map keyed by name.
            Assert.Equal(("第一句", 10d, 15d, 12d), (v2.Sentence, v2.RVBaiDu, v2.RV360, v2.RVSouGou));
            var v3 = acr.getOriginalCheckSentencesV3().Single();
            Assert.Equal(12.5, v3.SimilarDegree);
            Assert.Equal(15, v3.SentencePlantform["360"]);

            var related = acr.getOriginalCheckRelatedArticles().Single();
            Assert.Equal(("相关文章", "百度", 30d, "http://localhost/a"), (related.ArticleTitle, related.PlatformName, related.SimilarDegree, related.LinkAdd));

            var title = acr.getOriginalCheckTitleSimilar().Single();
            Assert.Equal(("相似标题", 40d), (title.ArticleTile, title.SimilarDegree));
            Assert.Equal(40, title.TitlePlantform["搜狗"]);

            // Replaces only titleSimilar's plantform array with null; the similar title must still
            // be read.
            string noPlatform = OriginalAnalysis.Replace(@"[{""name"":""搜狗"",""similarDegree"":40}]", "null");
            Assert.Equal("相似标题", Result(null, null, null, noPlatform).getOriginalCheckTitleSimilar().Single().ArticleTile);
        }

        [Fact]
        public void EmptyResultTakesTheEmptyPath()
        {
            // Empty strings for three checks and null for tags; each getter is expected to give
            // empty text, 0 or null, and RiskStatus falls back to the no-check constant.
            ArticleCheckResult acr = Result("", "", null, "");

            Assert.Null(acr.getResultCode(""));
            Assert.Equal("", acr.getRiskCheckContent());
            Assert.Equal(Constants.RISK_CHECK_RESULT_NO_CHECK, acr.RiskStatus);
            Assert.Null(acr.getRiskCheckDetails());
            Assert.Null(acr.getRiskCheckRtype());
            Assert.Equal("", acr.getAnalysisTitleCategory());
            Assert.Equal("", acr.getArticleTags());
            Assert.Equal(0, acr.getOriginTotalScoreV2());
            Assert.Null(acr.getOriginalCheckSentencesV2());
        }

        [Fact]
        public void MalformedResultTakesTheErrorPath()
        {
            const string bad = "{\"code\":";
            ArticleCheckResult acr = Result(bad, bad, bad, bad);

            Assert.Null(acr.getResultCode(bad));
            // Unlike the empty case, which gives an empty string, text that cannot be parsed gives
            // EMPTY_RESULT_2 as risk content, so the two failures stay distinguishable.
            Assert.Equal(Constants.EMPTY_RESULT_2, acr.getRiskCheckContent());
            Assert.Equal(Constants.RISK_CHECK_RESULT_NO_CHECK, acr.RiskStatus);
            Assert.Null(acr.getRiskCheckDetails());
            Assert.Null(acr.getRiskCheckRtype());
            Assert.Equal("", acr.getAnalysisTitleCategory());
            Assert.False(acr.getAnalysisTitleSection());
            Assert.Equal("", acr.getArticleTags());
            Assert.Equal(0, acr.getSougouOriginScoreV2());
            Assert.Null(acr.getOriginalCheckSentencesV3());
            Assert.Null(acr.getOriginalCheckRelatedArticles());
            Assert.Null(acr.getOriginalCheckTitleSimilar());
        }

        [Fact]
        public void LogIsWrittenToTheDaysFile()
        {
            string logs = Path.Combine(AppContext.BaseDirectory, "Logs") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(logs);
            LogManager.LogPath = logs;
            // The GUID makes the message unique, so exactly one file in the folder matches, even
            // with files left over from earlier runs.
            string msg = "检测日志 " + Guid.NewGuid();

            LogManager.WriteLog(LogFile.Error, msg);

            string file = Directory.GetFiles(logs).Single(f => File.ReadAllText(f).Contains(msg));
            // The file is named after the log kind and the current date, and the line starts with
            // the hour and minute of the write.
            Assert.Equal("Error " + DateTime.Now.ToString("yyyy-MM-dd") + ".txt", Path.GetFileName(file));
            Assert.StartsWith(DateTime.Now.ToString("HH:mm"), File.ReadLines(file).Single(line => line.Contains(msg)));

            // a title analysis that cannot be read is logged, not only read as no section
            string unreadable = "{\"section\":\"" + Guid.NewGuid();
            // The unterminated string makes the title analysis unparseable; the section reads as
            // false and the raw text is written to the same day's Error file.
            Assert.False(Result(null, unreadable, null, null).getAnalysisTitleSection());
            Assert.Contains(unreadable, File.ReadAllText(file));
        }
    }
}
