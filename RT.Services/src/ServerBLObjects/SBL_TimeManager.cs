/*
 * Turns a table of time entries for one day into a timeline that marks gaps, conflicts and per-row
 * hours, and keeps running totals. Callers set Date, BusinessBegins, BusinessEnds, the column-name
 * fields and DataSource, then call ProcessTimes. ProcessTimes walks the entries in begin order and
 * keeps the latest end time seen so far. When the next entry starts later than that, it records a
 * gap. When it starts earlier, it flags a conflict. Every row added goes through AddRow, which
 * adds its hours to the totals. When ProcessTimes finishes, DataSource holds the rebuilt table
 * instead of the input.
 */
using System;
using System.Collections.Generic;
using System.Data;
using prirorel.SynchObjects;

namespace prirorel.ServerBLObjects
{
    public class SBL_TimeManager
    {

        private const string COL_STATUS = "status";
        private const string COL_HOURS = "hours";

        /// <summary>
        /// Status codes written to the status column of the result; gap and conflict rows add to
        /// neither NormalHours nor NonPayHours.
        /// </summary>
        private const int STATUS_NORMAL = 1;
        private const int STATUS_GAP = 2;
        private const int STATUS_CONFLICT = 3;
        private const int STATUS_NONPAID = 4;

        private DateTime _BusinessBegins;
        private DateTime _BusinessEnds;
        private DateTime _Date;
        private System.Data.DataTable _data;
        /// <summary>
        /// Parallel lists: index i in both describes the same gap, so entries are only ever added
        /// through AddGap.
        /// </summary>
        private List<DateTime> _gapStarts = new List<DateTime>();
        private List<DateTime> _gapEnds = new List<DateTime>();
        /// <summary>
        /// ProcessTimes overwrites this with "ReorgID" before building the result, so a value set
        /// beforehand does not survive a run.
        /// </summary>
        private string _RowIdent;
        private string MSG_CONFLICTS = " (Conflicts with another entry) ";
        /// <summary>
        /// Each of these names except the odometer ones must be non-empty before ProcessTimes runs,
        /// or it throws.
        /// </summary>
        public string BeginColumnName;
        public string EndColumnName;
        public string NameColumnName;
        public string SourceColumnName;
        public string ActivityColumnName;
        public string PkColumnName;
        public string BeginOdomName;
        public string EndOdomName;
        /// <summary>
        /// These counters and totals are reset at the start of each ProcessTimes run and
        /// accumulated by AddRow.
        /// </summary>
        private int _iConflictCount;
        private double _hours;
        private double _nonpaidhours;
        private double _billablehours;
        private double _workhours;

        private const string EVENT_GAP_NAME = "Missing Entry...";

        public string RowIdent 
        {
            get { return this._RowIdent; } 
            set { this._RowIdent = value; }
        }

        public DateTime BusinessBegins
        {
            set {
                // Only the time of day is kept and attached to the current Date; the Date setter
                // repeats this, so setting Date after this property still moves the times to the
                // new day.
                this._BusinessBegins = (this.Date.Add(value.TimeOfDay)); 
            }
            get {
                return this._BusinessBegins;
            }
        }

        public DateTime BusinessEnds
        {
            set
            {
                this._BusinessEnds = (this.Date.Add(value.TimeOfDay));
            }
            get
            {
                return this._BusinessEnds;
            }
        }

        public DateTime Date
        {
            // Strips the time, then re-applies both business times so they keep their time of day
            // on the new date.
            set { this._Date = value.Date; this.BusinessBegins = this._BusinessBegins; this.BusinessEnds = this._BusinessEnds; }
            get { return this._Date; }
        }

        public string BusinessBeginEnd
        {
            get
            {
                return this.BusinessBegins + " - " + this.BusinessEnds;
            }
        }

        public virtual object DataSource {
            get { return this._data; }
            set { 
                // A DataSet with several tables is merged into one new table that uses the first
                // table's column names and types. One table is used as is, no tables gives null,
                // and any other type throws.
                if ((value == null) || (value is System.Data.DataTable) || (value is System.Data.DataSet))
                {

                    if (value is System.Data.DataSet)
                    {
                        DataSet dsTemp = (DataSet)value;
                        if (dsTemp.Tables.Count > 1)
                        {
                            DataTable dt = new DataTable();
                            CopyTableColumns(dsTemp.Tables[0], ref dt);
                            for (int t = 0; t < dsTemp.Tables.Count; t++)
                            {
                                for (int r = 0; r < dsTemp.Tables[t].Rows.Count; r++)
                                {
                                    // ImportRow copies values by column name, so columns that
                                    // exist only in later tables are dropped.
                                    dt.ImportRow(dsTemp.Tables[t].Rows[r]);
                                }
                            }
                            this._data = dt;
                        }
                        else if (dsTemp.Tables.Count == 1)
                        {
                            this._data = dsTemp.Tables[0];
                        }
                        else
				        {
					        this._data=null;
				        }
                    }
                    else{
					    this._data=(DataTable)value;
				    }
                }
                else
                { 
                    throw new ArgumentException("DataSource must be of a type 'System.Data.DataTable' or 'System.Data.DataSet'.");
                }
            }
        }

        private void ClearConflicts()
        {
            this._iConflictCount = 0;
        }

        private void ClearGaps()
        {
            this._gapStarts.Clear();
            this._gapEnds.Clear();
        }

        private void AddGap(DateTime start, DateTime end)
        {
            this._gapStarts.Add(start);
            this._gapEnds.Add(end);
        }

        /// <summary>
        /// Valid only for 0 &lt;= i &lt; GapCount after ProcessTimes has run.
        /// </summary>
        public DateTime GapStart(int i)
        {
            return (this._gapStarts[i]);
        }

        public DateTime GapEnd(int i)
        {
            return (this._gapEnds[i]);
        }

        public int GapCount
        {
            get { return this._gapStarts.Count;  }
        }

        public int ConflictCount
        {
            get { return this._iConflictCount; }
        }

        public string Notes
        {
            // Formats the localized message with the conflict count from the last ProcessTimes
            // run.
            get { return string.Format(RT.Localization.Strings.CONFLICTCOUNT_UNRESOLVED_CONFLICT, this.ConflictCount); }
        }

        public double NormalHours
        {
            get { return this._hours; }
        }

        public double NonPayHours
        {
            get { return this._nonpaidhours; }
        }

        /// <summary>
        /// Sums paid and non-paid hours; gap and conflict rows are in neither, so they are
        /// excluded.
        /// </summary>
        public double Total
        {
            get { return this.NonPayHours + this.NormalHours; }
        }
        public double BillableHours
        {
            get { return this._billablehours; }
        }
        public double WorkHours
        {
            get { return this._workhours; }
        }
        /// <summary>
        /// Copies only column names and data types, not keys, constraints or rows.
        /// </summary>
        private void CopyTableColumns(DataTable src, ref DataTable dest)
		{
			for(int c = 0; c < src.Columns.Count; c++)
			{
				dest.Columns.Add(src.Columns[c].ColumnName, src.Columns[c].DataType);
			}
		}

        /// <summary>
        /// Rebuilds _data as a sorted timeline with extra status, row-id and hours columns. When
        /// bAddGapEntries is true, gap rows are added to the table; the gap list and counters are
        /// filled either way.
        /// </summary>
        public void ProcessTimes(bool bAddGapEntries)
        {
            this.ClearGaps();
            this.ClearConflicts();
            this._hours = 0;
            this._nonpaidhours = 0;
            this._billablehours = 0;
            this._workhours = 0;
            this.RowIdent = "ReorgID";

            // Column names are checked only after the counters are reset, so a failed call still
            // leaves zeroed totals and no gaps.
            if ((this.BeginColumnName == null) || (this.BeginColumnName == string.Empty))
            {
                throw new NullReferenceException(RT.Localization.Strings.BEGINCOLUMNNAME_PROPERTY_MUST_BE_SPECIFIED);
            }
            if ((this.EndColumnName == null) || (this.EndColumnName == string.Empty))
            {
                throw new NullReferenceException(RT.Localization.Strings.ENDCOLUMNNAME_PROPERTY_MUST_BE_SPECIFIED);
            }
            if ((this.NameColumnName == null) || (this.NameColumnName == string.Empty))
            {
                throw new NullReferenceException(RT.Localization.Strings.NAMECOLUMNNAME_PROPERTY_MUST_BE_SPECIFIED);
            }
            if ((this.PkColumnName == null) || (this.PkColumnName == string.Empty))
            {
                throw new NullReferenceException(RT.Localization.Strings.PKCOLUMNNAME_PROPERTY_MUST_BE_SPECIFIED);
            }
            if ((this.SourceColumnName == null) || (this.SourceColumnName == string.Empty))
            {
                throw new NullReferenceException(RT.Localization.Strings.SOURCE_COLUMN_NAME_PROPERTY_MUST_BE_SPECIFIED);
            }
            if ((this.ActivityColumnName == null) || (this.ActivityColumnName == string.Empty))
            {
                throw new NullReferenceException(RT.Localization.Strings.ACTIVITY_COLUMN_NAME_PROPERTY_MUST_BE_SPECIFIED);
            }
            DataTable dt = this._data;
            DataTable dtReturn = new DataTable();
            // The result has the source columns plus three extra columns, so AddRow can also write
            // the fixed columns such as AgentID, which must exist in the source.
            CopyTableColumns(dt, ref dtReturn);
            // add in 3 virtual columns
            dtReturn.Columns.Add(COL_STATUS, typeof(System.Int32));
            dtReturn.Columns.Add(this.RowIdent, typeof(System.String));
            dtReturn.Columns.Add(COL_HOURS, typeof(System.Double));
            
            // Placeholders only; each is overwritten before it is read.
            DateTime dtPrevBegin = DateTime.Now;
            DateTime dtBegin = DateTime.Now;
            DateTime dtEnd = DateTime.Now;
            int iLastRowIndex = 0;
            bool bAdded = false;
            if (dt.Rows.Count > 0)
            {
                // Begin ascending and end descending means that, of entries starting at the same
                // time, the longest comes first and pushes the latest end furthest.
                dt.DefaultView.Sort = this.BeginColumnName + " asc, " + this.EndColumnName + " desc";
                dtPrevBegin = this.BusinessBegins;
                // Times are cut to whole minutes, e.g. 08:59:45.300 becomes 08:59:00, so
                // sub-minute differences create no gaps or conflicts.
                dtPrevBegin = dtPrevBegin.AddSeconds(-1 * dtPrevBegin.Second);
                dtPrevBegin = dtPrevBegin.AddMilliseconds(-1 * dtPrevBegin.Millisecond);

                dtBegin = (DateTime)dt.DefaultView[0][this.BeginColumnName];
                dtBegin = dtBegin.AddSeconds(-1 * dtBegin.Second);
                dtBegin = dtBegin.AddMilliseconds(-1 * dtBegin.Millisecond);

                // Only time of day is compared, so the date part of the entry and of
                // BusinessBegins is ignored.
                if (dtBegin.TimeOfDay > dtPrevBegin.TimeOfDay)
                {
                    // here we insert a 'gap' row
                    if(bAddGapEntries)
                    {
                        this.AddGapRow(ref dtReturn, dtPrevBegin, dtBegin);
                    }
                    this.AddGap(dtPrevBegin, dtBegin);
                }
				// From here on dtPrevBegin holds the latest end time seen, starting at the first
				// entry's begin.
				dtPrevBegin = (DateTime)dt.DefaultView[0][this.BeginColumnName];
                dtPrevBegin = dtPrevBegin.AddSeconds(-1 * dtPrevBegin.Second);
                dtPrevBegin = dtPrevBegin.AddMilliseconds(-1 * dtPrevBegin.Millisecond);
                for (int i = 0; i < dt.DefaultView.Count; i++)
                {
                    DataRowView drv = dt.DefaultView[i];
                    dtBegin = Convert.ToDateTime(drv[this.BeginColumnName]);
                    dtBegin = dtBegin.AddSeconds(-1 * dtBegin.Second);
                    dtBegin = dtBegin.AddMilliseconds(-1 * dtBegin.Millisecond);

                    dtEnd = Convert.ToDateTime(drv[this.EndColumnName]);
                    dtEnd = dtEnd.AddSeconds(-1 * dtEnd.Second);
                    dtEnd = dtEnd.AddMilliseconds(-1 * dtEnd.Millisecond);

                    string sName = Convert.ToString(drv[this.NameColumnName]);
                    string sSource = Convert.ToString(drv[this.SourceColumnName]);
                    string sActivity = Convert.ToString(drv[this.ActivityColumnName]);
                    string sPk = Convert.ToString(drv[this.PkColumnName]);
                    // These columns are read by fixed name, so every source row must have them.
                    int iAgentID = Utils.NZInt(drv["AgentID"]);
                    int iActivityCodeID = Utils.NZInt(drv["ActivityCodeID"]);
                    int iDeptID = Utils.NZInt(drv["DeptID"]);
                    bool bPaidTime = Utils.NZBool(drv["PaidTime"]);
                    bool bBillable = Utils.NZBool(drv["Billable"]);
                    bool bWorkTime = Utils.NZBool(drv["WorkTime"]);
                    string sDescription = Utils.NZString(drv["Description"]); 
                    int iCustomerID = Utils.NZInt(drv["CustomerID"]);
                    int iSalesRepID = Utils.NZInt(drv["SalesRepID"]);

                    int iStatus = STATUS_NORMAL;
                    if(!bPaidTime)
                    {
                        iStatus = STATUS_NONPAID;
                    }
                    // first check to see if a 'gap' row is needed due to a difference in prev date and this begin date
                    if (dtBegin.TimeOfDay > dtPrevBegin.TimeOfDay)
                    {
                        if(bAddGapEntries)
                        {
                            this.AddGapRow(ref dtReturn, dtPrevBegin, dtBegin);
                        }
                        this.AddGap(dtPrevBegin, dtBegin);
                        bAdded = true;
                    }
                    else if (dtBegin.TimeOfDay == dtPrevBegin.TimeOfDay)
                    {
                        // must be the first entry
                        bAdded = true;
                    }
                    else if (dtBegin.TimeOfDay == dtEnd.TimeOfDay)
                    {
                        // must be a 0 hour entry for task start
                        bAdded = true;
                    }
                    else{
                        //  we have a conflict, adjust the status on the 'other' item (already added)
                        sName += this.MSG_CONFLICTS;
                        iStatus = STATUS_CONFLICT;
                        dtReturn.Rows[iLastRowIndex][COL_STATUS] = STATUS_CONFLICT;
                        dtReturn.Rows[iLastRowIndex][this.NameColumnName] += this.MSG_CONFLICTS;
                        this._iConflictCount++;
                    }

                    // Keeps the latest end only, so a short entry nested inside a longer one does
                    // not pull it back.
                    if (dtEnd.TimeOfDay > dtPrevBegin.TimeOfDay)
                    {
                        // store the previous date
                        dtPrevBegin = dtEnd;
                    }

                    if (bAdded)
                    {
                        // iLastRowIndex is taken only from real entries, because AddGapRow drops
                        // AddRow's return value.
                        iLastRowIndex = this.AddRow(ref dtReturn, dtBegin, dtEnd, sPk, sName, sSource, sActivity, iAgentID, iActivityCodeID, iDeptID, sDescription, iCustomerID, iSalesRepID, iStatus, bBillable, bWorkTime);
                    }
                    
                }

                // Adds a trailing gap from the latest end up to BusinessEnds; BusinessEnds is not
                // cut to the minute here.
                if (this.BusinessEnds.TimeOfDay > dtPrevBegin.TimeOfDay)
                {
                    // here we insert a 'gap' row
                    if(bAddGapEntries)
                    {
                        this.AddGapRow(ref dtReturn, dtPrevBegin, this.BusinessEnds);
                    }
                    this.AddGap(dtPrevBegin, this.BusinessEnds);
                }
            }
            else
            {
                // here we insert a 'gap' row for the full range (no entries exist)
                if(bAddGapEntries)
                {
                    // With no entries, the whole business range is one gap.
                    this.AddGapRow(ref dtReturn, this.BusinessBegins, this.BusinessEnds);
                }
                this.AddGap(this.BusinessBegins, this.BusinessEnds);
            }
            // Gap rows were appended out of order, so the final sort by begin then end puts them
            // in place. DataSource then returns this new table.
            dtReturn.DefaultView.Sort = this.BeginColumnName + " asc, " + this.EndColumnName + " asc";
            this._data = dtReturn.DefaultView.ToTable();
        }



        private int AddRow(ref DataTable tbl, DateTime start, DateTime end, string pk, string name, string source, string activity, int iAgentID, int iActivityCodeID, int iDeptID, string sDescription, int iCustomerID, int iSalesRepID, int status, bool billable, bool bWorkTime)
        {
            // Uses only times of day, so 09:15 to 10:45 gives 1 + 30/60 = 1.5 hours. An end whose
            // time of day is earlier than the start gives a negative value.
            TimeSpan tsActivityHours = (end.TimeOfDay).Subtract(start.TimeOfDay);
            double dblHours = tsActivityHours.Hours;
            dblHours += ((double)tsActivityHours.Minutes) / 60;
            // Conflict and gap rows add to neither paid nor non-paid totals, but work and billable
            // totals depend only on their own flags.
            if (status == STATUS_NORMAL)
            {
                this._hours += dblHours;
            }
            else if (status == STATUS_NONPAID)
            {
                this._nonpaidhours += dblHours;
            }
            if (bWorkTime)
            {
                this._workhours += dblHours;
            }
            if(billable)
            {
                this._billablehours += dblHours;
            }
            // Totals are accumulated before rounding; only the stored cell value is rounded to 3
            // places.
            dblHours = Math.Round(dblHours, 3);
            DataRow r = tbl.NewRow();
            r[this.BeginColumnName] = start;
            r[this.EndColumnName] = end;
            // Holds the row's position at insertion time; after the final sort, this value no
            // longer matches the row's position.
            r[this.RowIdent] = tbl.Rows.Count;
            r[this.PkColumnName] = pk;
            r[this.NameColumnName] = name;
            r[this.SourceColumnName] = source;
            r[this.ActivityColumnName] = activity;
            r[COL_STATUS] = status;
            r[COL_HOURS] = dblHours;
            r["AgentID"] = iAgentID;
            r["ActivityCodeID"] = iActivityCodeID;
            r["DeptID"] = iDeptID;
            r["Description"] = sDescription;
            r["CustomerID"] = iCustomerID;
            r["SalesRepID"] = iSalesRepID;
            tbl.Rows.Add(r);
            // Returns the index of the new row, which ProcessTimes uses to mark it later if the
            // next entry conflicts.
            return tbl.Rows.Count - 1;
        }

        private void AddGapRow(ref DataTable tbl, DateTime start, DateTime end)
        {
            // Gap rows use a fixed key and name and zero ids. They are neither billable nor work
            // time, so they change no total.
            this.AddRow(ref tbl, start, end, "0-0-GP", SBL_TimeManager.EVENT_GAP_NAME, "", "", 0, 0, 0, string.Empty, 0, 0, STATUS_GAP, false, false);
        }
    }

}
