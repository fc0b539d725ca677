/*
 * Pairs a chart table with the number of events counted into it; every Statistics method returns
 * one.
 */
using System.Data;

namespace WelbeVan.Chart
{
	class PlotData
	{
		public DataTable Table { get; set; }
		public int TotalEventCount { get; set; }

		public PlotData(DataTable table, int totalEventCount)
		{
			Table = table;
			TotalEventCount = totalEventCount;
		}
	}
}
