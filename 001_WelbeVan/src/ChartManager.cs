/*
 * Keeps the chart in step with loaded data and with chart settings. The main form, both panels and
 * the chart plot come in through write-only properties and are used without null checks, so they
 * must be set before any method runs. OnDatabaseDataChanged refreshes the main form's date ranges
 * and both tree panels while point updates are held off, then recalculates the points once.
 * OnChartPropertiesChanged either restyles the chart directly or, for time, axis and
 * event-selection changes, reloads events or recalculates points. Printing and clipboard copy work
 * on the chart control that the chart plot exposes.
 */
using System;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms;

namespace WelbeVan
{
    class ChartManager
    {
        private MainForm _mainForm;
        private DatabasePanel _databasePanel;
        private EventPanel _eventPanel;
        private ChartPlot _chartPlot;
        /// <summary>
        /// While false, UpdateChartPoints does nothing, so any point recalculation reached during a
        /// batch of refreshes is skipped; AllowChartPointsUpdate reads and sets it.
        /// </summary>
        private bool _allowChartPointsUpdate = true;
        public MainForm MainForm
        {
            set
            {
                _mainForm = value;
            }
        }

        public EventPanel EventPanel
        {
            set
            {
                _eventPanel = value;
            }
        }

        public DatabasePanel DatabasePanel
        {
            set
            {
                _databasePanel = value;
            }
        }

        public ChartPlot ChartPlot
        {
            set
            {
                _chartPlot = value;
            }
        }

        public bool AllowChartPointsUpdate
        {
            get
            {
                return _allowChartPointsUpdate;
            }
            set
            {
                _allowChartPointsUpdate = value;
            }
        }

        public void OnDatabaseDataChanged()
        {
            // Held off while the date ranges and panels are rebuilt, so any UpdateChartPoints
            // reached from them is skipped and the points are recalculated once, by the call at
            // the end.
            _allowChartPointsUpdate = false;

            _mainForm.UpdateAvailableDataDateRange();
            _mainForm.UpdateDisplayedDataDateRange();
            _databasePanel.UpdateLoadedDatabasesNode();
            _eventPanel.UpdateCommResourcesNode();
            _eventPanel.UpdateFormsNode();

            _allowChartPointsUpdate = true;

            UpdateChartPoints();
        }

        public void OnChartPropertiesChanged(ChangeType changeType)
        {
            switch (changeType)
            {
                case ChangeType.Title:
                    _chartPlot.UpdateChartTitle(Globals.ChartProperties.Title);
                    break;
                case ChangeType.Type:
                    _chartPlot.UpdateChartType(Globals.ChartProperties.Type);
                    break;
                case ChangeType.SeriesColor:
                    _chartPlot.UpdateSeriesColor(Globals.ChartProperties.SeriesColor);
                    break;
                case ChangeType.Enable3d:
                    _chartPlot.Enable3d(Globals.ChartProperties.Enable3d);
                    break;
                case ChangeType.ShowLabels:
                    _chartPlot.ShowLabels(Globals.ChartProperties.ShowLabels);
                    break;
                // The load returns at once when the new range lies within the window already
                // loaded; otherwise it ends by calling OnDatabaseDataChanged on the global chart
                // manager, which recalculates before the call below does.
                case ChangeType.Time:
                    Globals.DatabaseManager.LoadDatabaseEventsWithinDateRange(
                        Globals.ChartProperties.DisplayedDataStart, Globals.ChartProperties.DisplayedDataEnd);
                    UpdateChartPoints();
                    break;
                case ChangeType.YValues:
                case ChangeType.XValues:
                case ChangeType.PlotEvents:
                    UpdateChartPoints();
                    break;
            }
        }

        public void CalculateDataToPlot(BackgroundWorker backgroundWorker)
        {
            _chartPlot.CalculateDataToPlot(backgroundWorker);
        }

        public WelbeVan.Chart.PlotData GetPlottedData()
        {
            return _chartPlot._plotData;
        }

        public void PrintChart()
        {
            // Titles[1] serves as a print-only subtitle: it gets the displayed range plus any form
            // queries, is shown for the print and is hidden again afterwards.
            _chartPlot.Chart.Titles[1].Text = "(" + Globals.ChartProperties.DisplayedDataStart.ToString() + " - " + 
                Globals.ChartProperties.DisplayedDataEnd.ToString() + ")";
            string queryLegend = GetQueryLegend();
            if (!string.IsNullOrEmpty(queryLegend))
            {
                _chartPlot.Chart.Titles[1].Text += "\n" + queryLegend;
            }
            _chartPlot.Chart.Titles[1].Visible = true;
            _chartPlot.Chart.Printing.Print(true);
            _chartPlot.Chart.Titles[1].Visible = false;
        }

        /// <summary>
        /// Example: templates A with query x&gt;1, B with none and C with y give A: [x&gt;1]; C:
        /// [y] once the trailing semicolon and space are trimmed; with no queries the result is
        /// empty, so PrintChart adds no legend line.
        /// </summary>
        private string GetQueryLegend()
        {
            string labelText = "";

            foreach (FormTemplate formTemplate in Globals.GlobalDatabaseData.FormTemplates)
            {
                if (!string.IsNullOrEmpty(formTemplate.Query))
                {
                    labelText += formTemplate.FormName + ": [" + formTemplate.Query + "]; ";
                }
            }
            labelText = labelText.TrimEnd(new[] { ' ', ';' });

            return labelText;
        }

        public void CopyChartIntoClipboard()
        {            
            // The chart is rendered as a BMP into memory, and a Bitmap read from that stream is
            // placed on the clipboard.
            MemoryStream ms = new MemoryStream();
            _chartPlot.Chart.SaveImage(ms, ImageFormat.Bmp);
            Clipboard.SetDataObject(new Bitmap(ms));
        }

        private void UpdateChartPoints()
        {
            // ShowDialog blocks until the progress form for the CalculateDataToPlot thread closes,
            // so the chart is redrawn only after that calculation finishes.
            if (_allowChartPointsUpdate)
            {
                ThreadProgressForm calculateDataToPlotProgressForm = new ThreadProgressForm(null, ThreadType.CalculateDataToPlot);
                calculateDataToPlotProgressForm.ShowDialog(_mainForm);
                calculateDataToPlotProgressForm.Dispose();
                _chartPlot.UpdateChartPoints();
            }
        }
    }
}
