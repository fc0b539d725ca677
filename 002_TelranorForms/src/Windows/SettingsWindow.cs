/*
 * Builds the settings form in code, with one label and editor per setting stacked in one panel,
 * each filled from the current Settings values. Each editor records an action that writes its
 * value back. Nothing reaches Settings while editing: Save runs every recorded action in the order
 * the rows were added, then writes the file. Cancel or closing the window drops the edits.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Telranor.Forms
{
    /// <summary>
    /// Edits the viewer's settings; Save stores them and closes the window.
    /// </summary>
    public class SettingsWindow : Window
    {
        /// <summary>
        /// Each action reads its control when Save runs, not when the action is added.
        /// </summary>
        private readonly List<Action> _saveActions = new List<Action>();
        private readonly StackPanel _panel = new StackPanel { Margin = new Thickness(16) };

        public SettingsWindow()
        {
            Title = "Form Viewer Settings";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Offers every DatabaseType member and starts on the current setting.
            ComboBox databaseType = new ComboBox { ItemsSource = Enum.GetValues(typeof(DatabaseType)), SelectedItem = Settings.DatabaseType };
            AddRow("Database type:", databaseType, () => Settings.DatabaseType = (DatabaseType)databaseType.SelectedItem);
            AddText("Firebird database path:", Settings.DatabasePath, value => Settings.DatabasePath = value);
            AddText("MySQL server address:", Settings.DatabaseServerIp, value => Settings.DatabaseServerIp = value);
            AddText("HL7 export folder:", Settings.Hl7ExportPath, value => Settings.Hl7ExportPath = value);
            AddText("Editing password:", Settings.EditingPassword, value => Settings.EditingPassword = value);
            AddText("Settings password:", Settings.SettingsPassword, value => Settings.SettingsPassword = value);
            AddCheck("Look for updates", Settings.EnableUpdates, value => Settings.EnableUpdates = value);
            AddCheck("Carepoint mode", Settings.CarepointMode, value => Settings.CarepointMode = value);
            AddCheck("Show Instant Recall button", Settings.ShowInstantRecallButton, value => Settings.ShowInstantRecallButton = value);
            AddCheck("Keep a Form Viewer open", Settings.EnsureFormViewerInstanceIsOpened, value => Settings.EnsureFormViewerInstanceIsOpened = value);

            Button saveButton = new Button { Content = "Save", IsDefault = true, Width = 75, Margin = new Thickness(0, 12, 8, 0) };
            Button cancelButton = new Button { Content = "Cancel", IsCancel = true, Width = 75, Margin = new Thickness(0, 12, 0, 0) };
            saveButton.Click += (sender, e) =>
            {
                // Each property setter also removes any command-line override of its setting, so
                // the saved values apply for the rest of this run.
                _saveActions.ForEach(save => save());
                // Writes every stored value, including ones this window does not show, such as the
                // window sizes.
                Settings.Save();
                Close();
            };
            cancelButton.Click += (sender, e) => Close();
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(saveButton);
            buttons.Children.Add(cancelButton);
            _panel.Children.Add(buttons);
            Content = _panel;
        }

        private void AddText(string label, string value, Action<string> save)
        {
            TextBox textBox = new TextBox { Text = value, Width = 280 };
            // The closure holds the text box, so the value saved is the text present when Save is
            // clicked.
            AddRow(label, textBox, () => save(textBox.Text));
        }

        private void AddCheck(string label, bool value, Action<bool> save)
        {
            CheckBox checkBox = new CheckBox { Content = label, IsChecked = value, Margin = new Thickness(0, 6, 0, 0) };
            _panel.Children.Add(checkBox);
            // IsChecked is nullable; anything other than true is saved as false.
            _saveActions.Add(() => save(checkBox.IsChecked == true));
        }

        /// <summary>
        /// Rows appear in call order above the buttons, because the constructor adds the buttons
        /// last.
        /// </summary>
        private void AddRow(string label, Control control, Action save)
        {
            _panel.Children.Add(new Label { Content = label });
            _panel.Children.Add(control);
            _saveActions.Add(save);
        }
    }
}
