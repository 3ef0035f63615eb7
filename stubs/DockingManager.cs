// Stand-in for the licensed docking control of the syncfusion XAML namespace: only what
// MainWindow.xaml and MainWindow.xaml.cs use.
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Tools.Controls")]

namespace Syncfusion.Windows.Tools.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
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
        /// Measures the docked children, right side first, each in the width the ones before it
        /// left, then the others in the width that is left at the end.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            double width = availableSize.Width;
            foreach (UIElement child in this.InLayoutOrder())
            {
                child.Measure(new Size(width, availableSize.Height));
                if (GetState(child) == DockState.Dock)
                    width = Math.Max(0, width - child.DesiredSize.Width);
            }

            return new Size(double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width, double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height);
        }

        /// <summary>
        /// Puts docked children at their side and lets the others fill the middle.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            double left = 0;
            double right = finalSize.Width;
            foreach (UIElement child in this.InLayoutOrder())
            {
                double width = Math.Min(child.DesiredSize.Width, right - left);
                if (GetState(child) != DockState.Dock)
                {
                    child.Arrange(new Rect(left, 0, right - left, finalSize.Height));
                }
                else if (GetSideInDockedMode(child) == DockSide.Right)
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

            return finalSize;
        }

        /// <summary>
        /// Gets the docked children, right side first, then the others.
        /// </summary>
        private IEnumerable<UIElement> InLayoutOrder()
        {
            return this.InternalChildren.Cast<UIElement>().OrderBy(child => GetState(child) != DockState.Dock ? 2 : GetSideInDockedMode(child) == DockSide.Right ? 0 : 1);
        }

        #endregion
    }
}
