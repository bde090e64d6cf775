/*
 * Appends timestamped lines to daily text files in a log folder that is created on first use.
 * Static helpers format method trace and error messages and send them to the Trace or Error log.
 * All state is static, and failed writes are discarded.
 */
using System;
using System.IO;


namespace JalbeFen.Entity
{
    public class LogManager
    {
        /// <summary>
        /// Empty means unset, so LogPath falls back to a Logs folder under the application base
        /// directory.
        /// </summary>
        private static string logPath = string.Empty;

        private static string logFielPrefix = string.Empty;

        private static LogManager instance = null;

        private static readonly object padlock = new object();

        public static string LogPath
        {
            get
            {
                if (logPath == string.Empty)
                {
                    // The field is assigned first, so the LogPath reads on the next line do not
                    // re-enter this branch; setting LogPath to empty later restores this default.
                    logPath = AppDomain.CurrentDomain.BaseDirectory + "Logs\\";
                    if (!Directory.Exists(LogPath)) Directory.CreateDirectory(LogPath);
                }

                return logPath;
            }
            set
            {
                logPath = value;
            }
        }

        public static string LogFielPrefix
        {
            get
            {
                return logFielPrefix;
            }
            set
            {
                logFielPrefix = value;
            }
        }


        public static void WriteLog(string logFile, string msg)
        {

            try
            {
                // Each log name gets one file per day: an empty prefix and name Trace give
                // Logs\Trace yyyy-MM-dd.txt. The time is written straight before msg with no
                // separator.
                using (StreamWriter sw = File.AppendText(LogPath + LogFielPrefix + logFile + " " + DateTime.Now.ToString("yyyy-MM-dd") + ".txt"))
                {
                    sw.WriteLine(DateTime.Now.ToString("HH:mm:ss") + msg);
                    sw.Close();
                }
            }
            catch (Exception)
            {
            }

        }

        public static void WriteLog(LogFile logFile, string msg)
        {
            // The file name is whatever ToString returns for the given value.
            WriteLog(logFile.ToString(), msg);
        }

        public static void WriteMethodExceptionLog(string content, string methodName, Exception ex)
        {
            WriteLog(LogFile.Error, methodName + ", Parameter: " + content + ", Exception: " + ex.Message);
        }

        public static void WriteMethodLog(string content, string methodName)
        {
            WriteLog(LogFile.Trace, methodName + ", Parameter: " + content);
        }

        public static LogManager Instance
        {
            get
            {
                if (instance == null)
                {
                    // The double-checked lock means concurrent first calls create only one
                    // instance; the static members never use it.
                    lock (padlock)
                    {
                        if (instance == null)
                        {
                            instance = new LogManager();
                        }
                    }
                }
                return instance;
            }
        }
    }
}
