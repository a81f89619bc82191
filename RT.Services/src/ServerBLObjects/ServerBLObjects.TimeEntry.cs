/*
 * Holds one time entry row: times, activity code, paid flag, odometer readings and source. It also
 * carries flags marking the synthetic gap and conflict rows that PayPeriodDay inserts. TimeIn and
 * TimeOut pass through TruncateSeconds on both set and get, and Hours and Mileage are derived from
 * the stored values.
 */
namespace prirorel.ServerBLObjects {
    using System;
    using System.Data.SqlClient;

    using DG.DB;

    using RT.Localization;

    using TA.Core.Utils;


    /// <summary>
    /// Summary description for TimeEntries.
    ///
    /// This simply represents a row in the TMANTimeEntries table.  It has no business logic in it,
    /// just properties that represent a row.
    ///
    /// </summary>
    public class TimeEntry {

        /// <summary>
        /// Marks a synthetic row; PayPeriodDay removes and rebuilds these on every recalculation
        /// and counts them without adding hours.
        /// </summary>
        public bool IsGap;
        public bool IsConflict;

        public int SalesRepID;
        public int CustomerID;
        public int DeptID;

        /// <summary>
        /// Zero for a new entry; PayPeriodDay gives gap rows negative values and matches on this
        /// field to find or replace entries.
        /// </summary>
        public int TempEntryID;

        public int TimeCardID;
        public int DayID;
        public DateTime Day;
        private DateTime _TimeIn;
        private DateTime _TimeOut;
        public string ActivityCode;
        public string ActivityCodeDescription;
        public int ActivityCodeID;
        public String Description = "";
        public bool PaidTime;
        public bool BeginOdometerIsNull;
        public double BeginOdometer;
        public bool EndOdometerIsNull;
        public double EndOdometer;
        /// <summary>
        /// PayPeriodDay clips entries whose Source is UNAVAILABLE to business hours.
        /// </summary>
        public string Source = "TIME_CARD";
        public string LoadedAMPMValue;

        public DateTime TimeIn {
            get { return TA.Core.Utils.Time.TruncateSeconds(_TimeIn); }
            set {
                _TimeIn = TA.Core.Utils.Time.TruncateSeconds(value);
            }
        }

        public string TimeInString {
            get { return TimeIn.ToString("t", Globals.Environment.UserCulture); }
        }
        public DateTime TimeOut {
            get { return TA.Core.Utils.Time.TruncateSeconds(_TimeOut); }
            set { _TimeOut = TA.Core.Utils.Time.TruncateSeconds(value); }
        }

        public string TimeOutString {
            get { return TimeOut.ToString("t", Globals.Environment.UserCulture); }
        }

        /// <summary>
        /// Negative when TimeOut precedes TimeIn; 8:00 to 12:30 gives 4.5.
        /// </summary>
        public double Hours {
            get {
                TimeSpan interval = TimeOut - TimeIn;
                return interval.TotalHours;
            }
        }

        /// <summary>
        /// Returns 0 unless the end reading exceeds the begin reading, regardless of the IsNull
        /// flags; 100 to 142.5 gives 42.5.
        /// </summary>
        public double Mileage {
            get {
                if(!(EndOdometer > BeginOdometer))
                    return 0;
                return EndOdometer - BeginOdometer;
            }
        }
    }


}
