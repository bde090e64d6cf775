namespace JalbeFen.Entity
{
    /// <summary>
    /// Kiểu ghi log file.
    /// </summary>
    public enum LogFile
    {
        /// <summary>
        /// Trace.
        /// </summary>
        Trace = 0,
        /// <summary>
        /// Warning.
        /// </summary>
        Warning = 1,
        /// <summary>
        /// Error.
        /// </summary>
        Error = 2,
        /// <summary>
        /// SQL.
        /// </summary>
        SQL = 3,
        /// <summary>
        /// Normal.
        /// </summary>
        Normal = 4
    }
}
