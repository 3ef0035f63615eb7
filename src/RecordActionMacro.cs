namespace Syncfusion.TestStudio
{
    using System.Collections.Generic;

    /// <summary>
    /// A test's script: its application, notes, expected image and recorded actions.
    /// </summary>
    public class RecordActionMacro
    {
        #region Properties

        /// <summary>
        /// Gets or sets the application under test, relative to the project folder or absolute.
        /// </summary>
        public string ApplicationFilePath { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets how to replicate the test by hand.
        /// </summary>
        public string ReplicationProcedure { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets what the sample shows.
        /// </summary>
        public string SampleDescription { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the expected image, relative to the project folder or absolute.
        /// </summary>
        public string ImageFilePath { get; set; } = string.Empty;

        /// <summary>
        /// Gets the recorded actions in their order.
        /// </summary>
        public List<RecordAction> Actions { get; } = new List<RecordAction>();

        #endregion
    }

    /// <summary>
    /// One recorded mouse button or key message.
    /// </summary>
    public class RecordAction
    {
        #region Properties

        /// <summary>
        /// Gets or sets the window message, such as WM_LBUTTONDOWN or WM_KEYUP.
        /// </summary>
        public int Message { get; set; }

        /// <summary>
        /// Gets or sets the pointer's X relative to the application window.
        /// </summary>
        public int X { get; set; }

        /// <summary>
        /// Gets or sets the pointer's Y relative to the application window.
        /// </summary>
        public int Y { get; set; }

        /// <summary>
        /// Gets or sets the virtual key code of a key message.
        /// </summary>
        public int KeyCode { get; set; }

        /// <summary>
        /// Gets or sets the time in milliseconds since the previous action.
        /// </summary>
        public int Delay { get; set; }

        #endregion
    }
}
