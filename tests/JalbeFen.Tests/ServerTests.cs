using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using JalbeFen.Entity;
using JalbeFen.Stubs;
using JalbeFen.Tools;
using Xunit;

namespace JalbeFen.Tests
{
    /// <summary>
    /// The stand-in server, started in this process on the address that GlobalData decrypts.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public readonly StringWriter Log = new StringWriter();
        private readonly ApiServer server;

        public ServerFixture()
        {
            server = new ApiServer("http://localhost:8017/", Log);
            server.Start();
        }

        public string CodeFor(string mobile)
        {
            // Takes the last code logged for the number, because a later SMS request for the same
            // number logs a new code.
            return Regex.Matches(Log.ToString(), "确认码 " + mobile + ": (\\d{6})").Last().Groups[1].Value;
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }

    /// <summary>
    /// DatabaseTests shares this collection, so one server serves both classes and their tests
    /// never run in parallel with each other.
    /// </summary>
    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ServerFixture>
    {
    }

    [Collection("Program")]
    public class ServerTests
    {
        /// <summary>
        /// Four sentences, one of them repeated, plus the extreme word 最好 and a gambling word, so
        /// that each check has something to find.
        /// </summary>
        private const string Text = "这款手机是今年最好的手机。它的相机很优秀。不要赌博。它的相机很优秀。";
        private readonly ServerFixture server;
        /// <summary>
        /// "139" plus eight digits makes 11 digits; a new number is drawn for each test instance.
        /// </summary>
        private readonly string mobile = "139" + new Random().Next(10000000, 99999999);

        public ServerTests(ServerFixture server)
        {
            this.server = server;
        }

        private void Register(string password)
        {
            Assert.Equal(1, LicenseManager.Instance.SmsValidateCodeEncrypt(mobile, mobile, password).ApiResult.Code);
            Assert.Equal(1, LicenseManager.Instance.Register(mobile, mobile, server.CodeFor(mobile), password).ApiResult.Code);
        }

        [Fact]
        public void RegisterThenLogin()
        {
            Assert.False(LicenseManager.Instance.MobileRegistered(mobile, "pw1"));
            LicenseManager.Instance.SmsValidateCodeEncrypt(mobile, mobile, "pw1");
            // Adding one modulo 1000000 and padding to six digits always gives a different code;
            // 999999 becomes 000000.
            string wrongCode = ((int.Parse(server.CodeFor(mobile)) + 1) % 1000000).ToString("D6");
            Assert.Equal("确认码错误", LicenseManager.Instance.Register(mobile, mobile, wrongCode, "pw1").ApiResult.Msg);
            Register("pw1");
            Assert.True(LicenseManager.Instance.MobileRegistered(mobile, "pw1"));

            User user = LicenseManager.Instance.Login(mobile, "pw1");
            Assert.Equal((1, mobile, "0", 0), (user.ApiResult.Code, user.MobileNo, user.IsActive, user.LeftCheckTimes));
            User wrong = LicenseManager.Instance.Login(mobile, "nope");
            Assert.NotEqual(1, wrong.ApiResult.Code);
            Assert.Equal("手机号或密码错误", wrong.ApiResult.Msg);
        }

        [Fact]
        public void RecoverPasswordThenLogin()
        {
            Register("old");
            Assert.Equal(1, LicenseManager.Instance.SmsValidateCodeRecover(mobile, "new").ApiResult.Code);
            Assert.Equal(1, LicenseManager.Instance.Recover(mobile, server.CodeFor(mobile), "new").ApiResult.Code);

            Assert.Equal(1, LicenseManager.Instance.Login(mobile, "new").ApiResult.Code);
            Assert.NotEqual(1, LicenseManager.Instance.Login(mobile, "old").ApiResult.Code);
        }

        [Fact]
        public void LicenceCheckIsRefused()
        {
            Register("pw");
            Assert.Null(LicenseManager.Instance.CheckLicenseEncrytByMobileNo(mobile));
        }

        private static Article Posted(string title)
        {
            // The fixed MobileNo comes back as the Author of related articles.
            return new Article { Id = ArticleManager.Instance.getArticleId(), Title = title, MobileNo = "13900000000" };
        }

        [Fact]
        public void ChecksComeBackComputedFromTheText()
        {
            Article risk = ArticleManager.Instance.CheckRiskEncrypt(Text, Posted("手机评测"));
            Assert.Equal(1, risk.RiskCheckApiResult.Code);
            Assert.Contains(risk.ArticleCheckResult.getRiskCheckDetails(), v => v.Hint.Contains("赌博") && v.Type == 600);
            Assert.All(risk.ArticleCheckResult.getRiskCheckRtype(), where => Assert.Equal(2, where));

            Article title = ArticleManager.Instance.AnalysisTitleEncrypt(Text, Posted("最好的手机：评测"));
            Assert.Equal("科技 数码", title.ArticleCheckResult.getAnalysisTitleCategory());
            Assert.Contains("最好", title.ArticleCheckResult.getAnalysisTitleHints());
            Assert.True(title.ArticleCheckResult.getAnalysisTitleSection());

            Article tags = ArticleManager.Instance.ExtractTagEncrypt(Text, Posted("手机评测"));
            Assert.StartsWith("<手机 - ", tags.ArticleCheckResult.getArticleTags());

            Article repeated = ArticleManager.Instance.CheckOriginalityEncrypt(Text, Posted("手机评测"));
            // Removing the first copy of the repeated sentence leaves three distinct sentences,
            // which must score higher than the four with the repeat.
            Article unique = ArticleManager.Instance.CheckOriginalityEncrypt(Text.Replace("它的相机很优秀。不要", "不要"), Posted("手机评测"));
            ArticleCheckResult scores = repeated.ArticleCheckResult;
            Assert.Equal(4, scores.getOriginalCheckSentencesV2().Count);
            Assert.InRange(scores.getOriginTotalScoreV2(), 1, 99);
            Assert.Equal(scores.getOriginTotalScoreV2(), scores.getBaiduOriginScoreV2());
            Assert.True(scores.getSougouOriginScoreV2() > 0 && scores.get360OriginScoreV2() > 0);
            Assert.True(unique.ArticleCheckResult.getOriginTotalScoreV2() > scores.getOriginTotalScoreV2());
        }

        [Fact]
        public void RiskStatusIsOneOfTheGridsWords()
        {
            Article violating = ArticleManager.Instance.CheckRiskEncrypt(Text, Posted("手机评测"));
            Article normal = ArticleManager.Instance.CheckRiskEncrypt("它的相机很优秀。", Posted("相机评测"));
            Assert.Equal("违规", ArticleManager.Instance.getRiskCheckStatus(violating));
            Assert.Equal("正常", ArticleManager.Instance.getRiskCheckStatus(normal));
            Assert.Equal("服务异常", ArticleManager.Instance.getRiskCheckStatus(new Article { RiskCheck = "{\"code\":-1,\"msg\":\"检测失败\"}" }));

            // a bulk check works out the statuses of its articles at the same time
            string[] statuses = new string[4000];
            // 4000 lookups alternating between the two articles run in parallel, and each one must
            // still get its own status.
            Parallel.For(0, statuses.Length, i => statuses[i] = ArticleManager.Instance.getRiskCheckStatus(i % 2 == 0 ? violating : normal));
            Assert.All(Enumerable.Range(0, statuses.Length), i => Assert.Equal(i % 2 == 0 ? "违规" : "正常", statuses[i]));
        }

        [Fact]
        public void OriginalityFindsTheEarlierArticle()
        {
            // The mobile number in the title keeps it unique across runs, so a match below is this
            // test's own article.
            string first = "手机评测" + mobile;
            ArticleManager.Instance.CheckOriginalityEncrypt(Text, Posted(first));
            // Shares the sentence 它的相机很优秀。 with the first post.
            ArticleCheckResult second = ArticleManager.Instance.CheckOriginalityEncrypt("它的相机很优秀。电池也耐用。", Posted("新手机评测")).ArticleCheckResult;
            Assert.Contains(second.getOriginalCheckRelatedArticles(), a => a.ArticleTitle == first && a.SimilarDegree > 0 && a.Author == "13900000000");
            Assert.Contains(second.getOriginalCheckTitleSimilar(), t => t.ArticleTile == first && t.SimilarDegree > 0);
            Assert.All(second.getOriginalCheckSentencesV2(), s => Assert.True(s.RVBaiDu >= 0 && s.RVBaiDu <= 1 && s.RV360 >= 0 && s.RV360 <= 1 && s.RVSouGou >= 0 && s.RVSouGou <= 1));
            Assert.True(second.getDayuOriginScore() > 0);
        }

        [Fact]
        public void UnreachableServerGivesCheckFailed()
        {
            string url = GlobalData.Instance.ArticleApiCheckRiskUrl;
            // Points the risk URL at port 9, where the test expects no listener.
            GlobalData.Instance.ArticleApiCheckRiskUrl = "http://localhost:9/api/article/checkRisk";
            try
            {
                Article article = Posted("手机评测");
                Assert.Same(article, ArticleManager.Instance.CheckRiskEncrypt(Text, article));
                Assert.Equal((-1, "检测失败，平台网络无法连接请稍候重试"), (article.RiskCheckApiResult.Code, article.RiskCheckApiResult.Msg));
            }
            finally
            {
                // GlobalData is shared, so the URL is restored even when an assertion fails.
                GlobalData.Instance.ArticleApiCheckRiskUrl = url;
            }
        }
    }
}
