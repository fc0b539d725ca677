/*
 * Small windows that show one status line and close themselves three seconds after a final status.
 * The loading and printing windows each map their own three-value Status onto ShowStatus. The
 * first value shows in-progress text and keeps the window open; the other two are final.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Telranor.Forms
{
    /// <summary>
    /// A small window that shows one status line; a final status closes it after a few seconds.
    /// </summary>
    public abstract class StatusWindow : Window
    {
        private readonly TextBlock _statusTextBlock = new TextBlock { Margin = new Thickness(16), FontSize = 14 };

        protected StatusWindow(string title)
        {
            Title = title;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Content = _statusTextBlock;
            // IsClosed tells a holder that the window has closed, whether by the timer or by the
            // user. A closed WPF window cannot be shown again.
            Closed += (sender, e) => IsClosed = true;
        }

        public bool IsClosed { get; private set; }

        protected void ShowStatus(string text, bool isFinal)
        {
            _statusTextBlock.Text = text;
            if (isFinal)
            {
                // Each final status starts its own timer, so two final statuses start two timers,
                // and the window closes at the first tick.
                DispatcherTimer closeTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
                closeTimer.Tick += (sender, e) =>
                {
                    // The timer is stopped before Close so its Tick runs only once.
                    closeTimer.Stop();
                    Close();
                };
                closeTimer.Start();
            }
        }
    }

    public class LoadingStatusWindow : StatusWindow
    {
        public enum Status
        {
            Loading,
            LoadSuccess,
            LoadError
        }

        public LoadingStatusWindow() : base("Loading Form")
        {
        }

        public void SetStatus(Status status)
        {
            // Any status other than Loading or LoadSuccess shows the error text. Every status but
            // Loading is final.
            ShowStatus(status == Status.Loading ? "Loading form from the database..." :
                status == Status.LoadSuccess ? "Form loaded." : "Error loading form from the database.", status != Status.Loading);
        }
    }

    public class PrintStatusWindow : StatusWindow
    {
        public enum Status
        {
            Printing,
            PrintSuccess,
            PrintError
        }

        public PrintStatusWindow() : base("Printing Form")
        {
        }

        public void SetStatus(Status status)
        {
            // Same mapping as the loading window: Printing keeps the window open, and both other
            // values close it after the delay.
            ShowStatus(status == Status.Printing ? "Printing form..." :
                status == Status.PrintSuccess ? "Form printed." : "Error printing form.", status != Status.Printing);
        }
    }
}
