using System;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using NLog;
using Telranor.Forms;

namespace Telranor.Printing
{
    /// <summary>
    /// Prints a form's visual on a named printer (of a print server when one is given), or on the
    /// default printer when no name is given.
    /// </summary>
    public class PrintManager
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public void Print(FormView form, string printerName, string printerServer)
        {
            try
            {
                LayOut(form);
                PrintVisual(form, form.GetFormName(), printerName, printerServer);
                // The window then lays the form out again at its own width.
                (VisualTreeHelper.GetParent(form) as UIElement)?.InvalidateMeasure();
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Error printing form");
                MessageBox.Show("Error printing form: " + exception.Message, "Print Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Lays out a saved form file off screen and prints it; throws when printing fails.
        /// </summary>
        internal static void PrintFile(string filePath, string printerName, string printerServer)
        {
            FormView form = new FormView();
            form.Show(FormInfo.FromXml(XElement.Load(filePath)));
            LayOut(form);
            PrintVisual(form, form.GetFormName(), printerName, printerServer);
        }

        /// <summary>
        /// A form shown in the same step as it is printed has no layout yet: measure and arrange
        /// it at the printed width first.
        /// </summary>
        private static void LayOut(FormView form)
        {
            form.Measure(new Size(800, double.PositiveInfinity));
            form.Arrange(new Rect(form.DesiredSize));
            form.UpdateLayout();
        }

        private static void PrintVisual(Visual visual, string description, string printerName, string printerServer)
        {
            PrintQueue printQueue;
            if (string.IsNullOrEmpty(printerName))
            {
                printQueue = LocalPrintServer.GetDefaultPrintQueue();
            }
            else if (string.IsNullOrEmpty(printerServer))
            {
                printQueue = new LocalPrintServer().GetPrintQueue(printerName);
            }
            else
            {
                printQueue = new PrintServer(@"\\" + printerServer).GetPrintQueue(printerName);
            }

            new PrintDialog { PrintQueue = printQueue }.PrintVisual(visual, description);
        }
    }
}
