/*
 * Base record for every kind of event: its kind, database id and start time. StartTime defaults to
 * DateTime.MinValue and IsPlotted to true, so ExportEventData writes an item until something
 * clears the flag.
 */
using System;

namespace WelbeVan
{
    class EventItem
    {
        private EventType _type;
        private int _databaseId;
        private DateTime _startTime = DateTime.MinValue;
        private bool _isPlotted = true;

        public EventType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public int DatabaseId
        {
            get { return _databaseId; }
            set 
            {
                _databaseId = value;             
            }
        }

        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        public bool IsPlotted
        {
            get { return _isPlotted; }
            set { _isPlotted = value; }
        }
    }
}
