/*
 * Hosts the main WPF window of a form viewer that opens, edits, saves, prints and exports forms,
 * either interactively or unattended from command arguments (print, save to file from the
 * database, save to the database from a file). The constructor builds the managers and the
 * database connection; the Loaded handler runs the requested action and decides whether to close
 * with an exit code; routed command handlers drive open, save, print, unlock, settings and export.
 * Shared flags such as _isFormOpened, _isFormDirty and _isFormOpenedFromDatabase tell the save,
 * close and print paths what to do. A window-message hook adds a Settings item to the system menu,
 * turns a pending restore into a maximize, and accepts file paths sent by other processes through
 * WM_COPYDATA.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Interop;
using System.Diagnostics;
using Telranor.Printing;
using Telranor.UpdateManager;
using System.Linq;
using System.Reflection;


namespace Telranor.Forms
{
    public partial class MainViewerWindow : Window
    {
        /// <summary>
        /// Created in the constructor with the database manager as it stands at that point;
        /// InitializeDatabase later assigns the real database manager to its _database field.
        /// </summary>
        Info.Manager _infoManager;
        Update.Manager _updateManager;
        PrintManager _printManager;
        /// <summary>
        /// Firebird or MySQL implementation, chosen in InitializeDatabase from
        /// Settings.DatabaseType; stays null until a non-empty path or address is supplied.
        /// </summary>
        IDatabaseManager _databaseManager;
        /// <summary>
        /// Launch arguments, read throughout the window's life; CloseFormFile rewrites its
        /// EditMode, so later UpdateEditingMode calls see the changed value.
        /// </summary>
        CommandArguments _commandArguments;

        /// <summary>
        /// Path of the last database that initialized successfully; InitializeDatabase skips work
        /// when asked for this same path again.
        /// </summary>
        string _currentDatabasePath = "";
        /// <summary>
        /// Set by the Alt+F4 key handler and read in MainWindow_Closing, where it suppresses both
        /// the save prompt and the stay-open minimize.
        /// </summary>
        bool _wasAltF4Pressed = false;
        /// <summary>
        /// Set after an unattended save from the database so closing does not ask the user to save.
        /// </summary>
        bool _skipCloseConfirmation = false;
        /// <summary>
        /// Mirrors the last value raised by OnFormIsDirty from either the info manager or the form
        /// editor.
        /// </summary>
        bool _isFormDirty = false;
        /// <summary>
        /// Set only for a command-line print with printer ids; the print status handler then closes
        /// the window on success or error.
        /// </summary>
        bool _closeWindowAfterPrinting = false;
        bool _isFormOpened = false;
        /// <summary>
        /// Chooses the save path in SaveForm: true means database only, false means file then
        /// database.
        /// </summary>
        bool _isFormOpenedFromDatabase = false;
        LoadingStatusWindow _loadingStatusWindow;
        /// <summary>
        /// Armed just before a minimized sibling instance is launched, and consumed by the next
        /// Deactivated event.
        /// </summary>
        bool _ignoreNextDeactivatedEvent = false;
        PrinterLibrary _printerLibrary;
        PrintStatusWindow _printStatusWindow;
        /// <summary>
        /// Three-minute one-shot timer that ends the grace period after a correct settings
        /// password.
        /// </summary>
        DispatcherTimer _passwordTimer;
        bool _hasUserEnteredPasswordRecently = false;
        /// <summary>
        /// Shared timer that clears the status bar text after the delay given to SetStatus.
        /// </summary>
        DispatcherTimer _savedStatusTimer;

        //WndProc constants
        public const int WM_SYSCOMMAND = 0x0112;
        /// <summary>
        /// Win32 InsertMenu flag that inserts a separator line instead of a text item.
        /// </summary>
        public const int MF_SEPARATOR = 0x800;
        /// <summary>
        /// Win32 InsertMenu flag meaning the position argument is a zero-based index rather than a
        /// command id.
        /// </summary>
        public const int MF_BYPOSITION = 0x400;
        public const int MF_STRING = 0x0;
        /// <summary>
        /// Command id given to the inserted Settings item; WndProc matches it against the
        /// WM_SYSCOMMAND wParam.
        /// </summary>
        public const int SETTINGS_SYS_MENU_ID = 1000;
        /// <summary>
        /// WM_SYSCOMMAND value for restoring a minimized or maximized window.
        /// </summary>
        const int SC_RESTORE = 0xF120;

        /// <summary>
        /// Set when the window starts minimized but was last saved maximized; the next restore then
        /// maximizes instead, once.
        /// </summary>
        bool _maximizeOnNextRestoreEvent;

        private static NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        public MainViewerWindow(CommandArguments commandArguments)
        {
            _logger.Debug("Entered MainViewer constructor.");

            // Binding against the window itself lets the XAML bind to this class's members.
            this.DataContext = this;

            // Get command arguments
            _commandArguments = commandArguments;

            //See if app should open minimized...
            if ((_commandArguments.Action == CommandAction.Print) ||
                (_commandArguments.Action == CommandAction.SaveToFileFromDatabase) ||
                (_commandArguments.Action == CommandAction.SaveToDatabaseFromFile))
            {
                // Unattended actions run with the window minimized; LoadWindowPosition is skipped
                // for them, so this state is not overwritten.
                WindowState = WindowState.Minimized;
            }

            Settings.CommandArgKeyValueString = _commandArguments.KeyValueString;

            _logger.Debug("Initializing Component...");
            // Must run before anything touches _formEditor or the named controls, because
            // InitializeComponent is what assigns those fields.
            InitializeComponent();

            // These cursors have to be initialized from the main thread...
            _logger.Debug("Initializing CursorHelper...");
            CursorHelper.Initialize();

            // With no saved position yet, the window centers; LoadWindowPosition leaves the XAML
            // size untouched on first run.
            if (Settings.IsFirstRun)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            // Wire-up event handlers
            this.Loaded += ViewerWindow_Loaded;
            this.KeyDown += MainWindow_KeyDown;
            Closing += MainWindow_Closing;

            _logger.Debug("Creating directories...");

            // Runs before the managers are built, so the data, temp and cache directories exist
            // before they are used.
            CreateDirectories();

            _logger.Debug("Creating PrintManager()...");
            _printManager = new PrintManager();
            _logger.Debug("Creating InfoManager()...");
            // The database manager is still null here; InitializeDatabase two lines below sets it
            // on the info manager.
            _infoManager = new Info.Manager(_formEditor._form, _databaseManager);
            // Both sources feed the same handler, so whichever raised last sets _isFormDirty.
            _infoManager.OnFormIsDirty += OnFormIsDirty;
            _formEditor.OnFormIsDirty += OnFormIsDirty;
            _infoManager.FinishedLoadingDatabase += _infoManager_FinishedLoadingDatabase;

            _logger.Debug("Initializing Database...");
            // A Firebird database is reached through a file path, the other type through a server
            // IP address.
            InitializeDatabase(Settings.DatabaseType == DatabaseType.Firebird ? Settings.DatabasePath : Settings.DatabaseServerIp);
            _logger.Debug("Initialized database.");

            _logger.Debug("Handling CAREpoint mode...");
            // Adjusts toolbar, labels and buttons before the window is first shown.
            HandleCarepointMode();

            _logger.Debug("Exiting MainViewerWindow constructor.");

            // Subscribed last, so the one-shot re-activation only applies after construction.
            Deactivated += MainViewerWindow_Deactivated;
        }

        /// <summary>
        /// Counters a newly launched minimized instance taking focus away: the first deactivation
        /// after the launch re-activates this window, later ones are left alone.
        /// </summary>
        private void MainViewerWindow_Deactivated(object sender, EventArgs e)
        {
            // Prevents the Form Viewer window from hiding under the
            // minimized instance started by OpenNewFormViewerMinimized
            if (_ignoreNextDeactivatedEvent)
            {
                _ignoreNextDeactivatedEvent = false;
                Activate();
            }
        }

        /// <summary>
        /// Runs the launch action after the window exists, then either closes with an exit code or
        /// finishes interactive setup (cache upload, updates, system menu).
        /// </summary>
        void ViewerWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _logger.Debug("Entered ViewerWindow_Loaded.");

            // Unattended actions keep the minimized state set in the constructor instead of the
            // saved position.
            if ((_commandArguments.Action != CommandAction.Print) &&
                (_commandArguments.Action != CommandAction.SaveToFileFromDatabase) &&
                (_commandArguments.Action != CommandAction.SaveToDatabaseFromFile))
            {
                LoadWindowPosition();
            }

            bool closeWindow;
            int exitCode = 0;

            try
            {
                _logger.Debug("Executing command arguments...");
                // closeWindow comes back true for actions that are complete once this call
                // returns; a command-line print with printer ids leaves it false and closes later
                // from the print status handler.
                ExecuteCommandArguments(_commandArguments, out closeWindow);
                _logger.Debug("Finished executing command arguments.");
            }
            catch (Exception ex)
            {
                // Any exception from the action ends the process with exit code 1, so a caller can
                // tell failure from success (0).
                _logger.ErrorException("Error executing command line!", ex);

                closeWindow = true;
                exitCode = 1;
            }

            if (closeWindow)
            {
                // The input file is deleted only when the arguments ask for it, and on both
                // success and failure here.
                if (_commandArguments.DeleteFile)
                {
                    Files.TryDeleteFile(_commandArguments.FilePath);
                }

                CloseWindow(exitCode);

                return;
            }

            _logger.Debug("Uploading cached files to database...");
            // Reached only when the window stays open, so forms cached locally after a failed
            // database save are retried at startup.
            _infoManager.UploadCacheFilesToDatabase();

            if (Settings.EnableUpdates)
            {
                _logger.Debug("Initializing Updates...");

                _updateManager = new Update.Manager();
                _updateManager.Initialize();

                _logger.Debug("Finished initializing updates.");
            }

            _logger.Debug("Handing system menu...");
            // Needs the native window handle, which exists by the time Loaded fires.
            HandleSystemMenu();

            _logger.Debug("Exiting ViewerWindow_Loaded.");
        }

        /// <summary>
        /// Shutdown records the exit code for the process; Close then closes this window, which
        /// still raises MainWindow_Closing.
        /// </summary>
        void CloseWindow(int exitCode)
        {
            Application.Current.Shutdown(exitCode);
            Close();
        }

        /// <summary>
        /// In CarepointMode the menu and status bar are hidden, the toolbar moves to a vertical
        /// strip on the left, and Save and Print labels gain "&amp; Close" because those commands
        /// close the window after success.
        /// </summary>
        void HandleCarepointMode()
        {
            if (Settings.CarepointMode)
            {
                _menuBar.Visibility = Visibility.Collapsed;

                DockPanel.SetDock(_toolbarTray, Dock.Left);
                _toolbarTray.Orientation = Orientation.Vertical;
                _openButton.Visibility = Visibility.Collapsed;
                _saveButton.ToolTip = "Save & Close... (Ctrl+S)";
                _saveButtonTextBlock.Text += " & Close";
                _closeButtonTextBlock.Text = "Close Form";

                _printButtonTextBlock.Text += " & Close";
                _printButton.ToolTip = "Print/Forward & Close... (Ctrl+P)";

                _statusBar.Visibility = Visibility.Collapsed;

                _instantRecall.Visibility = Settings.ShowInstantRecallButton ? Visibility.Visible : Visibility.Collapsed;
                _instantRecallSeparator.Visibility = Settings.ShowInstantRecallButton ? Visibility.Visible : Visibility.Collapsed;
            }

            // Without the printer config file Print falls back to the plain print manager, so the
            // label is reset to "Print" whatever the mode.
            if (!File.Exists(Settings.DEFAULT_CP_CONFIG_PATH))
            {
                _printButtonTextBlock.Text = "Print";
                _printButton.ToolTip = "Print... (Ctrl+P)";
            }

            // An empty HL7 export path leaves nowhere to export, so the button is disabled.
            if (string.IsNullOrEmpty(Settings.Hl7ExportPath))
            {
                _hl7ExportButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Decides whether the window really closes: it may ask to save, may cancel, or may
        /// minimize and empty the form so an instance stays available.
        /// </summary>
        void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // Only ask user if they want to save if a wyUpdate update ISN'T currently being installed
            if (!IsWyUpdateRunning() && !_wasAltF4Pressed && !_skipCloseConfirmation)
            {
                MessageBoxResult confirmationResult = AskUserToSaveForm();
                if (confirmationResult == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Position is saved only for interactive launches, matching LoadWindowPosition.
            if ((_commandArguments.Action != CommandAction.SaveToFileFromDatabase) &&
                (_commandArguments.Action != CommandAction.Print) &&
                (_commandArguments.Action != CommandAction.SaveToDatabaseFromFile))
            {
                SaveWindowPosition();

                // Keeps one viewer instance alive: in CarepointMode with the setting on, if no
                // other process shows a window titled exactly "Form Viewer", this window minimizes
                // and clears its form instead of closing.
                if (Settings.EnsureFormViewerInstanceIsOpened && !_wasAltF4Pressed && Settings.CarepointMode && !AnotherWindowExists("Form Viewer") && !IsWyUpdateRunning())
                {
                    WindowState = WindowState.Minimized;
                    CloseFormFile(false);
                    e.Cancel = true;
                }
            }

            // Settings are written even when the close was cancelled, so the saved position and
            // other changes persist.
            Settings.Save();

            // The closing line is logged only when the window actually closes.
            if (e.Cancel == false)
            {
                _logger.Log(NLog.LogLevel.Info, "xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx Form Viewer (PID:" + Process.GetCurrentProcess().Id.ToString() + ") closing xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx");
            }
        }

        /// <summary>
        /// Restores bounds saved by SaveWindowPosition; on first run nothing is applied and the
        /// centered startup from the constructor stays.
        /// </summary>
        void LoadWindowPosition()
        {
            if (!Settings.IsFirstRun)
            {
                Left = Settings.WindowLeft;
                Top = Settings.WindowTop;
                Width = Settings.WindowWidth;
                Height = Settings.WindowHeight;

                // A minimized window cannot also record a maximized state, so the saved maximize
                // is deferred to the next restore through _maximizeOnNextRestoreEvent.
                if (_commandArguments.StartMinimized)
                {
                    WindowState = WindowState.Minimized;

                    if (Settings.WindowIsMaximized)
                    {
                        _logger.Debug("Setting window to maximize on next restore event");
                        _maximizeOnNextRestoreEvent = true;
                    }
                }
                else if (Settings.WindowIsMaximized)
                {
                    WindowState = WindowState.Maximized;
                }

                _logger.Info(string.Format("Loading window position: Left={0}, Top={1}, Width={2}, Height={3}, Maximized={4}, State={5}",
                    Settings.WindowLeft, Settings.WindowTop, Settings.WindowWidth, Settings.WindowHeight, Settings.WindowIsMaximized, WindowState));
            }
        }

        /// <summary>
        /// Stores bounds for the next launch unless the window is minimized or smaller than 200 in
        /// either dimension; for example a 150 by 600 window is not stored.
        /// </summary>
        void SaveWindowPosition()
        {
            if (WindowState == WindowState.Minimized)
            {
                _logger.Info(string.Format("NOT saving window position because it's minimized: Left={0}, Top={1}, Width={2}, Height={3}, Maximized={4}, State={5}",
                    Settings.WindowLeft, Settings.WindowTop, Settings.WindowWidth, Settings.WindowHeight, Settings.WindowIsMaximized, WindowState));

                return;
            }

            if (Width < 200 || Height < 200)
            {
                _logger.Info(string.Format("NOT saving window position because it's size appears to small: Left={0}, Top={1}, Width={2}, Height={3}, Maximized={4}, State={5}",
                    Settings.WindowLeft, Settings.WindowTop, Settings.WindowWidth, Settings.WindowHeight, Settings.WindowIsMaximized, WindowState));

                return;
            }

            Settings.WindowLeft = Left;
            Settings.WindowTop = Top;
            Settings.WindowWidth = Width;
            Settings.WindowHeight = Height;
            Settings.WindowIsMaximized = WindowState == WindowState.Maximized;
            // IsFirstRun is cleared only once a position has actually been stored.
            Settings.IsFirstRun = false;

            _logger.Info(string.Format("Saving window position: Left={0}, Top={1}, Width={2}, Height={3}, Maximized={4}, CurrentState={5}",
                Settings.WindowLeft, Settings.WindowTop, Settings.WindowWidth, Settings.WindowHeight, Settings.WindowIsMaximized, WindowState));
        }

        void OnFormIsDirty(bool isDirty)
        {
            _isFormDirty = isDirty;
        }

        /// <summary>
        /// Returns No without asking when the form is clean; Yes means the save succeeded, and a
        /// failed save is turned into Cancel so callers abort the open or close in progress.
        /// </summary>
        MessageBoxResult AskUserToSaveForm()
        {
            MessageBoxResult result;
            if (_isFormDirty)
            {
                result = MessageBox.Show("Save changes made to the current form?", "Form Viewer", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

                if (result == MessageBoxResult.Yes)
                {
                    if (!SaveForm())
                    {
                        result = MessageBoxResult.Cancel;
                    }
                }
            }
            else
            {
                result = MessageBoxResult.No;
            }

            return result;
        }

        /// <summary>
        /// Looks for any process named wyUpdate on the machine, not only one started by this
        /// program.
        /// </summary>
        bool IsWyUpdateRunning()
        {
            if (Process.GetProcessesByName("wyUpdate").Count() > 0)
            {
                return true;
            }

            return false;
        }

        void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // WPF reports Alt+F4 through SystemKey, with Key set to Key.System, so SystemKey is
            // the field to test.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.F4)
            {
                _wasAltF4Pressed = true;

                _logger.Log(NLog.LogLevel.Info, "Alt+F4 was pressed");
            }
        }

        /// <summary>
        /// Does nothing for an empty path or the path already in use; otherwise builds a manager of
        /// the configured type.
        /// </summary>
        void InitializeDatabase(string databasePath)
        {
            if (!string.IsNullOrEmpty(databasePath) && databasePath != _currentDatabasePath)
            {
                if (Settings.DatabaseType == DatabaseType.Firebird)
                {
                    _databaseManager = new FirebirdDatabaseManager();
                }
                else
                {
                    _databaseManager = new MySqlDatabaseManager();
                }

                // The path is recorded only after a successful Initialize, so a failing path is
                // attempted again, with a new manager, on the next call.
                if (_databaseManager.Initialize(databasePath))
                {
                    _currentDatabasePath = databasePath;
                }

                // The info manager receives the new manager even when Initialize failed.
                _infoManager._database = _databaseManager;
            }
        }

        /// <summary>
        /// Runs the launch action and reports through closeWindow whether the process is done once
        /// this returns.
        /// </summary>
        void ExecuteCommandArguments(CommandArguments commandArguments, out bool closeWindow)
        {
            closeWindow = false;

            // With no action, nothing runs, and a database path in the arguments is ignored as
            // well.
            if (commandArguments.Action == CommandAction.None)
            {
                return;
            }
            else if (!string.IsNullOrEmpty(commandArguments.DatabasePath))
            {
                InitializeDatabase(commandArguments.DatabasePath);
            }

            // The first source present wins, in this order: file path, form guid, form id, save
            // event guid.
            if (commandArguments.Action == CommandAction.Open)
            {
                if (!string.IsNullOrEmpty(commandArguments.FilePath))
                {
                    // ensureEmptyFormViewerInstanceIsOpened is true here, so opening from the
                    // command line may also launch a spare minimized instance.
                    OpenFile(commandArguments.FilePath, true);
                }
                else if (!string.IsNullOrEmpty(commandArguments.FormGuid))
                {
                    OpenFormByIdOrGuid(commandArguments.FormGuid);
                }
                else if (commandArguments.FormId != null)
                {
                    OpenFormByIdOrGuid(commandArguments.FormId.Value);
                }
                else if (!string.IsNullOrEmpty(commandArguments.SaveEventGuid))
                {
                    OpenFormBySaveEventGuid(commandArguments.SaveEventGuid);
                }

                // Applies the lock now; forms loaded from the database apply it again in
                // _infoManager_FinishedLoadingDatabase once loading ends.
                UpdateEditingMode();
            }
            else if (commandArguments.Action == CommandAction.SaveToFileFromDatabase)
            {
                // Both a guid and a target path are needed; with either missing, closeWindow stays
                // false and the window remains open.
                if (!string.IsNullOrEmpty(commandArguments.FormGuid) && !string.IsNullOrEmpty(commandArguments.FilePath))
                {
                    SaveFormByGuid(commandArguments.FormGuid, commandArguments.FilePath);
                    closeWindow = true;
                }
            }
            else if (commandArguments.Action == CommandAction.Print)
            {
                OpenFile(commandArguments.FilePath, false);

                if (commandArguments.GdPrinterIds != null)
                {
                    List<IPrinter> gdPrinters = GdPrinterIdsToGdPrinters(commandArguments.GdPrinterIds);
                    Print(gdPrinters);
                    _closeWindowAfterPrinting = true;

                    // No configured printer matched, so no print status will arrive: the error is
                    // reported once loading has finished, and closes the window.
                    if (gdPrinters.Count == 0)
                    {
                        Dispatcher.BeginInvoke(new Action(() => _printerLibrary_PrintQueueStatusChangedHandler(PrinterStatus.PrintError)));
                    }
                }
                else
                {
                    // Without printer ids the plain print manager prints to the named printer and
                    // server, and the window closes right after.
                    _printManager.Print(_formEditor._form, commandArguments.PrinterName, commandArguments.PrinterServer);

                    closeWindow = true;
                }
            }

            // Handled outside the else-if chain; the window closes whether or not the file opened.
            if (commandArguments.Action == CommandAction.SaveToDatabaseFromFile)
            {
                bool fileOpened = OpenFile(commandArguments.FilePath, false);
                if (fileOpened)
                {
                    SaveFormToDatabase(false);
                }

                closeWindow = true;
            }
        }

        /// <summary>
        /// Locked only takes effect when an editing password exists; AlwaysLocked locks regardless.
        /// The unlock button's visibility is the lock state that SaveForm, SaveFileAs and Print
        /// test.
        /// </summary>
        void UpdateEditingMode()
        {
            if ((_commandArguments.EditMode == EditMode.Locked && !string.IsNullOrEmpty(Settings.EditingPassword)) ||
                _commandArguments.EditMode == EditMode.AlwaysLocked)
            {
                _unlockEditingButton.Visibility = Visibility.Visible;
                _formEditor.LockEditing(true);
            }
            else
            {
                _unlockEditingButton.Visibility = Visibility.Collapsed;
                _formEditor.LockEditing(false);
            }
        }

        /// <summary>
        /// Deletes temp files older than 10 minutes only when this is the sole viewer process, then
        /// makes sure all three directories exist.
        /// </summary>
        void CreateDirectories()
        {
            string dataDir = Paths.GetDataDirectory();
            string tempDir = Paths.GetTempDirectory();
            string cacheDir = Paths.GetCacheDirectory();

            Directory.CreateDirectory(dataDir);

            if (Directory.Exists(tempDir))
            {
                // The count includes this process, so 1 means no other instance could still be
                // using the temp files.
                if (GetInstanceCount() <= 1) // delete files only if there's no other viewer instances running.
                {
                    // Cleanup errors are ignored so they cannot stop startup.
                    try { DeleteOldFiles(tempDir, TimeSpan.FromMinutes(10)); }
                    catch (Exception) { }
                }
            }
            // CreateDirectory returns without error when the directory already exists.
            Directory.CreateDirectory(tempDir);
            Directory.CreateDirectory(cacheDir);
        }

        bool OnlyOneInstanceOfViewerExists()
        {
            if (Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location)).Count() == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counts processes whose name equals the entry executable's file name without extension,
        /// this one included.
        /// </summary>
        int GetInstanceCount()
        {
            return Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location)).Count();
        }

        /// <summary>
        /// Deletes files directly inside the directory whose creation time is older than the given
        /// age; with 10 minutes, a file created 15 minutes ago is removed and one created 5 minutes
        /// ago stays.
        /// </summary>
        void DeleteOldFiles(string directoryPath, TimeSpan timeToKeepFiles)
        {
            var directory = new DirectoryInfo(directoryPath);
            foreach (var item in directory.GetFiles())
            {
                // Each file has its own try, so a locked file is logged and the loop goes on to
                // the next.
                try
                {
                    if ((DateTime.Now - File.GetCreationTime(item.FullName)) > timeToKeepFiles)
                    {
                        item.Delete();
                    }
                }
                catch (Exception ex)
                {
                    _logger.Log(NLog.LogLevel.Error, "Error deleting file inside directory:\n{0}", ex.Message);
                }
            }
        }

        /// <summary>
        /// Deletes every file directly inside the path, then every subdirectory with its contents,
        /// logging each failure and continuing.
        /// </summary>
        void ClearDirectory(string path)
        {
            var directory = new DirectoryInfo(path);
            foreach (var item in directory.GetFiles())
            {
                try { item.Delete(); }
                catch (Exception ex) { _logger.Log(NLog.LogLevel.Error, "Error deleting file inside directory:\n{0}", ex.Message); }
            }

            foreach (var item in directory.GetDirectories())
            {
                try { item.Delete(true); }
                catch (Exception ex) { _logger.Log(NLog.LogLevel.Error, "Error deleting directory inside directory:\n{0}", ex.Message); }
            }
        }

        #region Command Handling

        void OpenFileCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Opening arbitrary files is disabled in CarepointMode.
            e.CanExecute = !Settings.CarepointMode;
        }

        void OpenFileCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Cancel in the save prompt, or a failed save, leaves the current form untouched.
            if (AskUserToSaveForm() != MessageBoxResult.Cancel)
            {
                // Prompt user to open file
                string path = _infoManager.GetNameOfFileToOpen();

                if (!string.IsNullOrEmpty(path))
                {
                    OpenFile(path, false);
                }
            }
        }

        /// <summary>
        /// Returns true when the info manager opened the file; on success the template is saved to
        /// the database and the title, path text and status are updated.
        /// </summary>
        bool OpenFile(string path, bool ensureEmptyFormViewerInstanceIsOpened = false)
        {
            _logger.Debug("Opening file...");

            // Cleared before the attempt, so after this call the form counts as file-based even
            // when the open fails.
            _isFormOpenedFromDatabase = false;

            if (_infoManager.OpenFile(path))
            {
                _infoManager.SaveTemplateToDatabase();
                _isFormOpened = true;
                SetWindowTitle();
                _filePathTextBlock.Text = path;
                SetStatus("Form Opened", 3);
                _logger.Debug("Opened file.");

                // A spare instance is launched only when asked, when the setting is on, and when
                // no other process shows a window titled exactly "Form Viewer"; since
                // SetWindowTitle appends the form name, only instances with no named form open
                // carry that exact title.
                if (ensureEmptyFormViewerInstanceIsOpened && Settings.EnsureFormViewerInstanceIsOpened && !AnotherWindowExists("Form Viewer"))
                {
                    OpenNewFormViewerMinimized();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Loading is asynchronous; the result arrives through
        /// _infoManager_FinishedLoadingDatabase, which updates the same loading window.
        /// </summary>
        void OpenFormByIdOrGuid(object formIdOrGuid)
        {
            _infoManager.StartLoadingFormFromDatabaseByIdOrGuid(formIdOrGuid);
            UpdateLoadingStatusWindow(LoadingStatusWindow.Status.Loading);
        }

        /// <summary>
        /// Completion of an asynchronous database load: on success the form counts as opened from
        /// the database, so SaveForm saves it to the database only.
        /// </summary>
        void _infoManager_FinishedLoadingDatabase(bool success)
        {
            if (success)
            {
                UpdateLoadingStatusWindow(LoadingStatusWindow.Status.LoadSuccess);
                _isFormOpened = true;
                _isFormOpenedFromDatabase = true;
                SetWindowTitle();
                UpdateEditingMode();
            }
            else
            {
                UpdateLoadingStatusWindow(LoadingStatusWindow.Status.LoadError);
            }
        }

        /// <summary>
        /// Reuses one status window and creates a fresh one after the user has closed it.
        /// </summary>
        void UpdateLoadingStatusWindow(LoadingStatusWindow.Status status)
        {
            // Create new instance if one doesn't exist or if the old one has been closed
            if (_loadingStatusWindow == null || _loadingStatusWindow.IsClosed)
            {
                _loadingStatusWindow = new LoadingStatusWindow();
                _loadingStatusWindow.Owner = this;
                _loadingStatusWindow.Show();
            }

            _loadingStatusWindow.SetStatus(status);
        }

        /// <summary>
        /// Example: a template named "Intake" gives "Form Viewer - Intake"; with no form or no name
        /// the title is just "Form Viewer".
        /// </summary>
        void SetWindowTitle()
        {
            Title = "Form Viewer";

            string formName = _infoManager?._formInfo?.Template?.FormName;

            if (!string.IsNullOrEmpty(formName))
            {
                Title += " - " + formName;
            }
        }

        /// <summary>
        /// Synchronous load then save to a file, used for the unattended save-to-file action; on a
        /// failed load nothing is written and the caller still closes.
        /// </summary>
        void SaveFormByGuid(string guid, string path)
        {
            if (_infoManager.LoadFormFromDatabase(guid))
            {
                _isFormOpened = true;

                // The unattended run neither prompts for a path nor adds a save event.
                _infoManager.SaveFile(Path.GetFullPath(path), true, false);

                _skipCloseConfirmation = true;
            }
        }

        void OpenFormBySaveEventGuid(string saveEventGuid)
        {
            // With no database manager the lookup yields null and is shown as a load error, like
            // an unknown save event.
            string formGuid = _databaseManager?.GetFormGuidBySaveEventGuid(saveEventGuid);
            if (formGuid != null)
            {
                OpenFormByIdOrGuid(formGuid);
            }
            else
            {
                UpdateLoadingStatusWindow(LoadingStatusWindow.Status.LoadError);
            }
        }

        void CloseFileCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _isFormOpened;
        }

        void CloseFileCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CloseFormFile(true);
        }

        /// <summary>
        /// Clears the form and every form-state flag; with askUserToSaveForm true, Cancel or a
        /// failed save stops the close.
        /// </summary>
        void CloseFormFile(bool askUserToSaveForm = true)
        {
            if (askUserToSaveForm)
            {
                MessageBoxResult result = AskUserToSaveForm();

                if (result == MessageBoxResult.Cancel)
                {
                    return;
                }
            }

            _infoManager.CloseFile();
            _isFormOpened = false;
            _isFormDirty = false;
            _isFormOpenedFromDatabase = false;
            SetWindowTitle();
            _filePathTextBlock.Text = "";
            SetStatus("Form Closed", 3);
            // Forced to Unlocked so a lock from the launch arguments does not carry over to the
            // next form.
            _commandArguments.EditMode = EditMode.Unlocked;
            UpdateEditingMode();

            // In CarepointMode an emptied window is minimized rather than left in view.
            if (Settings.CarepointMode)
            {
                WindowState = WindowState.Minimized;
            }
        }

        void SaveFileCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _isFormOpened;
        }

        void SaveFileCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // In CarepointMode a successful save also closes the window, hence the "& Close"
            // labels.
            if (SaveForm() && Settings.CarepointMode)
            {
                Close();
            }
        }

        /// <summary>
        /// This matches the first process other than this one whose main window has this exact
        /// title.
        /// </summary>
        bool AnotherWindowExists(string windowTitle)
        {
            // Check all processes for a "Form Viewer" window that's not us
            Process existingFormviewer = Process.GetProcesses().FirstOrDefault(p => p.MainWindowTitle == windowTitle && p.Id != Process.GetCurrentProcess().Id);

            if (existingFormviewer != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts another copy of the same executable with the start_minimized argument; the flag
        /// makes this window take focus back when the new one steals it.
        /// </summary>
        void OpenNewFormViewerMinimized()
        {
            _logger.Debug("Opening new Form Viewer instance minimized");

            _ignoreNextDeactivatedEvent = true;

            Process.Start(new ProcessStartInfo
            {
                FileName = Assembly.GetEntryAssembly().Location,
                Arguments = "start_minimized",
                WindowStyle = ProcessWindowStyle.Minimized
            });
        }

        /// <summary>
        /// Refuses when editing is locked or required fields are empty. A new save event is created
        /// when the form is dirty or has none yet; database-opened or CarepointMode forms go to the
        /// database only, others to the file first.
        /// </summary>
        bool SaveForm()
        {
            if (_unlockEditingButton.Visibility == Visibility.Visible)
            {
                MessageBox.Show("Cannot save form because editing is locked.", "Save Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            if (!ValidateForm())
            {
                MessageBox.Show("Cannot save form because not all required fields are filled out.", "Save Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            bool createNewSaveEvent = _isFormDirty || FormHasNoSaveEvents();

            if (Settings.CarepointMode || _isFormOpenedFromDatabase)
            {
                return SaveFormToDatabase(createNewSaveEvent);
            }
            else
            {
                // The && short-circuits, so the database save is skipped when the file save fails.
                return SaveFormToFile(false, createNewSaveEvent) && SaveFormToDatabase(createNewSaveEvent);
            }
        }

        /// <summary>
        /// Yields false when the info, data or list is missing, because a null Count does not equal
        /// 0; only an existing empty list counts as no save events.
        /// </summary>
        bool FormHasNoSaveEvents()
        {
            return _infoManager?._formInfo?.Data?.SaveEvents?.Count == 0;
        }

        bool ValidateForm()
        {
            return _infoManager.ValidateForm();
        }

        /// <summary>
        /// The form name is passed as the suggested file name; on success the status shows for 3
        /// seconds and the path text shows the info manager's save path.
        /// </summary>
        bool SaveFormToFile(bool doNotPromptForSavePath = false, bool createNewSaveEvent = true)
        {
            if (_infoManager.SaveFile(_formEditor._form.GetFormName(), doNotPromptForSavePath, createNewSaveEvent))
            {
                SetStatus("Form Saved", 3);
                _filePathTextBlock.Text = _infoManager._savePath;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counts a save cached locally after a database failure as success, with its own status
        /// text.
        /// </summary>
        bool SaveFormToDatabase(bool createNewSaveEvent)
        {
            bool saveFailedButCachedLocally;
            if (_infoManager.SaveFormToDatabase(createNewSaveEvent, out saveFailedButCachedLocally))
            {
                if (saveFailedButCachedLocally)
                {
                    SetStatus("Form saved to local cache", 3);
                }
                else
                {
                    SetStatus("Form saved to database", 3);
                }

                return true;
            }

            return false;
        }

        void SaveFileAsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _isFormOpened;
        }

        /// <summary>
        /// Same lock and validation checks as SaveForm; after Save As, the database save never
        /// creates a new save event, and its result only picks the status text.
        /// </summary>
        void SaveFileAsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (_unlockEditingButton.Visibility == Visibility.Visible)
            {
                MessageBox.Show("Cannot save form because editing is locked.", "Save Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (!ValidateForm())
            {
                MessageBox.Show("Cannot save form because not all required fields are filled out.", "Save Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (_infoManager.SaveFileAs(_formEditor._form.GetFormName()))
            {
                bool saveFailedButCachedLocally;
                _infoManager.SaveFormToDatabase(false, out saveFailedButCachedLocally);

                _filePathTextBlock.Text = _infoManager._savePath;
                if (saveFailedButCachedLocally)
                {
                    SetStatus("Form saved to local cache", 3);
                }
                else
                {
                    SetStatus("Form saved", 3);
                }
            }
        }

        void PrintCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _isFormOpened;
        }

        /// <summary>
        /// Validation is skipped while editing is locked, so a locked form can still be printed.
        /// </summary>
        void PrintCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Ignore validation if the form editing is locked because some info in the form may not be able to be changed, and users should still be able to print
            if (!(_unlockEditingButton.Visibility == Visibility.Visible) && !ValidateForm())
            {
                MessageBox.Show("Cannot print/forward form because not all required fields are filled out.", "Print Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // With the printer config file, exactly one configured printer prints at once; any
            // other count, or no list, opens the printer selection window.
            if (File.Exists(Settings.DEFAULT_CP_CONFIG_PATH))
            {
                if (PrinterLibrary?.Printers?.Count == 1)
                {
                    Print(PrinterLibrary.Printers);
                }
                else
                {
                    ShowPrinterControl();
                }
            }
            else
            {
                // Without the printer config file the plain print manager prints, with an empty
                // printer name and server.
                _printManager.Print(_formEditor._form, "", "");
            }
        }

        /// <summary>
        /// The dialog size is saved only when the dialog returns true.
        /// </summary>
        void ShowPrinterControl()
        {
            PrinterControlWindow printerControlWindow = CreatePrinterControlWindow(PrinterLibrary.Printers);
            if (printerControlWindow.ShowDialog() == true)
            {
                // Save print window size
                Settings.PrintControlWindowWidth = printerControlWindow.Width;
                Settings.PrintControlWindowHeight = printerControlWindow.Height;
            }
        }

        /// <summary>
        /// Sized from the saved settings; its print button is routed to Print with the selected
        /// printers.
        /// </summary>
        PrinterControlWindow CreatePrinterControlWindow(List<IPrinter> printers)
        {
            var window = new PrinterControlWindow(printers)
            {
                Owner = this,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };

            window.OnPrintClicked += PrinterControlWindow_OnPrintClicked;

            window.Width = Settings.PrintControlWindowWidth;
            window.Height = Settings.PrintControlWindowHeight;

            return window;
        }

        void PrinterControlWindow_OnPrintClicked(List<IPrinter> selectedPrinters)
        {
            Print(selectedPrinters);
        }

        /// <summary>
        /// Keeps the order of the ids and drops ids with no configured printer; ids 3, 7, 3 with
        /// only printer 3 configured give printer 3 twice.
        /// </summary>
        List<IPrinter> GdPrinterIdsToGdPrinters(List<int> gdPrinterIds)
        {
            var selectedPrinters = new List<IPrinter>();
            foreach (var gdPrinterId in gdPrinterIds)
            {
                IPrinter printer = PrinterLibrary.Printers.FirstOrDefault(x => x.Id == gdPrinterId);
                if (printer != null)
                {
                    selectedPrinters.Add(printer);
                }
            }

            return selectedPrinters;
        }

        /// <summary>
        /// Saves the form to its file without prompting when needed, saves it to the database, then
        /// prints that saved file through the printer library.
        /// </summary>
        void Print(List<IPrinter> gdPrinters)
        {
            if (gdPrinters == null || gdPrinters.Count == 0)
            {
                _logger.Error("Printer list is " + (gdPrinters == null ? "null" : "empty") + "!");
                return;
            }

            // While editing is locked, a dirty form does not create a new save event; a form with
            // no save events always does.
            bool createNewSaveEvent = (_unlockEditingButton.Visibility != Visibility.Visible && _isFormDirty) || FormHasNoSaveEvents();
            bool saveToFileSuccessful = true;
            // The file is rewritten only when it may be stale or was never saved; otherwise the
            // existing save path is printed as is.
            if (_isFormDirty || FormHasNoSaveEvents() || String.IsNullOrEmpty(_infoManager._savePath))
            {
                saveToFileSuccessful = SaveFormToFile(true, createNewSaveEvent);
            }
            // The database save runs even when the file save failed, and never creates a new save
            // event.
            SaveFormToDatabase(false);

            if (saveToFileSuccessful)
            {
                // Printing runs asynchronously. Its progress comes back through
                // PrintQueueStatusChanged.
                PrinterLibrary.StartPrinting(gdPrinters, _infoManager._savePath);
            }
        }

        /// <summary>
        /// Created on first use, so the printer config is read and the status handler attached
        /// before any print starts.
        /// </summary>
        PrinterLibrary PrinterLibrary
        {
            get
            {
                if (_printerLibrary == null)
                {
                    _printerLibrary = InitPrinterLibrary();
                }

                return _printerLibrary;
            }
        }

        PrinterLibrary InitPrinterLibrary()
        {
            var printerLibrary = new PrinterLibrary();
            printerLibrary.PrintQueueStatusChanged += _printerLibrary_PrintQueueStatusChangedHandler;
            printerLibrary.LoadPrinters(Settings.DEFAULT_CP_CONFIG_PATH);

            return printerLibrary;
        }

        /// <summary>
        /// Receives the combined status of a print job; Printing keeps its text until replaced,
        /// success and error texts hide after 10 seconds.
        /// </summary>
        void _printerLibrary_PrintQueueStatusChangedHandler(PrinterStatus combinedPrinterStatus)
        {
            string statusMessage = "";
            int autoHideTime = 0;
            NLog.LogLevel logLevel = NLog.LogLevel.Info;

            switch (combinedPrinterStatus)
            {
                case PrinterStatus.Printing:
                    UpdatePrintStatusWindow(PrintStatusWindow.Status.Printing);
                    statusMessage = "Printing Form...";
                    break;
                case PrinterStatus.PrintSuccess:
                    UpdatePrintStatusWindow(PrintStatusWindow.Status.PrintSuccess);
                    statusMessage = "Form Printed";
                    autoHideTime = 10;

                    // After success the window closes in CarepointMode or for a command-line
                    // print, first deleting the input file if the arguments ask for it; Close goes
                    // through MainWindow_Closing.
                    if (Settings.CarepointMode || _closeWindowAfterPrinting)
                    {
                        if (_commandArguments.DeleteFile)
                        {
                            Files.TryDeleteFile(_commandArguments.FilePath);
                        }

                        Close();
                    }
                    break;
                case PrinterStatus.PrintError:
                    UpdatePrintStatusWindow(PrintStatusWindow.Status.PrintError);
                    statusMessage = "Error Printing Form";
                    autoHideTime = 10;
                    logLevel = NLog.LogLevel.Error;

                    // A command-line print ends here too, with exit code 1 and the input file kept.
                    if (_closeWindowAfterPrinting)
                    {
                        // Unlike success, this path skips the input file deletion.
                        CloseWindow(1);
                    }
                    break;
                default: // Printer status will be "None" initially so we don't want to set anything
                    // Returning here leaves the status bar and log untouched.
                    return;
            }

            SetStatus(statusMessage, autoHideTime);
            _logger.Log(logLevel, statusMessage);
        }

        /// <summary>
        /// Reuses one print status window and creates a fresh one after the user has closed it.
        /// </summary>
        void UpdatePrintStatusWindow(PrintStatusWindow.Status status)
        {
            // Create new instance if one doesn't exist or if the old one has been closed
            if (_printStatusWindow == null || _printStatusWindow.IsClosed)
            {
                _printStatusWindow = new PrintStatusWindow();
                _printStatusWindow.Owner = this;
                _printStatusWindow.Show();
            }

            _printStatusWindow.SetStatus(status);
        }

        void UnlockEditingCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _isFormOpened;
        }

        /// <summary>
        /// AlwaysLocked cannot be unlocked; otherwise a correct editing password unlocks the editor
        /// and hides the unlock button, which also lifts the save checks tied to it.
        /// </summary>
        void UnlockEditingCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (_commandArguments.EditMode == EditMode.AlwaysLocked)
            {
                MessageBox.Show("This form cannot be unlocked for editing\nbecause it's opened from a local database.\nContact GD for more info.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else if (PromptForPassword("Enter editing password:", Settings.EditingPassword))
            {
                _formEditor.LockEditing(false);
                _unlockEditingButton.Visibility = Visibility.Collapsed;
            }
        }

        void InstantRecallCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Available only in CarepointMode with the button setting on, matching the button
            // visibility set in HandleCarepointMode.
            e.CanExecute = Settings.CarepointMode && Settings.ShowInstantRecallButton;
        }

        /// <summary>
        /// Starts the external program at the fixed path with start_mini_view; a start failure is
        /// logged and shown instead of being thrown.
        /// </summary>
        void InstantRecallCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var psi = new ProcessStartInfo
                {
                    FileName = "C:\\Program Files (x86)\\BraneZa\\Instant Recall\\CPInstantRecall.exe",
                    Arguments = "start_mini_view"
                };
                Process.Start(psi);
            }
            catch (Exception ex)
            {
                string msg = $"Error starting Instant Recall: {ex.Message}";
                _logger.Log(NLog.LogLevel.Error, msg);
                MessageBox.Show(msg, "Form Viewer", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        void Hl7ExportCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _isFormOpened;
        }

        /// <summary>
        /// The outcome of the HL7 export is reported to the user in a message box either way.
        /// </summary>
        void Hl7ExportCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (_infoManager.ExportToHl7())
            {
                MessageBox.Show("Form exported successfully.", "Form Viewer", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                MessageBox.Show("Error exporting form.", "Form Viewer", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        void SettingsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        void SettingsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ShowSettings();
        }

        void ExitCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        void ExitCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The settings window opens without a prompt when no settings password is set or one was
        /// entered in the last three minutes; it is modeless.
        /// </summary>
        void ShowSettings()
        {
            if (string.IsNullOrEmpty(Settings.SettingsPassword) || _hasUserEnteredPasswordRecently || PromptForSettingsPassword())
            {
                new SettingsWindow() { Owner = this }.Show();
            }
        }

        /// <summary>
        /// A correct password opens a three-minute grace period; the timer is created once and
        /// reused.
        /// </summary>
        bool PromptForSettingsPassword()
        {
            if (PromptForPassword("Enter settings password:", Settings.SettingsPassword))
            {
                _hasUserEnteredPasswordRecently = true;

                // Create the timer if necessary
                if (_passwordTimer == null)
                {
                    _passwordTimer = new DispatcherTimer();
                    _passwordTimer.Interval = TimeSpan.FromMinutes(3);
                    _passwordTimer.Tick += _passwordTimer_Tick;
                }

                _passwordTimer.Start();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Stopping in the tick makes the timer fire once per grace period.
        /// </summary>
        void _passwordTimer_Tick(object sender, EventArgs e)
        {
            // Only allow for one prompt per X minutes
            _passwordTimer.Stop();

            _hasUserEnteredPasswordRecently = false;
        }

        /// <summary>
        /// The expected password is handed to the password window, which does the comparison; its
        /// dialog result is the answer.
        /// </summary>
        bool PromptForPassword(string prompt, string password)
        {
            PasswordWindow passwordWindow = new PasswordWindow()
            {
                Owner = this,
                Prompt = prompt,
                Password = password,
            };

            passwordWindow.ShowDialog();

            return passwordWindow.DialogResult.Value;
        }

        /// <summary>
        /// An autoHideTimeInSeconds of 0 keeps the text until the next call; for example "Form
        /// Saved" with 3 is cleared 3 seconds later unless another status arrives first.
        /// </summary>
        void SetStatus(string statusText, int autoHideTimeInSeconds = 0)
        {
            // Create the timer if necessary
            if (_savedStatusTimer == null)
            {
                _savedStatusTimer = new DispatcherTimer();
                _savedStatusTimer.Tick += _savedStatusTimer_Tick;
            }

            _statusTextBlock.Text = statusText;

            // Stopping first cancels the pending hide of an earlier message, so it cannot clear
            // the new text early.
            _savedStatusTimer.Stop();

            if (autoHideTimeInSeconds > 0)
            {
                _savedStatusTimer.Interval = TimeSpan.FromSeconds(autoHideTimeInSeconds);
                _savedStatusTimer.Start();
            }
        }

        void _savedStatusTimer_Tick(object sender, EventArgs e)
        {
            _savedStatusTimer.Stop();
            _statusTextBlock.Text = "";
        }

        #endregion

        /// <summary>
        /// Native window handle, which exists only once the window's source has been initialized.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                return new WindowInteropHelper(this).Handle;
            }
        }

        /// <summary>
        /// Inserts a separator at index 5 and a "Settings..." item at index 6 of the window menu;
        /// choosing it sends WM_SYSCOMMAND with SETTINGS_SYS_MENU_ID, handled in WndProc.
        /// </summary>
        void HandleSystemMenu()
        {
            // Add the Settings menu items --
            IntPtr systemMenuHandle = GetSystemMenu(Handle, false);
            InsertMenu(systemMenuHandle, 5, MF_BYPOSITION | MF_SEPARATOR, 0, string.Empty);
            InsertMenu(systemMenuHandle, 6, MF_BYPOSITION, SETTINGS_SYS_MENU_ID, "Settings...");
        }

        #region Message handling

        /// <summary>
        /// With bRevert false, GetSystemMenu returns the window's own copy of the menu, which can
        /// be modified.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetSystemMenu")]

        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", EntryPoint = "InsertMenu")]
        private static extern bool InsertMenu(IntPtr hMenu, int wPosition, int wFlags, int wIDNewItem, string lpNewItem);

        /// <summary>
        /// The HwndSource is available from here on, so the hook is added at the earliest point
        /// where window messages can be seen.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            source.AddHook(WndProc);
        }

        /// <summary>
        /// Handles the Settings menu command, the deferred maximize on restore, and open-file
        /// requests from other processes; it always returns zero and marks only the system commands
        /// it acts on as handled.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_SYSCOMMAND)
            {
                switch (wParam.ToInt32())
                {
                    case SETTINGS_SYS_MENU_ID:
                        ShowSettings();
                        handled = true;
                        break;
                    case SC_RESTORE:
                        // Marking the restore as handled stops the default restore, so the window
                        // maximizes instead, and only the first time.
                        if (_maximizeOnNextRestoreEvent)
                        {
                            _maximizeOnNextRestoreEvent = false;
                            handled = true;
                            WindowState = WindowState.Maximized;
                            _logger.Debug("Maximizing instead of restoring (once only)");
                        }
                        break;
                    default:
                        break;
                }
            }
            else if (msg == NativeMethods.WM_COPYDATA)
            {
                // WM_COPYDATA carries a COPYDATASTRUCT whose dwData holds the message type and
                // whose lpData points to the payload.
                var copyDataStruct = (NativeMethods.COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(NativeMethods.COPYDATASTRUCT));
                var type = (CopyDataMessageType)(int)copyDataStruct.dwData;
                if (type == CopyDataMessageType.OpenFormMessage)
                {
                    // The payload is read as an ANSI string holding the path of the file to open.
                    string path = Marshal.PtrToStringAnsi(copyDataStruct.lpData);
                    _logger.Info("Received file path to open: " + path);

                    // A minimized window is brought back, maximized if a maximize was pending,
                    // before the file opens.
                    if (WindowState == WindowState.Minimized)
                    {
                        if (_maximizeOnNextRestoreEvent)
                        {
                            WindowState = WindowState.Maximized;
                        }
                        else
                        {
                            WindowState = WindowState.Normal;
                        }
                    }

                    _maximizeOnNextRestoreEvent = false;
                    Activate();
                    // Opened with ensureEmptyFormViewerInstanceIsOpened true, so a spare minimized
                    // instance may be launched as for a command-line open.
                    OpenFile(path, true);
                }
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Value of COPYDATASTRUCT.dwData: 1 marks a request to open the file whose path is in the
        /// payload.
        /// </summary>
        private enum CopyDataMessageType
        {
            OpenFormMessage = 1
        }

        #endregion
    }
}
