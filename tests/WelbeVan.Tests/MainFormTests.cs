using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using SIL.FieldWorks.Common.Controls;
using Xunit;
using ChartControl = System.Windows.Forms.DataVisualization.Charting.Chart;

namespace WelbeVan.Tests
{
    /// <summary>
    /// The window's jobs, run the way a user runs them, on a parent database with two split
    /// months (December in the parent, October and November split off) and two MySQL forms.
    /// </summary>
    public class MainFormTests
    {
        private static readonly string Parent = TestData.CreateParentWithTwoSplitMonths("window");

        private static void WithOpenedDatabase(Action<MainForm, ChartControl> test, int lastDaysToLoad = 30)
        {
            TestData.CreateMySqlForms();
            Properties.Settings.Default.LastDaysToLoad = lastDaysToLoad;
            Ui.Run(() =>
            {
                MainForm mainForm = new MainForm(new[] { Parent });
                try
                {
                    mainForm.Show();
                    Ui.DoEvents();
                    test(mainForm, Ui.Field<ChartPlot>(mainForm, "_chartPlot").Chart);
                }
                finally
                {
                    mainForm.Close();
                    foreach (int databaseId in Globals.GlobalDatabaseData.Databases.Select(d => d.Id).ToList())
                    {
                        Globals.GlobalDatabaseData.RemoveDatabase(databaseId);
                    }
                }
            });
        }

        private static string TotalEvents(ChartControl chart)
        {
            Ui.DoEvents();
            return chart.Legends[0].Title;
        }

        [Fact]
        public void StartShowsTheTreesTheChartAndTheChoices()
        {
            Ui.Run(() =>
            {
                using (MainForm mainForm = new MainForm(new string[0]))
                {
                    mainForm.Show();
                    Assert.Equal("Loaded Databases", Ui.Field<TreeView>(mainForm, "_databaseTreeView").Nodes[0].Text);
                    Assert.Equal("Plot Events", Ui.Field<TriStateTreeView>(mainForm, "_eventTreeView").Nodes[0].Text);
                    ChartControl chart = Ui.Field<ChartPlot>(mainForm, "_chartPlot").Chart;
                    Assert.Same(Ui.Field<Panel>(mainForm, "_chartPanel"), chart.Parent);
                    Assert.Equal(Constants.DEFAULT_CHART_TITLE, chart.Titles[0].Text);
                    Assert.Equal(new object[] { "Event Count", "Average Call Duration" }, Ui.Field<ComboBox>(mainForm, "_displayComboBox").Items.Cast<object>());
                    Assert.Equal(new object[] { "Hour", "Month", "Day of Week", "Date", "Comm Resource" }, Ui.Field<ComboBox>(mainForm, "_breakdownComboBox").Items.Cast<object>());
                    mainForm.Close();
                }
            });
        }

        [Fact]
        public void OpeningADatabaseFillsTheTreesLoadsTheLast30DaysAndDrawsTheChart()
        {
            WithOpenedDatabase((mainForm, chart) =>
            {
                TreeNode folder = Ui.Field<TreeView>(mainForm, "_databaseTreeView").Nodes[0].Nodes.Cast<TreeNode>().Single();
                Assert.Equal(Parent, folder.Text);
                Assert.Equal(3, folder.Nodes.Count);
                Assert.StartsWith("main.gdb [" + new DateTime(2026, 12, 1).ToShortDateString(), folder.Nodes[0].Text);

                TreeNode plotEvents = Ui.Field<TriStateTreeView>(mainForm, "_eventTreeView").Nodes[0];
                Assert.Equal(new[] { "Phone 1", "Phone 2", "Radio A" }, plotEvents.Nodes["COMM RESOURCES"].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
                Assert.Equal("Patient Report", plotEvents.Nodes["FORMS"].Nodes[0].Text);

                // The last 30 days before the latest event: the October split is not loaded.
                Assert.Equal(new DateTime(2026, 11, 4, 11, 30, 0), Globals.ChartProperties.DisplayedDataStart);
                Assert.Equal(24, chart.Series[0].Points.Count);
                Assert.Equal("10 Total Events", TotalEvents(chart));
                Assert.Equal(3, chart.Series[0].Points[11].YValue);
            });
        }

        [Fact]
        public void RemovesTheSelectedDatabasesThenAllOfThem()
        {
            WithOpenedDatabase((mainForm, chart) =>
            {
                TreeView databaseTree = Ui.Field<TreeView>(mainForm, "_databaseTreeView");
                databaseTree.SelectedNode = databaseTree.Nodes[0];
                Ui.Click(mainForm, "_removeSelectedDatabasesButton");
                Assert.Equal(3, Globals.GlobalDatabaseData.Databases.Count);

                TreeNode november = databaseTree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.ToolTipText.Contains("/11/"));
                databaseTree.SelectedNode = november;
                Ui.Click(mainForm, "_removeSelectedDatabasesButton");
                Assert.Equal(2, databaseTree.Nodes[0].Nodes[0].Nodes.Count);
                Assert.Equal("8 Total Events", TotalEvents(chart));

                Ui.Click(mainForm, "_removeAllDatabasesToolStripButton");
                Assert.Empty(databaseTree.Nodes[0].Nodes);
                Assert.Empty(Globals.GlobalDatabaseData.EventItems);
            });
        }

        [Fact]
        public void DisplayAndBreakdownChooseTheStatisticOrClearTheChart()
        {
            WithOpenedDatabase((mainForm, chart) =>
            {
                ComboBox display = Ui.Field<ComboBox>(mainForm, "_displayComboBox");
                ComboBox breakdown = Ui.Field<ComboBox>(mainForm, "_breakdownComboBox");

                breakdown.SelectedItem = Constants.MONTH;
                Assert.Equal(12, chart.Series[0].Points.Count);
                Assert.Equal(new double[] { 2, 8 }, chart.Series[0].Points.Skip(10).Select(p => p.YValue).ToArray());
                breakdown.SelectedItem = Constants.DAY_OF_WEEK;
                Assert.Equal(7, chart.Series[0].Points.Count);
                breakdown.SelectedItem = Constants.DATE;
                Assert.Equal(31, chart.Series[0].Points.Count);
                breakdown.SelectedItem = Constants.COMM_RESOURCE;
                Assert.Equal(3, chart.Series[0].Points.Single(p => p.AxisLabel == "Phone 1").YValue + chart.Series[0].Points.Sum(p => p.YValue) - 1);

                display.SelectedItem = Constants.AVERAGE_CALL_DURATION;
                Assert.NotEmpty(chart.Series[0].Points);
                breakdown.SelectedItem = Constants.HOUR;
                Assert.Empty(chart.Series[0].Points);
                Assert.False(chart.Legends[0].Enabled);
            });
        }

        [Fact]
        public void PlotFiltersAndSelectionButtonsRePlotTheChart()
        {
            WithOpenedDatabase((mainForm, chart) =>
            {
                TriStateTreeView eventTree = Ui.Field<TriStateTreeView>(mainForm, "_eventTreeView");
                eventTree.SetChecked(eventTree.Nodes[0].Nodes["OUTGOING CALLS"], TriStateTreeView.CheckState.Unchecked);
                Assert.Equal("9 Total Events", TotalEvents(chart));

                Ui.Click(mainForm, "_deselectAllButton");
                Assert.Equal("0 Total Events", TotalEvents(chart));
                Ui.Click(mainForm, "_selectFormsOnlyButton");
                Assert.Equal("2 Total Events", TotalEvents(chart));
                Ui.Click(mainForm, "_selectAllButton");
                Assert.Equal("10 Total Events", TotalEvents(chart));
            });
        }

        [Fact]
        public void ChangingTheDateRangeLoadsTheDatabasesItReaches()
        {
            WithOpenedDatabase((mainForm, chart) =>
            {
                Ui.Field<DateTimePicker>(mainForm, "_startDateTimePicker").Value = new DateTime(2026, 10, 10);

                Assert.True(mainForm.UserModifiedDisplayedDateRange);
                Assert.Equal(new DateTime(2026, 10, 10), Globals.ChartProperties.DisplayedDataStart);
                Assert.Equal(3, Globals.GlobalDatabaseData.Databases.Count(d => d.AreEventsLoaded));
                Assert.Equal("11 Total Events", TotalEvents(chart));
            });
        }

        [Fact]
        public void TheDisplayedRangeSpansEventsAndFormsUnlessTheUserChoseOne()
        {
            WithOpenedDatabase((mainForm, chart) =>
            {
                Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0), Globals.ChartProperties.DisplayedDataStart);
                Assert.Equal(new DateTime(2026, 12, 4, 11, 30, 0), Globals.ChartProperties.DisplayedDataEnd);

                Ui.Field<DateTimePicker>(mainForm, "_startDateTimePicker").Value = new DateTime(2026, 12, 2);
                mainForm.OpenDatabase(Parent);
                Assert.Equal(new DateTime(2026, 12, 2), Globals.ChartProperties.DisplayedDataStart);
            }, 0);
        }

        [Fact]
        public void ChartLookFollowsTheControls()
        {
            WithOpenedDatabase((mainForm, chart) =>
            {
                Ui.Field<TextBox>(mainForm, "_titleTextBox").Text = "Calls per hour";
                Ui.Field<ComboBox>(mainForm, "_chartTypeComboBox").SelectedItem = SeriesChartType.Bar;
                Ui.Field<CheckBox>(mainForm, "_enable3dCheckBox").Checked = true;
                Ui.Field<CheckBox>(mainForm, "_showLabelsCheckBox").Checked = true;

                Assert.Equal("Calls per hour", chart.Titles[0].Text);
                Assert.Equal(SeriesChartType.Bar, chart.Series[0].ChartType);
                Assert.Equal(System.Drawing.Color.SteelBlue, chart.Series[0].Color);
                Assert.True(chart.ChartAreas[0].Area3DStyle.Enable3D);
                Assert.True(chart.Series[0].IsValueShownAsLabel);
            });
        }

        [Fact]
        public void FormQueriesFilterThePlottedFormsAndShowAsTooltips()
        {
            WithOpenedDatabase((mainForm, chart) =>
            {
                Ui.WhenShown<FormQueryForm>(formQueryForm =>
                {
                    TextBox query = Ui.Field<TextBox>(formQueryForm, "_queryTextBox");
                    query.Text = "Priority = 5";
                    Ui.Click(formQueryForm, "_clearQueryToolStripButton");
                    Assert.Equal("", query.Text);
                    Ui.Click(formQueryForm, "_undoQueryToolStripButton");
                    Assert.Equal("Priority = 5", query.Text);
                    Ui.Click(formQueryForm, "_okButton");
                });
                Ui.Click(mainForm, "_formQueriesToolStripMenuItem");

                Assert.Equal("9 Total Events", TotalEvents(chart));
                TreeNode formNode = Ui.Field<TriStateTreeView>(mainForm, "_eventTreeView").Nodes[0].Nodes["FORMS"].Nodes[0];
                Assert.Equal("Priority = 5", formNode.ToolTipText);
                Globals.GlobalDatabaseData.FormTemplates.Single().Query = "";
            });
        }

        [Fact]
        public void ExportsChartDataAndEventDataAsCsv()
        {
            WithOpenedDatabase((mainForm, chart) =>
            {
                string chartCsv = Path.Combine(TestData.Root, "chart.csv");
                string eventsCsv = Path.Combine(TestData.Root, "events.csv");
                foreach (string path in new[] { chartCsv, eventsCsv })
                {
                    Ui.WhenShown<ExportSettingsForm>(exportSettingsForm =>
                    {
                        Ui.Field<TextBox>(exportSettingsForm, "_pathTextBox").Text = path;
                        Ui.Field<RadioButton>(exportSettingsForm, "_exportEventDataRadioButton").Checked = path == eventsCsv;
                        Ui.Click(exportSettingsForm, "_okButton");
                    });
                    Ui.Click(mainForm, "_exportCsvToolStripMenuItem");
                }

                string[] chartLines = File.ReadAllLines(chartCsv);
                Assert.Equal(new[] { "Hour,Event Count", "12 AM,0" }, chartLines.Take(2).ToArray());
                Assert.Equal(25, chartLines.Length);
                string[] eventLines = File.ReadAllLines(eventsCsv);
                Assert.StartsWith("Event Time,Event Type,Event Direction", eventLines[0]);
                Assert.Equal(11, eventLines.Length);
                Assert.Contains(eventLines, line => line.EndsWith(",Call,Incoming,YES,NO,Phone,Phone 1,,"));
            });
        }

        [Fact]
        public void PrintShowsTheDateRangeAndQueryLegendOnlyForThePrintJob()
        {
            WithOpenedDatabase((mainForm, chart) =>
            {
                Globals.GlobalDatabaseData.FormTemplates.Single().Query = "Priority = 5";
                string legendWhilePrinting = null;
                Ui.WhenShown<Form>(printDialog =>
                {
                    legendWhilePrinting = chart.Titles[1].Visible + " " + chart.Titles[1].Text;
                    printDialog.DialogResult = DialogResult.Cancel;
                });
                Ui.Click(mainForm, "_printChartToolStripMenuItem");
                Globals.GlobalDatabaseData.FormTemplates.Single().Query = "";

                Assert.StartsWith("True (" + Globals.ChartProperties.DisplayedDataStart, legendWhilePrinting);
                Assert.EndsWith("\nPatient Report: [Priority = 5]", legendWhilePrinting);
                Assert.False(chart.Titles[1].Visible);

                // Mono hands the copied chart to other X clients only, so one of them is asked.
                Ui.Click(mainForm, "_copyChartToolStripMenuItem");
                Ui.DoEvents();
                Process xclip = Process.Start(new ProcessStartInfo("xclip", "-o -selection clipboard -t TARGETS") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
                while (!xclip.HasExited)
                {
                    Ui.DoEvents();
                }
                Assert.Contains("BITMAP", xclip.StandardOutput.ReadToEnd() + xclip.StandardError.ReadToEnd());
            });
        }

        [Fact]
        public void ViewsTheFormsOfAllPointsOrOfTheRightClickedPoint()
        {
            WithOpenedDatabase((mainForm, chart) =>
            {
                List<string> shown = new List<string>();
                string exportFolder = Path.Combine(TestData.Root, "form-export");
                if (Directory.Exists(exportFolder))
                {
                    Directory.Delete(exportFolder, true);
                }
                Directory.CreateDirectory(exportFolder);
                Ui.WhenShown<ChartFormsForm>(chartFormsForm =>
                {
                    ListView formList = Ui.Field<ListView>(chartFormsForm, "_formListView");
                    MethodInfo onColumnClick = typeof(ListView).GetMethod("OnColumnClick", BindingFlags.Instance | BindingFlags.NonPublic);
                    onColumnClick.Invoke(formList, new object[] { new ColumnClickEventArgs(2) });
                    onColumnClick.Invoke(formList, new object[] { new ColumnClickEventArgs(2) });
                    Ui.Click(chartFormsForm, "_selectAllButton");
                    shown.Add(chartFormsForm.Text + ": " + formList.Items.Count + " forms, " + formList.SelectedItems.Count + " selected, newest first: " + (DateTime.Parse(formList.Items[0].SubItems[2].Text) > DateTime.Parse(formList.Items[1].SubItems[2].Text)));

                    Ui.WhenShown<Form>(folderDialog =>
                    {
                        FolderBrowserDialog owner = (FolderBrowserDialog)folderDialog.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(folderDialog);
                        owner.SelectedPath = exportFolder;
                        folderDialog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                        Ui.WhenShown<Form>(messageBox => messageBox.Close(), f => f.Text == "CSV Form Export");
                    }, f => f.Text == "Browse For Folder");
                    Ui.Click(chartFormsForm, "_exportSelectedFormsAsCsvButton");
                    chartFormsForm.Close();
                });
                Ui.Click(mainForm, "_viewAllFormsToolStripMenuItem");
                string[] csvLines = File.ReadAllLines(Directory.GetFiles(exportFolder, "Patient Report_*.csv").Single());
                Assert.Equal("\"Last Updated Time\",\"Priority\",\"Symptoms\"", csvLines[0]);
                Assert.Equal(3, csvLines.Length);

                // A right click on the 12 PM column, the hour of form 10's first save.
                Axis axisX = chart.ChartAreas[0].AxisX;
                double pixelsPerPoint = 1 / (axisX.PixelPositionToValue(1) - axisX.PixelPositionToValue(0));
                int x = (int)((13 - axisX.PixelPositionToValue(0)) * pixelsPerPoint);
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(chart, new object[] { new MouseEventArgs(MouseButtons.Right, 1, x, 100, 0) });
                Ui.Field<ContextMenuStrip>(mainForm, "_chartContextMenuStrip").Close();
                Ui.WhenShown<ChartFormsForm>(chartFormsForm =>
                {
                    shown.Add(chartFormsForm.Text + ": " + Ui.Field<ListView>(chartFormsForm, "_formListView").Items.Count + " forms");
                    chartFormsForm.Close();
                });
                Ui.Click(mainForm, "_viewFormsToolStripMenuItem");

                Assert.Equal(new[] { "Showing All Forms: 2 forms, 2 selected, newest first: True", "Showing 12 PM Forms: 1 forms" }, shown.ToArray());
            });
        }

        [Fact]
        public void WindowSettingsAreKeptBetweenRuns()
        {
            Ui.Run(() =>
            {
                using (MainForm mainForm = new MainForm(new string[0]))
                {
                    mainForm.Show();
                    Ui.Field<SplitContainer>(mainForm, "_mainSplitContainer").SplitterDistance = 300;
                    mainForm.Close();
                }
                Assert.Equal(300, Properties.Settings.Default.HorizontalSplitterDistance);

                using (MainForm mainForm = new MainForm(new string[0]))
                {
                    mainForm.Show();
                    Assert.Equal(300, Ui.Field<SplitContainer>(mainForm, "_mainSplitContainer").SplitterDistance);
                    mainForm.Close();
                }
            });
        }
    }
}
