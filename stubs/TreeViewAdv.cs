// Stand-in for the licensed tree, combo box and combo item controls of the syncfusion XAML
// namespace: only what MainWindow.xaml and MainWindow.xaml.cs use.
namespace Syncfusion.Windows.Tools.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// A TreeView whose right click selects the item under the pointer before the click is
    /// handled, as the main window's right-click menu assumes.
    /// </summary>
    public class TreeViewAdv : TreeView
    {
        #region Events

        /// <summary>
        /// Selects the item under the pointer.
        /// </summary>
        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            DependencyObject element = e.OriginalSource as DependencyObject;
            while (element != null && !(element is TreeViewItem))
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            if (element != null)
            {
                ((TreeViewItem)element).IsSelected = true;
                ((TreeViewItem)element).Focus();
            }

            base.OnPreviewMouseRightButtonDown(e);
        }

        #endregion
    }

    /// <summary>
    /// The zoom combo box.
    /// </summary>
    public class ComboBoxAdv : ComboBox
    {
    }

    /// <summary>
    /// An item of the zoom combo box.
    /// </summary>
    public class ComboBoxItemAdv : ComboBoxItem
    {
    }
}
