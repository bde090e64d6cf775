/*
 * Keeps one shared ArticleManager that stores and queries article records in a local SQLite
 * database through Dapper and sends article text to remote checking services over HTTP. Check
 * drives the main path: it reads the text of a Word file and posts it four times (risk check,
 * title analysis, tag extraction, originality). Each post is encrypted with the license RSA public
 * key and a shared AES key. It writes each returned field back to the Article row, then derives a
 * status and appends a row to ArticleCheck. The filter methods build WHERE clauses from optional
 * keyword, date and flag inputs, add the current user's Id from GlobalData, and copy results into
 * ObservableCollections. HintList and RTypeList keep the risk details from the last
 * getRiskCheckStatus call, and the async HTTP path writes its response into GlobalData and stops a
 * progress bar through onStopProgress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Data;
using Dapper;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using YiArticle.Tools;
using YiArticle.Common;
using System.Web;
using JalbeFen.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System.IO;
using System.Windows;
using System.Net;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace JalbeFen.Tools
{
    /// <summary>
    /// Process-wide singleton reached through Instance; it combines database access, the check
    /// workflow and the HTTP transport, so a call from Check ends up touching all three regions
    /// below.
    /// </summary>
    public class ArticleManager
    {
        /// <summary>
        /// Read once from GlobalData in the constructor; every database method opens its own new
        /// SQLiteConnection with this string rather than sharing one connection.
        /// </summary>
        private string connectString;
        /// <summary>
        /// Generator built with argument 1 and used by getArticleId for Article ids;
        /// InsertArticleCheck draws its ids from the separate YiArticle.Tools.IdWorker.Instance
        /// instead.
        /// </summary>
        private IdWorker idworker;
        /// <summary>
        /// Ends in "UserId=" so callers append the current user's Id straight after it;
        /// getArticleById then appends further AND conditions to the same string.
        /// </summary>
        private string defautSql;
        /// <summary>
        /// Overwritten by getRiskCheckStatus on every call, so it reflects whichever article was
        /// evaluated most recently, not a particular one.
        /// </summary>
        private List<Violation> hintList;
        /// <summary>
        /// Set alongside hintList from the same ArticleCheckResult, so the two always come from the
        /// same evaluation.
        /// </summary>
        private List<int> rTypeList;
        #region 异步检测使用
        /// <summary>
        /// Callback type that receives the waiting window to close; the field below holds the
        /// handler supplied from outside.
        /// </summary>
        public delegate void CloseWaitingWindow(Window win);       

        public CloseWaitingWindow onCloseWaitingWindows;
        public Window waitingWindow;

        /// <summary>
        /// When set, its Dispatcher is used to run onStopProgress on the UI thread after the
        /// asynchronous request finishes or fails; when null the async path gives no UI signal.
        /// </summary>
        public ProgressBar bar;
        /// <summary>
        /// Parameterless callback invoked through bar.Dispatcher.BeginInvoke from the asynchronous
        /// HTTP callbacks.
        /// </summary>
        public delegate void StopProgress();
        public StopProgress onStopProgress;

        #endregion

        /// <summary>
        /// Private so that Instance is the only way to get an object; the connection string is
        /// captured here, so later changes to GlobalData.SqliteConnectionString are not seen by the
        /// existing instance.
        /// </summary>
        private ArticleManager() {
            connectString = GlobalData.Instance.SqliteConnectionString;
            idworker = new IdWorker(1);
            defautSql = "select * from Article where UserId=";
        }

        #region 单例
        /// <summary>
        /// Created lazily on the first read of Instance and never replaced afterwards.
        /// </summary>
        private static ArticleManager instance = null;
        /// <summary>
        /// Lock object used only by the Instance getter to serialise first-time creation.
        /// </summary>
        private static readonly object padlock = new object();

        /// <summary>
        /// Double-checked locking: the outer test skips the lock once the instance exists, and the
        /// inner test stops two threads that both passed the outer test from each creating an
        /// object.
        /// </summary>
        public static ArticleManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get  //获取单例时这样写
            {
                if (instance == null)
                {
                    lock (padlock)
                    {
                        // Re-tested under the lock because another thread may have finished
                        // creating the instance while this one waited for padlock.
                        if (instance == null)
                        {
                            instance = new ArticleManager();
                        }
                    }
                }
                return instance;
            }
        }

        #endregion

        #region 数据库操作
        /// <summary>
        /// 插入文章
        /// </summary>
        /// <param name="article"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int InsertArticle(Article article)
        {
            // Dapper opens the closed connection for the call itself; any database error
            // propagates to the caller, and the caller must already have set article.Id, for
            // example from getArticleId.
            IDbConnection cnn = new SQLiteConnection(connectString);

            // Execute returns the number of rows inserted, 1 on success; Content and IsCharged are
            // not columns of Article, so they are not stored here.
            int i = cnn.Execute("INSERT INTO Article(Id,Title,RiskCheck,OriginalAnalysis,TitleAnalysis,LabelExtract,RiskStatus,EntryDate,FilePath,UserId) VALUES(@Id,@Title,@RiskCheck,@OriginalAnalysis,@TitleAnalysis,@LabelExtract,@RiskStatus,@EntryDate,@FilePath,@UserId)", new { article.Id, article.Title, article.RiskCheck, article.OriginalAnalysis, article.TitleAnalysis, article.LabelExtract, article.RiskStatus, article.EntryDate, article.FilePath, article.UserId });

            return i;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool InsertArticleCheck(Article article, string checkStatus)
        {
            // Appends a history row: the Id is freshly generated each call, so checking the same
            // article again adds another row instead of replacing one.
            IDbConnection cnn = new SQLiteConnection(connectString);

            try
            {
                // RiskStatus comes from checkStatus rather than article.RiskStatus, EntryDate is
                // the current time and FilePath is stored as empty, while Content keeps the full
                // extracted text.
                int i = cnn.Execute("INSERT INTO ArticleCheck(Id,Title,RiskCheck,OriginalAnalysis,TitleAnalysis,LabelExtract,RiskStatus,EntryDate,FilePath,Content,IsCharged,UserId) VALUES(@Id,@Title,@RiskCheck,@OriginalAnalysis,@TitleAnalysis,@LabelExtract,@RiskStatus,@EntryDate,@FilePath,@Content,@IsCharged,@UserId)", new { Id = YiArticle.Tools.IdWorker.Instance.nextId(), article.Title, article.RiskCheck, article.OriginalAnalysis, article.TitleAnalysis, article.LabelExtract, RiskStatus = checkStatus, EntryDate = DateTime.Now, FilePath = "", Content = article.Content, article.IsCharged, article.UserId });
                cnn.Dispose();
                return true;
            }
            catch (Exception ex)
            {
                // Any insert error is logged and reported only through the false return value;
                // Check does not read that value.
                LogManager.WriteLog(LogFile.Error, "插入检测记录ArticleCheck出错：" + ex.Message);
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int UpdateArticleRiskCheck(Article article)
        {
            // Dapper binds @RiskCheck, @Id and @UserId from the article's properties; the return
            // is the number of rows changed, 0 when no row has that Id for that user.
            IDbConnection cnn = new SQLiteConnection(connectString);

            int i = cnn.Execute("Update Article set RiskCheck=@RiskCheck where Id=@Id AND UserId=@UserId", article);

            return i;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int UpdateArticleOriginalAnalysis(Article article)
        {
            // Same pattern as UpdateArticleRiskCheck, writing only the originality result column.
            IDbConnection cnn = new SQLiteConnection(connectString);

            int i = cnn.Execute("Update Article set OriginalAnalysis=@OriginalAnalysis where Id=@Id AND UserId=@UserId", article);

            return i;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int UpdateArticleTitleAnalysis(Article article)
        {
            // Same pattern, writing only the title analysis result column.
            IDbConnection cnn = new SQLiteConnection(connectString);

            int i = cnn.Execute("Update Article set TitleAnalysis=@TitleAnalysis where Id=@Id AND UserId=@UserId", article);

            return i;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int UpdateArticleLabelExtract(Article article)
        {
            // Same pattern, writing only the label extraction result column.
            IDbConnection cnn = new SQLiteConnection(connectString);

            int i = cnn.Execute("Update Article set LabelExtract=@LabelExtract where Id=@Id AND UserId=@UserId", article);

            return i;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int UpdateArticleCheckStatus(Article article)
        {
            // Writes status and EntryDate together, which is why every caller in Check sets
            // EntryDate to DateTime.Now just before calling.
            IDbConnection cnn = new SQLiteConnection(connectString);

            int i = cnn.Execute("Update Article set RiskStatus=@RiskStatus,EntryDate=@EntryDate where Id=@Id AND UserId=@UserId", article);

            return i;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal: a title fragment
        /// O'Neil becomes O''Neil. A null stays null, and concatenating null adds nothing to the
        /// string.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        
        /// <summary>
        /// Builds a query on the Article table from three optional filters joined with AND and
        /// always scoped to the current user; likeWords must not be null because Replace is called
        /// on it first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObservableCollection<Article> getFilteredArticles(string likeWords, string startDate, string endDate)
        {
            // Turns each % into /% so that, with ESCAPE '/' below, a percent sign typed by the
            // user matches literally: "50%" becomes LIKE '%50/%%'.
            likeWords = likeWords.Replace("%", "/%");
            //关键字和时间范围可选填
            string whereClause = "";
            // IsNullOrWhiteSpace means a keyword of only spaces adds no title filter.
            if (!String.IsNullOrWhiteSpace(likeWords))
            {
                whereClause = " Where title like '%" + EscapeSqlValue(likeWords) + "%' ESCAPE '/' " ;
            }

            // The start date is embedded as a quoted text literal, so the comparison follows how
            // entrydate values are stored in the table.
            if (!String.IsNullOrWhiteSpace(startDate))
            {
                // Each filter checks whether a clause already exists to choose between starting
                // with " Where" and continuing with " AND".
                if (whereClause != "")
                {
                    whereClause = whereClause + " AND entrydate>='" + EscapeSqlValue(startDate) + "' ";
                }
                else
                {
                    whereClause = " Where entrydate>='" + EscapeSqlValue(startDate) + "' ";
                }
            }

            // The end bound uses <=, so it is inclusive like the start bound.
            if (!String.IsNullOrWhiteSpace(endDate))
            {
                if (whereClause != "")
                {
                    whereClause = whereClause + " AND entrydate<='" + EscapeSqlValue(endDate) + "' ";
                }
                else
                {
                    whereClause = " Where entrydate<='" + EscapeSqlValue(endDate) + "' ";
                }
            }

            string sqlQuery = "";
            // With no filters the default per-user query is used; otherwise the user condition is
            // appended after the filters. Example: keyword "abc" and user Id 5 give "select * from
            // Article Where title like '%abc%' ESCAPE '/'  AND UserId=5".
            if (whereClause == "")
            {
                sqlQuery = this.defautSql + GlobalData.Instance.CurrentUser.Id;
            }
            else
            {
                sqlQuery = "select * from Article" + whereClause + " AND UserId=" + GlobalData.Instance.CurrentUser.Id;
            }

            // A failed query yields null from getArticles, which getItems turns into an empty
            // collection.
            return getItems(sqlQuery);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObservableCollection<Article> getAllArticles()
        {
            // Same per-user query as the no-filter case of getFilteredArticles.
            string sqlQuery = this.defautSql + GlobalData.Instance.CurrentUser.Id;

            return getItems(sqlQuery);
        }
        //收费的时候，生成的文档记录的表
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObservableCollection<ArticleCheck> getFilteredArticleChecks(string likeWords, string startDate, string endDate, string IsCharged)
        {
            // Same percent rewrite as in getFilteredArticles, paired with ESCAPE '/' in the LIKE
            // clause.
            likeWords = likeWords.Replace("%", "/%");
            //关键字和时间范围可选填
            string whereClause = "";
            if (!String.IsNullOrWhiteSpace(likeWords))
            {
                whereClause = " Where title like '%" + EscapeSqlValue(likeWords) + "%' ESCAPE '/' ";
            }

            if (!String.IsNullOrWhiteSpace(startDate))
            {
                if (whereClause != "")
                {
                    whereClause = whereClause + " AND entrydate>='" + EscapeSqlValue(startDate) + "' ";
                }
                else
                {
                    whereClause = " Where entrydate>='" + EscapeSqlValue(startDate) + "' ";
                }
            }

            if (!String.IsNullOrWhiteSpace(endDate))
            {
                if (whereClause != "")
                {
                    whereClause = whereClause + " AND entrydate<='" + EscapeSqlValue(endDate) + "' ";
                }
                else
                {
                    whereClause = " Where entrydate<='" + EscapeSqlValue(endDate) + "' ";
                }
            }

            // IsNullOrEmpty rather than IsNullOrWhiteSpace, so a whitespace-only flag still adds a
            // condition; Check writes the values "1" and "0" into IsCharged.
            if (!String.IsNullOrEmpty(IsCharged))
            {
                if (whereClause != "")
                {
                    whereClause = whereClause + " AND IsCharged='"+ EscapeSqlValue(IsCharged) + "' ";
                }
                else
                {
                    whereClause = " Where IsCharged='" + EscapeSqlValue(IsCharged) + "' ";
                }                
            }

            // The clause is passed without a user condition; an empty string here makes
            // getArticleChecks use its default ordering.
            var items = getArticleChecks(whereClause, "");
            // A null result from a failed query becomes an empty collection.
            return ConvertToObservableCollectionArticleCheck(items);
        }

        //导出记录的时候，查询是可以按照检测结果进行筛选的
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObservableCollection<ArticleCheckExport> getFilteredArticleCheckExport(string likeWords, string startDate, string endDate, string RiskStatus)
        {
            //关键字和时间范围可选填
            string whereClause = "";

            if (!String.IsNullOrWhiteSpace(likeWords))
            {
                whereClause = " Where title like '%" + EscapeSqlValue(likeWords) + "%' ESCAPE '/' ";
            }

            if (!String.IsNullOrWhiteSpace(startDate))
            {
                if (whereClause != "")
                {
                    whereClause = whereClause + " AND entrydate>='" + EscapeSqlValue(startDate) + "' ";
                }
                else
                {
                    whereClause = " Where entrydate>='" + EscapeSqlValue(startDate) + "' ";
                }
            }

            if (!String.IsNullOrWhiteSpace(endDate))
            {
                if (whereClause != "")
                {
                    whereClause = whereClause + " AND entrydate<='" + EscapeSqlValue(endDate) + "' ";
                }
                else
                {
                    whereClause = " Where entrydate<='" + EscapeSqlValue(endDate) + "' ";
                }
            }            

            // The status is compared by exact string equality, for example against values such as
            // "正常" or "违规" that getRiskCheckStatus produces.
            if (!String.IsNullOrEmpty(RiskStatus))
            {
                if (whereClause != "")
                {
                    whereClause = whereClause + " AND RiskStatus='" + EscapeSqlValue(RiskStatus) + "' ";
                }
                else
                {
                    whereClause = " Where RiskStatus='" + EscapeSqlValue(RiskStatus) + "' ";
                }
            }

            // Rows whose status is '待审核' are excluded in every case, so after this block
            // whereClause always contains a Where.
            if (whereClause == "")
            {
                whereClause = " Where RiskStatus != '待审核' ";
            }
            else
            {
                whereClause += " AND RiskStatus != '待审核' ";
            }

            var sqlQuery = "";

            if (whereClause == "")
            {
                sqlQuery = this.defautSql + "'" + GlobalData.Instance.CurrentUser.Id + "'";
            }
            else
            {
                // The user Id is written as a quoted literal here, whereas getFilteredArticles
                // appends it unquoted.
                sqlQuery = "select * from Article" + whereClause + " AND UserId='" + GlobalData.Instance.CurrentUser.Id + "'";
            }

            // Returns null on a database error, which ConvertArticleToCheckExport turns into an
            // empty collection.
            var items = getArticles(sqlQuery);
            return ConvertArticleToCheckExport(items);
        }

        /// <summary>
        /// whereClause must be empty or start with "Where"; orderBy, when given, replaces the whole
        /// default clause and so must contain the ORDER BY keyword itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ArticleCheck> getArticleChecks(string whereClause, string orderBy)
        {
            //ArticleCheck tableName="ArticleCheck"
            string selectClause = "Select * from ArticleCheck ";

            var orderByClause = "";

            if (string.IsNullOrEmpty(orderBy))
            {
                // Default ordering puts the newest history rows first.
                orderByClause = " ORDER BY EntryDate DESC";
            }
            else
            {
                orderByClause = orderBy;
            }

            //每次查询加上条件，UserId='当前登录用户的UserId'
            var sqlQuery = "";

            // Only an exact empty string takes this branch. A null whereClause goes to the other
            // branch and produces a clause that starts with AND, which fails and returns null.
            // Example: "" with user Id 5 gives "Select * from ArticleCheck  Where UserId='5'
            // ORDER BY EntryDate DESC".
            if (whereClause == "")
            {
                sqlQuery = selectClause + " Where UserId='" + GlobalData.Instance.CurrentUser.Id + "' " + orderByClause;
            }
            else
            {
                sqlQuery = selectClause + " " + whereClause + " AND UserId='" + GlobalData.Instance.CurrentUser.Id + "' " + orderByClause;
            }

            try
            {
                using (IDbConnection cnn = new SQLiteConnection(connectString))
                {
                    // Dapper's Query buffers its results by default, so the rows are fully read
                    // before the using block disposes the connection.
                    return cnn.Query<ArticleCheck>(sqlQuery);
                }
            }
            catch (Exception ex)
            {
                // Any SQL or connection error is logged and turned into a null result, which the
                // callers convert to an empty collection.
                LogManager.WriteMethodExceptionLog("Try to get item selectClause=", "getArticleChecks", ex);
                return null;

            }
        }

        /// <summary>
        /// Copies each row into a new ArticleCheck for binding; Content is not copied, so items in
        /// the returned collection carry no article text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ObservableCollection<ArticleCheck> ConvertToObservableCollectionArticleCheck(IEnumerable<ArticleCheck> items)
        {
            var list = new ObservableCollection<ArticleCheck>();
            if (items == null)
            {
                return list;
            }

            foreach (var x in items)
            {
                ArticleCheck article = new ArticleCheck();
                article.Id = x.Id;
                article.Title = x.Title;
                article.RiskCheck = x.RiskCheck;
                article.OriginalAnalysis = x.OriginalAnalysis;
                article.TitleAnalysis = x.TitleAnalysis;
                article.LabelExtract = x.LabelExtract;
                article.RiskStatus = x.RiskStatus;
                article.FilePath = x.FilePath;
                article.EntryDate = x.EntryDate;
                article.IsCharged = x.IsCharged;
                article.UserId = x.UserId;
                
                list.Add(article);
            }

            return list;
        }

        /// <summary>
        /// Runs whatever SQL text it is given; a failed query gives an empty collection instead of
        /// an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObservableCollection<Article> getItems(string sql)
        {
            IEnumerable<Article> items = getArticles(sql);
            return ConvertToObservableCollection(items);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Article getArticleById(long id)
        {
            // Example: id 42 for user Id 5 gives "select * from Article where UserId=5 AND Id=42".
            var whereClause = " AND Id=" + id.ToString();
            var sql = this.defautSql + GlobalData.Instance.CurrentUser.Id + whereClause;

            IEnumerable<Article> items = getArticles(sql);

            // Null both when the query failed and when no row matched.
            return items == null ? null : items.FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Article> getArticles(string sql)
        {
            try
            {
                using (IDbConnection cnn = new SQLiteConnection(connectString))
                {
                    // Buffered by Dapper's default, so the returned sequence stays usable after
                    // the connection is disposed; an error returns null instead.
                    return cnn.Query<Article>(sql);
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteMethodExceptionLog("Try to get item sql=", "getArticles", ex);
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long getArticleId()
        {
            // Each call yields a new id from the generator created in the constructor.
            return idworker.nextId();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int RemoveArticleById(long Id)
        {
            // The delete matches on Id alone, without the UserId condition used by the query
            // methods.
            string sql = "DELETE FROM Article WHERE Id=" + Id.ToString();

            return RemoveArticle(sql);
        }

        /// <summary>
        /// Executes any statement passed in and returns the affected row count; errors are not
        /// caught and reach the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int RemoveArticle(string sql)
        {

            using (IDbConnection cnn = new SQLiteConnection(connectString))
            {
                return cnn.Execute(sql);
            }

        }

        /// <summary>
        /// Wraps rows for binding: IdentityCode is taken from GlobalData rather than the row, and
        /// Content and IsCharged are not copied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ObservableCollection<Article> ConvertToObservableCollection(IEnumerable<Article> items)
        {
            var list = new ObservableCollection<Article>();
            if (items == null)
            {
                return list;
            }

            foreach (var x in items)
            {
                Article article = new Article();
                article.Id = x.Id;
                article.Title = x.Title;
                article.RiskCheck = x.RiskCheck;
                article.OriginalAnalysis = x.OriginalAnalysis;
                article.TitleAnalysis = x.TitleAnalysis;
                article.LabelExtract = x.LabelExtract;
                article.RiskStatus = x.RiskStatus;
                article.FilePath = x.FilePath;
                article.IdentityCode = GlobalData.Instance.IdentityCode;
                article.EntryDate = x.EntryDate;
                article.UserId = x.UserId;
                // The result helper and the article point to each other, so the helper reads the
                // copy's RiskCheck, TitleAnalysis, LabelExtract and OriginalAnalysis when asked
                // for parsed values.
                ArticleCheckResult acr = new ArticleCheckResult();
                acr.CurrentArticle = article;
                article.ArticleCheckResult = acr;
                list.Add(article);
            }

            return list;
        }

        /// <summary>
        /// Copies each row into an export object and fills in the scores and descriptions parsed
        /// from its stored result fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ObservableCollection<ArticleCheckExport> ConvertArticleToCheckExport(IEnumerable<Article> items)
        {
            var list = new ObservableCollection<ArticleCheckExport>();
            if (items == null)
            {
                return list;
            }

            foreach (var x in items)
            {
                ArticleCheckExport article = new ArticleCheckExport();
                article.Id = x.Id;
                article.Title = x.Title;
                article.RiskCheck = x.RiskCheck;
                article.OriginalAnalysis = x.OriginalAnalysis;
                article.TitleAnalysis = x.TitleAnalysis;
                article.LabelExtract = x.LabelExtract;
                article.RiskStatus = x.RiskStatus;
                article.FilePath = x.FilePath;
                article.EntryDate = x.EntryDate;
                article.UserId = x.UserId;
                ArticleCheckResult acr = new ArticleCheckResult();
                // The helper is pointed at the source row x rather than the new export object, so
                // parsing reads the database values directly.
                acr.CurrentArticle = x;
                article.ArticleCheckResult = acr;
                // The V2 scores are divided by 100 as doubles: a raw value of 8650 becomes 86.5.
                article.OriginTotalScore = acr.getOriginTotalScoreV2()/100d;
                article.BaiduOriginalScore = acr.getBaiduOriginScoreV2()/100d;
                article.SougouOriginalScore = acr.getSougouOriginScoreV2()/100d;
                article.Original360Score = acr.get360OriginScoreV2()/100d;
                article.DayuOriginalScore = acr.getDayuOriginScore()/100d;
                // Category, tags, forbidden title words, emotion, risk hints and title section are
                // all text produced by the same helper from the stored results.
                article.ArticleCategory = acr.getAnalysisTitleCategory();
                article.ArticleLabels = acr.getArticleTags();
                article.TitleForbiddenWords = acr.getAnalysisTitleHints();
                article.EmotionDescription = acr.getAnalysisTitleEmotion();
                article.ContentRiskHints = acr.getRiskCheckDetailDescription();
                article.TitleSection = acr.getAnalysisTitleSection();
                list.Add(article);
            }

            return list;
        }

        #endregion

        #region 文章检测相关方法
        /// <summary>
        /// 依次进行违规检测、标题分析、标签提取和原创检测，并保存检测记录
        /// </summary>
        /// <param name="article">要检测的文章</param>
        /// <param name="checkBatch">当前检测批次</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Check(Article article, CheckBatch checkBatch)
        {
            // Any exception anywhere in the sequence lands in the catch below, which marks the
            // article "服务异常" in the database.
            try
            {
                string docContent = GetWordContent(article, checkBatch);
                // Null means the Word file could not be read. The status is changed only in
                // memory: no database update and no ArticleCheck row happen on this path.
                if (docContent == null)
                {
                    article.RiskStatus = "服务异常";
                    return;
                }
                article.Content = docContent;

                // Each Encrypt method returns either the server's article or, after an empty
                // response or an error, the input article itself. In the second case this copy
                // writes back the unchanged RiskCheck.
                Article articleToPost = CheckRiskEncrypt(docContent, article);
                if (articleToPost != null)
                {
                    article.RiskCheck = articleToPost.RiskCheck;
                    Instance.UpdateArticleRiskCheck(article);
                }

                // Same step for title analysis; the article passed in now carries the risk result
                // from the step above, and CopyArticleJson includes it in the request.
                articleToPost = AnalysisTitleEncrypt(docContent, article);
                if (articleToPost != null)
                {
                    article.TitleAnalysis = articleToPost.TitleAnalysis;
                    Instance.UpdateArticleTitleAnalysis(article);
                }

                articleToPost = ExtractTagEncrypt(docContent, article);
                if (articleToPost != null)
                {
                    article.LabelExtract = articleToPost.LabelExtract;
                    Instance.UpdateArticleLabelExtract(article);
                }

                // The charging decision is made only inside this originality block, after all four
                // results have been stored.
                articleToPost = CheckOriginalityEncrypt(docContent, article);
                if (articleToPost != null)
                {
                    article.OriginalAnalysis = articleToPost.OriginalAnalysis;
                    Instance.UpdateArticleOriginalAnalysis(article);

                    // Each stored result string is reduced to its code so that the four checks can
                    // be judged together.
                    string riskCode = ArticleCheckResult.Instance.getResultCode(article.RiskCheck);
                    string titleCode = ArticleCheckResult.Instance.getResultCode(article.TitleAnalysis);
                    string labelCode = ArticleCheckResult.Instance.getResultCode(article.LabelExtract);
                    string originalCode = ArticleCheckResult.Instance.getResultCode(article.OriginalAnalysis);

                    // The article counts as fully checked only when all four codes are "1" or
                    // "-7"; any other code in any one of them sends it to the failure branch.
                    if ((riskCode == "1" || riskCode == "-7")
                        && (titleCode == "1" || titleCode == "-7")
                        && (labelCode == "1" || labelCode == "-7")
                        && (originalCode == "1" || originalCode == "-7"))
                    {
                        article.IsCharged = "1";
                        // The status is derived from the risk result alone, and the same status is
                        // written both to the Article row and to the new history row.
                        article.RiskStatus = Instance.getRiskCheckStatus(article);
                        article.EntryDate = DateTime.Now;
                        Instance.UpdateArticleCheckStatus(article);
                        Instance.InsertArticleCheck(article, article.RiskStatus);
                    }
                    else
                    {
                        //检测未全部成功，不计费，最多重新检测3次
                        article.IsCharged = "0";
                        // Even on failure the derived status is saved to Article, but the history
                        // row records "检测失败" instead of that status.
                        article.RiskStatus = Instance.getRiskCheckStatus(article);
                        article.EntryDate = DateTime.Now;
                        Instance.UpdateArticleCheckStatus(article);
                        Instance.InsertArticleCheck(article, "检测失败");
                        // Counted once per failed pass, so retries of the same article raise the
                        // batch counter again.
                        checkBatch.RecheckCount++;

                        // With ReCheckCount starting at 0, the retries run at counts 1, 2 and 3.
                        // An article that keeps failing is therefore checked four times and gets
                        // four "检测失败" history rows.
                        if (article.IsCharged == "0" && article.ReCheckCount < 3)
                        {
                            article.ReCheckCount++;
                            string title = article.Title;
                            LogManager.WriteMethodLog(title, "重新检测第" + article.ReCheckCount.ToString() + "次");
                            // The recursive call re-reads the file and repeats all four requests
                            // from scratch.
                            Check(article, checkBatch);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The whole article, including its extracted content, is serialized into the log
                // before the status is set to "服务异常" and saved.
                string articleText = JsonConvert.SerializeObject(article);
                LogManager.WriteMethodExceptionLog(articleText, "文章检测出错", ex);
                article.RiskStatus = "服务异常";
                Instance.UpdateArticleCheckStatus(article);
            }
        }

        /// <summary>
        /// Holds the violation list of the last article passed to getRiskCheckStatus; the field is
        /// shared by all callers of the singleton.
        /// </summary>
        public List<Violation> HintList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return hintList; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { hintList = value; }
        }

        /// <summary>
        /// Holds the risk type list from the same evaluation as HintList.
        /// </summary>
        public List<int> RTypeList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return rTypeList; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { rTypeList = value; }
        }

        /// <summary>
        /// 根据文章的检测结果判断文章是否需要计费
        /// </summary>
        /// <param name="article">验签过的文章</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getRiskCheckStatus(Article article)
        {
            //违规检测结果是有结果，则认为接口检测已经返回，结果分成两类，未通过审核和已通过审核，只有已通过审核的文章才可以进行下一步的检测，未通过审核的文章，不收费。
            string code = ArticleCheckResult.Instance.getResultCode(article.RiskCheck);

            // Stored into HintList and RTypeList as a side effect before the status is decided.
            List<Violation> hints = article.ArticleCheckResult.getRiskCheckDetails();
            HintList = hints;
            RTypeList = article.ArticleCheckResult.getRiskCheckRtype();

            if (hints == null)
            {
                //判断是否是未通过审核的情况
                if (code == "1" || code == "-7")
                {
                    return "正常";
                }
                else
                {
                    return "服务异常";
                }
            }
            else
            {
                if (hints.Count > 0)
                {
                    return "违规";
                }
                else
                {
                    if (code == "1" || code == "-7")
                    {
                        return "正常";
                    }
                    else
                    {
                        return "服务异常";
                    }
                }
            }
        }

        /// <summary>
        /// Copies the fields that are sent to the checking services, including Content. Both
        /// objects must already hold their four ApiResult sub-objects, because only their members
        /// are assigned here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArticleJson CopyArticleJson(Article article)
        {
            ArticleJson json = new ArticleJson();
            json.Id = article.Id;
            json.Title = article.Title;
            json.Content = article.Content;
            json.EntryDate = article.EntryDate;
            json.FilePath = article.FilePath;
            json.RiskCheck = article.RiskCheck;
            json.TitleAnalysis = article.TitleAnalysis;
            json.LabelExtract = article.LabelExtract;
            json.OriginalAnalysis = article.OriginalAnalysis;
            json.IdentityCode = article.IdentityCode;
            json.MobileNo = article.MobileNo;
            json.UserId = article.UserId;
            // Code, Msg and Data are copied one by one into the existing sub-object rather than
            // replacing it.
            json.RiskCheckApiResult.Code = article.RiskCheckApiResult.Code;
            json.RiskCheckApiResult.Msg = article.RiskCheckApiResult.Msg;
            json.RiskCheckApiResult.Data = article.RiskCheckApiResult.Data;

            json.LabelExtractApiResult.Code = article.LabelExtractApiResult.Code;
            json.LabelExtractApiResult.Msg = article.LabelExtractApiResult.Msg;
            json.LabelExtractApiResult.Data = article.LabelExtractApiResult.Data;

            json.OriginalAnalysisApiResult.Code = article.OriginalAnalysisApiResult.Code;
            json.OriginalAnalysisApiResult.Msg = article.OriginalAnalysisApiResult.Msg;
            json.OriginalAnalysisApiResult.Data = article.OriginalAnalysisApiResult.Data;

            json.TitleAnalysisApiResult.Code = article.TitleAnalysisApiResult.Code;
            json.TitleAnalysisApiResult.Msg = article.TitleAnalysisApiResult.Msg;
            json.TitleAnalysisApiResult.Data = article.TitleAnalysisApiResult.Data;

            return json;
        }

        /// <summary>
        /// Produces a new Article with the same fields as CopyArticleJson copies; RiskStatus,
        /// IsCharged and ReCheckCount are not carried over.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Article CopyArticle(Article article)
        {
            Article a = new Article();
            a.Id = article.Id;
            a.Title = article.Title;
            a.Content = article.Content;
            a.EntryDate = article.EntryDate;
            a.FilePath = article.FilePath;
            a.RiskCheck = article.RiskCheck;
            a.TitleAnalysis = article.TitleAnalysis;
            a.LabelExtract = article.LabelExtract;
            a.OriginalAnalysis = article.OriginalAnalysis;
            a.IdentityCode = article.IdentityCode;
            a.MobileNo = article.MobileNo;
            a.UserId = article.UserId;
            a.RiskCheckApiResult.Code = article.RiskCheckApiResult.Code;
            a.RiskCheckApiResult.Msg = article.RiskCheckApiResult.Msg;
            a.RiskCheckApiResult.Data = article.RiskCheckApiResult.Data;

            a.LabelExtractApiResult.Code = article.LabelExtractApiResult.Code;
            a.LabelExtractApiResult.Msg = article.LabelExtractApiResult.Msg;
            a.LabelExtractApiResult.Data = article.LabelExtractApiResult.Data;

            a.OriginalAnalysisApiResult.Code = article.OriginalAnalysisApiResult.Code;
            a.OriginalAnalysisApiResult.Msg = article.OriginalAnalysisApiResult.Msg;
            a.OriginalAnalysisApiResult.Data = article.OriginalAnalysisApiResult.Data;

            a.TitleAnalysisApiResult.Code = article.TitleAnalysisApiResult.Code;
            a.TitleAnalysisApiResult.Msg = article.TitleAnalysisApiResult.Msg;
            a.TitleAnalysisApiResult.Data = article.TitleAnalysisApiResult.Data;

            return a;
        }

        /// <summary>
        /// Unencrypted variant: posts the camel-case JSON directly, returns null on an empty
        /// response, and lets exceptions from HttpPost reach the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Article CheckRisk0(string docContent, Article article)
        {
            article.Content = docContent;
            var articleJson = CopyArticleJson(article);
            string resultString = HttpPost(GlobalData.Instance.ArticleApiCheckRiskUrl, SerializeObject(articleJson));
            if (string.IsNullOrEmpty(resultString))
            {
                return null;
            }
            Article resultArticle = JsonConvert.DeserializeObject<Article>(resultString);
            return resultArticle;
        }

        /// <summary>
        /// Request format: the camel-case JSON is RSA-encrypted with the license public key into
        /// the form field "bodyData". The AES key is RSA-encrypted into "data", and the response is
        /// AES-decrypted with that same key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Article CheckRiskEncrypt(string docContent, Article article)
        {
            article.Content = docContent;
            Article resultArticle = null;
            string resultString = "";
            string riskCheck = "";
            ApiResult apiResult = new ApiResult(1, "", "");
            try
            {
                var articleJson = CopyArticleJson(article);

                string paramString = Instance.SerializeObject(articleJson);
                RSACryptoService2 rsacryptoService = new RSACryptoService2(null, LicenseManager.Instance.PublicKey);
                string paramStringEncrypt = rsacryptoService.Encrypt(paramString);
                // Both the field name and the encrypted value are URL-encoded as UTF-8, because
                // the body is sent as application/x-www-form-urlencoded.
                string postData = HttpUtility.UrlEncode("bodyData", Encoding.UTF8) + "=" + HttpUtility.UrlEncode(paramStringEncrypt, Encoding.UTF8);
                string paramAESKey = rsacryptoService.Encrypt(GlobalData.Instance.AesKey);
                postData = postData + "&" + HttpUtility.UrlEncode("data", Encoding.UTF8) + "=" + HttpUtility.UrlEncode(paramAESKey, Encoding.UTF8);
                // HttpPostEncrypt returns "" on any transport failure, so network and HTTP errors
                // arrive in the empty-result branch below instead of as exceptions.
                resultString = HttpPostEncrypt(GlobalData.Instance.ArticleApiCheckRiskUrl, postData);
                if (string.IsNullOrEmpty(resultString))
                {
                    LogManager.WriteMethodLog(article.Title, "检测网络错误");
                    apiResult.Code = -1;
                    apiResult.Msg = "检测失败，平台网络无法连接请稍候重试";
                    apiResult.Data = "";
                    article.RiskCheckApiResult = apiResult;
                }
                else
                {
                    // A response that fails to decrypt or deserialize throws and is handled by the
                    // catch block, which marks the call as failed.
                    string resultStringDecrypt = RSACryptoService2.AesDecrypt(resultString, GlobalData.Instance.AesKey);

                    resultArticle = JsonConvert.DeserializeObject<Article>(resultStringDecrypt);

                    riskCheck = resultArticle.RiskCheck;
                    var code = ArticleCheckResult.Instance.getResultCode(riskCheck);
                    var msg = ArticleCheckResult.Instance.getResultMsg(riskCheck);
                    // Any code other than "1" and "-7" is recorded as -1 with the generic network
                    // message and empty Data, whatever the server actually returned.
                    if (code != "1" && code != "-7")
                    {
                        apiResult.Code = -1;
                        apiResult.Msg = "检测失败，平台网络无法连接请稍候重试";
                        apiResult.Data = "";
                    }
                    else
                    {
                        apiResult.Code = 1;
                        apiResult.Msg = "成功";
                        apiResult.Data = riskCheck;
                    }
                    resultArticle.RiskCheckApiResult = apiResult;
                    // The returned object is the server's article, not the input, and Check copies
                    // only RiskCheck back from it.
                    return resultArticle;
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteMethodExceptionLog(resultString, "检测网络错误", ex);
                apiResult.Code = -1;
                apiResult.Msg = "检测失败，平台网络无法连接请稍候重试";
                apiResult.Data = "";
                article.RiskCheckApiResult = apiResult;
            }
            
            // Reached after an empty response or an exception: the input article is returned with
            // its failure ApiResult attached and its RiskCheck unchanged.
            return article;
        }

        /// <summary>
        /// Same request and response scheme as CheckRiskEncrypt, sent to the title analysis URL and
        /// filling TitleAnalysis and TitleAnalysisApiResult; an empty response is not logged here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Article AnalysisTitleEncrypt(string docContent, Article article)
        {
            article.Content = docContent;
            Article resultArticle = null;
            string resultString = "";
            string titleAnalysis = "";
            ApiResult apiResult = new ApiResult(1, "", "");
            try
            {
                var articleJson = CopyArticleJson(article);

                string paramString = Instance.SerializeObject(articleJson);
                RSACryptoService2 rsacryptoService = new RSACryptoService2(null, LicenseManager.Instance.PublicKey);
                string paramStringEncrypt = rsacryptoService.Encrypt(paramString);
                string postData = HttpUtility.UrlEncode("bodyData", Encoding.UTF8) + "=" + HttpUtility.UrlEncode(paramStringEncrypt, Encoding.UTF8);
                string paramAESKey = rsacryptoService.Encrypt(GlobalData.Instance.AesKey);
                postData = postData + "&" + HttpUtility.UrlEncode("data", Encoding.UTF8) + "=" + HttpUtility.UrlEncode(paramAESKey, Encoding.UTF8);
                resultString = HttpPostEncrypt(GlobalData.Instance.ArticleApiAnalysisTitleUrl, postData);
                if (string.IsNullOrEmpty(resultString))
                {
                    apiResult.Code = -1;
                    apiResult.Msg = "检测失败，平台网络无法连接请稍候重试";
                    apiResult.Data = "";
                    article.TitleAnalysisApiResult = apiResult;
                }
                else
                {
                    string resultStringDecrypt = RSACryptoService2.AesDecrypt(resultString, GlobalData.Instance.AesKey);

                    resultArticle = JsonConvert.DeserializeObject<Article>(resultStringDecrypt);

                    titleAnalysis = resultArticle.TitleAnalysis;
                    var code = ArticleCheckResult.Instance.getResultCode(titleAnalysis);
                    var msg = ArticleCheckResult.Instance.getResultMsg(titleAnalysis);
                    if (code != "1" && code != "-7")
                    {
                        apiResult.Code = -1;
                        apiResult.Msg = "检测失败，平台网络无法连接请稍候重试";
                        apiResult.Data = "";
                    }
                    else
                    {
                        apiResult.Code = 1;
                        apiResult.Msg = "成功";
                        apiResult.Data = titleAnalysis;
                    }
                    // Check copies only TitleAnalysis from this returned object back onto its own
                    // article.
                    resultArticle.TitleAnalysisApiResult = apiResult;
                    return resultArticle;
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteMethodExceptionLog(resultString, "标题分析错误:", ex);
                apiResult.Code = -1;
                apiResult.Msg = "检测失败，平台网络无法连接请稍候重试";
                apiResult.Data = "";
                article.TitleAnalysisApiResult = apiResult;
            }
            
            // On failure the input article comes back, so Check writes its existing TitleAnalysis
            // back unchanged.
            return article;
        }

        /// <summary>
        /// Same scheme again, sent to the tag extraction URL and filling LabelExtract and
        /// LabelExtractApiResult.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Article ExtractTagEncrypt(string docContent, Article article)
        {
            article.Content = docContent;
            Article resultArticle = null;
            string resultString = "";
            string labelExtract = "";
            ApiResult apiResult = new ApiResult(1, "", "");
            try
            {
                var articleJson = CopyArticleJson(article);

                string paramString = Instance.SerializeObject(articleJson);
                RSACryptoService2 rsacryptoService = new RSACryptoService2(null, LicenseManager.Instance.PublicKey);
                string paramStringEncrypt = rsacryptoService.Encrypt(paramString);
                string postData = HttpUtility.UrlEncode("bodyData", Encoding.UTF8) + "=" + HttpUtility.UrlEncode(paramStringEncrypt, Encoding.UTF8);
                string paramAESKey = rsacryptoService.Encrypt(GlobalData.Instance.AesKey);
                postData = postData + "&" + HttpUtility.UrlEncode("data", Encoding.UTF8) + "=" + HttpUtility.UrlEncode(paramAESKey, Encoding.UTF8);
                resultString = HttpPostEncrypt(GlobalData.Instance.ArticleApiExtractTagUrl, postData);
                if (string.IsNullOrEmpty(resultString))
                {
                    apiResult.Code = -1;
                    apiResult.Msg = "检测失败，平台网络无法连接请稍候重试";
                    apiResult.Data = "";
                    article.LabelExtractApiResult = apiResult;
                }
                else
                {
                    string resultStringDecrypt = RSACryptoService2.AesDecrypt(resultString, GlobalData.Instance.AesKey);

                    resultArticle = JsonConvert.DeserializeObject<Article>(resultStringDecrypt);

                    labelExtract = resultArticle.LabelExtract;
                    var code = ArticleCheckResult.Instance.getResultCode(labelExtract);
                    var msg = ArticleCheckResult.Instance.getResultMsg(labelExtract);
                    if (code != "1" && code != "-7")
                    {
                        apiResult.Code = -1;
                        apiResult.Msg = "检测失败，平台网络无法连接请稍候重试";
                        apiResult.Data = "";
                    }
                    else
                    {
                        apiResult.Code = 1;
                        apiResult.Msg = "成功";
                        apiResult.Data = labelExtract;
                    }
                    resultArticle.LabelExtractApiResult = apiResult;
                    return resultArticle;
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteMethodExceptionLog(resultString, "文章标签错误:", ex);
                apiResult.Code = -1;
                apiResult.Msg = "检测失败，平台网络无法连接请稍候重试";
                apiResult.Data = "";
                article.LabelExtractApiResult = apiResult;
            }

            // On failure the input article is returned, keeping its previous LabelExtract value.
            return article;
        }

        /// <summary>
        /// Unencrypted originality variant with the same behaviour as CheckRisk0: null on an empty
        /// response, exceptions from HttpPost propagate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Article CheckOriginality0(string docContent, Article article)
        {
            article.Content = docContent;
            var articleJson = CopyArticleJson(article);
            string resultString = HttpPost(GlobalData.Instance.ArticleApiCheckOriginalityUrl, SerializeObject(articleJson));
            if (string.IsNullOrEmpty(resultString))
            {
                return null;
            }
            Article resultArticle = JsonConvert.DeserializeObject<Article>(resultString);
            return resultArticle;
        }

        /// <summary>
        /// Same scheme, sent to the originality URL; its result feeds the final four-code check in
        /// Check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Article CheckOriginalityEncrypt(string docContent, Article article)
        {
            article.Content = docContent;
            Article resultArticle = null;
            string resultString = "";
            string originalAnalysis = "";
            ApiResult apiResult = new ApiResult(1, "", "");
            try
            {
                var articleJson = CopyArticleJson(article);

                string paramString = Instance.SerializeObject(articleJson);
                RSACryptoService2 rsacryptoService = new RSACryptoService2(null, LicenseManager.Instance.PublicKey);
                string paramStringEncrypt = rsacryptoService.Encrypt(paramString);
                string postData = HttpUtility.UrlEncode("bodyData", Encoding.UTF8) + "=" + HttpUtility.UrlEncode(paramStringEncrypt, Encoding.UTF8);
                string paramAESKey = rsacryptoService.Encrypt(GlobalData.Instance.AesKey);
                postData = postData + "&" + HttpUtility.UrlEncode("data", Encoding.UTF8) + "=" + HttpUtility.UrlEncode(paramAESKey, Encoding.UTF8);
                resultString = HttpPostEncrypt(GlobalData.Instance.ArticleApiCheckOriginalityUrl, postData);
                if (string.IsNullOrEmpty(resultString))
                {
                    LogManager.WriteMethodLog(article.Title, "检测网络错误");
                    apiResult.Code = -1;
                    apiResult.Msg = "检测失败，平台网络无法连接请稍候重试";
                    apiResult.Data = "";
                    article.OriginalAnalysisApiResult = apiResult;
                }
                else
                {
                    string resultStringDecrypt = RSACryptoService2.AesDecrypt(resultString, GlobalData.Instance.AesKey);

                    resultArticle = JsonConvert.DeserializeObject<Article>(resultStringDecrypt);

                    originalAnalysis = resultArticle.OriginalAnalysis;
                    var code = ArticleCheckResult.Instance.getResultCode(originalAnalysis);
                    var msg = ArticleCheckResult.Instance.getResultMsg(originalAnalysis);
                    if (code != "1" && code != "-7")
                    {
                        apiResult.Code = -1;
                        apiResult.Msg = "检测失败，平台网络无法连接请稍候重试";
                        apiResult.Data = "";
                    }
                    else
                    {
                        apiResult.Code = 1;
                        apiResult.Msg = "成功";
                        apiResult.Data = originalAnalysis;
                    }
                    resultArticle.OriginalAnalysisApiResult = apiResult;
                    // The server's article is returned; Check takes OriginalAnalysis from it and
                    // then reads all four stored codes.
                    return resultArticle;
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteMethodExceptionLog(resultString, "检测网络错误", ex);
                apiResult.Code = -1;
                apiResult.Msg = "检测失败，平台网络无法连接请稍候重试";
                apiResult.Data = "";
                article.OriginalAnalysisApiResult = apiResult;
            }

            // On failure the unchanged input article comes back, so the stored originality code
            // stays as it was before this call.
            return article;
        }

        /// <summary>
        /// Starts the request and returns null straight away; the response is later written to
        /// GlobalData.Instance.ArticleAsync.OriginalAnalysis by ResponesProcess. There is no await,
        /// so the task is already complete when it is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<Article> CheckOriginalityAsync(string docContent, Article article)
        {
            article.Content = docContent;
            var articleJson = CopyArticleJson(article);
            string s = GlobalData.Instance.ArticleApiCheckOriginalityUrl;
            HttpPostAsync2(s, SerializeObject(articleJson));

            return null;
        }

        /// <summary>
        /// 根据文章的上传路径文件，获取文章的文字内容
        /// </summary>
        /// <param name="article">文章，FilePath为相对程序目录的文件路径</param>
        /// <param name="checkBatch">当前检测批次</param>
        /// <returns>文档字符串</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetWordContent(Article article, CheckBatch checkBatch)
        {
            ///这边为用户本地指定的上传根目录
            string appPath = System.AppDomain.CurrentDomain.BaseDirectory;

            string DocFilePath = appPath + article.FilePath;
            string Content = ""; //新建空字符串，用来向其中填写Word文档内容

            //1.0 打开Word项目
            try
            {
                using (WordprocessingDocument wordprocessingDocument = WordprocessingDocument.Open(DocFilePath, false))
                {
                    //获取MainDocumentPart的文本，用Body.InnerText实际上就获取了该部分的文字，并载入Content字符串     
                    Body body = wordprocessingDocument.MainDocumentPart.Document.Body;
                    // Only paragraphs that are direct children of the body are read, so text
                    // inside tables is not included. Paragraphs are joined with no separator:
                    // "Hello" and "World" become "HelloWorld".
                    foreach (DocumentFormat.OpenXml.Wordprocessing.Paragraph para in body.Elements<DocumentFormat.OpenXml.Wordprocessing.Paragraph>())
                    {
                        Content = Content + para.InnerText; //每次取出一个段落的文本拼接在一起
                    }

                    wordprocessingDocument.Dispose(); //释放Word文档资源，避免影响程序后续处理

                    //2.0 此时Word的字段已经从读取文档资料添加进了Content字符串，此时该方法功能已经完成

                }
            }
            catch (Exception ex)
            {
                // A file that cannot be opened or parsed increments the batch's format error count
                // and shows a modal message box on the calling thread. It then returns null, which
                // Check treats as a service error.
                checkBatch.FormatErrorCount++;
                System.Windows.MessageBox.Show(article.Title + " 此文档格式有误 检测结果设为0:" + ex.Message);
                LogManager.WriteLog(LogFile.Error, article.Title + " 此文档格式有误 检测结果设为0:" + ex.Message);
                return null;
            }

            return Content;
        }

        //json序列化与反序列化
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SerializeObject(object obj)
        {
            JsonSerializerSettings jsonSetting = new JsonSerializerSettings();

            //这句是字符串的大写小写变成驼峰式Book，vs A headline
            jsonSetting.ContractResolver = new CamelCasePropertyNamesContractResolver();
            string str = "";
            try
            {
                str = JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.None, jsonSetting);
            }
            catch (Exception ex)
            {
                var str2 = obj.ToString();
                LogManager.WriteMethodExceptionLog(str2, "反序列化错误", ex);
            }
            return str;
        }

        /// <summary>
        /// Reads a User from camel-case JSON; unlike SerializeObject, parse errors are not caught
        /// and reach the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public User DeserializeObject(string str)
        {
            JsonSerializerSettings jsonSetting = new JsonSerializerSettings();

            //这句是变成大写小写变成驼峰式Book，vs A headline
            jsonSetting.ContractResolver = new CamelCasePropertyNamesContractResolver();

            var user = JsonConvert.DeserializeObject<User>(str, jsonSetting);

            return user;
        }
        #endregion

        #region http数据传输
        /// <summary>
        /// model对象序列化后POST，建议用序列化或者加密传输对象，实际上序列化后还可以压缩
        /// </summary>
        /// <param name="url"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string HttpPost(string url, string body)
        {
            try
            {
                string str = string.Empty;
                YiArticle.Common.LHttpHelp httpHelp = new YiArticle.Common.LHttpHelp();
                httpHelp.ContentType = "application/x-www-form-urlencoded";
                str = httpHelp.Post(new object[]
                {
                    url,
                    body
                });

                return str;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Posts the body as UTF-8 with HttpWebRequest and returns the response text read as UTF-8;
        /// exceptions are rethrown with only their message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string HttpPost2(string url, string body)
        {
            try
            {
                Encoding encoding = Encoding.UTF8;
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.Method = "POST";
                httpWebRequest.Accept = "*/*";
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                httpWebRequest.KeepAlive = true;
                httpWebRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 1.1.4322)";
                byte[] bytes = encoding.GetBytes(body);
                httpWebRequest.ContentLength = bytes.Length;
                httpWebRequest.GetRequestStream().Write(bytes, 0, bytes.Length);
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8))
                {
                    return streamReader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sets the TLS 1.2 protocol on ServicePointManager, which applies to the whole process. It
        /// then opens the request stream asynchronously, and RequestProcess writes the body later
        /// on a callback thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HttpPostAsync2(string url, string body)
        {
            Encoding encoding = Encoding.UTF8;
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "POST";
            httpWebRequest.Accept = "*/*";
            httpWebRequest.ContentType = "application/x-www-form-urlencoded";
            httpWebRequest.KeepAlive = true;
            httpWebRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 1.1.4322)";
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            httpWebRequest.BeginGetRequestStream(new AsyncCallback(asyncResult => RequestProcess(asyncResult, body)), httpWebRequest);
        }

        /// <summary>
        /// Synchronous transport behind all the Encrypt methods. GetResponse throws a WebException
        /// for error status codes, so those failures, like network errors, are logged and turned
        /// into "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string HttpPostEncrypt(string url, string param)
        {
            try
            {
                string result = string.Empty;

                Encoding encoding = Encoding.UTF8;

                // ContentLength is set from the UTF-8 byte count, not the character count, before
                // the stream is written.
                byte[] bytes = encoding.GetBytes(param);

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);

                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                httpWebRequest.ContentLength = bytes.Length;
                httpWebRequest.GetRequestStream().Write(bytes, 0, bytes.Length);
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8))
                {
                    return streamReader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Error, ex.Message);
                return "";
            }
        }

        //对发送请求的处理
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RequestProcess(IAsyncResult asyncResult, string body)
        {
            HttpWebRequest wbrq = ((HttpWebRequest)asyncResult.AsyncState);
            StreamWriter mydata = null;
            try
            {
                mydata = new StreamWriter(wbrq.EndGetRequestStream(asyncResult));
                mydata.Write(body);
                mydata.Close();

                wbrq.BeginGetResponse(new AsyncCallback(ResponesProcess), wbrq);

            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Error, ex.Message);
                if (bar != null)
                {
                    // BeginInvoke marshals onStopProgress onto the progress bar's UI thread,
                    // because this callback is not running on that thread.
                    bar.Dispatcher.BeginInvoke(onStopProgress);
                }
            }
        }

        //通用处理获取的响应数据
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResponesProcess(IAsyncResult asyncResult)
        {
            WebRequest wbrq = ((HttpWebRequest)asyncResult.AsyncState);

            try
            {
                using (HttpWebResponse wbre = (HttpWebResponse)wbrq.EndGetResponse(asyncResult))
                using (StreamReader sr = new StreamReader(wbre.GetResponseStream()))
                {
                    string allcnt = sr.ReadToEnd();

                    // The result goes to a single shared article object, so a second asynchronous
                    // request would overwrite the first one's response.
                    GlobalData.Instance.ArticleAsync.OriginalAnalysis = allcnt;
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Error, ex.Message);
            }

            // Reached after both success and failure, so the UI progress indicator is released
            // either way when bar is set.
            if (bar != null)
            {
                bar.Dispatcher.BeginInvoke(onStopProgress);
            }
        }
        #endregion
    }
}
