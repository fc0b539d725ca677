/*
 * Declares a plain enumeration of named change kinds with no behaviour.
 */
namespace WelbeVan
{
	public enum ChangeType
	{
		Title, YValues, XValues, Type, SeriesColor, Enable3d, ShowLabels, Time, PlotEvents
	}
}
