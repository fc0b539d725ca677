using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using NLog;

namespace Telranor.Printing
{
    /// <summary>
    /// The configured printers, read from an XML file of Printer elements (Id, Name and Server
    /// attributes), and background printing of a saved form on several of them.
    /// </summary>
    public class PrinterLibrary
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public event Action<PrinterStatus> PrintQueueStatusChanged;

        public List<IPrinter> Printers { get; } = new List<IPrinter>();

        public void LoadPrinters(string configPath)
        {
            Printers.Clear();
            try
            {
                Printers.AddRange(XElement.Load(configPath).Descendants("Printer").Select(p => new Printer
                {
                    Id = (int)p.Attribute("Id"),
                    Name = (string)p.Attribute("Name"),
                    Server = (string)p.Attribute("Server") ?? ""
                }));
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Error loading printers from " + configPath);
            }
        }

        /// <summary>
        /// Prints the form file on each printer on a thread of its own and reports Printing, then
        /// PrintSuccess or, when any printer failed, PrintError, on the caller's thread.
        /// </summary>
        public void StartPrinting(List<IPrinter> printers, string filePath)
        {
            SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();
            context.Post(state => PrintQueueStatusChanged?.Invoke(PrinterStatus.Printing), null);

            Thread thread = new Thread(() =>
            {
                bool isPrinted = true;
                foreach (IPrinter printer in printers)
                {
                    try
                    {
                        PrintManager.PrintFile(filePath, printer.Name, printer.Server);
                    }
                    catch (Exception exception)
                    {
                        _logger.Error(exception, "Error printing " + filePath + " on " + printer.Name);
                        isPrinted = false;
                    }
                }
                context.Post(state => PrintQueueStatusChanged?.Invoke(isPrinted ? PrinterStatus.PrintSuccess : PrinterStatus.PrintError), null);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
