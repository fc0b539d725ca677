using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace WelbeVan
{
    /// <summary>
    /// A loaded database file, with its date range, events, resources and form templates, and its
    /// place in the tree.
    /// </summary>
    class Database
    {
        // Unique id given for use within D-Scribe reports.
        private static int _uniqueId = 1;

        private int _id;
        /// <summary>
        /// -1 means no parent; the tree panel looks up the node named "PARENT_" plus this id.
        /// </summary>
        private int _parentId = -1;
        private bool _isParent;
        private bool _areEventsLoaded;

        private String _path;

        private DateTime _startDate;
        private DateTime _endDate;

        private List<EventItem> _eventItems = new List<EventItem>();

        private List<CommunicationResource> _communicationResources = new List<CommunicationResource>();

        private List<FormTemplate> _formTemplates = new List<FormTemplate>();

        public Database()
        { 
            // Assign id then update.
            _id = _uniqueId;
            _uniqueId += 1;
        }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public int ParentId
        {
            get { return _parentId; }
            set { _parentId = value; }
        }
        public bool IsParent
        {
            get { return _isParent; }
            set { _isParent = value; }
        }
        public bool AreEventsLoaded
        {
            get { return _areEventsLoaded; }
            set { _areEventsLoaded = value; }
        }
        public string FileName
        {
            get { return System.IO.Path.GetFileName(_path); }
        }
        public String Path
        {
            get { return _path; }
            set { _path = value; }
        }
        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }
        public DateTime EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }
        /// <summary>
        /// Reflects the earliest form from the database
        /// </summary>
        public DateTime FormsStartDate { get; set; }
        /// <summary>
        /// Reflects the latest form from the database.
        /// </summary>
        public DateTime FormsEndDate { get; set; }
        public string StartDateText
        {
            // A DateTime left at its default has Year 1, shown as "?" instead of a date.
            get
            {
                if (_startDate.Year == 1)
                    return "?";
                else
                    return _startDate.ToShortDateString();
            }
        }
        public string EndDateText
        {
            get
            {
                if (_endDate.Year == 1)
                    return "?";
                else
                    return _endDate.ToShortDateString();
            }
        }
        public List<EventItem> EventItems
        {
            get { return _eventItems; }
            set { _eventItems = value; }
        }
        public List<CommunicationResource> CommunicationResources
        {
            get { return _communicationResources; }
            set { _communicationResources = value; }
        }
        public List<FormTemplate> FormTemplates
        {
            get { return _formTemplates; }
            set { _formTemplates = value; }
        }

        /// <summary>
        /// Returns a value indicating if the given period overlaps the range between
        /// the starting date of the database and the ending date of the database.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns>Boolean true if the period overlaps the database's range.</returns>
        public bool IsInRange(DateTime start, DateTime end)
        {
            if ((start.Date <= _endDate.Date) &&
                (end.Date >= _startDate.Date))
                return true;

            return false;
        }
    }
}
