/*
 * Runs MainForm on the UI thread through the Ui helpers. The tests reach its private controls by
 * field name, click its buttons and menu items, and check the results against the shared state in
 * Globals. WithOpenedDatabase is the usual path: it creates the MySQL forms, sets how many days to
 * load, opens the parent database and passes the window and its chart to the test body. Afterwards
 * it closes the window and removes every registered database, so the next test starts with none.
 * Expected chart values are computed from EventsOfTheLast30Days with CountEvents rather than
 * written out. Tests that change Properties.Settings.Default put it back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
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
        /// <summary>
        /// Created once, when the class is first used, and shared by every test here.
        /// </summary>
        private static readonly string Parent = TestData.CreateParentWithTwoSplitMonths("window");

        /// <summary>
        /// The local times of the ten events of the last 30 days: eight from Firebird, stored in
        /// local time, then the two MySQL forms, stored in UTC.
        /// </summary>
        private static readonly DateTime[] EventsOfTheLast30Days =
        {
            new DateTime(2026, 11, 15, 20, 0, 0), new DateTime(2026, 11, 16, 11, 0, 0), new DateTime(2026, 12, 1, 10, 0, 0), new DateTime(2026, 12, 2, 14, 0, 0),
            new DateTime(2026, 12, 3, 9, 0, 0), new DateTime(2026, 12, 3, 9, 30, 0), new DateTime(2026, 12, 4, 11, 0, 0), new DateTime(2026, 12, 4, 11, 30, 0),
            TestData.FirstFormSave.ToLocalTime(), TestData.SecondFormSave.ToLocalTime()
        };

        /// <summary>
        /// Returns one count per bucket index from 0 to bucketCount - 1, as doubles to match the
        /// chart's Y values. For example, with 24 buckets and time.Hour == hour, bucket 9 counts
        /// the 9:00 and 9:30 events of 3 December, plus any form saved in a 9 o'clock local hour.
        /// </summary>
        private static double[] CountEvents(int bucketCount, Func<DateTime, int, bool> isInBucket)
        {
            return Enumerable.Range(0, bucketCount).Select(bucket => (double)EventsOfTheLast30Days.Count(time => isInBucket(time, bucket))).ToArray();
        }

        /// <summary>
        /// The Y values of the first series, in point order, for comparison with CountEvents.
        /// </summary>
        private static double[] Values(ChartControl chart)
        {
            return chart.Series[0].Points.Select(p => p.YValue).ToArray();
        }

        /// <summary>
        /// addForms runs after the standard forms exist and before the window opens, so extra rows
        /// are already in MySQL when the database loads.
        /// </summary>
        private static void WithOpenedDatabase(Action<MainForm, ChartControl> test, int lastDaysToLoad = 30, Action addForms = null)
        {
            TestData.CreateMySqlForms();
            addForms?.Invoke();
            // Set before the window is created, so the first load already uses it.
            Properties.Settings.Default.LastDaysToLoad = lastDaysToLoad;
            Ui.Run(() =>
            {
                MainForm mainForm = new MainForm(new[] { Parent });
                try
                {
                    mainForm.Show();
                    // Lets the window finish loading and plotting before the test reads it.
                    Ui.DoEvents();
                    test(mainForm, Ui.Field<ChartPlot>(mainForm, "_chartPlot").Chart);
                }
                finally
                {
                    mainForm.Close();
                    // ToList copies the ids first, because RemoveDatabase changes the collection
                    // being enumerated.
                    foreach (int databaseId in Globals.GlobalDatabaseData.Databases.Select(d => d.Id).ToList())
                    {
                        Globals.GlobalDatabaseData.RemoveDatabase(databaseId);
                    }
                }
            });
        }

        private static string TotalEvents(ChartControl chart)
        {
            // Pending messages are handled first, so the title reflects the latest re-plot.
            Ui.DoEvents();
            // The legend title holds the total, such as "10 Total Events".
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
                    // The chart must sit in the chart panel rather than directly on the window.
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
                // Single asserts that exactly one folder node exists, one per opened path, with
                // the database files as its children.
                TreeNode folder = Ui.Field<TreeView>(mainForm, "_databaseTreeView").Nodes[0].Nodes.Cast<TreeNode>().Single();
                Assert.Equal(Parent, folder.Text);
                // main.gdb and the two split files for October and November.
                Assert.Equal(3, folder.Nodes.Count);
                // The main.gdb node shows the date of its first event, 1 December, in brackets.
                Assert.StartsWith("main.gdb [" + new DateTime(2026, 12, 1).ToShortDateString(), folder.Nodes[0].Text);

                TreeNode plotEvents = Ui.Field<TriStateTreeView>(mainForm, "_eventTreeView").Nodes[0];
                Assert.Equal(new[] { "Phone 1", "Phone 2", "Radio A" }, plotEvents.Nodes["COMM RESOURCES"].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
                Assert.Equal("Patient Report", plotEvents.Nodes["FORMS"].Nodes[0].Text);

                // The last 30 days before the latest event: the October split is not loaded.
                Assert.Equal(new DateTime(2026, 11, 4, 11, 30, 0), Globals.ChartProperties.DisplayedDataStart);
                // Twenty-four buckets, one per hour of the day.
                Assert.Equal(CountEvents(24, (time, hour) => time.Hour == hour), Values(chart));
                // Eight Firebird events plus the two forms.
                Assert.Equal("10 Total Events", TotalEvents(chart));
            });
        }

        [Fact]
        public void OpeningADatabaseInAMissingFolderShowsTheError()
        {
            bool isErrorShown = false;
            Ui.Run(() =>
            {
                // Registers a handler for the next form titled "Error" and closes it, so the modal
                // box does not block the test.
                Ui.WhenShown<Form>(messageBox =>
                {
                    isErrorShown = true;
                    messageBox.Close();
                }, f => f.Text == "Error");
                // The folder does not exist, so opening this path fails.
                using (MainForm mainForm = new MainForm(new[] { Path.Combine(TestData.Root, "missing", "main.gdb") }))
                {
                    mainForm.Show();
                    Ui.DoEvents();
                    mainForm.Close();
                }
            });

            // Checked after Ui.Run returns, once the window's message loop has ended.
            Assert.True(isErrorShown);
        }

        [Fact]
        public void RemovesTheSelectedDatabasesThenAllOfThem()
        {
            WithOpenedDatabase((mainForm, chart) =>
            {
                TreeView databaseTree = Ui.Field<TreeView>(mainForm, "_databaseTreeView");
                // With only the root "Loaded Databases" node selected, the remove button removes
                // nothing, so all three databases remain.
                databaseTree.SelectedNode = databaseTree.Nodes[0];
                Ui.Click(mainForm, "_removeSelectedDatabasesButton");
                Assert.Equal(3, Globals.GlobalDatabaseData.Databases.Count);

                // The November split is found by the date in its tooltip.
                TreeNode november = databaseTree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.ToolTipText.Contains("/11/"));
                databaseTree.SelectedNode = november;
                Ui.Click(mainForm, "_removeSelectedDatabasesButton");
                Assert.Equal(2, databaseTree.Nodes[0].Nodes[0].Nodes.Count);
                // Removing November drops its events of 15 and 16 November, so 10 becomes 8.
                Assert.Equal("8 Total Events", TotalEvents(chart));

                // Removing all databases empties both the tree and the global event list.
                Ui.Click(mainForm, "_removeAllDatabasesToolStripButton");
                Assert.Empty(databaseTree.Nodes[0].Nodes);
                Assert.Empty(Globals.GlobalDatabaseData.EventItems);
            });
        }

        [Fact]
        public void DisplayAndBreakdownChooseTheStatisticOrClearTheChart()
        {
            // Turned on only for this test, because Settings.Default is shared.
            Properties.Settings.Default.EnableAverageCallDurationCalculation = true;
            try
            {
                WithOpenedDatabase((mainForm, chart) =>
                {
                    ComboBox display = Ui.Field<ComboBox>(mainForm, "_displayComboBox");
                    ComboBox breakdown = Ui.Field<ComboBox>(mainForm, "_breakdownComboBox");

                    breakdown.SelectedItem = Constants.MONTH;
                    // Buckets 0 to 11 stand for months 1 to 12.
                    Assert.Equal(CountEvents(12, (time, month) => time.Month == month + 1), Values(chart));
                    breakdown.SelectedItem = Constants.DAY_OF_WEEK;
                    // DayOfWeek numbers Sunday as 0, which matches the bucket index.
                    Assert.Equal(CountEvents(7, (time, day) => (int)time.DayOfWeek == day), Values(chart));
                    breakdown.SelectedItem = Constants.DATE;
                    // Thirty-one dates, from 4 November, the displayed start, through 4 December.
                    Assert.Equal(CountEvents(31, (time, day) => time.Date == new DateTime(2026, 11, 4).AddDays(day)), Values(chart));
                    breakdown.SelectedItem = Constants.COMM_RESOURCE;
                    // One point per comm resource, each with one event.
                    Assert.Equal(new[] { "Phone 1 1", "Phone 2 1", "Radio A 1" }, chart.Series[0].Points.Select(p => p.AxisLabel + " " + p.YValue));

                    // Call 1 on Phone 1 lasts 65 seconds, call 2 on Radio A 30; the Phone 2 call has no audio.
                    display.SelectedItem = Constants.AVERAGE_CALL_DURATION;
                    // Phone 2 shows 0 because its call has no audio.
                    Assert.Equal(new[] { "Phone 1 65", "Phone 2 0", "Radio A 30" }, chart.Series[0].Points.Select(p => p.AxisLabel + " " + p.YValue));
                    breakdown.SelectedItem = Constants.HOUR;
                    // Average call duration by hour leaves the chart with no points and its legend
                    // turned off.
                    Assert.Empty(chart.Series[0].Points);
                    Assert.False(chart.Legends[0].Enabled);
                });
            }
            finally
            {
                Properties.Settings.Default.EnableAverageCallDurationCalculation = false;
            }
        }

        [Fact]
        public void PlotFiltersAndSelectionButtonsRePlotTheChart()
        {
            WithOpenedDatabase((mainForm, chart) =>
            {
                TriStateTreeView eventTree = Ui.Field<TriStateTreeView>(mainForm, "_eventTreeView");
                // Clearing outgoing calls removes one event, so 10 becomes 9.
                eventTree.SetChecked(eventTree.Nodes[0].Nodes["OUTGOING CALLS"], TriStateTreeView.CheckState.Unchecked);
                Assert.Equal("9 Total Events", TotalEvents(chart));

                Ui.Click(mainForm, "_deselectAllButton");
                Assert.Equal("0 Total Events", TotalEvents(chart));
                // Only the two forms remain.
                Ui.Click(mainForm, "_selectFormsOnlyButton");
                Assert.Equal("2 Total Events", TotalEvents(chart));
                Ui.Click(mainForm, "_selectAllButton");
                // Selecting all brings back the full count of 10.
                Assert.Equal("10 Total Events", TotalEvents(chart));
            });
        }

        [Fact]
        public void ChangingTheDateRangeLoadsTheDatabasesItReaches()
        {
            WithOpenedDatabase((mainForm, chart) =>
            {
                // Moves the start to 10 October, before the loaded range.
                Ui.Field<DateTimePicker>(mainForm, "_startDateTimePicker").Value = new DateTime(2026, 10, 10);

                // Setting the picker counts as the user's own choice.
                Assert.True(mainForm.UserModifiedDisplayedDateRange);
                Assert.Equal(new DateTime(2026, 10, 10), Globals.ChartProperties.DisplayedDataStart);
                // The October split is now loaded too, so all three databases have their events.
                Assert.Equal(3, Globals.GlobalDatabaseData.Databases.Count(d => d.AreEventsLoaded));
                // One more event falls between 10 October and the former start.
                Assert.Equal("11 Total Events", TotalEvents(chart));
            });
        }

        [Fact]
        public void TheDisplayedRangeSpansEventsAndFormsUnlessTheUserChoseOne()
        {
            // A save of form 11 before the first event, in any time zone.
            DateTime earlySave = new DateTime(2026, 11, 30, 12, 0, 0, DateTimeKind.Utc);
            // The 0 passed below as lastDaysToLoad takes the range from the data. The start is
            // then the early form save rather than an event, and the end is the latest event.
            WithOpenedDatabase((mainForm, chart) =>
            {
                Assert.Equal(earlySave.ToLocalTime(), Globals.ChartProperties.DisplayedDataStart);
                Assert.Equal(new DateTime(2026, 12, 4, 11, 30, 0), Globals.ChartProperties.DisplayedDataEnd);

                Ui.Field<DateTimePicker>(mainForm, "_startDateTimePicker").Value = new DateTime(2026, 12, 2);
                // Opening again after the user has picked a start keeps that start rather than
                // taking it from the data.
                mainForm.OpenDatabase(Parent);
                Assert.Equal(new DateTime(2026, 12, 2), Globals.ChartProperties.DisplayedDataStart);
            }, 0, () => TestData.ExecuteMySql("INSERT INTO form_save_events (id, guid, form_id, author, date_created, date_added) VALUES (103, @p0, 11, 'bob', @p1, @p1)",
                Guid.NewGuid().ToString(), earlySave));
        }

        private static byte[] SaveImage(ChartControl chart)
        {
            // The PNG bytes of the chart as it is drawn now.
            using (MemoryStream image = new MemoryStream())
            {
                chart.SaveImage(image, System.Drawing.Imaging.ImageFormat.Png);
                return image.ToArray();
            }
        }

        [Fact]
        public void ChartLookFollowsTheControls()
        {
            WithOpenedDatabase((mainForm, chart) =>
            {
                Ui.Field<TextBox>(mainForm, "_titleTextBox").Text = "Calls per hour";
                Ui.Field<ComboBox>(mainForm, "_chartTypeComboBox").SelectedItem = SeriesChartType.Bar;
                Ui.Field<CheckBox>(mainForm, "_showLabelsCheckBox").Checked = true;
                // Taken before 3D is switched on, so the later comparison shows that 3D alone
                // changes the image.
                byte[] flat = SaveImage(chart);
                Ui.Field<CheckBox>(mainForm, "_enable3dCheckBox").Checked = true;

                Assert.Equal("Calls per hour", chart.Titles[0].Text);
                Assert.Equal(SeriesChartType.Bar, chart.Series[0].ChartType);
                Assert.True(chart.Series[0].IsValueShownAsLabel);
                Assert.NotEqual(flat, SaveImage(chart));
            });
        }

        [Fact]
        public void FormQueriesFilterThePlottedFormsAndShowAsTooltips()
        {
            WithOpenedDatabase((mainForm, chart) =>
            {
                // Runs when the query dialog opens. It clears the query, undoes the clear and
                // accepts "Priority = 5".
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

                // The query removes one of the two forms, so 10 becomes 9.
                Assert.Equal("9 Total Events", TotalEvents(chart));
                TreeNode formNode = Ui.Field<TriStateTreeView>(mainForm, "_eventTreeView").Nodes[0].Nodes["FORMS"].Nodes[0];
                // The form's node shows its query as a tooltip.
                Assert.Equal("Priority = 5", formNode.ToolTipText);
                // Cleared on the shared template so later tests plot every form.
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
                // The export dialog is handled once per path, and its radio button picks event
                // data only for events.csv.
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
                // A header line, then the 12 AM bucket.
                Assert.Equal(new[] { "Hour,Event Count", "12 AM," + EventsOfTheLast30Days.Count(time => time.Hour == 0) }, chartLines.Take(2).ToArray());
                // The header plus 24 hours.
                Assert.Equal(25, chartLines.Length);
                string[] eventLines = File.ReadAllLines(eventsCsv);
                Assert.StartsWith("Event Time,Event Type,Event Direction", eventLines[0]);
                // The header plus ten events.
                Assert.Equal(11, eventLines.Length);
                // At least one line is an incoming call on Phone 1.
                Assert.Contains(eventLines, line => line.EndsWith(",Call,Incoming,YES,NO,Phone,Phone 1,,"));
            });
        }

        [Fact]
        public void PrintsTheChartWithTheDateRangeAndQueryLegendAndCopiesIt()
        {
            WithOpenedDatabase((mainForm, chart) =>
            {
                // The PDF printer writes each job into the PDF folder of the user who printed.
                string pdfFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
                // One second earlier, so a PDF whose timestamp falls in the same second as the
                // click still counts.
                DateTime printed = DateTime.Now.AddSeconds(-1);
                Globals.GlobalDatabaseData.FormTemplates.Single().Query = "Priority = 5";
                string legendWhilePrinting = null;
                // Any form other than the main window is taken as the print dialog. While it is
                // open, the second title's visibility and text are recorded, then the dialog is
                // accepted.
                Ui.WhenShown<Form>(printDialog =>
                {
                    legendWhilePrinting = chart.Titles[1].Visible + " " + chart.Titles[1].Text;
                    printDialog.AcceptButton.PerformClick();
                }, f => f != mainForm);
                Ui.Click(mainForm, "_printChartToolStripMenuItem");
                Globals.GlobalDatabaseData.FormTemplates.Single().Query = "";

                // The legend starts with the displayed date range in parentheses.
                Assert.StartsWith("True (" + Globals.ChartProperties.DisplayedDataStart, legendWhilePrinting);
                // The legend ends with each form's query on a line of its own.
                Assert.EndsWith("\nPatient Report: [Priority = 5]", legendWhilePrinting);
                // The legend title is hidden again once printing is done.
                Assert.False(chart.Titles[1].Visible);
                // The page holds the chart as one image of the chart's size.
                string pdf = null;
                // Polls up to 300 times, handling messages each time, until a non-empty PDF no
                // older than the click appears.
                for (int wait = 0; wait < 300 && pdf == null; wait++)
                {
                    Ui.DoEvents();
                    pdf = Directory.Exists(pdfFolder) ? Directory.GetFiles(pdfFolder, "*.pdf").FirstOrDefault(f => File.GetLastWriteTime(f) >= printed && new FileInfo(f).Length > 0) : null;
                }
                Assert.NotNull(pdf);
                Thread.Sleep(1000);
                Process pdfImages = Process.Start(new ProcessStartInfo("pdfimages", "-list \"" + pdf + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
                // pdfimages -list prints two header lines, which are skipped, and then one line
                // per image.
                string[] images = pdfImages.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Skip(2).ToArray();
                // Columns 0, 3 and 4 are the page, width and height, so the PDF must hold exactly
                // one image on page 1 with the chart's size.
                Assert.Equal("1 " + chart.Width + " " + chart.Height, string.Join(" ", images.Single().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Where((column, i) => i == 0 || i == 3 || i == 4)));

                // Mono hands the copied chart to other X clients only, so one of them is asked.
                Ui.Click(mainForm, "_copyChartToolStripMenuItem");
                Ui.DoEvents();
                Process xclip = Process.Start(new ProcessStartInfo("xclip", "-o -selection clipboard -t TARGETS") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
                // Messages keep being handled while xclip waits, because the window itself has to
                // answer the clipboard request.
                while (!xclip.HasExited)
                {
                    Ui.DoEvents();
                }
                // Output and errors are searched together for the bitmap target.
                Assert.Contains("BITMAP", xclip.StandardOutput.ReadToEnd() + xclip.StandardError.ReadToEnd());
            });
        }

        [Fact]
        public void ViewsTheFormsOfAllPointsOrOfTheRightClickedPoint()
        {
            WithOpenedDatabase((mainForm, chart) =>
            {
                List<string> shown = new List<string>();
                // Emptied first, so the export below leaves exactly one file to find.
                string exportFolder = Path.Combine(TestData.Root, "form-export");
                if (Directory.Exists(exportFolder))
                {
                    Directory.Delete(exportFolder, true);
                }
                Directory.CreateDirectory(exportFolder);
                Ui.WhenShown<ChartFormsForm>(chartFormsForm =>
                {
                    ListView formList = Ui.Field<ListView>(chartFormsForm, "_formListView");
                    // OnColumnClick is protected, so it is called through reflection. Two clicks
                    // on column 2, the date column compared below, leave the list newest first.
                    MethodInfo onColumnClick = typeof(ListView).GetMethod("OnColumnClick", BindingFlags.Instance | BindingFlags.NonPublic);
                    onColumnClick.Invoke(formList, new object[] { new ColumnClickEventArgs(2) });
                    onColumnClick.Invoke(formList, new object[] { new ColumnClickEventArgs(2) });
                    Ui.Click(chartFormsForm, "_selectAllButton");
                    shown.Add(chartFormsForm.Text + ": " + formList.Items.Count + " forms, " + formList.SelectedItems.Count + " selected, newest first: " + (DateTime.Parse(formList.Items[0].SubItems[2].Text) > DateTime.Parse(formList.Items[1].SubItems[2].Text)));

                    Ui.WhenShown<Form>(folderDialog =>
                    {
                        // The folder dialog form keeps its FolderBrowserDialog in a private field
                        // named owner. Setting its SelectedPath chooses the folder before OK is
                        // clicked.
                        FolderBrowserDialog owner = (FolderBrowserDialog)folderDialog.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(folderDialog);
                        owner.SelectedPath = exportFolder;
                        folderDialog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                        // Closes the confirmation box shown after the export.
                        Ui.WhenShown<Form>(messageBox => messageBox.Close(), f => f.Text == "CSV Form Export");
                    }, f => f.Text == "Browse For Folder");
                    Ui.Click(chartFormsForm, "_exportSelectedFormsAsCsvButton");
                    chartFormsForm.Close();
                });
                Ui.Click(mainForm, "_viewAllFormsToolStripMenuItem");
                // Single asserts there is one file, for the Patient Report template.
                string[] csvLines = File.ReadAllLines(Directory.GetFiles(exportFolder, "Patient Report_*.csv").Single());
                Assert.Equal("\"Last Updated Time\",\"Priority\",\"Symptoms\"", csvLines[0]);
                // The header plus the two forms.
                Assert.Equal(3, csvLines.Length);

                // A right click on the column of the hour of form 10's first save.
                int hour = TestData.FirstFormSave.ToLocalTime().Hour;
                Axis axisX = chart.ChartAreas[0].AxisX;
                // Axis units per pixel, inverted to give pixels per unit.
                double pixelsPerPoint = 1 / (axisX.PixelPositionToValue(1) - axisX.PixelPositionToValue(0));
                // Point index hour sits at axis value hour + 1, because indexed points are placed
                // at 1, 2 and so on. For hour 9 the click lands on value 10.
                int x = (int)((hour + 1 - axisX.PixelPositionToValue(0)) * pixelsPerPoint);
                // A right click is sent through the protected OnClick, which chooses the point
                // under the cursor.
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(chart, new object[] { new MouseEventArgs(MouseButtons.Right, 1, x, 100, 0) });
                // Closes the context menu the right click opened. The chosen point stays for the
                // view-forms menu item below.
                Ui.Field<ContextMenuStrip>(mainForm, "_chartContextMenuStrip").Close();
                Ui.WhenShown<ChartFormsForm>(chartFormsForm =>
                {
                    shown.Add(chartFormsForm.Text + ": " + Ui.Field<ListView>(chartFormsForm, "_formListView").Items.Count + " forms");
                    chartFormsForm.Close();
                });
                Ui.Click(mainForm, "_viewFormsToolStripMenuItem");

                // The all-forms dialog shows both forms, all selected and newest first. The
                // right-clicked column's dialog is titled with its axis label and shows one form.
                Assert.Equal(new[] { "Showing All Forms: 2 forms, 2 selected, newest first: True", "Showing " + chart.Series[0].Points[hour].AxisLabel + " Forms: 1 forms" }, shown.ToArray());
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
                    // Closing the window stores this distance in the settings.
                    Ui.Field<SplitContainer>(mainForm, "_mainSplitContainer").SplitterDistance = 300;
                    mainForm.Close();
                }
                // Checked after Close, since the value is saved when the window closes.
                Assert.Equal(300, Properties.Settings.Default.HorizontalSplitterDistance);

                using (MainForm mainForm = new MainForm(new string[0]))
                {
                    mainForm.Show();
                    // A new window starts from the saved distance.
                    Assert.Equal(300, Ui.Field<SplitContainer>(mainForm, "_mainSplitContainer").SplitterDistance);
                    mainForm.Close();
                }
            });
        }
    }
}
