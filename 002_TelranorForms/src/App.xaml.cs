using System.Windows;

namespace Telranor.Forms
{
    /// <summary>
    /// Turns the command line into CommandArguments and shows the main window.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            new MainViewerWindow(new CommandArguments(e.Args)).Show();
        }
    }
}
