/*
 * An event item with an id and telemetry type; its constructor sets Type to Telemetry.
 */
namespace WelbeVan
{
	class Telemetry : EventItem
	{
		public int Id { get; set; }

		public TelemetryType TelemetryType { get; set; }

		public Telemetry()
		{
			Type = EventType.Telemetry;
		}
	}
}
