// Stand-in for the licensed docking control of the syncfusion XAML namespace: only what
// MainWindow.xaml and MainWindow.xaml.cs use.
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Tools.Controls")]

namespace Syncfusion.Windows.Tools.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Where a child of the DockingManager stands.
    /// </summary>
    public enum DockState
    {
        Dock,
        Document
    }

    /// <summary>
    /// The side a docked child stands at.
    /// </summary>
    public enum DockSide
    {
        Left,
        Right
    }

    /// <summary>
    /// A panel that puts docked children at their side, at their desired width, and lets the
    /// other children fill the middle.
    /// </summary>
    public class DockingManager : Panel
    {
        #region Fields

        private const FrameworkPropertyMetadataOptions Layout = FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsParentArrange;

        public static readonly DependencyProperty HeaderProperty = DependencyProperty.RegisterAttached("Header", typeof(object), typeof(DockingManager));

        public static readonly DependencyProperty StateProperty = DependencyProperty.RegisterAttached("State", typeof(DockState), typeof(DockingManager), new FrameworkPropertyMetadata(DockState.Document, Layout));

        public static readonly DependencyProperty SideInDockedModeProperty = DependencyProperty.RegisterAttached("SideInDockedMode", typeof(DockSide), typeof(DockingManager), new FrameworkPropertyMetadata(DockSide.Left, Layout));

        public static readonly DependencyProperty CanCloseProperty = DependencyProperty.RegisterAttached("CanClose", typeof(bool), typeof(DockingManager), new PropertyMetadata(true));

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether documents share one container; this stand-in has only one.
        /// </summary>
        public bool UseDocumentContainer { get; set; }

        #endregion

        #region Attached properties

        public static object GetHeader(DependencyObject element) => element.GetValue(HeaderProperty);

        public static void SetHeader(DependencyObject element, object value) => element.SetValue(HeaderProperty, value);

        public static DockState GetState(DependencyObject element) => (DockState)element.GetValue(StateProperty);

        public static void SetState(DependencyObject element, DockState value) => element.SetValue(StateProperty, value);

        public static DockSide GetSideInDockedMode(DependencyObject element) => (DockSide)element.GetValue(SideInDockedModeProperty);

        public static void SetSideInDockedMode(DependencyObject element, DockSide value) => element.SetValue(SideInDockedModeProperty, value);

        public static bool GetCanClose(DependencyObject element) => (bool)element.GetValue(CanCloseProperty);

        public static void SetCanClose(DependencyObject element, bool value) => element.SetValue(CanCloseProperty, value);

        #endregion

        #region Layout

        /// <summary>
        /// Measures the docked children first, then the others in the width that is left.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            double docked = 0;
            foreach (UIElement child in this.InternalChildren)
            {
                if (GetState(child) == DockState.Dock)
                {
                    child.Measure(availableSize);
                    docked += child.DesiredSize.Width;
                }
            }

            Size middle = new Size(Math.Max(0, availableSize.Width - docked), availableSize.Height);
            foreach (UIElement child in this.InternalChildren)
            {
                if (GetState(child) != DockState.Dock)
                    child.Measure(middle);
            }

            return new Size(double.IsInfinity(availableSize.Width) ? docked : availableSize.Width, double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height);
        }

        /// <summary>
        /// Puts docked children at their side and lets the others fill the middle.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            double left = 0;
            double right = finalSize.Width;
            foreach (UIElement child in this.InternalChildren)
            {
                if (GetState(child) == DockState.Dock)
                {
                    double width = Math.Min(child.DesiredSize.Width, Math.Max(0, right - left));
                    if (GetSideInDockedMode(child) == DockSide.Right)
                    {
                        right -= width;
                        child.Arrange(new Rect(right, 0, width, finalSize.Height));
                    }
                    else
                    {
                        child.Arrange(new Rect(left, 0, width, finalSize.Height));
                        left += width;
                    }
                }
            }

            foreach (UIElement child in this.InternalChildren)
            {
                if (GetState(child) != DockState.Dock)
                    child.Arrange(new Rect(left, 0, right - left, finalSize.Height));
            }

            return finalSize;
        }

        #endregion
    }
}
