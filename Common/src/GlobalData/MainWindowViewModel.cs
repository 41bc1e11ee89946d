namespace GlobalData
{
    /// <summary>
    /// The desktop program's state that the back end reads. The desktop program sets these before
    /// it uses the database manager.
    /// </summary>
    public static class MainWindowViewModel
    {
        /// <summary>
        /// The SQL Server's host, as a data source ("PC1", or "127.0.0.1,port").
        /// </summary>
        public static string ComputerName { get; set; }

        /// <summary>
        /// The SQL Server instance's name; blank for the default instance.
        /// </summary>
        public static string InstanceName { get; set; }

        public static long CustomerId { get; set; }

        public static string CustomerEmailAddress { get; set; }

        /// <summary>
        /// The Windows user's name; it keeps folder states apart per user.
        /// </summary>
        public static string WindowsUserName { get; set; }

        public static bool IsDbInCloud { get; set; }

        public static bool IsDebugModeEnabled { get; set; }

        /// <summary>
        /// True while the first-time set-up runs, before the database holds its settings.
        /// </summary>
        public static bool IsInFirstTimeSetupMode { get; set; }

        /// <summary>
        /// Whether an import of listings also downloads their pictures.
        /// </summary>
        public static bool SavePicturesAlsoOnImportOfListings { get; set; }

        /// <summary>
        /// Set when the program is closing; long jobs stop at their next check.
        /// </summary>
        public static bool ShutdownInitiated { get; set; }
    }
}
