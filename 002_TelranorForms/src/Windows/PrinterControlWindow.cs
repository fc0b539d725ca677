/*
 * Lists the printers it is given, lets several be picked at once, and hands the picked ones to
 * OnPrintClicked subscribers before closing. The window only reports the choice; printing happens
 * elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telranor.Printing;

namespace Telranor.Forms
{
    /// <summary>
    /// Lists the configured printers; Print raises OnPrintClicked with the chosen ones.
    /// </summary>
    public class PrinterControlWindow : Window
    {
        /// <summary>
        /// In Multiple mode each click toggles an item, with no Ctrl or Shift needed. Items show
        /// their Name.
        /// </summary>
        private readonly ListBox _printerListBox = new ListBox { SelectionMode = SelectionMode.Multiple, DisplayMemberPath = nameof(IPrinter.Name) };

        public event Action<List<IPrinter>> OnPrintClicked;

        public PrinterControlWindow(List<IPrinter> printers)
        {
            Title = "Print/Forward Form";
            _printerListBox.ItemsSource = printers;

            Button printButton = new Button { Content = "Print", IsDefault = true, Width = 75, Margin = new Thickness(0, 8, 8, 0) };
            Button cancelButton = new Button { Content = "Cancel", IsCancel = true, Width = 75, Margin = new Thickness(0, 8, 0, 0) };
            printButton.Click += (sender, e) =>
            {
                // The selection is copied into a new list before the window closes. With nothing
                // picked, the event still fires with an empty list. Setting DialogResult needs the
                // window to have been opened with ShowDialog.
                OnPrintClicked?.Invoke(_printerListBox.SelectedItems.Cast<IPrinter>().ToList());
                DialogResult = true;
            };

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(printButton);
            buttons.Children.Add(cancelButton);
            DockPanel.SetDock(buttons, Dock.Bottom);
            DockPanel panel = new DockPanel { Margin = new Thickness(12) };
            panel.Children.Add(buttons);
            panel.Children.Add(_printerListBox);
            Content = panel;
        }
    }
}
