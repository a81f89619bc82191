/*
 * A technician's identity and dispatch state. Status reduces the three dispatch flags to a short
 * code, and StatusDescription looks up localized text for that code.
 */
using System;
using System.Text;

using RT.Localization;

namespace prirorel.RemoteTechObj
{
    public class Technician
    {
        public int ID { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }

        public string NumberAndName
        {
            get
            {
                return Number + " - " + Name;
            }
        }

        public string Phone { get; set; }

        public int DispatchedCallID { get; set; }
        public int DispatchedLaborID { get; set; }
        public string DispatchedCallNumber { get; set; }
        public bool Dispatched { get; set; }
        public bool Arrived { get; set; }
        public bool Departed { get; set; }
        public DateTime DispatchDate { get; set; }
        public DateTime ArrivalDate { get; set; }
        public DateTime DepartureDate { get; set; }

        public string Status
        {
            get
            {
                string ret = "";
                // Checks run from most to least progressed: all three flags give "DEP", dispatched
                // and arrived give "A", and dispatched alone gives "D". Without Dispatched the
                // result is "" whatever the other flags say.
                if (Dispatched && Arrived && Departed)
                    ret = "DEP";
                else if (Dispatched && Arrived)
                    ret = "A";
                else if (Dispatched)
                    ret = "D";

                return ret;
            }
        }

        public string StatusDescription
        {
            get
            {
                string status = this.Status;
                // An empty code returns "" rather than looking up the bare prefix. Otherwise the
                // key is built from the code, e.g. "STATUS_DESCRIPTION_A", and
                // ResourceManager.GetString returns null if that key is missing.
                if (string.IsNullOrWhiteSpace(status))
                    return "";
                else
                    return Strings.ResourceManager.GetString("STATUS_DESCRIPTION_" + status);
            }
        }
    }
}
