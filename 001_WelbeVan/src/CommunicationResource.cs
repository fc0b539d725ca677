/*
 * Holds one communication resource's database id, id, name and type as plain settable properties;
 * the event panel lists these resources by Name and tracks checked ones by that text.
 */
using System;

namespace WelbeVan
{
    class CommunicationResource
    {
        private int _databaseId;
        private int _id;
        private string _name;
        private ResourceType _type;

        public int DatabaseId
        {
            get { return _databaseId; }
            set { _databaseId = value; }
        }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public ResourceType Type
        {
            get { return _type; }
            set { _type = value; }
        }
    }
}
