using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Telranor.Forms
{
    /// <summary>
    /// Asks for a password; DialogResult is true only when the typed password matches Password,
    /// and false however else the window closes.
    /// </summary>
    public class PasswordWindow : Window
    {
        private readonly TextBlock _promptTextBlock = new TextBlock { Margin = new Thickness(0, 0, 0, 8) };
        private readonly PasswordBox _passwordBox = new PasswordBox { Width = 240 };

        public PasswordWindow()
        {
            Title = "Password";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            Button okButton = new Button { Content = "OK", IsDefault = true, Width = 75, Margin = new Thickness(0, 8, 8, 0) };
            Button cancelButton = new Button { Content = "Cancel", IsCancel = true, Width = 75, Margin = new Thickness(0, 8, 0, 0) };
            okButton.Click += (sender, e) => DialogResult = _passwordBox.Password == Password;
            cancelButton.Click += (sender, e) => DialogResult = false;

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);
            StackPanel panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(_promptTextBlock);
            panel.Children.Add(_passwordBox);
            panel.Children.Add(buttons);
            Content = panel;
            Loaded += (sender, e) => _passwordBox.Focus();
        }

        public string Prompt
        {
            get { return _promptTextBlock.Text; }
            set { _promptTextBlock.Text = value; }
        }

        /// <summary>
        /// The password the typed one must match.
        /// </summary>
        public string Password { get; set; }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Closed from the title bar: the close is redone with a false result.
            if (DialogResult == null)
            {
                e.Cancel = true;
                Dispatcher.BeginInvoke(new System.Action(() => DialogResult = false));
            }
            base.OnClosing(e);
        }
    }
}
