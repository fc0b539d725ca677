using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Collections.Generic;
using WelbeVan.Forms;

namespace WelbeVan
{
    /// <summary>
    /// Owns one chart with exactly one chart area, one legend and one series, and all members index
    /// 0 on that basis. Titles[0] is the visible title and Titles[1] is the hidden bottom title.
    /// </summary>
    class ChartPlot
    {
        Statistics _statistics = new Statistics();

        private System.Windows.Forms.DataVisualization.Charting.Chart _chart;
        public System.Windows.Forms.DataVisualization.Charting.Chart Chart
        {
            get
            { return _chart; }
        }

        /// <summary>
        /// Null means the current Display/Breakdown pair is not supported, and UpdateChartPoints
        /// then clears the points and hides the legend.
        /// </summary>
        public Chart.PlotData _plotData;

        //Context
        private readonly ContextMenuStrip _chartContextMenuStrip;
        /// <summary>
        /// Kept from the right click so that a menu action chosen later can map the click position
        /// back to a chart point.
        /// </summary>
        private Point _lastRightClickLocation;

        public ChartPlot(ContextMenuStrip chartContextMenuStrip)
        {
            _chartContextMenuStrip = chartContextMenuStrip;
            InitializeChart();
        }

        #region Chart

        //Initializes chart with default settings
        private void InitializeChart()
        {
            _chart = new System.Windows.Forms.DataVisualization.Charting.Chart 
            {
                Dock = DockStyle.Fill,
                AntiAliasing = AntiAliasingStyles.All,
                BackColor = Color.LightSteelBlue,
                BackGradientStyle = GradientStyle.LeftRight
            };

            Title title = new Title(Globals.ChartProperties.Title, Docking.Top, new Font("Arial", 16), Color.Black);
            _chart.Titles.Add(title);

            // Added after the main title so that Titles[0] stays the main title, which
            // UpdateChartTitle relies on.
            _chart.Titles.Add("PrintLegendTitle");
            _chart.Titles[1].Docking = Docking.Bottom;
            _chart.Titles[1].Visible = false;

            // The chart area, legend and series created here are the only ones, so every other
            // member reaches them by index 0.
            _chart.ChartAreas.Add(new ChartArea());
            _chart.ChartAreas[0].BackColor = Color.Transparent;
            _chart.ChartAreas[0].AxisX.Interval = 1;
            _chart.ChartAreas[0].AxisX.MajorGrid.LineColor = Color.Gray;
            _chart.ChartAreas[0].AxisY.MajorGrid.LineColor = Color.Gray;          

            _chart.Legends.Add(new Legend());
            _chart.Legends[0].BackColor = Color.Transparent;


            _chart.Series.Add(new Series());
            _chart.Click += ChartOnClick;
        }

        //Update chart title
        public void UpdateChartTitle(string title)
        {
            _chart.Titles[0].Text = title;
        }

        //Update chart type
        public void UpdateChartType(SeriesChartType chartType)
        {
            _chart.Series[0].ChartType = chartType;
        }

        //Set color of series
        public void UpdateSeriesColor(Color seriesColor)
        {
            _chart.Series[0].Color = seriesColor;
        }

        //Enables and disables 3 dimensional view
        //Changes inclination of 3d view
        public void Enable3d(bool enable3d)
        {
            _chart.ChartAreas[0].Area3DStyle.Enable3D = enable3d;

            if (enable3d)
            {
                _chart.ChartAreas[0].Area3DStyle.IsRightAngleAxes = false;
                _chart.ChartAreas[0].Area3DStyle.Inclination = 45;
            }
        }

        //Shows values on the chart
        public void ShowLabels(bool showLabels)
        {
            _chart.Series[0].IsValueShownAsLabel = showLabels;
        }

        //Updates the data that is plotted
        public void UpdateChartPoints()
        {
            string yValue = Globals.ChartProperties.YValues;
            string xValue = Globals.ChartProperties.XValues;

            _chart.ChartAreas[0].AxisY.Title = yValue;
            _chart.ChartAreas[0].AxisX.Title = xValue;

            // The series name is what the legend shows for the plotted values.
            _chart.Series[0].Name = yValue;


            if (_plotData != null)
            {
                /*
                 * FormIds=FormIds does two things:
                 *  First it adds my custom attribute FormIds to the series points to store the selected ids for each point.
                 *  Then it ties my custom FormIds attribute to the Form Ids field in the passed in table so the customdata gets set to the appropriate value.
                 *  Form Ids was renamed from Ids to its current name to accommodate this custom attribute, since the custom attribute is always created.
                 *  The custom attribute has to be created so that the right-click context menu can determine whether or not there are forms to go to for the selected chart point.
                 * Tooltip=Tooltip is simpler, it just sets the tooltip custom attribute to the value in the table's Tooltip field.
                 */
                _chart.Series[0].Points.DataBind(_plotData.Table.DefaultView, xValue, yValue, "Tooltip=Tooltip, FormGroupName=FormGroupName, FormIds=FormIds");
                _chart.Legends[0].Enabled = true;
                // The N0 format adds group separators and no decimals, so 12345 shows as "12,345
                // Total Events".
                _chart.Legends[0].Title = String.Format("{0:N0} Total Events", _plotData.TotalEventCount);
            }
            else
            {
                _chart.Series[0].Points.Clear();
                _chart.Legends[0].Enabled = false;
            }
        }

        //Calculates the chart's plot data, and puts the result into the PlotData object variable _plotData
        public void CalculateDataToPlot(BackgroundWorker backgroundWorker)
        {
            // Exactly one branch can match. Any pair not listed, such as Average Call Duration by
            // Hour, leaves _plotData null.
            string yValue = Globals.ChartProperties.YValues;//Called "Display" by the user in the UI
            string xValue = Globals.ChartProperties.XValues;//Called "Breakdown By" by the user in the UI

            if (yValue == Constants.EVENT_COUNT && xValue == Constants.HOUR)
            {
                _plotData = _statistics.GetEventCountByHour(backgroundWorker);
            }
            else if (yValue == Constants.EVENT_COUNT && xValue == Constants.MONTH)
            {
                _plotData = _statistics.GetEventCountByMonth(backgroundWorker);
            }
            else if (yValue == Constants.EVENT_COUNT && xValue == Constants.DAY_OF_WEEK)
            {
                _plotData = _statistics.GetEventCountByDayOfWeek(backgroundWorker);
            }
            else if (yValue == Constants.EVENT_COUNT && xValue == Constants.DATE)
            {
                _plotData = _statistics.GetEventCountByDate(backgroundWorker);
            }
            else if (yValue == Constants.EVENT_COUNT && xValue == Constants.COMM_RESOURCE)
            {
                _plotData = _statistics.GetEventCountByCommResource(backgroundWorker);
            }
            else if (yValue == Constants.AVERAGE_CALL_DURATION && xValue == Constants.COMM_RESOURCE)
            {
                _plotData = _statistics.GetAverageCallDurationByCommResource(backgroundWorker);
            }
            else
            {
                _plotData = null;
            }
        }

        //Handles right clicks on the chart, shows the context menu
        private void ChartOnClick(object sender, EventArgs e)
        {
            // Click only supplies EventArgs, so a click that does not come from the mouse is
            // ignored.
            MouseEventArgs mouseEventArgs = e as MouseEventArgs;
            if (mouseEventArgs == null)
            {
                return;
            }
            
            // Tests the Right flag, so other buttons pressed at the same time do not block the
            // menu.
            if ((mouseEventArgs.Button & MouseButtons.Right) == 0)
            {
                return;
            }
            
            _lastRightClickLocation = new Point(mouseEventArgs.X, mouseEventArgs.Y);
            //Can't edit the result of a pie chart.  Too complicated.
            _chartContextMenuStrip.Items[0].Enabled = _chart.Series[0].ChartType != SeriesChartType.Pie && _chart.Series[0].ChartType != SeriesChartType.Doughnut;
            _chartContextMenuStrip.Show( _chart, _lastRightClickLocation);
        }

        //Gives the form group object for the selected point of the chart
        public FormGroup GetSelectedFormGroup()
        {
            //Get the correct axis to use
            int lastRightClickLocation = _lastRightClickLocation.X;

            //We can't use the X value since the axis is inverted, so we use Y instead
            if (_chart.Series[0].ChartType == SeriesChartType.Bar)
            {
                lastRightClickLocation = _lastRightClickLocation.Y;
            }

            // Converts the stored click pixel into a value on the category axis.
            double pixelPosition = _chart.ChartAreas[0].AxisX.PixelPositionToValue(lastRightClickLocation);

            // Rounding picks the nearest point, so a click within half an interval of a point
            // selects it.
            int index = (int)Math.Round(pixelPosition);

            string yValue = Globals.ChartProperties.YValues;//Called "Display" by the user in the UI
            string xValue = Globals.ChartProperties.XValues;//Called "Breakdown By" by the user in the UI

            // The axis value of the first point is taken as 1, so a click that rounds to 3 selects
            // Points[2].
            int chartIndex = index - 1;

            if (yValue == Constants.EVENT_COUNT && xValue == Constants.HOUR)
            {
                // The index bounds follow the number of points each breakdown produces: 24 hours,
                // 12 months and 7 weekdays.
                if (chartIndex < 0 || chartIndex > 23)
                {
                    return null;
                }
            }
            else if (yValue == Constants.EVENT_COUNT && xValue == Constants.MONTH)
            {
                if (chartIndex < 0 || chartIndex > 11)
                {
                    return null;
                }
            }
            else if (yValue == Constants.EVENT_COUNT && xValue == Constants.DAY_OF_WEEK)
            {
                if (chartIndex < 0 || chartIndex > 6)
                {
                    return null;
                }
            }
            else if (yValue == Constants.EVENT_COUNT && xValue == Constants.DATE)
            {
                // The date range counts both ends, so a span of 2 whole days allows indexes 0 to
                // 2, which is three points. Days drops any partial day.
                if (chartIndex < 0 || chartIndex > (Globals.ChartProperties.DisplayedDataEnd - Globals.ChartProperties.DisplayedDataStart).Days)
                {
                    return null;
                }
            }
            else
            {
                // Other breakdowns, such as by resource, give no form group and so no forms to
                // open.
                return null;
            }

            return GetFormGroup(chartIndex);
        }

        //Gives the form group list for all of the points of the chart in chart order.
        public List<FormGroup> GetAllFormGroups()
        {
            // An unsupported combination returns an empty list. An entry can be null where
            // GetFormGroup failed, so list positions stay aligned with chart points.
            List<FormGroup> formGroups = new List<FormGroup>();

            string yValue = Globals.ChartProperties.YValues;//Called "Display" by the user in the UI
            string xValue = Globals.ChartProperties.XValues;//Called "Breakdown By" by the user in the UI

            if (yValue == Constants.EVENT_COUNT && xValue == Constants.HOUR)
            {
                for (int i = 0; i <= 23; i++)
                {
                    formGroups.Add(GetFormGroup(i));
                }
            }
            else if (yValue == Constants.EVENT_COUNT && xValue == Constants.MONTH)
            {
                for (int i = 0; i <= 11; i++)
                {
                    formGroups.Add(GetFormGroup(i));
                }
            }
            else if (yValue == Constants.EVENT_COUNT && xValue == Constants.DAY_OF_WEEK)
            {
                for (int i = 0; i <= 6; i++)
                {
                    formGroups.Add(GetFormGroup(i));
                }
            }
            else if (yValue == Constants.EVENT_COUNT && xValue == Constants.DATE)
            {
                for (int i = 0; i <= (Globals.ChartProperties.DisplayedDataEnd - Globals.ChartProperties.DisplayedDataStart).Days; i++)
                {
                    formGroups.Add(GetFormGroup(i));
                }
            }

            return formGroups;
        }

        //Builds the FormGroup object from the chart point at provided index
        private FormGroup GetFormGroup(int index)
        {
            // An index past the bound points, for example when there are fewer rows than expected,
            // yields null rather than an exception.
            try
            {
                FormGroup formGroup = new FormGroup();
                // These property names must match the names bound in the DataBind string in
                // UpdateChartPoints.
                formGroup.GroupName = _chart.Series[0].Points[index].GetCustomProperty(Constants.FORM_GROUP_NAME);
                formGroup.CommaSeparatedFormIds = _chart.Series[0].Points[index].GetCustomProperty(Constants.FORM_IDS);
                return formGroup;
            }
            catch (Exception)
            {
                return null;
            }           
        }

        #endregion
    }
}
