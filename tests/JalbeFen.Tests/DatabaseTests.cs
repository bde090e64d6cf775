/*
 * Runs ArticleManager, UserManager and UpdateManager against the SQLite file that GlobalData
 * names. The constructor overwrites that file with the shipped copy and makes a fixed user
 * current, so each test starts from the same data. The managers' lists are expected to hold only
 * the current user's rows, and the tests add rows for user id 9 to check this. Sql runs raw
 * statements on the same connection string to set up cases such as an expired remember date or an
 * old schema.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using JalbeFen.Entity;
using JalbeFen.Tools;
using Xunit;

namespace JalbeFen.Tests
{
    /// <summary>
    /// System.Data.SQLite 1.0.111 ships its native library for x64 only.
    /// </summary>
    public sealed class DatabaseFactAttribute : FactAttribute
    {
        public DatabaseFactAttribute()
        {
            // The process architecture is what counts, because a 32-bit test host cannot load the
            // x64 native library; setting Skip makes xUnit report each such fact as skipped.
            if (RuntimeInformation.ProcessArchitecture != Architecture.X64)
            {
                Skip = "System.Data.SQLite ships its native library for x64 only; database tests skipped on " + RuntimeInformation.ProcessArchitecture;
            }
        }
    }

    /// <summary>
    /// The program's managers use the database file that GlobalData names (JalbeFen.db beside the program);
    /// each test starts from a copy of the shipped database.
    /// </summary>
    [Collection("Program")]
    public class DatabaseTests
    {
        private static readonly string DbFile = Path.Combine(AppContext.BaseDirectory, "JalbeFen.db");
        private readonly User user = new User { Id = 7001, UserName = "13800000001", MobileNo = "13800000001", IsActive = "0", IsRegistered = "1", Password = "pw", EntryTime = DateTime.Now };

        public DatabaseTests()
        {
            // xUnit creates a new instance for each test, so this copy resets the database before
            // every test; passing true overwrites the previous test's file.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "shipped", "JalbeFen.db"), DbFile, true);
            GlobalData.Instance.CurrentUser = user;
        }

        private static void Sql(string sql)
        {
            using (SQLiteConnection conn = new SQLiteConnection(GlobalData.Instance.SqliteConnectionString))
            {
                conn.Open();
                new SQLiteCommand(sql, conn).ExecuteNonQuery();
            }
        }

        private Article AddArticle(string title, DateTime date, string riskStatus = "待审核", long? userId = null)
        {
            // The id comes from ArticleManager, and the user id defaults to the current user.
            Article article = new Article { Id = ArticleManager.Instance.getArticleId(), Title = title, EntryDate = date, RiskStatus = riskStatus, FilePath = title + ".docx", UserId = userId ?? user.Id };
            ArticleManager.Instance.InsertArticle(article);
            return article;
        }

        [DatabaseFact]
        public void UploadListAndDeleteArticles()
        {
            Article mine = AddArticle("我的文章", DateTime.Now);
            Article others = AddArticle("别人的文章", DateTime.Now, userId: 9);

            // The other user's article is left out of the list, and getArticleById returns null
            // for it.
            Assert.Equal(new[] { "我的文章" }, ArticleManager.Instance.getAllArticles().Select(a => a.Title));
            Assert.Equal("我的文章", ArticleManager.Instance.getArticleById(mine.Id).Title);
            Assert.Null(ArticleManager.Instance.getArticleById(others.Id));

            // RemoveArticleById returns the number of rows removed.
            Assert.Equal(1, ArticleManager.Instance.RemoveArticleById(mine.Id));
            Assert.Empty(ArticleManager.Instance.getAllArticles());
        }

        [DatabaseFact]
        public void HistoryFilterByTitleAndDates()
        {
            AddArticle("手机评测 100%", new DateTime(2026, 11, 5));
            AddArticle("旅行日记", new DateTime(2026, 12, 1));
            AddArticle("手机新闻", new DateTime(2026, 12, 3), userId: 9);

            Assert.Equal(new[] { "手机评测 100%" }, ArticleManager.Instance.getFilteredArticles("手机", "", "").Select(a => a.Title));
            Assert.Equal(new[] { "手机评测 100%" }, ArticleManager.Instance.getFilteredArticles("100%", "", "").Select(a => a.Title));
            // The range 2026-11-30 to 2026-12-02 takes only the 12-01 article: 11-05 falls before
            // it, and the 12-03 article belongs to user 9.
            Assert.Equal(new[] { "旅行日记" }, ArticleManager.Instance.getFilteredArticles("", "2026-11-30", "2026-12-02").Select(a => a.Title));
            // Empty strings leave every filter unset; the count is 2 because user 9's row is still
            // excluded.
            Assert.Equal(2, ArticleManager.Instance.getFilteredArticles("", "", "").Count);
        }

        [DatabaseFact]
        public void CheckLogFiltersByTitleAndCharge()
        {
            ArticleManager.Instance.InsertArticleCheck(new Article { Title = "计费文章", IsCharged = "1", UserId = user.Id }, "已通过审核");
            ArticleManager.Instance.InsertArticleCheck(new Article { Title = "未计费文章", IsCharged = "0", UserId = user.Id }, "检测失败");
            ArticleManager.Instance.InsertArticleCheck(new Article { Title = "别人的计费文章", IsCharged = "1", UserId = 9 }, "已通过审核");

            Assert.Equal(2, ArticleManager.Instance.getFilteredArticleChecks("", "", "", "").Count);
            Assert.Equal(new[] { "计费文章" }, ArticleManager.Instance.getFilteredArticleChecks("", "", "", "1").Select(a => a.Title));
            // The date range runs from today to tomorrow so that it takes in the rows just
            // inserted.
            Assert.Equal(new[] { "未计费文章" }, ArticleManager.Instance.getFilteredArticleChecks("未计费", DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.AddDays(1).ToString("yyyy-MM-dd"), "").Select(a => a.Title));
        }

        [DatabaseFact]
        public void ExportListsCheckedArticlesWithTheRiskFilter()
        {
            Article risky = AddArticle("有风险", DateTime.Now, "违规");
            risky.OriginalAnalysis = "{\"code\":1,\"data\":{\"score\":80}}";
            ArticleManager.Instance.UpdateArticleOriginalAnalysis(risky);
            AddArticle("无风险", DateTime.Now, "正常");
            AddArticle("未审核", DateTime.Now);

            // The article still at 待审核 is left out of the export.
            var all = ArticleManager.Instance.getFilteredArticleCheckExport("", "", "", "");
            Assert.Equal(new[] { "有风险", "无风险" }, all.Select(a => a.Title).OrderByDescending(t => t));
            // A stored score of 80 is exported as the fraction 0.8.
            Assert.Equal(0.8, all.Single(a => a.Title == "有风险").OriginTotalScore);
            Assert.Equal(new[] { "有风险" }, ArticleManager.Instance.getFilteredArticleCheckExport("", "", "", "违规").Select(a => a.Title));
            Assert.Equal(new[] { "无风险" }, ArticleManager.Instance.getFilteredArticleCheckExport("无", "", "", "正常").Select(a => a.Title));
        }

        [DatabaseFact]
        public void RememberReadBackExpireAndForgetLogin()
        {
            UserManager.Instance.InsertUser(user);
            Assert.True(UserManager.Instance.RememberLogin(UserManager.Instance.GetUserByMobileNo(user.MobileNo)));
            Assert.Equal(user.MobileNo, UserManager.Instance.GetRememberedUser().MobileNo);

            // Moves the remember date into the past, after which GetRememberedUser must return
            // null.
            Sql("UPDATE Users SET RememberExpire = '2020-01-01 00:00:00' WHERE RememberPassword = '1'");
            Assert.Null(UserManager.Instance.GetRememberedUser());

            Assert.True(UserManager.Instance.RememberLogin(user));
            Assert.True(UserManager.Instance.UnRememberLogin());
            Assert.Null(UserManager.Instance.GetRememberedUser());
        }

        [DatabaseFact]
        public void UpdateManagerUpgradesAnOldDatabaseOnce()
        {
            Assert.False(UpdateManager.Instance.ShouldUpgradeV2_0_0_0());

            // Deleting the file lets Sql's open create an empty one, into which the old-schema
            // tables and one article are then written.
            File.Delete(DbFile);
            Sql("CREATE TABLE Article(Id INTEGER, Title TEXT, RiskCheck TEXT, OriginalAnalysis TEXT, TitleAnalysis TEXT, LabelExtract TEXT, RiskStatus TEXT, EntryDate DATETIME, FilePath TEXT);"
                + "CREATE TABLE ArticleCheck(Id INTEGER, Title TEXT, RiskStatus TEXT, EntryDate DATETIME);"
                + "INSERT INTO Article(Id, Title, RiskStatus) VALUES (1, '旧文章', '已通过审核');");
            Assert.True(UpdateManager.Instance.ShouldUpgradeV2_0_0_0());

            // The older step runs first and the V2 step second, with the user to store; afterwards
            // the old article and the user can both be read, and the check log accepts the charge
            // and user columns.
            UpdateManager.Instance.DBUpdate1_1_22_0_To_1_2_0_0();
            UpdateManager.Instance.UpgradeToV2_0_0_0(user);

            Assert.False(UpdateManager.Instance.ShouldUpgradeV2_0_0_0());
            Assert.Equal(new[] { "旧文章" }, ArticleManager.Instance.getAllArticles().Select(a => a.Title));
            Assert.Equal(user.MobileNo, UserManager.Instance.GetUserByMobileNo(user.MobileNo).MobileNo);
            Assert.True(ArticleManager.Instance.InsertArticleCheck(new Article { Title = "新检测", IsCharged = "1", UserId = user.Id }, "已通过审核"));
        }
    }
}
