/*
 * Runs the main window of the test studio. On load, it opens a project file passed on the command
 * line and, if asked, runs every test or only the named ones. Right-click menus in the tree hand
 * record, run, rename and delete commands to the view model. Selecting a test loads its script XML
 * from the project's Scripts folder, fills the property panel, and shows the expected image beside
 * the observed one with a shared zoom, shared scrolling and a difference view. Panel edits are
 * written back into that script file, with xmlPath and static ViewModel fields such as
 * currentApplicationFilePath and currentXmlFile linking the current selection to those saves.
 */
#pragma warning disable 1591
namespace Syncfusion.TestStudio
{
    using System;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.IO;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Diagnostics.CodeAnalysis;
    using Microsoft.Win32;
    using Syncfusion.Windows.Tools.Controls;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Fields

        /// <summary>
        /// Path of the script XML that the property panel saves into. It stays empty until a script
        /// is selected or SetItemSource is called, and txt2_TextChanged and chooseApplication check
        /// for that empty state.
        /// </summary>
        private string xmlPath = string.Empty;

        private GridLengthConverter gridLengthConverter = new GridLengthConverter();

        /// <summary>
        /// Current scale factor shared by the three images. It starts at 1.0 and is multiplied or
        /// divided by each Zoom In or Zoom Out click.
        /// </summary>
        private double zoomScale = 1.0;

        #endregion

        #region Constructor

        public MainWindow()
        {
            this.InitializeComponent();
            // Command-line handling waits for Loaded, so it runs after InitializeComponent has
            // built the window's elements.
            this.Loaded += this.MainWindow_Loaded;
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // hasCommandLineArg is cleared after the project opens, so this block acts only
                // once per launch.
                if (ViewModel.hasCommandLineArg && !string.IsNullOrEmpty(ViewModel.firstArg))
                {
                    ViewModel.currentApplicationFilePath = ViewModel.firstArg;
                    viewModel.OpenProjectFile(ViewModel.firstArg);
                    ViewModel.hasCommandLineArg = false;
                    // hasRunArg without hasTestNames runs every script. With test names, only the
                    // matching direct children of the first tree item are collected.
                    if (ViewModel.hasRunArg)
                    {
                        ObservableCollection<SubModel> testCollection = new ObservableCollection<SubModel>();
                        if (ViewModel.hasTestNames)
                        {
                            foreach (SubModel subModel in this.viewModel.TreeItems[0].SubItems)
                            {
                                foreach (string args in ViewModel.testNames)
                                {
                                    if (args == subModel.Name)
                                    {
                                        testCollection.Add(subModel);
                                        // The run starts only once as many matches are collected
                                        // as names were given. If a name matches no item, the
                                        // count is never reached, nothing runs, and the flags are
                                        // still cleared below.
                                        if (testCollection.Count == ViewModel.testNames.Length)
                                        {
                                            this.viewModel.RunSeparateTestScripts(testCollection);
                                            ViewModel.hasTestNames = false;
                                            ViewModel.hasRunArg = false;
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            this.viewModel.RunTestScripts(this);
                        }

                        ViewModel.hasTestNames = false;
                        ViewModel.hasRunArg = false;
                    }
                }
            }
            catch (System.Exception exception)
            {
                // Failures while opening or running from the command line are logged rather than
                // shown, so the window still comes up.
                ErrorLog.LogMessage(exception);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Toolbar Run: runs every test of the project.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void run_Click(object sender, RoutedEventArgs e)
        {
            this.viewModel.RunTestScripts(this);
        }

        /// <summary>
        /// Toolbar Stop: ends the recording.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void stop_Click(object sender, RoutedEventArgs e)
        {
            this.viewModel.StopRecording();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Shutdown ends the whole application, not only this window, so no other open window
            // keeps the process alive.
            ViewModel.hasExitArg = false;
            System.Windows.Application.Current.Shutdown();
        }

        #endregion


        #region ZoomEventHandlers

        /// <summary>
        /// Image Zoom Selection Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZoomValue_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // The item text has its percent sign removed and is parsed, so "20%" gives 20. Text
            // that is not a number throws here.
            int percent = System.Convert.ToInt16(((sender as ComboBoxAdv).SelectedItem as ComboBoxItemAdv).Content.ToString().Replace("%", ""));
            // The step is half the chosen percent. Choosing 20% sets zoomValue to 10, so each Zoom
            // In multiplies the scale by 1.1.
            ViewModel.zoomValue = 50.0 * percent / 100.0;
        }

        /// <summary>
        /// ScrollViewer Scrollchanged for Three ImageRenderer for Zooming
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OriginalImagePanelScroll_ScrollChanged_1(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scroll = sender as ScrollViewer;
            // Whichever viewer scrolled, its offsets are copied onto all three, so the expected,
            // observed and difference panels stay aligned. The viewer that scrolled receives its
            // own offset back, which does not move it.
            this.OriginalImagePanelScrollViewer.ScrollToHorizontalOffset(scroll.HorizontalOffset);
            this.DifferedImagePanelScrollViewer.ScrollToHorizontalOffset(scroll.HorizontalOffset);
            this.CurrentImagePanelScrollViewer.ScrollToHorizontalOffset(scroll.HorizontalOffset);
            this.OriginalImagePanelScrollViewer.ScrollToVerticalOffset(scroll.VerticalOffset);
            this.DifferedImagePanelScrollViewer.ScrollToVerticalOffset(scroll.VerticalOffset);
            this.CurrentImagePanelScrollViewer.ScrollToVerticalOffset(scroll.VerticalOffset);
        }

        /// <summary>
        /// Shows the observed image with every pixel that differs from the expected one in red,
        /// or returns to the observed image.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Difference_Click(object sender, RoutedEventArgs e)
        {
            // The button toggles between views: a second click hides the difference panel and
            // shows the observed image again without recomputing.
            if (this.DifferedImagePanelScroll.Visibility == Visibility.Visible)
            {
                this.DifferedImagePanelScroll.Visibility = Visibility.Hidden;
                this.CurrentImagePanelScroll.Visibility = Visibility.Visible;
                return;
            }

            BitmapSource expected = this.OriginalImage.Source as BitmapSource;
            BitmapSource observed = this.CurrentImage.Source as BitmapSource;
            // The indexing below assumes four bytes per pixel, stored row after row with no
            // padding, in the order B, G, R, A written back at 192.
            byte[] expectedPixels = ViewModel.ReadPixels(expected);
            byte[] pixels = ViewModel.ReadPixels(observed);
            // The loop covers only the observed image's size. Any expected pixels beyond that
            // width or height are never compared.
            for (int y = 0; y < observed.PixelHeight; y++)
            {
                for (int x = 0; x < observed.PixelWidth; x++)
                {
                    // What lies outside the expected image counts as different.
                    int i = (y * observed.PixelWidth + x) * 4;
                    // Each image uses its own width in the offset. For pixel (2,1), with the
                    // observed image 10 wide and the expected image 8 wide, i = (1*10+2)*4 = 48
                    // and j = (1*8+2)*4 = 40.
                    int j = (y * expected.PixelWidth + x) * 4;
                    // Comparing four bytes as one Int32 means a pixel counts as equal only if all
                    // four channels match. The bounds checks come first, so j is never read past
                    // the expected image.
                    if (x >= expected.PixelWidth || y >= expected.PixelHeight || BitConverter.ToInt32(expectedPixels, j) != BitConverter.ToInt32(pixels, i))
                    {
                        // In Bgra32 order this writes blue 0, green 0, red 255 and alpha 255,
                        // which is opaque red. It edits the observed copy in place.
                        pixels[i] = 0;
                        pixels[i + 1] = 0;
                        pixels[i + 2] = 255;
                        pixels[i + 3] = 255;
                    }
                }
            }

            // The stride is width times four, which matches the packed Bgra32 layout the loop
            // indexed.
            this.DifferedImage.Source = BitmapSource.Create(observed.PixelWidth, observed.PixelHeight, observed.DpiX, observed.DpiY, PixelFormats.Bgra32, null, pixels, observed.PixelWidth * 4);
            this.CurrentImagePanelScroll.Visibility = Visibility.Hidden;
            this.DifferedImagePanelScroll.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Scales the three images up by zoomValue percent.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // From a scale of 1.0 with zoomValue 10, Zoom In gives 1.1 and a second click gives
            // 1.21.
            this.Zoom(this.zoomScale * (1 + ViewModel.zoomValue / 100));
        }

        /// <summary>
        /// Scales the three images down by zoomValue percent, the inverse of Zoom In, so a scale
        /// never reaches zero.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZoomOut_Click(object sender, RoutedEventArgs e)
        {
            // Dividing by the same factor Zoom In multiplies by means one click in and one click
            // out returns to the previous scale, for example 1.1 / 1.1 = 1.0.
            this.Zoom(this.zoomScale / (1 + ViewModel.zoomValue / 100));
        }

        /// <summary>
        /// Sets the scale of the three images.
        /// </summary>
        private void Zoom(double scale)
        {
            // LayoutTransform, unlike RenderTransform, makes the layout reserve the scaled size,
            // so the scroll viewers can reach the enlarged edges.
            this.zoomScale = scale;
            this.OriginalImage.LayoutTransform = new ScaleTransform(scale, scale);
            this.CurrentImage.LayoutTransform = new ScaleTransform(scale, scale);
            this.DifferedImage.LayoutTransform = new ScaleTransform(scale, scale);
        }

        #endregion

        #region FileOperations
        /// <summary>
        /// To open application file selection dialog to select application.To run global in separate application.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fileDialog_Click(object sender, RoutedEventArgs e)
        {
            this.chooseApplication(xmlPath);
            // Setting the text raises txt2_TextChanged, which writes the chosen path into the
            // current script XML.
            txt2.Text = ViewModel.appPath;
        }

        internal void chooseApplication(string xmlPath)
        {
            // With no script selected, there is no file to store an application path in, so the
            // dialog is not shown.
            if (string.IsNullOrEmpty(xmlPath))
                return;

            Microsoft.Win32.OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "(.exe)|*.exe";
            // When the dialog is cancelled, the chosen application is kept.
            if (dlg.ShowDialog() != true)
                return;
            ViewModel.appPath = dlg.FileName;
            this.viewModel.ApplicationFile = dlg.FileName;

        }

        internal void SetItemSource(string path)
        {
            // Records the script path that the panel's save handlers and the application chooser
            // work on. ReadXml throws if the file is missing or is not valid XML.
            xmlPath = path;
            DataSet dataset = new DataSet();
            dataset.ReadXml(this.xmlPath);
        }
        #endregion

        #region SelectedItemChanged
        /// <summary>
        /// Adding context menu items in Right Click menu.Binding Handled here
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            ViewModel.editTextBlock = e.OriginalSource as EditableTextBlock;
            // A fresh menu is built on every right-click, so its items match whatever node is
            // selected at that moment.
            ContextMenu contextMenu = new ContextMenu();
            TreeViewAdv tree = sender as TreeViewAdv;
            // The second condition also lets a project whose first item has no tests get Add Test
            // Case. In that case nothing may be selected, and model is null.
            if (tree.SelectedItem is Model || (tree.Items.Count > 0 && (tree.Items[0] as Model).SubItems.Count == 0))
            {
                var model = tree.SelectedItem as Model;
                this.viewModel.treeViewAdv = tree;
                DirectoryInfo directory = new DirectoryInfo(Path.GetDirectoryName(ViewModel.currentApplicationFilePath) + "//Scripts//");
                // Run All is enabled only when the project's Scripts folder holds at least one
                // file.
                bool isRunAllEnabled = directory.GetFiles().Length != 0;
                contextMenu.Items.Add(new MenuItem() { Header = "Add Test Case", Command = this.viewModel.AddCommand, CommandParameter = model });
                contextMenu.Items.Add(new MenuItem() { Header = "Run All", Command = this.viewModel.RunTest, CommandParameter = model, IsEnabled = isRunAllEnabled });
                tree.ContextMenu = contextMenu;
            }
            else if (tree.SelectedItem is SubModel)
            {
                SubModel subModel = tree.SelectedItem as SubModel;
                this.viewModel.treeViewAdv = tree;
                // Record receives the window itself as its parameter, while the other items
                // receive the node or the tree.
                contextMenu.Items.Add(new MenuItem() { Header = "Record", Command = this.viewModel.Record, CommandParameter = this });
                contextMenu.Items.Add(new MenuItem() { Header = "Run", Command = this.viewModel.RunSeparateTest, CommandParameter = subModel });
                contextMenu.Items.Add(new MenuItem() { Header = "Rename", Command = this.viewModel.Rename, CommandParameter = tree });
                contextMenu.Items.Add(new MenuItem() { Header = "Delete", Command = this.viewModel.DeleteCommand, CommandParameter = subModel });
                tree.ContextMenu = contextMenu;
            }
            else if (treeView.SelectedItem is SubTest)
            {
                this.viewModel.treeViewAdv = tree;
                contextMenu.Items.Add(new MenuItem() { Header = "Rename", Command = this.viewModel.Rename, CommandParameter = tree });
                // When none of the three cases matches, the tree keeps the menu it was given on an
                // earlier right-click.
                tree.ContextMenu = contextMenu;
            }

            var textBlock = e.OriginalSource as TextBlock;
            string nodeName = ViewModel.currentXmlFile;
            // The text of the clicked node becomes the current script name that the record, rename
            // and save paths use.
            if (textBlock != null) nodeName = textBlock.Text;
            // Right-clicking outside a text block keeps the current script name.
            ViewModel.currentXmlFile = nodeName;
        }

        /// <summary>
        /// Setting image for Original,Current and DiffImage Panal After Selection Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Each selection resets the status bar to its default text and colour.
            this.PathBar.Text = "Status";
            this.PathBar.Foreground = Brushes.Black;

			if (e.NewValue is SubModel)
            {
                SubModel subModel = e.NewValue as SubModel;
                // Tests and sub-tests follow the same path. Their result decides whether the
                // difference view can be used.
                SelectedItemImageChanged(subModel.Name, subModel.Result);
            }
            else if (e.NewValue is SubTest)
            {
                var subTest = e.NewValue as SubTest;
                SelectedItemImageChanged(subTest.Name, subTest.Result);
            }
            else
            {
                // Any other selection, such as the project node or nothing, shows the welcome
                // page, makes both panes closable document tabs again, and puts the placeholder
                // image in all three viewers.
                this.Grid_WelcomePage.Visibility = Visibility.Visible;
                hideControls();
                DockingManager.SetCanClose(this.ImageDifferenceScreen, true);
                DockingManager.SetState(this.ImageDifferenceScreen, DockState.Document);
                DockingManager.SetCanClose(this.parentGrid, true);
                DockingManager.SetState(this.parentGrid, DockState.Document);
                this.OriginalImage.Source = ViewModel.BitmapFromUri(new Uri("pack://application:,,,/Syncfusion-Test-Studio;component/Assets/ImageNotFound.jpg", UriKind.Absolute));
                this.CurrentImage.Source = ViewModel.BitmapFromUri(new Uri("pack://application:,,,/Syncfusion-Test-Studio;component/Assets/ImageNotFound.jpg", UriKind.Absolute));
                DifferedImage.Source = ViewModel.BitmapFromUri(new Uri("pack://application:,,,/Syncfusion-Test-Studio;component/Assets/ImageNotFound.jpg", UriKind.Absolute));
                this.Difference.IsEnabled = false;


            }
        }

        /// <summary>
        /// Assigns the image to the image source controls using the nodeName and the image file.
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="testResult"></param>
        private void SelectedItemImageChanged(string nodeName, TestResult testResult)
        {
            // The selected name becomes the current script for later saves and commands.
            // scriptPath is cleared here.
            ViewModel.currentXmlFile = nodeName;
            ViewModel.scriptPath = string.Empty;
            // If the difference view was showing for the previous test, the panel switches back to
            // the observed image so no stale red overlay stays visible.
            if (DifferedImagePanelScroll.Visibility == Visibility.Visible)
            {
                this.DifferedImagePanelScroll.Visibility = Visibility.Hidden;
                this.CurrentImagePanelScroll.Visibility = Visibility.Visible;
            }

            if (!string.IsNullOrEmpty(ViewModel.currentApplicationFilePath) && !string.IsNullOrEmpty(ViewModel.currentXmlFile))
            {
                // The script file is expected at the project folder's Scripts subfolder under the
                // node's name, for example Scripts\Login.xml for a node named Login. If the file
                // is missing, nothing on screen changes.
                xmlPath = Path.GetDirectoryName(ViewModel.currentApplicationFilePath) + "//Scripts//" + nodeName + ".xml";
                if (System.IO.File.Exists(this.xmlPath))
                {
                    this.Grid_WelcomePage.Visibility = Visibility.Collapsed;
                    this.showControls();
                    // While a script is shown, both panes are docked and cannot be closed. The
                    // welcome path reverses this.
                    DockingManager.SetState(this.parentGrid, DockState.Dock);
                    DockingManager.SetCanClose(this.parentGrid, false);
                    DockingManager.SetState(this.ImageDifferenceScreen, DockState.Dock);
                    DockingManager.SetCanClose(this.ImageDifferenceScreen, false);
                    ZoomIn.IsEnabled = true;
                    ZoomOut.IsEnabled = true;
                    ZoomValue.IsEnabled = true;
                    XmlReader xmlReader = XmlReader.Create(this.xmlPath);
                    XmlSerializer serializer = new XmlSerializer(typeof(RecordActionMacro));
                    // The script XML is deserialized as a RecordActionMacro to read its
                    // application path, replication procedure, description and expected image
                    // path.
                    RecordActionMacro script = (RecordActionMacro)serializer.Deserialize(xmlReader);
                    ViewModel.appPath = script.ApplicationFilePath;
                    xmlReader.Close();
                    // Assigning txt2 raises txt2_TextChanged, but the text equals the stored path,
                    // so nothing is saved again.
                    txt2.Text = ViewModel.appPath;
                    txt4.Text = script.ReplicationProcedure;
                    txt6.Text = script.SampleDescription;
                    // An empty application path shows the placeholder text, which txt2_TextChanged
                    // ignores.
                    if (txt2.Text == string.Empty)
                        txt2.Text = "Choose Application";
                    // The expected image path is first tried relative to the project folder. If no
                    // file is there, it is used as written, which covers absolute paths.
                    string originalImagePath = Path.GetDirectoryName(ViewModel.currentApplicationFilePath) + "\\" + script.ImageFilePath;
                    if (!File.Exists(originalImagePath))
                    {
                        originalImagePath = script.ImageFilePath;
                    }
                    if (!string.IsNullOrEmpty(script.ImageFilePath) && File.Exists(originalImagePath))
                    {
                        // The observed image has the same file name as the expected one, inside
                        // the project's Observed Images folder. If that file does not exist, the
                        // viewers keep their previous images.
                        string directoryPath = Path.GetDirectoryName(ViewModel.currentApplicationFilePath) + "//Observed Images//";
                        string fileName = Path.GetFileName(script.ImageFilePath);
                        string currentImagePath = directoryPath + fileName;
                        if (File.Exists(currentImagePath))
                        {
                            // A load failure is logged, and the difference button is still set
                            // from the test result below.
                            try
                            {
                                this.viewModel.OriginalImage = ViewModel.BitmapFromUri(new Uri(originalImagePath, UriKind.Absolute));
                                this.viewModel.CurrentImage = ViewModel.BitmapFromUri(new Uri(currentImagePath, UriKind.Absolute));
                                this.OriginalImage.Source = null;
                                this.CurrentImage.Source = null;
                                this.OriginalImage.Source = this.viewModel.OriginalImage;
                                this.OriginalImage.Source = ViewModel.BitmapFromUri(new Uri(originalImagePath, UriKind.Absolute));
                                this.CurrentImage.Source = ViewModel.BitmapFromUri(new Uri(currentImagePath, UriKind.Absolute));
                                this.OriginalImage.UpdateLayout();
                                this.CurrentImage.UpdateLayout();
                            }
                            catch (System.Exception exception)
                            {
                                ErrorLog.LogMessage(exception);
                            }

                            // Difference can only be used for failed tests, because only those are
                            // expected to have pixels that differ.
                            if (testResult == TestResult.Fail)
                                Difference.IsEnabled = true;
                            else
                                Difference.IsEnabled = false;
                        }
                    }
                    else
                    {
                        // When the script names no expected image, or that file cannot be found,
                        // all three viewers show the placeholder and the zoom and difference
                        // controls are disabled.
                        this.OriginalImage.Source = ViewModel.BitmapFromUri(new Uri("pack://application:,,,/Syncfusion-Test-Studio;component/Assets/ImageNotFound.jpg", UriKind.Absolute));
                        this.CurrentImage.Source = ViewModel.BitmapFromUri(new Uri("pack://application:,,,/Syncfusion-Test-Studio;component/Assets/ImageNotFound.jpg", UriKind.Absolute));
                        DifferedImage.Source = ViewModel.BitmapFromUri(new Uri("pack://application:,,,/Syncfusion-Test-Studio;component/Assets/ImageNotFound.jpg", UriKind.Absolute));
                        this.Difference.IsEnabled = false;
                        this.ZoomIn.IsEnabled = false;
                        this.ZoomOut.IsEnabled = false;
                        this.ZoomValue.IsEnabled = false;
                    }
                }
            }
        }
        #endregion

        #region ExpanderProperties

        /// <summary>
        /// This and hideControls are opposites: one docks the welcome grid and shows the property
        /// grid, the other docks the welcome grid as a dock pane and collapses the property grid.
        /// </summary>
        internal void showControls()
        {
            DockingManager.SetState(this.Grid_WelcomePage, DockState.Document);
            this.parentGrid.Visibility = Visibility.Visible;
        }

        internal void hideControls()
        {
            DockingManager.SetState(this.Grid_WelcomePage, DockState.Dock);
            this.parentGrid.Visibility = Visibility.Collapsed;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
			  // The clicked item's menu must be the context menu of an Image. Its source URI,
			  // stripped of the file scheme, is handed to Process.Start to open the file.
			  System.Windows.Controls.MenuItem item = sender as System.Windows.Controls.MenuItem;
			  Image image = null;
			  if(item != null)
			  image = (item.Parent as ContextMenu).PlacementTarget as Image;
			  string imagePath=image.Source.ToString();
			  imagePath = imagePath.Replace("file:///", "");
			  System.Diagnostics.Process.Start(imagePath);
        }

        private void resave_Click(object sender, RoutedEventArgs e)
        {
            // Answering No leaves both images untouched.
            MessageBoxResult result = MessageBox.Show("Are you sure to Resave the Image?", "Test Studio", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (result == MessageBoxResult.No)
                return;
            string imagepath = this.CurrentImage.Source.ToString();
            imagepath = imagepath.Replace("file:///", "");
            string filename = Path.GetFileName(imagepath);

            // The expected image is replaced by a file with the same name in the project's
            // Expected Images folder. Overwrite is on, so the observed image becomes the new
            // reference, and the expected viewer is reloaded from it.
            string expectedpath = Path.GetDirectoryName(ViewModel.currentApplicationFilePath) + "//Expected Images//" + filename;
            if (File.Exists(imagepath))
                File.Copy(imagepath, expectedpath, true);
            this.OriginalImage.Source = ViewModel.BitmapFromUri(new Uri(expectedpath, UriKind.Absolute));
        }
        #endregion

        #region Properties


        private void nodeItem_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A click that lands on a node's text block gives that text block keyboard focus.
            if (e.OriginalSource is TextBlock)
                (e.OriginalSource as TextBlock).Focus();
        }

        /// <summary>
        /// Save Procedure in Right property panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn1_Click(object sender, RoutedEventArgs e)
        {
            // Loads the current script at xmlPath, replaces the text of its first
            // ReplicationProcedure element and saves the file. It needs a selected script that
            // contains that element.
            XmlDocument document = new XmlDocument();
            document.Load(xmlPath);
            XmlNodeList procedure = document.GetElementsByTagName("ReplicationProcedure");
            procedure[0].InnerText = this.txt4.Text;
            viewModel.Procedure = this.txt4.Text;
            document.Save(xmlPath);
        }

        /// <summary>
        /// Save Sample Description in Right property panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn3_Click(object sender, RoutedEventArgs e)
        {
            // Works like the procedure save, but on the first SampleDescription element. The view
            // model's copy is updated too.
            XmlDocument document = new XmlDocument();
            document.Load(xmlPath);
            XmlNodeList sample = document.GetElementsByTagName("SampleDescription");
            sample[0].InnerText = this.txt6.Text;
            viewModel.Description = this.txt6.Text;
            document.Save(xmlPath);
        }

        /// <summary>
        /// Save Application file in Right property panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt2_TextChanged(object sender, TextChangedEventArgs e)
        {
            // This is the project file's name without its extension, used below to decide whether
            // the chosen application lies inside the project folder.
            string applicationName = System.IO.Path.GetFileNameWithoutExtension(ViewModel.currentApplicationFilePath);
            // An empty xmlPath means no script has been opened yet, which also covers text set
            // during window construction before any selection; the placeholder is never saved.
            if (string.IsNullOrEmpty(this.xmlPath) || (sender as TextBox).Text == "Choose Application")
                return;
            XmlDocument document = new XmlDocument();
            // The path is rebuilt from currentXmlFile instead of reusing xmlPath, so the save goes
            // to the script named by the latest selection or right-click.
            xmlPath = Path.GetDirectoryName(ViewModel.currentApplicationFilePath) + "//Scripts//" + ViewModel.currentXmlFile + ".xml";
            document.Load(this.xmlPath);
            XmlNodeList applicationFilePath = document.GetElementsByTagName("ApplicationFilePath");
            string appPath = (sender as TextBox).Text;
            // An empty path, or one equal to what is already stored, is not written. That equality
            // check also stops the assignment at 561 from saving a second time when it raises this
            // handler again.
            if (!string.IsNullOrEmpty(appPath) && applicationFilePath[0].InnerText != appPath)
            {
                string[] segments = appPath.Split('\\');
                bool isOutsideProject = true;
                // The path is outside the project only if no backslash-separated segment equals
                // the project name exactly. The match is case-sensitive.
                foreach (string segment in segments)
                {
                    if (segment == applicationName)
                    {
                        isOutsideProject = false;
                    }
                }
                if (isOutsideProject)
                {
                    // Paths that never pass through a folder named after the project are stored
                    // exactly as entered.
                    applicationFilePath[0].InnerText = appPath;
                }
                else
                {
                    // When the chosen path contains a segment equal to the project file's name,
                    // only the path below that segment is stored, so
                    // "C:\Work\Demo\bin\x86\App.exe" under project "Demo" becomes "bin\x86\App.exe". This
                    // relative form is what the image and path lookups expect to resolve against
                    // the project folder.
                    applicationFilePath[0].InnerText = string.Join("\\", segments, Array.IndexOf(segments, applicationName) + 1, segments.Length - Array.IndexOf(segments, applicationName) - 1);
                }
                // The stored value, relative or absolute, is copied to both the static and the
                // instance view model fields before the file is saved.
                ViewModel.appPath = applicationFilePath[0].InnerText;
                this.viewModel.ApplicationFile = applicationFilePath[0].InnerText;
                document.Save(this.xmlPath);
                // The box then shows the value that was actually stored, which may be the
                // shortened relative form.
                txt2.Text = ViewModel.appPath;
               
            }
        }

        #endregion
    }
}
#pragma warning restore 1591
