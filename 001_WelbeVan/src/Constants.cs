/*
 * Names shared by the chart settings and ChartPlot: the value and breakdown names are compared
 * with ChartProperties.YValues and XValues, and the last three are custom point property names.
 */
namespace WelbeVan
{
    class Constants
    {
        //User editable strings that are default settings
        public const string DEFAULT_CHART_TITLE = "[Chart Title]";

        #region DontEverChangeTheseValues
        public const string EVENT_COUNT = "Event Count";
        public const string AVERAGE_CALL_DURATION = "Average Call Duration";
        public const string CALL_COUNT = "Call Count";
        public const string EVENT_TYPE = "Event Type";
        public const string COMM_RESOURCE = "Comm Resource";
        public const string DATE = "Date";
        public const string DAY_OF_WEEK = "Day of Week";
        public const string HOUR = "Hour";
        public const string MONTH = "Month";

        /// <summary>
        /// FORM_IDS and FORM_GROUP_NAME are read with GetCustomProperty, which must match the names
        /// ChartPlot writes literally in its DataBind string, so both change together.
        /// </summary>
        public const string TOOLTIP = "Tooltip";
        public const string FORM_IDS = "FormIds";
        public const string FORM_GROUP_NAME = "FormGroupName";
        #endregion
    }
}
