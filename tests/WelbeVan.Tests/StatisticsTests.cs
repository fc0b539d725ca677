/*
 * Checks three Statistics calculations against small sets of events placed in the program's global
 * event list. Calculate sets the shared state each test relies on: a displayed range from 1
 * December 09:00 to 3 December 12:00, and "Phone 1" as the only checked resource. It then hands
 * the statistic a fresh Statistics and BackgroundWorker.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using WelbeVan.Chart;
using Xunit;

namespace WelbeVan.Tests
{
    public class StatisticsTests
    {
        private static PlotData Calculate(Func<Statistics, BackgroundWorker, PlotData> statistic, params EventItem[] events)
        {
            Globals.ChartProperties.DisplayedDataStart = new DateTime(2026, 12, 1, 9, 0, 0);
            Globals.ChartProperties.DisplayedDataEnd = new DateTime(2026, 12, 3, 12, 0, 0);
            Globals.ChartProperties.CheckedCommResources.Clear();
            Globals.ChartProperties.CheckedCommResources.Add("Phone 1");
            Globals.GlobalDatabaseData.EventItems.AddRange(events);
            try
            {
                // WorkerReportsProgress must be true, because BackgroundWorker.ReportProgress
                // throws otherwise.
                return statistic(new Statistics(), new BackgroundWorker { WorkerReportsProgress = true });
            }
            finally
            {
                // The global list is static and shared between tests, so the events are removed
                // even when the statistic throws.
                Globals.GlobalDatabaseData.EventItems.RemoveAll(e => events.Contains(e));
            }
        }

        private static Call Call(string resourceName, DateTime startTime, int durationInSeconds = 0)
        {
            return new Call { ResourceName = resourceName, StartTime = startTime, Direction = Direction.Incoming, DurationInSeconds = durationInSeconds };
        }

        [Fact]
        public void DateBucketsCountWholeDaysInRangeOnCheckedResources()
        {
            PlotData data = Calculate((statistics, worker) => statistics.GetEventCountByDate(worker),
                Call("Phone 1", new DateTime(2026, 12, 1, 23, 59, 0)),
                Call("Radio A", new DateTime(2026, 12, 2, 10, 0, 0)),
                new Telemetry { StartTime = new DateTime(2026, 12, 3, 20, 0, 0), TelemetryType = TelemetryType.SingleLead },
                new Email { Type = EventType.Email, StartTime = new DateTime(2026, 12, 4, 8, 0, 0), Direction = Direction.Incoming });

            // There is one bucket per day from 1 to 3 December. The 23:59 call counts on day one,
            // and the radio call drops out because only Phone 1 is checked. The 20:00 telemetry
            // still lands on day three although it is past the 12:00 end, and the 4 December email
            // falls outside the range.
            Assert.Equal(new[] { "1", "0", "1" }, data.Table.Rows.Cast<DataRow>().Select(row => row["Event Count"].ToString()).ToArray());
            Assert.Equal(2, data.TotalEventCount);
        }

        [Fact]
        public void ProgressNeverPassesAHundredPercent()
        {
            int highestPercent = 0;
            Calculate((statistics, worker) =>
            {
                worker.ProgressChanged += (sender, e) => highestPercent = Math.Max(highestPercent, e.ProgressPercentage);
                return statistics.GetEventCountByHour(worker);
            }, Enumerable.Range(0, 15).Select(minute => (EventItem)Call("Phone 1", new DateTime(2026, 12, 1, 10, minute, 0))).ToArray());

            // Fifteen events must push progress to at least 10 percent but never above 100.
            Assert.InRange(highestPercent, 10, 100);
        }

        [Fact]
        public void AverageCallDurationRoundsHalfUpOverCallsWithADuration()
        {
            PlotData data = Calculate((statistics, worker) => statistics.GetAverageCallDurationByCommResource(worker),
                Call("Phone 1", new DateTime(2026, 12, 1, 10, 0, 0), 60),
                Call("Phone 1", new DateTime(2026, 12, 1, 11, 0, 0), 65),
                Call("Phone 1", new DateTime(2026, 12, 1, 12, 0, 0), 0));

            DataRow phone = data.Table.Rows.Cast<DataRow>().Single();
            // (60 + 65) / 2 = 62.5 must round up to 63, not to the even 62. The zero-length call
            // is left out of the average and of Call Count, yet TotalEventCount counts all three.
            Assert.Equal("63", phone["Average Call Duration"].ToString());
            Assert.Equal("2", phone["Call Count"].ToString());
            Assert.Equal(3, data.TotalEventCount);
        }
    }
}
