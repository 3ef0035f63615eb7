namespace Syncfusion.TestStudio
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    /// <summary>
    /// The result of a test's last run.
    /// </summary>
    public enum TestResult
    {
        NotRun,
        Pass,
        Fail
    }

    /// <summary>
    /// The project node: the root of the tree and of the project file.
    /// </summary>
    public class Model : INotifyPropertyChanged
    {
        #region Fields

        private string name = string.Empty;

        #endregion

        #region Properties

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the project name shown in the tree.
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Name)));
            }
        }

        /// <summary>
        /// Gets the test cases of the project.
        /// </summary>
        public ObservableCollection<SubModel> SubItems { get; } = new ObservableCollection<SubModel>();

        #endregion
    }

    /// <summary>
    /// A sub test: a script of its own under a test case.
    /// </summary>
    public class SubTest : INotifyPropertyChanged
    {
        #region Fields

        private string name = string.Empty;

        #endregion

        #region Properties

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the test name shown in the tree, which is also its script's file name.
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Name)));
            }
        }

        /// <summary>
        /// Gets or sets the result of the last run.
        /// </summary>
        public TestResult Result { get; set; }

        #endregion
    }

    /// <summary>
    /// A test case: a test with sub tests of its own.
    /// </summary>
    public class SubModel : SubTest
    {
        #region Properties

        /// <summary>
        /// Gets the sub tests of the test case.
        /// </summary>
        public ObservableCollection<SubTest> SubItems { get; } = new ObservableCollection<SubTest>();

        #endregion
    }
}
