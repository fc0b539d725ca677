using System.Windows.Forms;
using MySql.Data.MySqlClient;

namespace WelbeVan
{
    /// <summary>
    /// Process-wide single instances, created once when the class is first used.
    /// </summary>
    class Globals
    {
        public static ChartManager ChartManager
        {
            get { return _chartManager; }
        }
        public static DatabaseManager DatabaseManager
        {
            get { return _databaseManager; }
        }
        public static GlobalDatabaseData GlobalDatabaseData
        {
            get { return _databaseData; }
        }
        public static ChartProperties ChartProperties
        {
            get { return _chartProperties; }
        }

        // Holds the chart and its associated events.
        private static ChartManager _chartManager = new ChartManager();

        // Used to open, close, and configure new and exited databases.
        private static DatabaseManager _databaseManager = new DatabaseManager();

        // Various types of data for all databases in the database tree view.
        private static GlobalDatabaseData _databaseData = new GlobalDatabaseData();

        // Holds various properties for the chart.
        private static ChartProperties _chartProperties = new ChartProperties();
    }
}
