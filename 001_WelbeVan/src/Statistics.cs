/*
 * Builds the tables behind the event charts by grouping the event items in
 * Globals.GlobalDatabaseData into buckets: hour of day, month, weekday, calendar date or comm
 * resource, plus average call duration per resource. Each public method creates a DataTable whose
 * rows follow a fixed label order, sets its counters to zero, and walks the event list. For each
 * event it reports progress through the BackgroundWorker, sets the event's IsPlotted flag from the
 * filters in Globals.ChartProperties, and bumps the matching row. The progress counters are
 * instance fields that InitializeProgressReportData resets at the start of every pass, so one
 * instance can run passes one after another but not at the same time.
 */
using System;
using System.Collections.Generic;
using WelbeVan.Forms;
using System.Data;
using WelbeVan.Chart;
using System.ComponentModel;

namespace WelbeVan
{
	class Statistics
	{
		/// <summary>
		/// Number of progress reports per pass, and also the percent step: report n is sent as 10 ×
		/// n percent.
		/// </summary>
		private const int PROGRESS_REPORT_COUNT = 10;
		
		/// <summary>
		/// Starts at 1, so the modulo test in each pass fires on events interval, 2 × interval and
		/// so on, never on the first event.
		/// </summary>
		private int _currentEvent = 1;
		private int _progressReportInterval;
		/// <summary>
		/// Number of the next progress report; multiplied by PROGRESS_REPORT_COUNT to give the
		/// percent.
		/// </summary>
		private int _currentReport = 1;

		/// <summary>
		/// Label lists built once; their order is the row order the Get methods index into by hour,
		/// month − 1 or DayOfWeek value.
		/// </summary>
		private List<string> _hours;
		private List<string> _months;
		private List<string> _daysOfWeek;

		public Statistics()
		{
			_hours = PopulateHours();
			_months = PopulateMonths();
			_daysOfWeek = PopulateDaysOfWeek();
		}

		/// <summary>
		/// Must be called at the start of every pass, since the counters keep their values from the
		/// previous pass.
		/// </summary>
		private void InitializeProgressReportData()
		{
			_currentEvent = 1;
			// With 250 events the interval is 25, so progress is reported at events 25, 50 … 250,
			// giving 10, 20 … 100 percent. The division rounds up, so there are never more than
			// ten reports and the percent never passes 100.
			_progressReportInterval = (Globals.GlobalDatabaseData.EventItems.Count + PROGRESS_REPORT_COUNT - 1) / PROGRESS_REPORT_COUNT;
			// No events would give an interval of zero and a modulo by zero, so it is raised to
			// one.
			if (_progressReportInterval <= 0)
			{
				_progressReportInterval = 1;
			}

			_currentReport = 1;
		}

		/// <summary>
		/// Yields 24 labels whose index equals DateTime.Hour, for example index 0 is "12 AM", 12 is
		/// "12 PM" and 13 is "1 PM".
		/// </summary>
		private List<string> PopulateHours()
		{
			List<string> hours = new List<string>();
			hours.Add("12 AM");
			for (int hour = 1; hour < 12; hour++)
			{
				hours.Add(hour.ToString() + " AM");
			}

			hours.Add("12 PM");

			for (int hour = 1; hour < 12; hour++)
			{
				hours.Add(hour.ToString() + " PM");
			}

			return hours;
		}

		private List<string> PopulateMonths()
		{
			return new List<string>() { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
		}

		/// <summary>
		/// Starts with Sunday to match the DayOfWeek enum, where Sunday is 0.
		/// </summary>
		private List<string> PopulateDaysOfWeek()
		{
			return new List<string>() { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };
		}

		/// <summary>
		/// Checks the date range first for every kind of event, then applies the per-kind toggles;
		/// any type or direction not matched below falls through to the final false.
		/// </summary>
		private bool IsEventToBePlotted(EventItem eventItem)
		{
			if (!IsEventInDateRange(eventItem))
			{
				return false;
			}

			if (eventItem.Type == EventType.Call)
			{
				// The cast depends on Type matching the event's runtime class; the same holds for
				// the Telemetry, Email, Fax and FormEvent casts below.
				Call call = (Call)eventItem;

				// A call on an unchecked comm resource is dropped whatever its direction.
				if (!Globals.ChartProperties.CheckedCommResources.Contains(call.ResourceName))
				{
					return false;
				}
				
				if (call.Direction == Direction.Outgoing)
				{
					if (Globals.ChartProperties.PlotOutgoingCalls)
					{
						return true;
					}
				}
				else if (call.Direction == Direction.Incoming)
				{
					if (call.IsAnswered && call.IsAlarmed)
					{
						if (Globals.ChartProperties.PlotAnsweredAlarmedCalls)
						{
							return true;
						}
					}
					else if (call.IsAnswered && !call.IsAlarmed)
					{
						if (Globals.ChartProperties.PlotAnsweredUnalarmedCalls)
						{
							return true;
						}
					}
					else if (!call.IsAnswered && call.IsAlarmed)
					{
						if (Globals.ChartProperties.PlotUnansweredAlarmedCalls)
						{
							return true;
						}
					}
					else if (!call.IsAnswered && !call.IsAlarmed)
					{
						if (Globals.ChartProperties.PlotUnansweredUnalarmedCalls)
						{
							return true;
						}
					}
				}
			}
			else if (eventItem.Type == EventType.Telemetry)
			{
				Telemetry telemetry = (Telemetry)eventItem;
				if (telemetry.TelemetryType == TelemetryType.SingleLead)
				{
					return Globals.ChartProperties.PlotSingleLeads;
				}
				else if (telemetry.TelemetryType == TelemetryType.TwelveLead)
				{
					return Globals.ChartProperties.PlotTwelveLeads;
				}
			}
			else if (eventItem.Type == EventType.Email)
			{
				Email email = (Email)eventItem;
				if (email.Direction == Direction.Incoming)
				{
					return Globals.ChartProperties.PlotIncomingEmails;
				}
				else if (email.Direction == Direction.Outgoing)
				{
					return Globals.ChartProperties.PlotOutgoingEmails;
				}
			}
			else if (eventItem.Type == EventType.Fax)
			{
				Fax fax = (Fax)eventItem;
				if (fax.Direction == Direction.Incoming)
				{
					return Globals.ChartProperties.PlotIncomingFaxes;
				}
				else if (fax.Direction == Direction.Outgoing)
				{
					return Globals.ChartProperties.PlotOutgoingFaxes;
				}
			}
			else if (eventItem.Type == EventType.Form)
			{
				FormEvent form = (FormEvent)eventItem;

				// The form name must be checked before its template query is evaluated at all.
				if (!Globals.ChartProperties.CheckedFormNames.Contains(form.Name))
				{
					return false;
				}

				return IsFormInQuery(form);
			}

			return false;
		}

		/// <summary>
		/// Returns false when the form has no template or no parser, true when the template has an
		/// empty query, and otherwise the query result.
		/// </summary>
		private bool IsFormInQuery(FormEvent form)
		{
			FormTemplate template = GetFormTemplate(form);
			if (template == null)
			{
				return false;
			}

			if (template.Query == "")
			{
				return true;
			}

			ExpressionParser expr = template.ExpressionParser;
			if (expr == null)
			{
				return false;
			}

			try
			{
				return expr.IsQuerySatisfied(form);
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Linear search by form name; with duplicate template names the first one wins, and null
		/// means no template.
		/// </summary>
		private FormTemplate GetFormTemplate(FormEvent form)
		{
			foreach (FormTemplate formTemplate in Globals.GlobalDatabaseData.FormTemplates)
			{
				if (formTemplate.FormName == form.Name)
				{
					return formTemplate;
				}
			}

			return null;
		}

		/// <summary>
		/// Compares dates only, so both ends are whole inclusive days: an event at 23:59 on the end
		/// date is still inside.
		/// </summary>
		private bool IsEventInDateRange(EventItem eventItem)
		{
			if ((eventItem.StartTime.Date >= Globals.ChartProperties.DisplayedDataStart.Date) &&
				(eventItem.StartTime.Date <= Globals.ChartProperties.DisplayedDataEnd.Date))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Produces 24 rows, one per hour of day, counting every event that passes the filter.
		/// </summary>
		public PlotData GetEventCountByHour(BackgroundWorker backgroundWorker)
		{
			DataTable table = new DataTable();
			table.Columns.Add(new DataColumn("Hour"));
			table.Columns.Add(new DataColumn("Event Count"));
			table.Columns.Add(new DataColumn("Tooltip"));
			table.Columns.Add(new DataColumn("FormGroupName"));
			table.Columns.Add(new DataColumn("FormIds"));

			foreach (string value in _hours)
			{
				DataRow row = table.NewRow();
				row["Hour"] = value;
				table.Rows.Add(row);
			}

			// The columns are created without a type, so they hold strings; the count is read back
			// through Convert.ToInt32 before each increment.
			foreach (DataRow row in table.Rows)
			{
				row["Event Count"] = 0;
			}

			InitializeProgressReportData();

			int totalEventCount = 0;
			foreach (EventItem eventItem in Globals.GlobalDatabaseData.EventItems)
			{
				// With 250 events the interval is 25, so event 25 reports 10 percent and event 250
				// reports 100 percent. ReportProgress throws unless the worker has
				// WorkerReportsProgress set.
				if (_currentEvent++ % _progressReportInterval == 0) //prevent losing performance by writing too often
				{
					backgroundWorker.ReportProgress(PROGRESS_REPORT_COUNT * _currentReport++, "Calculating data...");
				}

				// Each pass overwrites IsPlotted on every event, so the most recent pass decides
				// the flag.
				eventItem.IsPlotted = IsEventToBePlotted(eventItem);

				if (eventItem.IsPlotted)
				{
					// Hour 0–23 is the row index directly, because the rows follow the order of
					// _hours.
					int hour = eventItem.StartTime.Hour;

					int value = Convert.ToInt32(table.Rows[hour]["Event Count"]);
					table.Rows[hour]["Event Count"] = value + 1;

					if (eventItem.Type == EventType.Form)
					{
						DataRow row = table.Rows[hour];
						// Ids build up with a trailing comma, for example "12,15,". The first
						// append starts from DBNull, whose string is empty.
						row["FormIds"] = row["FormIds"]?.ToString() + string.Format("{0},", ((FormEvent)eventItem).Id);
					}

					totalEventCount++;
				}
			}

			foreach (DataRow row in table.Rows)
			{
				// For example, "3 event(s) @ 5 PM", with "5 PM Forms" as the group name.
				row["Tooltip"] = row["Event Count"]?.ToString() + " event(s) @ " + row["Hour"]?.ToString();
				row["FormGroupName"] = string.Format("{0} Forms", row["Hour"]);
			}

			return new PlotData(table, totalEventCount);
		}

		public PlotData GetEventCountByMonth(BackgroundWorker backgroundWorker)
		{
			DataTable table = new DataTable();
			table.Columns.Add(new DataColumn("Month"));
			table.Columns.Add(new DataColumn("Event Count"));
			table.Columns.Add(new DataColumn("Tooltip"));
			table.Columns.Add(new DataColumn("FormGroupName"));
			table.Columns.Add(new DataColumn("FormIds"));

			foreach (string value in _months)
			{
				DataRow row = table.NewRow();
				row["Month"] = value;
				table.Rows.Add(row);
			}

			foreach (DataRow row in table.Rows)
			{
				row["Event Count"] = 0;
			}

			InitializeProgressReportData();

			int totalEventCount = 0;
			foreach (EventItem eventItem in Globals.GlobalDatabaseData.EventItems)
			{
				if (_currentEvent++ % _progressReportInterval == 0) //prevent losing performance by writing too often
				{
					backgroundWorker.ReportProgress(PROGRESS_REPORT_COUNT * _currentReport++, "Calculating data...");
				}

				eventItem.IsPlotted = IsEventToBePlotted(eventItem);

				if (eventItem.IsPlotted)
				{
					// Month runs 1–12, so subtracting one gives row index 0–11.
					int month = eventItem.StartTime.Month - 1;

					int value = Convert.ToInt32(table.Rows[month]["Event Count"]);
					table.Rows[month]["Event Count"] = value + 1;

					if (eventItem.Type == EventType.Form)
					{
						DataRow row = table.Rows[month];
						row["FormIds"] = row["FormIds"]?.ToString() + string.Format("{0},", ((FormEvent)eventItem).Id);
					}

					totalEventCount++;
				}
			}

			foreach (DataRow row in table.Rows)
			{
				row["Tooltip"] = row["Event Count"]?.ToString() + " event(s) in " + row["Month"]?.ToString();
				row["FormGroupName"] = string.Format("{0} Forms", row["Month"]);
			}

			return new PlotData(table, totalEventCount);
		}

		public PlotData GetEventCountByDayOfWeek(BackgroundWorker backgroundWorker)
		{
			DataTable table = new DataTable();
			table.Columns.Add(new DataColumn("Day of Week"));
			table.Columns.Add(new DataColumn("Event Count"));
			table.Columns.Add(new DataColumn("Tooltip"));
			table.Columns.Add(new DataColumn("FormGroupName"));
			table.Columns.Add(new DataColumn("FormIds"));

			foreach (string value in _daysOfWeek)
			{
				DataRow row = table.NewRow();
				row["Day of Week"] = value;
				table.Rows.Add(row);
			}

			foreach (DataRow row in table.Rows)
			{
				row["Event Count"] = 0;
			}

			InitializeProgressReportData();

			int totalEventCount = 0;
			foreach (EventItem eventItem in Globals.GlobalDatabaseData.EventItems)
			{
				if (_currentEvent++ % _progressReportInterval == 0) //prevent losing performance by writing too often
				{
					backgroundWorker.ReportProgress(PROGRESS_REPORT_COUNT * _currentReport++, "Calculating data...");
				}

				eventItem.IsPlotted = IsEventToBePlotted(eventItem);

				if (eventItem.IsPlotted)
				{
					// The DayOfWeek value 0–6 is the row index because _daysOfWeek starts with
					// Sunday.
					int dayOfWeek = (int)eventItem.StartTime.DayOfWeek;

					int value = Convert.ToInt32(table.Rows[dayOfWeek]["Event Count"]);
					table.Rows[dayOfWeek]["Event Count"] = value + 1;

					if (eventItem.Type == EventType.Form)
					{
						DataRow row = table.Rows[dayOfWeek];
						row["FormIds"] = row["FormIds"]?.ToString() + string.Format("{0},", ((FormEvent)eventItem).Id);
					}

					totalEventCount++;
				}
			}

			foreach (DataRow row in table.Rows)
			{
				row["Tooltip"] = row["Event Count"]?.ToString() + " event(s) on " + row["Day of Week"]?.ToString();
				row["FormGroupName"] = string.Format("{0} Forms", row["Day of Week"]);
			}

			return new PlotData(table, totalEventCount);
		}

		public PlotData GetEventCountByDate(BackgroundWorker backgroundWorker)
		{
			DataTable table = new DataTable();
			table.Columns.Add(new DataColumn("Date"));
			table.Columns.Add(new DataColumn("Event Count"));
			table.Columns.Add(new DataColumn("Tooltip"));
			table.Columns.Add(new DataColumn("FormGroupName"));
			table.Columns.Add(new DataColumn("FormIds"));

			// One row per calendar day from start to end inclusive, labelled in the current
			// culture's short date format; 10th to 12th gives three rows, and an end before the
			// start gives none.
			for (DateTime currentDate = Globals.ChartProperties.DisplayedDataStart.Date; currentDate <= Globals.ChartProperties.DisplayedDataEnd.Date; currentDate = currentDate.AddDays(1))
			{
				DataRow row = table.NewRow();
				row["Date"] = currentDate.ToString("d");
				table.Rows.Add(row);
			}

			foreach (DataRow row in table.Rows)
			{
				row["Event Count"] = 0;
			}

			InitializeProgressReportData();

			int totalEventCount = 0;
			foreach (EventItem eventItem in Globals.GlobalDatabaseData.EventItems)
			{
				if (_currentEvent++ % _progressReportInterval == 0) //prevent losing performance by writing too often
				{
					backgroundWorker.ReportProgress(PROGRESS_REPORT_COUNT * _currentReport++, "Calculating data...");
				}

				eventItem.IsPlotted = IsEventToBePlotted(eventItem);

				if (eventItem.IsPlotted)
				{
					// An event on the 12th at 08:00 with a start date of the 10th gives 2 days 8
					// hours, so Days is 2 and it lands in the third row. The date-range filter
					// keeps this index inside the table.
					TimeSpan diff = eventItem.StartTime - Globals.ChartProperties.DisplayedDataStart.Date;
					int day = diff.Days;

					int value = Convert.ToInt32(table.Rows[day]["Event Count"]);
					table.Rows[day]["Event Count"] = value + 1;

					if (eventItem.Type == EventType.Form)
					{
						DataRow row = table.Rows[day];
						row["FormIds"] = row["FormIds"]?.ToString() + string.Format("{0},", ((FormEvent)eventItem).Id);
					}

					totalEventCount++;
				}
			}

			foreach (DataRow row in table.Rows)
			{
				row["Tooltip"] = row["Event Count"]?.ToString() + " event(s) on " + row["Date"]?.ToString();
				row["FormGroupName"] = string.Format("{0} Forms", row["Date"]);
			}

			return new PlotData(table, totalEventCount);
		}

		public PlotData GetEventCountByCommResource(BackgroundWorker backgroundWorker)
		{
			DataTable table = new DataTable();
			table.Columns.Add(new DataColumn("Comm Resource"));
			table.Columns.Add(new DataColumn("Event Count"));
			table.Columns.Add(new DataColumn("Tooltip"));
			table.Columns.Add(new DataColumn("FormGroupName"));
			table.Columns.Add(new DataColumn("FormIds"));

			// One row per checked resource; if a name appears twice, lookups find only the first
			// row, so the second stays at 0.
			foreach (string commResource in Globals.ChartProperties.CheckedCommResources)
			{
				DataRow row = table.NewRow();
				row["Comm Resource"] = commResource;
				table.Rows.Add(row);
			}

			foreach (DataRow row in table.Rows)
			{
				row["Event Count"] = 0;
			}

			InitializeProgressReportData();

			int totalEventCount = 0;
			foreach (EventItem eventItem in Globals.GlobalDatabaseData.EventItems)
			{
				if (_currentEvent++ % _progressReportInterval == 0) //prevent losing performance by writing too often
				{
					backgroundWorker.ReportProgress(PROGRESS_REPORT_COUNT * _currentReport++, "Calculating data...");
				}

				eventItem.IsPlotted = IsEventToBePlotted(eventItem);

				if (eventItem.IsPlotted)
				{
					// Only calls are counted here. Other plotted events still get IsPlotted set
					// but add nothing to the rows or the total.
					if (eventItem.Type == EventType.Call)
					{
						string commResource = ((Call)eventItem).ResourceName;
						DataRow row = GetTableRowByFieldValue(table, "Comm Resource", commResource);
						// A call whose resource has no row is skipped and left out of the total.
						if (row != null)
						{
							int value = Convert.ToInt32(row["Event Count"]);
							row["Event Count"] = value + 1;

							totalEventCount++;
						}
					}
				}
			}

			foreach (DataRow row in table.Rows)
			{
				row["Tooltip"] = row["Event Count"]?.ToString() + " event(s) on " + row["Comm Resource"]?.ToString();
			}

			return new PlotData(table, totalEventCount);
		}

		/// <summary>
		/// Compares the field's string form to the given value and returns the first matching row,
		/// or null.
		/// </summary>
		private DataRow GetTableRowByFieldValue(DataTable table, string fieldName, string fieldValue)
		{
			foreach (DataRow row in table.Rows)
			{
				if (row[fieldName].ToString() == fieldValue)
				{
					return row;
				}
			}

			return null;
		}

		/// <summary>
		/// Sums call durations per resource in the average column, then divides by the number of
		/// calls with a positive duration.
		/// </summary>
		public PlotData GetAverageCallDurationByCommResource(BackgroundWorker backgroundWorker)
		{
			DataTable table = new DataTable();
			table.Columns.Add(new DataColumn("Comm Resource"));
			table.Columns.Add(new DataColumn("Average Call Duration"));
			table.Columns.Add(new DataColumn("Tooltip"));
			table.Columns.Add(new DataColumn("FormGroupName"));
			table.Columns.Add(new DataColumn("FormIds"));
			table.Columns.Add(new DataColumn("Call Count"));

			foreach (string commResource in Globals.ChartProperties.CheckedCommResources)
			{
				DataRow row = table.NewRow();
				row["Comm Resource"] = commResource;
				table.Rows.Add(row);
			}

			foreach (DataRow row in table.Rows)
			{
				row["Average Call Duration"] = 0;
				row["Call Count"] = 0;
			}

			InitializeProgressReportData();

			int totalCallCount = 0;
			foreach (EventItem eventItem in Globals.GlobalDatabaseData.EventItems)
			{
				if (_currentEvent++ % _progressReportInterval == 0) //prevent losing performance by writing too often
				{
					backgroundWorker.ReportProgress(PROGRESS_REPORT_COUNT * _currentReport++, "Calculating data...");
				}

				eventItem.IsPlotted = IsEventToBePlotted(eventItem);

				if (eventItem.IsPlotted)
				{
					if (eventItem.Type == EventType.Call)
					{
						string commResource = ((Call)eventItem).ResourceName;
						DataRow row = GetTableRowByFieldValue(table, "Comm Resource", commResource);
						if (row != null)
						{
							int value = Convert.ToInt32(row["Average Call Duration"]);
							// The column holds the running sum of seconds until the final loop
							// turns it into an average.
							row["Average Call Duration"] = value + ((Call)eventItem).DurationInSeconds;

							// Zero-length calls add nothing to the sum and are left out of the
							// divisor, so they do not pull the average down.
							if (((Call)eventItem).DurationInSeconds > 0)
							{
								int callCount = Convert.ToInt32(row["Call Count"]);
								row["Call Count"] = callCount + 1;
							}

							// This counts every matched call, including zero-length ones, unlike
							// the per-row Call Count.
							totalCallCount++;
						}
					}
				}
			}

			foreach (DataRow row in table.Rows)
			{
				int value = Convert.ToInt32(row["Average Call Duration"]);
				int callCount = Convert.ToInt32(row["Call Count"]);
				// A row with no positive-length calls keeps its summed value, which is 0 when
				// every duration was 0.
				if (callCount > 0)
				{
					// Adding 0.5 before truncating rounds half up: 100 seconds over 3 calls gives
					// 33, and 5 seconds over 2 calls gives 3.
					row["Average Call Duration"] = (int)(((double)value / callCount) + 0.5);
				}
			}

			return new PlotData(table, totalCallCount);
		}
	}
}
