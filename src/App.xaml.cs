namespace Syncfusion.TestStudio
{
    using System;
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// The start: reads the command line "project file [/run [test name ...]] [/exit]".
    /// </summary>
    public partial class App : Application
    {
        #region Events

        /// <summary>
        /// Sets the ViewModel's command line flags before the main window opens.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartup(StartupEventArgs e)
        {
            List<string> testNames = new List<string>();
            for (int i = 0; i < e.Args.Length; i++)
            {
                if (i == 0)
                {
                    ViewModel.firstArg = e.Args[0];
                    ViewModel.hasCommandLineArg = true;
                }
                else if (string.Equals(e.Args[i], "/run", StringComparison.OrdinalIgnoreCase))
                    ViewModel.hasRunArg = true;
                else if (string.Equals(e.Args[i], "/exit", StringComparison.OrdinalIgnoreCase))
                    ViewModel.hasExitArg = true;
                else
                    testNames.Add(e.Args[i]);
            }

            ViewModel.testNames = testNames.ToArray();
            ViewModel.hasTestNames = testNames.Count > 0;
            base.OnStartup(e);
        }

        #endregion
    }
}
