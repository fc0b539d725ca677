/*
 * Shows a FormInfo as an editable WPF form and reports edits. FormEditorControl wraps a FormView
 * in an auto-scrolling ScrollViewer and passes each FieldChanged on as OnFormIsDirty(true).
 * FormView.Show rebuilds the panel from scratch, with one Label and TextBox per field, and keeps
 * the boxes by field name so GetValues can read them back. The lock state is stored so that boxes
 * built by later Show calls also start read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Telranor.Forms
{
    /// <summary>
    /// Shows the opened form for editing; raises OnFormIsDirty when the user edits a field.
    /// </summary>
    public class FormEditorControl : UserControl
    {
        public readonly FormView _form = new FormView();

        public event Action<bool> OnFormIsDirty;

        public FormEditorControl()
        {
            Content = new ScrollViewer { Content = _form, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            // Only true is ever sent from here: every edit the view reports marks the form dirty.
            _form.FieldChanged += () => OnFormIsDirty?.Invoke(true);
        }

        public void LockEditing(bool lockEditing)
        {
            _form.LockEditing(lockEditing);
        }
    }

    /// <summary>
    /// The form itself: its name, then one labelled text box per field holding the field's current
    /// values ('|' between several). Required fields are marked with '*'.
    /// </summary>
    public class FormView : StackPanel
    {
        /// <summary>
        /// Keyed by field name, then cleared and refilled on each Show, so GetValues only sees the
        /// form shown last.
        /// </summary>
        private readonly Dictionary<string, TextBox> _fieldTextBoxes = new Dictionary<string, TextBox>();
        private string _formName;
        private bool _isShowing;
        private bool _isLocked;

        public event Action FieldChanged;

        public FormView()
        {
            Margin = new Thickness(12);
        }

        internal void Show(FormInfo formInfo)
        {
            // While this flag is set the TextChanged handlers stay silent, so building the boxes
            // never raises FieldChanged.
            _isShowing = true;
            Children.Clear();
            _fieldTextBoxes.Clear();
            // Show(null) leaves an empty panel and a null name, which GetFormName turns into
            // "Form".
            _formName = formInfo?.Template.FormName;

            if (formInfo != null)
            {
                Children.Add(new TextBlock { Text = _formName, FontSize = 20, Margin = new Thickness(0, 0, 0, 12) });
                Dictionary<string, string> values = formInfo.GetCurrentValues();
                foreach (string fieldName in formInfo.GetFieldNames())
                {
                    Children.Add(new Label { Content = fieldName + (formInfo.RequiredFields.Contains(fieldName) ? " *" : "") });
                    // A field with no saved value starts empty. IsReadOnly takes the stored lock,
                    // so a locked editor stays locked when another form is shown.
                    TextBox textBox = new TextBox { Text = values.TryGetValue(fieldName, out string value) ? value : "", IsReadOnly = _isLocked };
                    textBox.TextChanged += (sender, e) =>
                    {
                        if (!_isShowing)
                        {
                            FieldChanged?.Invoke();
                        }
                    };
                    // GetFieldNames returns distinct names, so Add never meets a duplicate key
                    // here.
                    _fieldTextBoxes.Add(fieldName, textBox);
                    Children.Add(textBox);
                }
            }
            _isShowing = false;
        }

        public string GetFormName()
        {
            return string.IsNullOrEmpty(_formName) ? "Form" : _formName;
        }

        internal Dictionary<string, string> GetValues()
        {
            // Returns the raw box texts, with any '|' kept, keyed by field name. The result is
            // empty when no form is shown.
            return _fieldTextBoxes.ToDictionary(f => f.Key, f => f.Value.Text);
        }

        /// <summary>
        /// Locks or unlocks the fields shown now and those of every form shown later.
        /// </summary>
        internal void LockEditing(bool lockEditing)
        {
            _isLocked = lockEditing;
            foreach (TextBox textBox in _fieldTextBoxes.Values)
            {
                textBox.IsReadOnly = lockEditing;
            }
        }
    }
}
