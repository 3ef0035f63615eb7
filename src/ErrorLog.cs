namespace Syncfusion.TestStudio
{
    using System;
    using System.IO;

    /// <summary>
    /// Writes errors to ErrorLog.txt beside the program.
    /// </summary>
    public static class ErrorLog
    {
        #region Methods

        /// <summary>
        /// Appends the time and the exception to the log.
        /// </summary>
        /// <param name="exception"></param>
        public static void LogMessage(Exception exception)
        {
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ErrorLog.txt"), DateTime.Now + " " + exception + Environment.NewLine);
        }

        #endregion
    }
}
