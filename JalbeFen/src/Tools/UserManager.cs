/*
 * Stores and reads local user records in a SQLite Users table through Dapper, behind a lazily
 * created singleton. Each method opens and disposes its own connection using a connection string
 * read once from GlobalData. Remembered login is a flag column: RememberLogin clears the flag on
 * every row and inserts a new flagged row in one transaction, UnRememberLogin clears it, and
 * GetRememberedUser returns the flagged row while its RememberExpire is still in the future.
 */
using Dapper;
using System;
using System.Data;
using System.Linq;
using YiArticle.Tools;
using JalbeFen.Entity;

namespace JalbeFen.Tools
{
    class UserManager
    {
        string connectString;

        private static UserManager instance = null;
        private static readonly object padlock = new object();

        public static UserManager Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both passed the outer check from each
                // creating an instance.
                if (instance == null)
                {
                    lock (padlock)
                    {
                        if (instance == null)
                        {
                            instance = new UserManager();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// The connection string is captured here once, so later changes to GlobalData's value are
        /// not seen by this instance.
        /// </summary>
        private UserManager()
        {
            connectString = GlobalData.Instance.SqliteConnectionString;
        }

        /// <summary>
        /// 插入用户
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public int InsertUser(User user)
        {
            using (IDbConnection conn = new System.Data.SQLite.SQLiteConnection(connectString))
            {
                // RememberPassword is always written as "0" whatever the user object holds, so a
                // plain insert never marks a user as remembered. Returns the affected row count
                // from Dapper.
                int tmpRes = conn.Execute("insert into Users(Id,UserName,IsActive,IdentityCode,MobileNo,IsRegistered,Password,EntryTime,RememberPassword,RememberExpire)"
                    + "values(@Id,@UserName,@IsActive,@IdentityCode,@MobileNo,@IsRegistered,@Password,@EntryTime,@RememberPassword,@RememberExpire)"
                    , new
                    {
                        Id = user.Id,
                        UserName = user.UserName,
                        IsActive = user.IsActive,
                        IdentityCode = user.IdentityCode,
                        MobileNo = user.MobileNo,
                        IsRegistered = user.IsRegistered,
                        Password = user.Password,
                        EntryTime = user.EntryTime,
                        RememberPassword = "0",
                        RememberExpire = user.RememberExpire,
                    });
                return tmpRes;
            }
        }

        /// <summary>
        /// 预制临时用户，用于测试 以及 未登录状态下，用于联网
        /// </summary>
        /// <returns></returns>
        public User CreateTempUser(string UserName, string MobileNo, string IdentityCode, string ValidateCode, string Password)
        {
            User user = new User();
            // Flags on the user are the strings "0" and "1". RememberExpire is set to the current
            // time, so this user would count as already expired if it were ever flagged as
            // remembered.
            user.Id = IdWorker.Instance.nextId();
            user.UserName = UserName;
            user.MobileNo = MobileNo;
            user.IdentityCode = IdentityCode;
            user.ValidateCode = ValidateCode;
            user.Password = Password;
            user.IsActive = "0";
            user.IsRegistered = "1";
            user.RememberPassword = "0";
            user.EntryTime = DateTime.Now;
            user.ActivateCode = "";
            user.PCode = "";
            user.RememberExpire = DateTime.Now;
            return user;
        }

        /// <summary>
        /// 记住用户登录状态，写入本地用户数据，在程序启动时调用GetRememberedUser()
        /// </summary>
        /// <returns></returns>
        public bool RememberLogin(User user)
        {
            if (user == null)
                return false;

            // Example: with RememberExpiredDays = 7, a login at noon stays remembered until noon
            // seven days later.
            user.RememberExpire = DateTime.Now.AddDays(GlobalData.Instance.RememberExpiredDays);

            string sqlUnRemember = "update Users set RememberPassword = '0',RememberExpire = null where RememberPassword = '1';";
            string sqlRemember = "INSERT INTO Users(Id,UserName,IsActive,IdentityCode,MobileNo,IsRegistered,Password,EntryTime,RememberPassword,RememberExpire)"
                    + "values(@Id,@UserName,@IsActive,@IdentityCode,@MobileNo,@IsRegistered,@Password,@EntryTime,'1',@RememberExpire);";

            using (IDbConnection conn = new System.Data.SQLite.SQLiteConnection(connectString))
            {
                // The connection is opened explicitly because a transaction can only begin on an
                // open connection.
                conn.Open();
                var trans = conn.BeginTransaction();
                try
                {
                    // Clearing the flag first leaves only the newly inserted row flagged. If the
                    // insert throws, the rollback also undoes this update, so the previously
                    // remembered user stays remembered.
                    conn.Execute(sqlUnRemember);
                    // Dapper binds the @ parameters from the user's properties by name, and
                    // RememberPassword is the literal '1' in the SQL.
                    conn.Execute(sqlRemember, user);
                    trans.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    trans.Rollback();
                    LogManager.WriteMethodExceptionLog("UserManager", "RememberLogin", ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// 取消记住登录状态；退出程序 或 登出时调用
        /// </summary>
        /// <returns></returns>
        public bool UnRememberLogin()
        {
            //取消记住密码
            string sqlRemember = "update Users set RememberPassword = '0',RememberExpire = null where RememberPassword = '1';";
            using (IDbConnection conn = new System.Data.SQLite.SQLiteConnection(connectString))
            {
                try
                {
                    // Dapper opens and closes the connection itself. A failure is logged and
                    // reported as false instead of being thrown.
                    conn.Execute(sqlRemember);
                    return true;
                }
                catch (Exception ex)
                {
                    LogManager.WriteMethodExceptionLog("UserManager", "UnRememberLogin", ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// 获取已记住的用户（出现在每次程序启动时）
        /// </summary>
        /// <returns></returns>
        public User GetRememberedUser()
        {
            string sql = "SELECT * from Users where RememberPassword = '1'";
            using (IDbConnection conn = new System.Data.SQLite.SQLiteConnection(connectString))
            {
                var out_user = conn.Query<User>(sql);
                if (out_user == null || out_user.Count() == 0)
                {
                    return null;
                }

                // If several rows are flagged, only the first row returned is used.
                var tmpUser = out_user.FirstOrDefault();
                if (tmpUser == null)
                    return null;

                //检查 记住该设备 的时间是否过期，过期则自动注销
                var timeSpan = tmpUser.RememberExpire - DateTime.Now;
                bool isExpired = false;
                if (timeSpan.TotalSeconds < 0)
                {
                    isExpired = true;
                }
                else
                {
                    isExpired = false;
                }

                if (isExpired)
                {
                    return null;
                }

                return tmpUser;
            }
        }

        /// <summary>
        /// 根据手机号搜索用户
        /// </summary>
        /// <param name="MobileNo"></param>
        /// <returns></returns>
        public User GetUserByMobileNo(string MobileNo)
        {
            string sql = "SELECT * from Users where MobileNo = @MobileNo";
            using (IDbConnection conn = new System.Data.SQLite.SQLiteConnection(connectString))
            {
                DynamicParameters args = new DynamicParameters();
                // The mobile number is passed as a parameter, not concatenated into the SQL. No
                // match gives null, and several matches give the first row returned.
                args.Add("@MobileNo", MobileNo);
                var out_user = conn.Query<User>(sql, args);
                if (out_user == null || out_user.Count() == 0)
                {
                    return null;
                }

                var tmpUser = out_user.FirstOrDefault();
                if (tmpUser == null)
                    return null;

                return tmpUser;
            }
        }
    }
}
