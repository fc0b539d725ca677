namespace Telranor.Printing
{
    public enum PrinterStatus
    {
        None,
        Printing,
        PrintSuccess,
        PrintError
    }

    /// <summary>
    /// A printer of the printer list, known by its id in that list.
    /// </summary>
    public interface IPrinter
    {
        int Id { get; }
        string Name { get; }
        string Server { get; }
    }

    internal class Printer : IPrinter
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Server { get; set; }
    }
}
