/*
 * Declares the named constants that classify logged events, their connection and resource types,
 * email and fax data, telemetry kind and direction, plus value comparisons, table columns and
 * column data types, and the kinds of work a thread is started for.
 */
namespace WelbeVan
{
    /// <summary>
    /// Each member has an explicit number, so the stored values stay fixed even if members are
    /// reordered.
    /// </summary>
    public enum ThreadType
    {
        FindSplitDatabasesAndPopulateTheirDateRanges = 0,
        LoadDatabaseEvents = 1,
        RemoveDatabases = 2,
        CalculateDataToPlot = 3
    }

    // the type of patch connection for the event
    internal enum EventType
    {
        Unknown = 0,
        Call = 1,
        Telemetry = 2,
        Email = 3,
        Fax = 4,
        Form = 5
    }

    // the resource type of the patch connection
    internal enum ResourceType
    {
        Unknown = 0,
        Phone = 1,
        Radio = 2,
        Opic = 5
    }

    /// <summary>
    /// No member is 0, so default(EmailFaxDataType) matches none of the four named kinds.
    /// </summary>
    internal enum EmailFaxDataType
    {
        IncomingEmail = 1,
        OutgoingEmail = 2,
        IncomingFax = 3,
        OutgoingFax = 4
    }

    // the event codes
    internal enum EventCode
    {
        /// <summary>
        /// Codes are grouped by hundreds: 1xx call, removal and hold changes, 200 DTMF input, 3xx
        /// channel and tone actions, 4xx alarms.
        /// </summary>
        OutgoingCall = 100,
        CallHungUp = 101,
        IncomingCall = 102,
        CallAnswered = 103,
        ResourceRemovedFromPatch = 104,
        ResourcePutOnHold = 150,
        ResourceTakenOffHold = 151,
        CallPutOnHold = 152,
        CallTakenOffHold = 153,
        ConferencePutOnHold = 154,
        ConferenceTakenOffHold = 155,
        IncomingDtmf = 200,
        ResourceChannelSet = 300,
        MonitorToneSent = 301,
        IncomingAlarm = 400,
        TelemetryAlarm = 401,
        DtmfAlarm = 402
    }

    internal enum TelemetryType
    {
        Unknown = 0,
        TwelveLead = 1,
        SingleLead = 2
    }

    /// <summary>
    /// Unknown takes the implicit value 0, so it is also the default.
    /// </summary>
    enum Direction
    {
        Unknown, Incoming, Outgoing
    }

    /// <summary>
    /// Undefined is 0, the value an unset ComparisonType holds.
    /// </summary>
    enum ComparisonType
    {
        Undefined, Equal, Greater, GreaterOrEqual, Less, LessOrEqual, NotEqual, Contains
    }

    enum ColumnIndex
    {
        Number, Name, TimeCreated, Id
    }

    enum ColumnType
    {
        Text, Number, Date
    }
}
