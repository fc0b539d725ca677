/*
 * Holds one call event's id, direction, resource name and type, alarm and answer flags and
 * duration, as an EventItem whose Type the constructor always sets to Call.
 */
namespace WelbeVan
{
    /// <summary>
    /// Call.
    /// </summary>
    internal class Call : EventItem
    {
        #region Members

        private int _id;
        /// <summary>
        /// Starts as an empty string, so ResourceName reads as empty rather than null until it is
        /// set.
        /// </summary>
        private string _resourceName = "";
        private Direction _direction;
        private ResourceType _resourceType;
        private bool _isAlarmed;
        private bool _isAnswered;
        #endregion

        #region Properties

        public int DurationInSeconds { get; set; } // used for bad calls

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

        public string ResourceName
        {
            get { return _resourceName; }
            set { _resourceName = value; }
        }

        public ResourceType ResourceType
        {
            get { return _resourceType; }
            set { _resourceType = value; }
        }

        public bool IsAlarmed
        {
            get { return _isAlarmed; }
            set { _isAlarmed = value; }
        }

        public bool IsAnswered
        {
            get { return _isAnswered; }
            set { _isAnswered = value; }
        }
        #endregion

        #region Public Functions

        public Call()
        {
            // Because Type is set here, every Call counts as a call event wherever EventItems are
            // filtered by Type.
            Type = EventType.Call;
        }
        #endregion

    }
}
