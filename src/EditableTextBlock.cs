namespace Syncfusion.TestStudio
{
    using System;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    /// <summary>
    /// The text of a tree node, which can be edited in place in a TextBox over it.
    /// </summary>
    public class EditableTextBlock : TextBlock
    {
        #region Fields

        private Popup popup;

        private TextBox textBox;

        private Action<string> done;

        #endregion

        #region Methods

        /// <summary>
        /// Starts editing; Enter or losing focus hands the new text to done, Escape cancels.
        /// </summary>
        /// <param name="done"></param>
        public void BeginEdit(Action<string> done)
        {
            this.done = done;
            this.textBox = new TextBox() { Text = this.Text, MinWidth = this.ActualWidth + 20 };
            this.textBox.KeyDown += this.TextBox_KeyDown;
            this.textBox.LostKeyboardFocus += (sender, e) => this.EndEdit(true);
            this.popup = new Popup() { Child = this.textBox, PlacementTarget = this, Placement = PlacementMode.Relative, StaysOpen = false };
            this.popup.Opened += (sender, e) =>
            {
                this.textBox.Focus();
                this.textBox.SelectAll();
            };
            this.popup.Closed += (sender, e) => this.EndEdit(true);
            this.popup.IsOpen = true;
        }

        /// <summary>
        /// Enter ends the edit, Escape cancels it.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Escape)
            {
                this.EndEdit(e.Key == Key.Enter);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Closes the TextBox and, when committed, hands its text on.
        /// </summary>
        private void EndEdit(bool commit)
        {
            if (this.popup == null)
                return;
            Popup popup = this.popup;
            this.popup = null;
            popup.IsOpen = false;
            if (commit)
                this.done(this.textBox.Text);
        }

        #endregion
    }
}
