/*
 * An EventItem subtype for an email; its constructor sets Type to Email, which CsvExporter checks
 * before casting to read Direction.
 */
using System;

namespace WelbeVan
{
    internal class Email : EventItem
    {
        private int _id;
        private Direction _direction;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public Direction Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        public Email()
        {
            Type = EventType.Email;
        }
    }
}
