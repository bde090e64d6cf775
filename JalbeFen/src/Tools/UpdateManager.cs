/*
 * Upgrades the local SQLite database in two steps, each opening its own short-lived connection
 * from the connection string captured at construction. DBUpdate1_1_22_0_To_1_2_0_0 creates any
 * table in the Tables map that is missing and adds any listed column a table lacks; running it on
 * an up-to-date database adds nothing. UpgradeToV2_0_0_0 stores the given user if needed, gives
 * that user's Id to unowned Article and ArticleCheck rows, and stamps user_version. Its UPDATEs
 * need the UserId columns, so on an old file the first step must run before it.
 * ShouldUpgradeV2_0_0_0 tells whether the second step is still due.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JalbeFen.Entity;

namespace JalbeFen.Tools
{
    /// <summary>
    /// 本地数据库升级：1.1.22.0 -> 1.2.0.0（补齐表和字段），-> 2.0.0.0（文章归属到登录用户）。
    /// 数据库版本记在 PRAGMA user_version 中，2.0.0.0 起为 2。
    /// </summary>
    class UpdateManager
    {
        /// <summary>
        /// Value kept in SQLite's user_version from this upgrade on; a database that was never
        /// stamped reports 0, which is below it.
        /// </summary>
        private const int DBVersion2_0_0_0 = 2;

        //程序使用的表和字段
        private static readonly Dictionary<string, string[]> Tables = new Dictionary<string, string[]>
        {
            { "Article", new[] { "Id INTEGER", "Title TEXT", "RiskCheck TEXT", "OriginalAnalysis TEXT", "TitleAnalysis TEXT", "LabelExtract TEXT", "RiskStatus TEXT", "EntryDate DATETIME", "FilePath TEXT", "UserId INTEGER" } },
            { "ArticleCheck", new[] { "Id INTEGER", "Title TEXT", "RiskCheck TEXT", "OriginalAnalysis TEXT", "TitleAnalysis TEXT", "LabelExtract TEXT", "RiskStatus TEXT", "EntryDate DATETIME", "FilePath TEXT", "Content TEXT", "IsCharged TEXT", "UserId INTEGER" } },
            { "Users", new[] { "Id INTEGER", "UserName TEXT", "IsActive TEXT", "IdentityCode TEXT", "MobileNo TEXT", "IsRegistered TEXT", "Password TEXT", "EntryTime DATETIME", "RememberPassword TEXT", "RememberExpire DATETIME" } }
        };

        /// <summary>
        /// Read once in the private constructor, so a later change to GlobalData's connection
        /// string does not reach the singleton.
        /// </summary>
        string connectString;

        private static UpdateManager instance = null;
        private static readonly object padlock = new object();

        /// <summary>
        /// Double-checked lazy creation: the outer null test skips the lock once the instance
        /// exists, and the inner test stops two threads that both saw null from each building one.
        /// </summary>
        public static UpdateManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (padlock)
                    {
                        if (instance == null)
                        {
                            instance = new UpdateManager();
                        }
                    }
                }
                return instance;
            }
        }

        private UpdateManager()
        {
            connectString = GlobalData.Instance.SqliteConnectionString;
        }

        /// <summary>
        /// 数据库是否早于2.0.0.0，需要升级
        /// </summary>
        public bool ShouldUpgradeV2_0_0_0()
        {
            // Dapper opens the closed connection for the query and closes it again; the using
            // block then disposes it.
            using (IDbConnection conn = new System.Data.SQLite.SQLiteConnection(connectString))
            {
                // A fresh or old database reads 0 here, so 0 < 2 reports the upgrade as due; after
                // UpgradeToV2_0_0_0 it reads 2 and reports false.
                return conn.ExecuteScalar<int>("PRAGMA user_version") < DBVersion2_0_0_0;
            }
        }

        /// <summary>
        /// 补齐旧数据库缺少的表和字段
        /// </summary>
        public void DBUpdate1_1_22_0_To_1_2_0_0()
        {
            using (IDbConnection conn = new System.Data.SQLite.SQLiteConnection(connectString))
            {
                foreach (var table in Tables)
                {
                    // Creating a table from only its first definition, "Id INTEGER" in each entry,
                    // is enough, because the loop below adds the rest; for a missing Users table
                    // the query then returns just Id and the nine other columns are added one by
                    // one.
                    conn.Execute("CREATE TABLE IF NOT EXISTS " + table.Key + "(" + table.Value[0] + ")");
                    var columns = conn.Query<string>("SELECT name FROM pragma_table_info('" + table.Key + "')").ToList();
                    foreach (string column in table.Value)
                    {
                        // Compares only the name before the space, ignoring case as SQLite column
                        // names do; a column that exists with another type is left unchanged.
                        if (!columns.Contains(column.Split(' ')[0], StringComparer.OrdinalIgnoreCase))
                        {
                            conn.Execute("ALTER TABLE " + table.Key + " ADD COLUMN " + column);
                        }
                    }
                }
                LogManager.WriteLog(LogFile.Normal, "数据库已升级到1.2.0.0");
            }
        }

        /// <summary>
        /// 升级到2.0.0.0：保存登录用户，之前没有用户的文章和检测记录归属该用户
        /// </summary>
        public void UpgradeToV2_0_0_0(User user)
        {
            // The insert is skipped when GetUserByMobileNo returns a user for this mobile number.
            if (UserManager.Instance.GetUserByMobileNo(user.MobileNo) == null)
            {
                UserManager.Instance.InsertUser(user);
            }
            using (IDbConnection conn = new System.Data.SQLite.SQLiteConnection(connectString))
            {
                // Uses user.Id as it stands after the possible insert above; rows whose UserId is
                // NULL or 0 take it, rows already owned by another user keep theirs.
                conn.Execute("UPDATE Article SET UserId = @Id WHERE UserId IS NULL OR UserId = 0", new { user.Id });
                conn.Execute("UPDATE ArticleCheck SET UserId = @Id WHERE UserId IS NULL OR UserId = 0", new { user.Id });
                conn.Execute("PRAGMA user_version = " + DBVersion2_0_0_0);
            }
            LogManager.WriteLog(LogFile.Normal, "数据库已升级到2.0.0.0");
        }
    }
}
