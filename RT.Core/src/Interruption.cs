/*
 * One interruption logged against a labor record; its length is stored in Hours, and Minutes
 * converts to and from whole minutes.
 */
using System;
using System.ComponentModel;

using RT.Localization;

namespace prirorel.RemoteTechObj
{
    public class Interruption
    {
        public int ID { get; set; }
        public int RTReportLaborID;
        public string Name;
        public string Description { get; set; }
        public double Hours;
        public DateTime LastUpdate;

        public int Minutes
        {
            get
            {
                // Convert.ToInt32 rounds to the nearest whole number, so 0.76 hours (45.6 minutes)
                // reads as 46.
                return Convert.ToInt32(Hours * 60);
            }
            set
            {
                // Dividing by 60.0 keeps the fraction: 45 becomes 0.75, where integer division
                // would give 0.
                Hours = value / 60.0;
            }
        }

        public string BtnText
        {
            get
            {
                if (DetailID != 0) return "X";
                return "+";
            }
        }

        public int DetailID { get; set; }
    }
}
