namespace Telranor.Forms
{
    /// <summary>
    /// The forms database the viewer reads and writes: the same form tables WelbeVan charts.
    /// </summary>
    internal interface IDatabaseManager
    {
        /// <summary>
        /// A Firebird database path or a MySQL server address; false when it cannot be reached.
        /// </summary>
        bool Initialize(string databasePath);

        /// <summary>
        /// Stores the template unless that revision is already stored.
        /// </summary>
        bool SaveTemplate(FormInfo formInfo);

        /// <summary>
        /// Stores the template, the form and every save event the database does not hold yet.
        /// </summary>
        bool SaveForm(FormInfo formInfo);

        /// <summary>
        /// The form with that id (an int) or GUID (a string), or null.
        /// </summary>
        FormInfo LoadForm(object formIdOrGuid);

        /// <summary>
        /// The GUID of the form the save event belongs to, or null.
        /// </summary>
        string GetFormGuidBySaveEventGuid(string saveEventGuid);
    }
}
