/*
 * A warehouse record with a string ID, name and location, plus an untyped list of its parts.
 */
using System.Collections;

namespace prirorel.RemoteTechObj
{
    public class Warehouse
    {
        private string _WareHouseID;
        private string _Name;
        private string _Location;
        /// <summary>
        /// Starts as an empty ArrayList; the Parts setter accepts any list, null included, and
        /// replaces this one.
        /// </summary>
        private ArrayList _Parts = new ArrayList();

        public Warehouse()
        {
        }

        public string WareHouseID
        {
            get { return _WareHouseID; }
            set { _WareHouseID = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string Location
        {
            get { return _Location; }
            set { _Location = value; }
        }

        public ArrayList Parts
        {
            get { return _Parts; }
            set { _Parts = value; }
        }
    }
}
