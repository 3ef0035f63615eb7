namespace Syncfusion.TestStudio
{
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Xml.Serialization;
    using Syncfusion.Windows.Tools.Controls;

    /// <summary>
    /// The main window's DataContext: the open project, its tree and the commands of its menus.
    /// </summary>
    public class ViewModel
    {
        #region Static fields

        public static bool hasCommandLineArg;

        public static bool hasRunArg;

        public static bool hasTestNames;

        public static bool hasExitArg;

        public static string firstArg = string.Empty;

        public static string[] testNames = new string[0];

        public static string currentApplicationFilePath = string.Empty;

        public static string appPath = string.Empty;

        public static string currentXmlFile = string.Empty;

        public static string scriptPath = string.Empty;

        public static double zoomValue = 50;

        public static EditableTextBlock editTextBlock;

        #endregion

        #region Fields

        internal TreeViewAdv treeViewAdv;

        private Recorder recorder;

        private SubModel recordedTest;

        private MainWindow recordingWindow;

        #endregion

        #region Constructor

        public ViewModel()
        {
            this.AddCommand = new RelayCommand(parameter => this.AddTestCase());
            this.RunTest = new RelayCommand(parameter => this.RunTestScripts(Application.Current.MainWindow as MainWindow));
            this.Record = new RelayCommand(parameter => this.StartRecording(parameter as MainWindow));
            this.RunSeparateTest = new RelayCommand(parameter => this.RunSeparateTestScripts(new ObservableCollection<SubModel>() { parameter as SubModel }));
            this.Rename = new RelayCommand(this.RenameTest);
            this.DeleteCommand = new RelayCommand(parameter => this.DeleteTestCase(parameter as SubModel));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the tree's items: the project node alone.
        /// </summary>
        public ObservableCollection<Model> TreeItems { get; } = new ObservableCollection<Model>();

        /// <summary>
        /// Gets or sets the selected test's application as shown in the Properties pane.
        /// </summary>
        public string ApplicationFile { get; set; }

        /// <summary>
        /// Gets or sets the selected test's replication procedure.
        /// </summary>
        public string Procedure { get; set; }

        /// <summary>
        /// Gets or sets the selected test's sample description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the selected test's expected image.
        /// </summary>
        public ImageSource OriginalImage { get; set; }

        /// <summary>
        /// Gets or sets the selected test's observed image.
        /// </summary>
        public ImageSource CurrentImage { get; set; }

        /// <summary>
        /// Gets the project menu's Add Test Case.
        /// </summary>
        public ICommand AddCommand { get; }

        /// <summary>
        /// Gets the project menu's Run All.
        /// </summary>
        public ICommand RunTest { get; }

        /// <summary>
        /// Gets the test case menu's Record; its parameter is the main window.
        /// </summary>
        public ICommand Record { get; }

        /// <summary>
        /// Gets the test case menu's Run; its parameter is the test case.
        /// </summary>
        public ICommand RunSeparateTest { get; }

        /// <summary>
        /// Gets the Rename of the test case and sub test menus; its parameter is the tree.
        /// </summary>
        public ICommand Rename { get; }

        /// <summary>
        /// Gets the test case menu's Delete; its parameter is the test case.
        /// </summary>
        public ICommand DeleteCommand { get; }

        /// <summary>
        /// Gets the folder of the open project file.
        /// </summary>
        private static string ProjectFolder => Path.GetDirectoryName(currentApplicationFilePath);

        #endregion

        #region Project

        /// <summary>
        /// Opens the project file, creating an empty one where it is missing, with its folders.
        /// </summary>
        /// <param name="path"></param>
        public void OpenProjectFile(string path)
        {
            currentApplicationFilePath = Path.GetFullPath(path);
            Model model = new Model() { Name = Path.GetFileNameWithoutExtension(path) };
            if (File.Exists(currentApplicationFilePath))
                model = Load<Model>(currentApplicationFilePath);
            else
                Save(currentApplicationFilePath, model);
            foreach (string folder in new string[] { "Scripts", "Expected Images", "Observed Images" })
                Directory.CreateDirectory(Path.Combine(ProjectFolder, folder));
            this.TreeItems.Clear();
            this.TreeItems.Add(model);
        }

        /// <summary>
        /// Adds a test case with the first free name TestCaseN and writes its empty script.
        /// </summary>
        private void AddTestCase()
        {
            Model model = this.TreeItems[0];
            int number = 1;
            while (model.SubItems.Any(item => item.Name == "TestCase" + number) || File.Exists(ScriptFile("TestCase" + number)))
                number++;
            SubModel test = new SubModel() { Name = "TestCase" + number };
            Save(ScriptFile(test.Name), new RecordActionMacro());
            model.SubItems.Add(test);
            Save(currentApplicationFilePath, model);
        }

        /// <summary>
        /// Removes a test case and its script.
        /// </summary>
        /// <param name="test"></param>
        private void DeleteTestCase(SubModel test)
        {
            this.TreeItems[0].SubItems.Remove(test);
            File.Delete(ScriptFile(test.Name));
            Save(currentApplicationFilePath, this.TreeItems[0]);
        }

        /// <summary>
        /// Edits the right-clicked node's name in place; a new name renames its script.
        /// </summary>
        /// <param name="parameter">The tree.</param>
        private void RenameTest(object parameter)
        {
            EditableTextBlock textBlock = editTextBlock;
            SubTest test = textBlock?.DataContext as SubTest;
            if (test == null)
                return;
            textBlock.BeginEdit(name =>
            {
                if (string.IsNullOrEmpty(name) || name == test.Name)
                    return;
                try
                {
                    File.Move(ScriptFile(test.Name), ScriptFile(name));
                    test.Name = name;
                    currentXmlFile = name;
                    Save(currentApplicationFilePath, this.TreeItems[0]);
                    (Window.GetWindow(parameter as DependencyObject) as MainWindow).SetItemSource(ScriptFile(name));
                }
                catch (Exception exception)
                {
                    ErrorLog.LogMessage(exception);
                }
            });
        }

        #endregion

        #region Record and run

        /// <summary>
        /// Starts the selected test's application and records what is done in it.
        /// </summary>
        /// <param name="mainWindow"></param>
        private void StartRecording(MainWindow mainWindow)
        {
            try
            {
                this.recordedTest = this.treeViewAdv.SelectedItem as SubModel;
                this.recordingWindow = mainWindow;
                this.recorder = new Recorder(Recorder.Launch(ResolvePath(appPath)));
                mainWindow.PathBar.Text = "Recording " + this.recordedTest.Name;
            }
            catch (Exception exception)
            {
                ErrorLog.LogMessage(exception);
            }
        }

        /// <summary>
        /// Ends the recording: the expected image and the actions go into the test's script.
        /// </summary>
        public void StopRecording()
        {
            Recorder recorder = this.recorder;
            if (recorder == null)
                return;
            this.recorder = null;
            try
            {
                string image = "Expected Images\\" + this.recordedTest.Name + ".png";
                RecordActionMacro script = Load<RecordActionMacro>(ScriptFile(this.recordedTest.Name));
                script.Actions.Clear();
                script.Actions.AddRange(recorder.Stop());
                Recorder.Capture(recorder.Process, Path.Combine(ProjectFolder, image));
                script.ImageFilePath = image;
                Save(ScriptFile(this.recordedTest.Name), script);
                this.recordingWindow.PathBar.Text = "Recorded " + this.recordedTest.Name;
            }
            catch (Exception exception)
            {
                ErrorLog.LogMessage(exception);
            }
            finally
            {
                Recorder.Close(recorder.Process);
            }
        }

        /// <summary>
        /// Runs every test case of the project.
        /// </summary>
        /// <param name="mainWindow"></param>
        public void RunTestScripts(MainWindow mainWindow)
        {
            if (this.TreeItems.Count > 0)
                this.RunSeparateTestScripts(this.TreeItems[0].SubItems);
        }

        /// <summary>
        /// Runs the test cases with their sub tests, saves the results and shows their count.
        /// </summary>
        /// <param name="testCollection"></param>
        public void RunSeparateTestScripts(ObservableCollection<SubModel> testCollection)
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            int passed = 0;
            int failed = 0;
            foreach (SubTest test in testCollection.SelectMany(testCase => new SubTest[] { testCase }.Concat(testCase.SubItems)))
            {
                test.Result = this.RunScript(test.Name);
                if (test.Result == TestResult.Pass)
                    passed++;
                else
                    failed++;
            }

            Save(currentApplicationFilePath, this.TreeItems[0]);
            mainWindow.PathBar.Text = passed + " passed, " + failed + " failed";
            mainWindow.PathBar.Foreground = failed == 0 ? Brushes.Green : Brushes.Red;
            if (hasExitArg)
                mainWindow.Dispatcher.BeginInvoke(new Action(mainWindow.Close));
        }

        /// <summary>
        /// Replays one test's script and compares the observed image with the expected one.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private TestResult RunScript(string name)
        {
            Process process = null;
            try
            {
                RecordActionMacro script = Load<RecordActionMacro>(ScriptFile(name));
                if (script.Actions.Count == 0 || string.IsNullOrEmpty(script.ImageFilePath))
                    return TestResult.Fail;
                process = Recorder.Launch(ResolvePath(script.ApplicationFilePath));
                Recorder.Replay(process, script.Actions);
                string observedPath = Path.Combine(ProjectFolder, "Observed Images", Path.GetFileName(script.ImageFilePath));
                Recorder.Capture(process, observedPath);
                BitmapSource expected = BitmapFromUri(new Uri(Path.GetFullPath(ResolvePath(script.ImageFilePath))));
                BitmapSource observed = BitmapFromUri(new Uri(observedPath));
                bool same = expected.PixelWidth == observed.PixelWidth && expected.PixelHeight == observed.PixelHeight && ReadPixels(expected).SequenceEqual(ReadPixels(observed));
                return same ? TestResult.Pass : TestResult.Fail;
            }
            catch (Exception exception)
            {
                ErrorLog.LogMessage(exception);
                return TestResult.Fail;
            }
            finally
            {
                if (process != null)
                    Recorder.Close(process);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Loads an image without keeping its file open or reusing a cached copy of it.
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        public static BitmapImage BitmapFromUri(Uri uri)
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = uri;
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            bitmap.EndInit();
            return bitmap;
        }

        /// <summary>
        /// Reads an image's pixels as 32-bit BGRA, one row after the other.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        internal static byte[] ReadPixels(BitmapSource source)
        {
            FormatConvertedBitmap bitmap = new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0);
            byte[] pixels = new byte[bitmap.PixelWidth * bitmap.PixelHeight * 4];
            bitmap.CopyPixels(pixels, bitmap.PixelWidth * 4, 0);
            return pixels;
        }

        /// <summary>
        /// Resolves a path against the project folder first, else takes it as it stands.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string ResolvePath(string path)
        {
            string projectPath = Path.Combine(ProjectFolder, path);
            return File.Exists(projectPath) ? projectPath : path;
        }

        /// <summary>
        /// Gets the path of a test's script.
        /// </summary>
        private static string ScriptFile(string name)
        {
            return Path.Combine(ProjectFolder, "Scripts", name + ".xml");
        }

        /// <summary>
        /// Reads a file written by Save.
        /// </summary>
        private static T Load<T>(string path)
        {
            using (FileStream stream = File.OpenRead(path))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        /// <summary>
        /// Writes a project file or a script.
        /// </summary>
        private static void Save<T>(string path, T value)
        {
            using (FileStream stream = File.Create(path))
                new XmlSerializer(typeof(T)).Serialize(stream, value);
        }

        #endregion
    }

    /// <summary>
    /// A command that calls an action with its parameter.
    /// </summary>
    public class RelayCommand : ICommand
    {
        #region Fields

        private readonly Action<object> execute;

        #endregion

        #region Constructor

        public RelayCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        #endregion

        #region ICommand

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            this.execute(parameter);
        }

        #endregion
    }
}
