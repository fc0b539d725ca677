using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Win32;
using NLog;

namespace Telranor.Forms.Info
{
    /// <summary>
    /// The opened form: reads and writes form files, stores the form in the database (or the local
    /// cache), loads forms from the database and exports them to HL7. The form is shown in the
    /// FormView it was given.
    /// </summary>
    internal class Manager
    {
        #region Members

        private const string FORM_FILE_FILTER = "Form files (*.xml)|*.xml|All files (*.*)|*.*";
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly FormView _form;

        public IDatabaseManager _database;
        public string _savePath;
        public FormInfo _formInfo;

        public event Action<bool> OnFormIsDirty;
        public event Action<bool> FinishedLoadingDatabase;
        #endregion

        #region Public Functions

        public Manager(FormView form, IDatabaseManager database)
        {
            _form = form;
            _database = database;
        }

        public bool OpenFile(string path)
        {
            try
            {
                Show(FormInfo.FromXml(XElement.Load(path)));
                _savePath = path;
                return true;
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Error opening form file " + path);
                MessageBox.Show("Error opening form file:\n" + path + "\n(" + exception.Message + ")", "Open Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
        }

        public string GetNameOfFileToOpen()
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = FORM_FILE_FILTER, Title = "Open Form" };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        /// <summary>
        /// fileName is a full path to save to, or the name a new file is offered under. Without a
        /// path the user is asked for one, or, when prompting is not wanted, the form goes to the
        /// temporary directory.
        /// </summary>
        public bool SaveFile(string fileName, bool doNotPromptForSavePath, bool createNewSaveEvent)
        {
            string path = Path.IsPathRooted(fileName) ? fileName : _savePath;
            if (string.IsNullOrEmpty(path))
            {
                path = doNotPromptForSavePath ? Path.Combine(Paths.GetTempDirectory(), _formInfo.Data.Guid + ".xml") : AskForSavePath(fileName);
            }

            return path != null && WriteFile(path, createNewSaveEvent);
        }

        public bool SaveFileAs(string fileName)
        {
            string path = AskForSavePath(fileName);
            return path != null && WriteFile(path, true);
        }

        public void CloseFile()
        {
            _formInfo = null;
            _savePath = null;
            _form.Show(null);
        }

        /// <summary>
        /// True when every required field has a value.
        /// </summary>
        public bool ValidateForm()
        {
            if (_formInfo == null)
            {
                return false;
            }

            foreach (string requiredField in _formInfo.RequiredFields)
            {
                if (!_form.GetValues().TryGetValue(requiredField, out string value) || string.IsNullOrWhiteSpace(value))
                {
                    return false;
                }
            }

            return true;
        }

        public void SaveTemplateToDatabase()
        {
            if (_database == null || !_database.SaveTemplate(_formInfo))
            {
                _logger.Warn("The template of " + _formInfo.Template.FormName + " was not stored in the database.");
            }
        }

        /// <summary>
        /// A new save event holds the edited values, with the user as author and the time of the
        /// save. Out of the database's reach the form goes to the local cache instead.
        /// </summary>
        public bool SaveFormToDatabase(bool createNewSaveEvent, out bool saveFailedButCachedLocally)
        {
            saveFailedButCachedLocally = false;
            if (_formInfo == null)
            {
                return false;
            }

            if (createNewSaveEvent)
            {
                _formInfo.AddSaveEvent(_form.GetValues(), Environment.UserName);
            }

            if (!FormCache.Store(_database, _formInfo, out saveFailedButCachedLocally))
            {
                MessageBox.Show("Error saving form to the database.", "Save Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            OnFormIsDirty?.Invoke(false);
            return true;
        }

        public void UploadCacheFilesToDatabase()
        {
            FormCache.Upload(_database);
        }

        public bool LoadFormFromDatabase(string formGuid)
        {
            FormInfo formInfo = _database?.LoadForm(formGuid);
            if (formInfo == null)
            {
                return false;
            }

            Show(formInfo);
            return true;
        }

        /// <summary>
        /// Loads in the background, then shows the form and raises FinishedLoadingDatabase on the
        /// calling (window) thread.
        /// </summary>
        public void StartLoadingFormFromDatabaseByIdOrGuid(object formIdOrGuid)
        {
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            IDatabaseManager database = _database;
            Mouse.OverrideCursor = CursorHelper.WaitCursor;

            Task.Run(() => database?.LoadForm(formIdOrGuid)).ContinueWith(loading =>
            {
                dispatcher.BeginInvoke(new Action(() =>
                {
                    Mouse.OverrideCursor = null;
                    FormInfo formInfo = loading.IsFaulted ? null : loading.Result;
                    if (loading.IsFaulted)
                    {
                        _logger.Error(loading.Exception, "Error loading form " + formIdOrGuid);
                    }
                    if (formInfo != null)
                    {
                        Show(formInfo);
                    }
                    FinishedLoadingDatabase?.Invoke(formInfo != null);
                }));
            });
        }

        /// <summary>
        /// Writes the form as an HL7 message file into the HL7 export folder.
        /// </summary>
        public bool ExportToHl7()
        {
            try
            {
                string path = Path.Combine(Settings.Hl7ExportPath, _formInfo.Data.Guid + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".hl7");
                File.WriteAllText(path, Hl7Message.Create(_formInfo, DateTime.Now));
                return true;
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Error exporting form to HL7");
                return false;
            }
        }
        #endregion

        #region Private Functions

        private void Show(FormInfo formInfo)
        {
            _formInfo = formInfo;
            _savePath = null;
            _form.Show(formInfo);
            OnFormIsDirty?.Invoke(false);
        }

        private string AskForSavePath(string fileName)
        {
            SaveFileDialog dialog = new SaveFileDialog { Filter = FORM_FILE_FILTER, FileName = fileName, DefaultExt = "xml", Title = "Save Form" };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        private bool WriteFile(string path, bool createNewSaveEvent)
        {
            try
            {
                if (createNewSaveEvent)
                {
                    _formInfo.AddSaveEvent(_form.GetValues(), Environment.UserName);
                }
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                _formInfo.ToXml().Save(path);
                _savePath = path;
                OnFormIsDirty?.Invoke(false);
                return true;
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Error saving form file " + path);
                MessageBox.Show("Error saving form file:\n" + path + "\n(" + exception.Message + ")", "Save Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
        }
        #endregion
    }
}
