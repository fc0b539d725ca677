/*
 * Holds the chart settings that ChartPlot reads through Globals.ChartProperties: the title, the
 * Display (YValues) and Breakdown By (XValues) names, the chart type, series colour, 3D and label
 * switches, the displayed date range, per-kind event flags and the checked comm resource and form
 * name lists. The look and value setters store the field first and then pass a ChangeType to
 * Globals.ChartManager.OnChartPropertiesChanged, so the getter already returns the new value while
 * that call runs. The event flags, the two lists and the single-end date setters store values
 * without any notification.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;

namespace WelbeVan
{
    class ChartProperties
    {
        private string _title;
        private string _yValues;
        private string _xValues;
        private SeriesChartType _type;
        private System.Drawing.Color _seriesColor;
        private bool _enable3d;
        private bool _showLabels;
        /// <summary>
        /// Both ends are read from DateTime.Now at construction, so until a range is set (end -
        /// start).Days is 0 and ChartPlot's Date breakdown accepts only index 0.
        /// </summary>
        private DateTime _displayedDataStart = DateTime.Now;
        private DateTime _displayedDataEnd = DateTime.Now;
        /// <summary>
        /// Every event kind starts switched on; these flags only store values and raise no change
        /// notification.
        /// </summary>
        private bool _plotAnsweredAlarmedCalls = true;
        private bool _plotAnsweredUnalarmedCalls = true;
        private bool _plotUnansweredAlarmedCalls = true;
        private bool _plotUnansweredUnalarmedCalls = true;
        private bool _plotOutgoingCalls = true;
        private bool _plotSingleLeads = true;
        private bool _plotTwelveLeads = true;
        private bool _plotIncomingEmails = true;
        private bool _plotOutgoingEmails = true;
        private bool _plotIncomingFaxes = true;
        private bool _plotOutgoingFaxes = true;
        /// <summary>
        /// Both lists start empty rather than null.
        /// </summary>
        private List<string> _checkedCommResources = new List<string>();
        private List<string> _checkedFormNames = new List<string>();

        public string Title
        {
            get { return _title; }
            set 
            { 
                _title = value;
                Globals.ChartManager.OnChartPropertiesChanged(ChangeType.Title);
            }
        }

        /// <summary>
        /// ChartPlot compares this with Constants.EVENT_COUNT or AVERAGE_CALL_DURATION, and also
        /// uses it as the y column name when binding points and as the series name, so it must
        /// match both a constant and a column of the plotted table.
        /// </summary>
        public string YValues
        {
            get { return _yValues; }
            set 
            { 
                _yValues = value;
                Globals.ChartManager.OnChartPropertiesChanged(ChangeType.YValues);
            }
        }

        /// <summary>
        /// Paired with YValues in ChartPlot to pick the Statistics query; a pair not listed there
        /// leaves the chart with no plot data.
        /// </summary>
        public string XValues
        {
            get { return _xValues; }
            set 
            { 
                _xValues = value;
                Globals.ChartManager.OnChartPropertiesChanged(ChangeType.XValues);
            }
        }

        public SeriesChartType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                Globals.ChartManager.OnChartPropertiesChanged(ChangeType.Type);
            }
        }

        public System.Drawing.Color SeriesColor
        {
            get { return _seriesColor; }
            set
            {
                _seriesColor = value;
                Globals.ChartManager.OnChartPropertiesChanged(ChangeType.SeriesColor);
            }
        }

        public bool Enable3d
        {
            get { return _enable3d; }
            set
            {
                _enable3d = value;
                Globals.ChartManager.OnChartPropertiesChanged(ChangeType.Enable3d);
            }
        }

        public bool ShowLabels
        {
            get { return _showLabels; }
            set
            {
                _showLabels = value;
                Globals.ChartManager.OnChartPropertiesChanged(ChangeType.ShowLabels);
            }
        }

        /// <summary>
        /// Setting either end alone raises no notification, while SetDisplayedDataRange sets both
        /// ends first and then notifies once with ChangeType.Time.
        /// </summary>
        public DateTime DisplayedDataStart
        {
            get
            { return _displayedDataStart; }
            set
            { _displayedDataStart = value; }
        }

        public DateTime DisplayedDataEnd
        {
            get
            { return _displayedDataEnd;  }
            set
            { _displayedDataEnd = value; }
        }

        public void SetDisplayedDataRange(DateTime start, DateTime end)
        {
            _displayedDataStart = start;
            _displayedDataEnd = end;
            Globals.ChartManager.OnChartPropertiesChanged(ChangeType.Time);
        }

        public bool PlotAnsweredAlarmedCalls
        {
            get { return _plotAnsweredAlarmedCalls; }
            set
            {
                _plotAnsweredAlarmedCalls = value;
            }
        }

        public bool PlotAnsweredUnalarmedCalls
        {
            get { return _plotAnsweredUnalarmedCalls; }
            set
            {
                _plotAnsweredUnalarmedCalls = value;
            }
        }

        public bool PlotUnansweredAlarmedCalls
        {
            get { return _plotUnansweredAlarmedCalls; }
            set
            {
                _plotUnansweredAlarmedCalls = value;
            }
        }

        public bool PlotUnansweredUnalarmedCalls
        {
            get { return _plotUnansweredUnalarmedCalls; }
            set
            {
                _plotUnansweredUnalarmedCalls = value;
            }
        }

        public bool PlotOutgoingCalls
        {
            get { return _plotOutgoingCalls; }
            set
            {
                _plotOutgoingCalls = value;
            }
        }

        public bool PlotSingleLeads
        {
            get { return _plotSingleLeads; }
            set
            {
                _plotSingleLeads = value;
            }
        }

        public bool PlotTwelveLeads
        {
            get { return _plotTwelveLeads; }
            set
            {
                _plotTwelveLeads = value;
            }
        }

        public bool PlotIncomingEmails
        {
            get { return _plotIncomingEmails; }
            set
            {
                _plotIncomingEmails = value;
            }
        }

        public bool PlotOutgoingEmails
        {
            get { return _plotOutgoingEmails; }
            set
            {
                _plotOutgoingEmails = value;
            }
        }

        public bool PlotIncomingFaxes
        {
            get { return _plotIncomingFaxes; }
            set
            {
                _plotIncomingFaxes = value;
            }
        }

        public bool PlotOutgoingFaxes
        {
            get { return _plotOutgoingFaxes; }
            set
            {
                _plotOutgoingFaxes = value;
            }
        }

        /// <summary>
        /// The getter hands out the list itself, so a caller adding or removing names changes this
        /// object's state directly and with no notification; the setter replaces the list.
        /// </summary>
        public List<string> CheckedCommResources
        {
            get { return _checkedCommResources; }
            set { _checkedCommResources = value; }
        }

        public List<string> CheckedFormNames
        {
            get { return _checkedFormNames; }
            set { _checkedFormNames = value; }
        }
    }
}
