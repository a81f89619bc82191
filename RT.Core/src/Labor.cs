/*
 * A single labor entry on a service report: who worked, the activity, dispatch, arrival and
 * departure times, odometer readings, hours, amount, and interruptions. CloneForDatabase builds a
 * copy for writing to the database. The three time stamps pass through
 * Globals.Environment.TranslateToSQLServer, and every other copied field is taken as is.
 */
using System;
using System.Collections.Generic;

using RT.Localization;

namespace prirorel.RemoteTechObj
{
    public class Labor
    {
        public int RTReportLaborID;
        public int ServerReportLaborID;
        public int TechnicianID;
        public string TechnicianName;
        public int ActivityCodeID;
        public bool IsDispatchRecord;
        public int SuperID;

        public int LaborType;

        public double TravelHours;

        public double OdometerEnd;
        public double OdometerStart;
        public DateTime Arrival;
        public DateTime Dispatch;
        public DateTime Departure;
        public string Remarks;
        public string Notes;

        public bool ExistsOnServer;
        public bool Deleted;

        public double StandardHours;
        public double OvertimeHours;
        public CurrencyAmount Amount;

        /// <summary>
        /// Starts as an empty list so callers can add interruptions without a null check.
        /// </summary>
        public List<Interruption> Interruptions = new List<Interruption>();

        public Labor()
        {
        }

        public Labor CloneForDatabase()
        {
            Labor ret = new Labor();
            ret.RTReportLaborID = this.RTReportLaborID;
            ret.ServerReportLaborID = this.ServerReportLaborID;
            ret.TechnicianID = this.TechnicianID;
            ret.ActivityCodeID = this.ActivityCodeID;
            ret.IsDispatchRecord = this.IsDispatchRecord;
            ret.SuperID = this.SuperID;
            ret.LaborType = this.LaborType;
            ret.TravelHours = this.TravelHours;
            ret.OdometerEnd = this.OdometerEnd;
            ret.OdometerStart = this.OdometerStart;
            // Only these three DateTime fields go through the translation; the remaining fields
            // are assigned unchanged.
            ret.Arrival = Globals.Environment.TranslateToSQLServer(this.Arrival);
            ret.Departure = Globals.Environment.TranslateToSQLServer(this.Departure);
            ret.Dispatch = Globals.Environment.TranslateToSQLServer(this.Dispatch);
            ret.Remarks = this.Remarks;
            ret.Notes = this.Notes;
            ret.ExistsOnServer = this.ExistsOnServer;
            ret.Deleted = this.Deleted;
            ret.StandardHours = this.StandardHours;
            ret.OvertimeHours = this.OvertimeHours;
            ret.Amount = this.Amount;
            // Assigns the same list object, so adding or removing interruptions on the clone also
            // changes this record's list.
            ret.Interruptions = this.Interruptions;

            return ret;
        }

    }
}
