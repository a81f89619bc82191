/*
 * Reads and writes technician timecard data through Connection with parameterized SQL, stored
 * procedures and SQLStatement builders. A timecard belongs to a pay period and holds one
 * PRTimecardDays row per calendar date; each day holds entries in PRTimeCardTempEntries.
 * CreateTimeCard inserts the card and then calls EnsureTimecardDays to fill in its day rows.
 * LoadPayPeriodDays also inserts any day rows that are missing. SubmitTimeCard copies every entry
 * into PRTimeCards and marks the card Submitted in one transaction. Loaded days are given business
 * hours through GetBusinessHours, and several methods read the current agent and user from
 * Globals.Environment rather than from their arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using DG.DB;
using DG.DB.Utils;
using Globals;
using TA.Core.Utils;
using Environment = Globals.Environment;

namespace prirorel.ServerBLObjects
{
    /// <summary>
    /// LoadActivityCodes, LoadSalesReps and SubmitTimeCard are instance methods, so they need an
    /// instance; every other member is static. The class declares no fields.
    /// </summary>
    public class SBL_TimeCard
    {
        # region Pay Period Methods
        /// <summary>
        /// Loads the Pay Period days for a given Timecard
        /// </summary>
        /// <param name="TimeCardID"></param>
        /// <returns></returns>
        public static List<PayPeriodDay> LoadPayPeriodDays(int TimeCardID)
        {
            // Builds one PayPeriodDay for each calendar date from PayFromDate to PayToDate
            // inclusive and merges in the stored PRTimecardDays rows. It then inserts a row for
            // every date that had none, so once the first query returns a row, the list has one
            // day per date in the period. Example: bounds seven days apart yield eight days.
            List<PayPeriodDay> list = new List<PayPeriodDay>();

            SQLString strSQL = new SQLString();
            Results RS = null;

            // Two statements run in one batch. The first reads the period bounds and the second
            // reads the stored day rows ordered by Day, an order the merge below depends on.
            strSQL.Append(@"
            SELECT pp.PayFromDate, pp.PayToDate
FROM PRPayPeriods pp INNER JOIN PRPayPeriodTimecards ppt ON pp.PayPeriodID = ppt.PayPeriodID
WHERE ppt.TimeCardID = [@TimeCardID];
SELECT * FROM PRTimecardDays
WHERE TimecardID = [@TimeCardID]
ORDER BY Day");
            strSQL.addInt("@TimeCardID", TimeCardID);

            if (Connection.GetResults(strSQL.getSQLString(), out RS))
            {
                // Only the current row of the first result is read, so if the timecard is linked
                // to several periods, only the first period's bounds are used.
                DateTime payFromDate = RS.FieldValueDateTime("PayFromDate");
                DateTime payStopDate = RS.FieldValueDateTime("PayToDate");
                // .Date drops the time of day so each generated Day is midnight, and the <= puts
                // PayToDate itself in the list.
                for (DateTime di = payFromDate.Date; di <= payStopDate.Date; di = di.AddDays(1))
                {
                    PayPeriodDay day = new PayPeriodDay();
                    day.Day = di;

                    list.Add(day);
                }

                if (RS.HasMoreResults())
                {
                    RS.NextResults();
                    // Merge walk: the list and the rows are both in ascending date order, so the
                    // row cursor only moves forward. A list day earlier than the current row has
                    // no stored row and is passed over, keeping DayID 0 for the fill-in step
                    // below. Equality compares the full DateTime, so a stored Day that carries a
                    // time part never matches.
                    for (int i = 0; i < list.Count; i++)
                    {
                        if ((list[i].Day == RS.FieldValueDateTime("Day")))
                        {
                            list[i].DayID = RS.FieldValueInt("DayID");
                            list[i].Day = RS.FieldValueDateTime("Day");
                            list[i].TimeCardID = RS.FieldValueInt("TimeCardID");
                            list[i].PaidHours = RS.FieldValueDouble("NormalHours");
                            list[i].UnpaidHours = RS.FieldValueDouble("NonPayHours");
                            list[i].Gaps = RS.FieldValueInt("Gaps");
                            list[i].Conflicts = RS.FieldValueInt("Conflicts");

                            // Determine if the date is a Holiday.
                            NewBusinessHours bh;
                            // Business hours are fetched for Environment.AgentID for each matched
                            // day and set IsWorkDay.
                            GetBusinessHours(Environment.AgentID, list[i].Day, out bh);
                            list[i].StartTime = bh.BusinessBegins;
                            list[i].EndTime = bh.BusinessEnds;
                            list[i].IsWorkDay = bh.Workday;

                            // After a match the cursor advances. When rows run out the loop stops,
                            // and the remaining list days stay unmatched.
                            RS.MoveNext();
                            if (RS.HasMoreRecords())
                            {
                                continue;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else if (list[i].Day > RS.FieldValueDateTime("Day"))
                        {
                            // A list day later than the current row means that row's date was
                            // stepped over: a stored day before PayFromDate, or a second row for a
                            // date already matched. Example: two rows for the first day; the
                            // second one is compared with the second day and this exception is
                            // raised.
                            throw new ApplicationException(RT.Localization.Strings.PAY_PERIOD_DAY_OUT_OF_VALID_RANGE);
                        }
                    }
                }
            }

            // Make sure every day has the TimeCardID set
            for (int i = 0; i < list.Count; i++)
            {
                // DayID is still 0 only for days with no stored row. Each such day gets zero
                // hours, no conflicts and one gap if it is a work day, and is then inserted
                // through SavePayPeriodDay, which writes the new DayID back onto the object.
                // IsWorkDay is set from business hours only for matched days, so here it holds
                // whatever a new PayPeriodDay starts with.
                if (list[i].DayID == 0)
                {
                    list[i].TimeCardID = TimeCardID;
                    list[i].Gaps = list[i].IsWorkDay == true ? 1 : 0;
                    list[i].Conflicts = 0;
                    list[i].PaidHours = 0;
                    list[i].UnpaidHours = 0;
                    // Each insert runs in its own SavePayPeriodDay transaction, and an exception
                    // from it ends this method.
                    SavePayPeriodDay(list[i]);
                }
            }

            return list;
        }

        /// <summary>
        /// Load a PayPeriodDay by DatabaseID
        /// Do not load entries
        /// </summary>
        /// <param name="DayID"></param>
        /// <returns></returns>
        public static PayPeriodDay LoadPayPeriodDay(int DayID)
        {
            // TimecardID 0 and DateNull are placeholders: with a nonzero DayID the internal
            // overload selects by DayID alone.
            return LoadPayPeriodDay(DayID, 0, TA.Core.Consts.DateNull);
        }

        /// <summary>
        /// Loads pay period day by TimecardID and date
        /// </summary>
        /// <param name="TimeCardID"></param>
        /// <param name="dtDate"></param>
        /// <returns></returns>
        public static PayPeriodDay LoadPayPeriodDayByDate(int TimeCardID, DateTime dtDate)
        {
            // DayID 0 sends the internal overload down its timecard-and-date branch.
            return LoadPayPeriodDay(0, TimeCardID, dtDate);
        }

        // Internal call
        private static PayPeriodDay LoadPayPeriodDay(int DayID, int TimecardID, DateTime dtDate)
        {
            // DayID and TimeCardID are set first, so when no row is found the caller gets back the
            // identifiers it passed, with every other field at its default.
            PayPeriodDay pd = new PayPeriodDay();
            pd.DayID = DayID;
            pd.TimeCardID = TimecardID;

            SQLString strSql = new SQLString();
            Results RS = null;

            try
            {
                // The two self-joins find the stored rows for the calendar day before and the day
                // after, within the same timecard. COALESCE turns a missing neighbour into 0, so a
                // PrevDayID or NextDayID of 0 means there is no adjacent day row. Example: for the
                // third day's row, pd joins the second day's row and nd the fourth's.
                strSql.Append(@"
SELECT d.DayID, d.Day, d.TimecardID, d.NormalHours, d.NonPayHours, d.Gaps, d.Conflicts,
	COALESCE(pd.DayID, 0) [PreviousDayID], COALESCE(nd.DayID, 0) [NextDayID]
FROM PRTimecardDays d
	LEFT JOIN PRTimecardDays pd ON d.TimecardID = pd.TimecardID AND d.Day = DATEADD(DAY, 1, pd.Day)
	LEFT JOIN PRTimecardDays nd ON d.TimecardID = nd.TimecardID AND d.Day = DATEADD(DAY, -1, nd.Day)
WHERE ");
                // A nonzero DayID wins, and dtDate and TimecardID are then ignored. Each branch
                // binds only the parameters its WHERE text uses.
                if (DayID != 0)
                {
                    strSql.Append(@"d.DayID = [@DayID]");
                    strSql.addInt("@DayID", DayID);
                }
                else
                {
                    strSql.Append(@"d.TimecardID = [@TimecardID] AND d.Day = [@Day]");
                    strSql.addDate("@Day", dtDate);
                    strSql.addInt("@TimecardID", TimecardID);
                }

                if (Connection.GetResults(strSql.getSQLString(), out RS))
                {
                    pd.DayID = RS.FieldValueInt("DayID");
                    pd.Day = RS.FieldValueDateTime("Day");
                    pd.TimeCardID = RS.FieldValueInt("TimecardID");
                    pd.PaidHours = RS.FieldValueDouble("NormalHours");
                    pd.UnpaidHours = RS.FieldValueDouble("NonPayHours");
                    pd.Gaps = RS.FieldValueInt("Gaps");
                    pd.Conflicts = RS.FieldValueInt("Conflicts");
                    pd.PrevDayID = RS.FieldValueInt("PreviousDayID");
                    pd.NextDayID = RS.FieldValueInt("NextDayID");

                    NewBusinessHours bh;
                    GetBusinessHours(Environment.AgentID, pd.Day, out bh);
                    pd.StartTime = bh.BusinessBegins;
                    pd.EndTime = bh.BusinessEnds;
                    pd.IsWorkDay = bh.Workday;
                }
            }
            finally
            {
                // CloseResults is called even when reading throws.
                Connection.CloseResults(RS);
            }

            return pd;
        }

        /// <summary>
        ///  LoadPayPeriodDay Version 2
        ///  Loads a payperiod day by tech id and date.
        /// </summary>
        /// <param name="TechID"></param>
        /// <param name="dtDate"></param>
        /// <returns></returns>
        public static PayPeriodDay LoadPayPeriodDay(int TechID, DateTime dtDate)
        {
            // This loader finds the day through the technician's timecard whose pay period covers
            // dtDate. PrevDayID and NextDayID are not filled, and with no match the returned day
            // has only default values. Business hours are taken for Environment.AgentID rather
            // than TechID.
            PayPeriodDay pd = new PayPeriodDay();
            SQLString strSql = new SQLString();
            Results RS = null;

            try
            {
                // dtDate is used twice: once to pick the covering pay period and once to pick the
                // exact day row.
                strSql.Append("SELECT tc.* FROM PRTimecardDays tc" +
                            " INNER JOIN PRPayPeriodTimecards pptc ON tc.TimecardID = pptc.TimeCardID" +
                            " INNER JOIN PRPayPeriods pp on pptc.PayPeriodID = pp.PayPeriodID" +
                            " WHERE pptc.AgentID = [@TechID]" +
                            " AND [@dtDate] BETWEEN pp.PayFromDate AND pp.PayToDate" +
                            " AND tc.Day = [@dtDate]");
                strSql.addInt("@TechID", TechID);
                strSql.addDate("@dtDate", dtDate);

                if (Connection.GetResults(strSql.getSQLString(), out RS))
                {
                    pd.DayID = RS.FieldValueInt("DayID");
                    pd.Day = RS.FieldValueDateTime("Day");
                    pd.TimeCardID = RS.FieldValueInt("TimecardID");
                    pd.PaidHours = RS.FieldValueDouble("NormalHours");
                    pd.UnpaidHours = RS.FieldValueDouble("NonPayHours");
                    pd.Gaps = RS.FieldValueInt("Gaps");
                    pd.Conflicts = RS.FieldValueInt("Conflicts");

                    NewBusinessHours bh;
                    GetBusinessHours(Environment.AgentID, pd.Day, out bh);
                    pd.StartTime = bh.BusinessBegins;
                    pd.EndTime = bh.BusinessEnds;
                    pd.IsWorkDay = bh.Workday;
                }
            }
            finally
            {
                Connection.CloseResults(RS);
            }

            return pd;
        }

        /// <summary>
        /// Saves the Pay Period Day
        /// </summary>
        /// <param name="day">Pay Period Day</param>
        public static void SavePayPeriodDay(PayPeriodDay day)
        {
            // The entries and the day row are written inside one named transaction. Any exception
            // rolls it back and is rethrown unchanged.
            Connection.BeginTrans("SBL_TimeCard.SavePayPeriodDay");
            try
            {
                // do not save gaps nor conflicts here
                foreach (TimeEntry entry in day.GetEntries())
                {
                    // Entries flagged IsGap or IsConflict are skipped. The rest go to
                    // SaveTimeCardEntry, which also skips entries from sources other than
                    // TIME_CARD.
                    if (!entry.IsGap && !entry.IsConflict)
                    {
                        SaveTimeCardEntry(entry);
                    }
                }

                // Both the UPDATE and the INSERT set these four totals. Day and TimecardID are
                // added only on the insert path, so an update never moves a day to another date or
                // timecard.
                SQLStatement stmt = new SQLStatement("PRTimeCardDays");
                stmt.addDouble("NormalHours", day.PaidHours);
                stmt.addDouble("NonPayHours", day.UnpaidHours);
                stmt.addInt("Gaps", day.Gaps);
                stmt.addInt("Conflicts", day.Conflicts);

                // An update needs both identifiers. A day with DayID set but TimeCardID 0 takes
                // the insert path instead.
                if ((day.DayID != 0) && (day.TimeCardID != 0))
                {
                    stmt.Where.Append("DayID = [@DayID] AND TimecardID = [@TimecardID]");
                    stmt.Where.addInt("@DayID", day.DayID);
                    stmt.Where.addInt("@TimecardID", day.TimeCardID);
                    Connection.ExecuteStatement(stmt, SQLStatement.StatementType.UPDATE);
                }
                else
                {
                    stmt.addDateTime("Day", day.Day);
                    stmt.addInt("TimecardID", day.TimeCardID);
                    // The returned identity becomes day.DayID, so saving the same object again
                    // updates the row instead of inserting a new one.
                    day.DayID = Connection.ExecuteStatement(stmt, SQLStatement.StatementType.INSERT, true);
                }

                Connection.CommitTrans("SBL_TimeCard.SavePayPeriodDay");
            }
            catch
            {
                Connection.RollbackTrans("SBL_TimeCard.SavePayPeriodDay");
                throw;
            }
        }

        /// <summary>
        /// Delete Pay Period Day
        /// </summary>
        /// <param name="iDayID">DayID</param>
        public static void DeletePayPeriodDay(int iDayID)
        {
            // Removes only the PRTimeCardDays row, outside any transaction. Entries in
            // PRTimeCardTempEntries for that day are not touched here.
            SQLStatement stmt = new SQLStatement("PRTimeCardDays");
            stmt.Where.Append("DayID=[@DayID]");
            stmt.Where.addInt("@DayID", iDayID);
            Connection.ExecuteStatement(stmt, SQLStatement.StatementType.DELETE);
        }
        #endregion Pay Period Methods

        #region Time Entry Methods
        /// <summary>
        /// Loads an Entry
        /// </summary>
        /// <param name="EntryID"></param>
        /// <returns></returns>
        public static TimeEntry LoadTimeCardEntry(int EntryID)
        {
            // Returns a default TimeEntry if no row matches. The inner joins also require a day
            // row matching the entry's TimeCardID and Day, plus an activity code and its category,
            // so an entry missing any of these is not found.
            TimeEntry entry = new TimeEntry();

            SQLString strSql = new SQLString();
            Results RS = null;

            try
            {
                strSql.Append(@"
select tcd.DayID,
    te.Description,
    te.SalesRepID,
    te.CustomerID,
    te.TempEntryID,
    te.TimeCardID,
    te.TimeIn,
    te.TimeOut, 
    ac.ActivityCode,
    ac.Description[ActivityCodeDescription],
    ac.ActivityCodeID,
    acc.PaidTime
from PRTimeCardTempEntries te
	inner join PRTimecardDays tcd on te.TimeCardID = tcd.TimecardID and te.Day = tcd.Day
    inner join PRActivityCodes ac on te.ActivityCodeID = ac.ActivityCodeID
    inner join PRActivityCodeCategories acc on ac.ActivityCodeCategoryID = acc.ActivityCodeCategoryID
WHERE te.TempEntryID = [@TempEntryID]");
                strSql.addInt("@TempEntryID", EntryID);

                if (Connection.GetResults(strSql.getSQLString(), out RS))
                {
                    // Entries read here are never gaps or conflicts. Source is fixed to TIME_CARD
                    // rather than read from the row, so SaveTimeCardEntry will accept this entry.
                    entry.IsGap = false;
                    entry.IsConflict = false;
                    entry.DayID = RS.FieldValueInt("DayID");
                    entry.SalesRepID = RS.NZFieldValueInt("SalesRepID");
                    entry.CustomerID = RS.NZFieldValueInt("CustomerID");
                    entry.Description = RS.FieldValueString("Description");
                    entry.TimeCardID = RS.FieldValueInt("TimeCardID");
                    entry.TempEntryID = RS.FieldValueInt("TempEntryID");
                    entry.TimeIn = RS.FieldValueDateTime("TimeIn");
                    entry.TimeOut = RS.FieldValueDateTime("TimeOut");
                    entry.ActivityCodeDescription = RS.FieldValueString("ActivityCodeDescription");
                    entry.ActivityCode = RS.FieldValueString("ActivityCode");
                    entry.ActivityCodeID = RS.FieldValueInt("ActivityCodeID");
                    entry.PaidTime = RS.FieldValueBool("PaidTime");
                    entry.Source = "TIME_CARD";
                }
            }
            finally
            {
                Connection.CloseResults(RS);
            }

            return entry;
        }

        /// <summary>
        /// Loads an entry(s) given Day.  Returns a list containing type TimeEntry.
        /// </summary>
        /// <param name="DayID">Day ID</param>
        /// <returns>List of TimeEntry</returns>
        public static List<TimeEntry> LoadTimeCardEntries(int DayID)
        {
            // Rows come from RT_LoadTimecardEntries in the order the procedure returns them, with
            // no sorting here. An empty list is returned when the call reports no results.
            List<TimeEntry> list = new List<TimeEntry>();

            Command cmd = new Command();
            cmd.SetProcedure("RT_LoadTimecardEntries");
            cmd.AddInt("@DayID", DayID);

            Results RS = null;
            if (Connection.ExecuteCommandWithRs(cmd, out RS))
            {
                while (RS.HasMoreRecords())
                {
                    TimeEntry entry = new TimeEntry();

                    entry.IsGap = false;
                    entry.IsConflict = false;
                    entry.DayID = RS.FieldValueInt("DayID");
                    entry.SalesRepID = RS.NZFieldValueInt("SalesRepID");
                    entry.CustomerID = RS.NZFieldValueInt("CustomerID");
                    entry.Description = RS.FieldValueString("Description");
                    entry.TimeCardID = RS.FieldValueInt("TimeCardID");
                    entry.TempEntryID = RS.FieldValueInt("TempEntryID");
                    entry.TimeIn = RS.FieldValueDateTime("TimeIn");
                    entry.TimeOut = RS.FieldValueDateTime("TimeOut");
                    entry.ActivityCodeDescription = RS.FieldValueString("ActivityCodeDescription");
                    entry.ActivityCode = RS.FieldValueString("ActivityCode");
                    entry.ActivityCodeID = RS.FieldValueInt("ActivityCodeID");
                    entry.PaidTime = RS.FieldValueBool("PaidTime");
                    // Unlike LoadTimeCardEntry, Source comes from the row. Entries from another
                    // source are therefore loaded but later skipped by SaveTimeCardEntry.
                    entry.Source = RS.FieldValueString("Source");
                    // The null flags are read separately from the NZ values, so a missing odometer
                    // can be told apart from a recorded one.
                    entry.BeginOdometerIsNull = RS.FieldValueIsNull("BeginOdometer");
                    entry.BeginOdometer = RS.NZFieldValueDouble("BeginOdometer");
                    entry.EndOdometerIsNull = RS.FieldValueIsNull("EndOdometer");
                    entry.EndOdometer = RS.NZFieldValueDouble("EndOdometer");

                    list.Add(entry);

                    RS.MoveNext();
                }
            }

            return list;
        }


        /// <summary>
        ///  Loads gaps for the technician at a given time.
        /// </summary>
        /// <param name="iTechnicianID"></param>
        /// <param name="dtCheckDate"></param>
        /// <returns></returns>
        public static List<TimeEntry> LoadGaps(int iTechnicianID, DateTime dtCheckDate)
        {
            // The adjusted check time is used for every comparison below and for the final clip.
            dtCheckDate = TA.Core.Utils.Time.TruncateSeconds(dtCheckDate);
            List<PayPeriodDay> lstPayPeriodDays = new List<PayPeriodDay>();
            List<TimeEntry> lstResults = new List<TimeEntry>();

            SQLString strPPDays = new SQLString();
            // Selects every day row up to and including the check date from the technician's
            // timecards whose pay period covers that date, leaving out later days of the period.
            // The walk below treats the last row as the most recent day.
            strPPDays.Append(@"
SELECT tc.TimecardID, d.DayID, d.Day, d.TimecardID, d.NormalHours, d.NonPayHours, d.Gaps, d.Conflicts
FROM PRTimecardDays d
	INNER JOIN PRPayPeriodTimecards tc ON d.TimecardID = tc.TimeCardID
	INNER JOIN PRPayPeriods p ON tc.PayPeriodID = p.PayPeriodID
WHERE p.PayFromDate <= [@CheckDate] AND p.PayToDate >= [@CheckDate]
	AND d.Day <= [@CheckDate]
	AND tc.AgentID = [@TechnicianID]");
            strPPDays.addInt("@TechnicianID", iTechnicianID);
            // Only the date part is bound here; the time of day is used later against entry times.
            strPPDays.addDate("@CheckDate", dtCheckDate.Date);
            Results RS = null;

            try
            {
                if (Connection.ExecuteSQLStringWithRs(strPPDays, out RS))
                {
                    // Load the entries into day objects
                    while (RS.HasMoreRecords())
                    {
                        PayPeriodDay day = new PayPeriodDay();
                        day.TimeCardID = RS.FieldValueInt("TimecardID");
                        day.DayID = RS.FieldValueInt("DayID");
                        day.Day = RS.FieldValueDateTime("Day");
                        day.TimeCardID = RS.FieldValueInt("TimecardID");
                        day.PaidHours = RS.FieldValueDouble("NormalHours");
                        day.UnpaidHours = RS.FieldValueDouble("NonPayHours");
                        day.Gaps = RS.FieldValueInt("Gaps");
                        day.Conflicts = RS.FieldValueInt("Conflicts");

                        NewBusinessHours bh;
                        GetBusinessHours(Environment.AgentID, day.Day, out bh);
                        day.StartTime = bh.BusinessBegins;
                        day.EndTime = bh.BusinessEnds;
                        day.IsWorkDay = bh.Workday;

                        lstPayPeriodDays.Add(day);
                        RS.MoveNext();
                    }
                }
            }
            finally
            {
                Connection.CloseResults(RS);
            }

            // Gap search: start on the newest day, find the entry at the check time, then walk
            // backwards through entries and earlier days collecting consecutive gaps until a real
            // entry is met. Example: the last day has a gap 08:00–09:00, an entry 09:00–10:00 and
            // a gap 10:00–12:00, and the check time is 10:30. The third entry covers 10:30, so
            // entriesIndex is 2. It is a gap and is collected; index 1 is a real entry, so the
            // walk stops, and the gap is clipped to end at 10:30.
            if (lstPayPeriodDays.Count > 0)
            {
                // Start with the last day on the list.
                int daysIndex = lstPayPeriodDays.Count - 1;
                // Check the entries to see if we are too far forward
                List<TimeEntry> lstEntries = lstPayPeriodDays[daysIndex].GetEntries();
                // If no entry covers the check time and none starts after it, this default keeps
                // the search on the day's last entry. An empty entry list gives -1, which skips
                // the walk.
                int entriesIndex = lstEntries.Count - 1;
                // Find the entry that covers the check date
                for (int i = 0; i < lstEntries.Count; i++)
                {
                    // The first entry that starts after the check time means the check time comes
                    // before it. The search then moves to the previous day's last entry, not to
                    // the entry before it on this day. Example: the first entry starts at 08:00
                    // and the check time is 07:30.
                    if (lstEntries[i].TimeIn > dtCheckDate)  // check date is before the TimeIn, go to previous day
                    {
                        // Step to the previous day.
                        daysIndex--;
                        if (daysIndex >= 0)
                        {
                            lstEntries = lstPayPeriodDays[daysIndex].GetEntries();
                            // Reset the index to the last.
                            entriesIndex = lstEntries.Count - 1;
                        }
                        else
                        {
                            // There is no earlier day, so -1 disables the backward walk and no
                            // gaps are returned.
                            entriesIndex = -1;
                        }

                        break;
                    }
                    else if (lstEntries[i].TimeIn <= dtCheckDate && lstEntries[i].TimeOut >= dtCheckDate) // check date falls within range
                    {
                        entriesIndex = i;
                        break;
                    }
                }

                bool done = false;
                if (entriesIndex >= 0)
                {
                    while (daysIndex >= 0 && !done)
                    {
                        // Gaps are collected newest first; the list is reversed at the end so it
                        // runs oldest first.
                        if (lstEntries[entriesIndex].IsGap)
                        {
                            lstResults.Add(lstEntries[entriesIndex]);
                            entriesIndex--;
                            // This is a loop rather than a single step so that days with no
                            // entries are passed over. Stepping past the first day ends both loops
                            // through the daysIndex condition.
                            while (entriesIndex < 0)
                            {
                                // Step to the previous day.
                                daysIndex--;
                                if (daysIndex < 0)
                                {
                                    break;
                                }
                                // Get the next day
                                lstEntries = lstPayPeriodDays[daysIndex].GetEntries();
                                // Reset the index to the last.
                                entriesIndex = lstEntries.Count - 1;
                            }
                        }
                        else // Found a real entry.
                        {
                            // A non-gap entry ends the run, so only gaps contiguous with the check
                            // time are returned. If the entry at the check time is itself real,
                            // the result is empty.
                            done = true;
                        }
                    } // While
                }
            }
            // Clip the latest gap at the check date,
            // we do not want to show overlapping gaps and entries.
            if (lstResults.Count > 0)
            {
                // Before the reverse, lstResults[0] is the most recent gap, and its TimeOut is
                // capped at the check time. A DateTime built from ticks alone has Unspecified
                // kind.
                lstResults[0].TimeOut = new DateTime(Math.Min(lstResults[0].TimeOut.Ticks, dtCheckDate.Ticks));
            }
            lstResults.Reverse();

            return lstResults;
        }

        /// <summary>
        /// Get highest odometer from timecard entries and service call labor.
        /// </summary>
        /// <param name="AgentID"></param>
        /// <returns>higher odometer reading from either timecards or service calls</returns>
        public static double LoadLastOdometerForTech(int AgentID)
        {
            // Both maxima start at 0, which is kept when a query reports no results. The larger of
            // the two is returned.
            double dblTempMaxOdometer = 0;
            double dblCallMaxOdometer = 0;

            SQLString strSql = new SQLString();
            // The LEFT JOINs keep one row for the employee even with no timecards or entries, and
            // in that case EndOdometer is null. SQL Server sorts nulls last in descending order,
            // so the first row holds the highest recorded reading when one exists.
            strSql.Append(@"
SELECT cte.EndOdometer
FROM PREmployees e
LEFT JOIN PRPayPeriodTimecards tc on tc.AgentID = e.EmployeeID
LEFT JOIN PRTimeCardTempEntries cte ON cte.TimeCardID = tc.TimeCardID
WHERE e.EmployeeID = [@AgentID] ORDER BY cte.EndOdometer DESC");
            strSql.addInt("@AgentID", AgentID);

            Results RS = null;

            try
            {
                if (Connection.ExecuteSQLStringWithRs(strSql, out RS))
                {
                    dblTempMaxOdometer = RS.NZFieldValueDouble("EndOdometer");
                }

                // Reset and ResetParams clear both the text and the bound parameters, so the
                // second query is built from scratch on the same object.
                strSql.Reset();
                strSql.ResetParams();

                // Service call labor is matched on TechnicianID using the same AgentID value.
                strSql.Append(@"
SELECT EndOdometer
FROM SCReportLabors
WHERE TechnicianID = [@AgentID] ORDER BY EndOdometer DESC");
                strSql.addInt("@AgentID", AgentID);

                if (Connection.ExecuteSQLStringWithRs(strSql, out RS))
                {
                    dblCallMaxOdometer = RS.NZFieldValueDouble("EndOdometer");
                }
            }
            finally
            {
                Connection.CloseResults(RS);
            }

            // Example: 45210 from timecards and 45180 from service calls returns 45210. On a tie
            // the service call value is returned, which is the same number.
            return dblTempMaxOdometer > dblCallMaxOdometer ? dblTempMaxOdometer : dblCallMaxOdometer;
        }

        public static bool OpenDayEntryFromMainPageExists(DateTime dt, out int TempEntryID,
            out int TimeCardID, out int DayID)
        {
            // The outputs are set to 0 first, so they are 0 whenever false is returned.
            TempEntryID = 0;
            TimeCardID = 0;
            DayID = 0;
            bool openDayEntryExists = false;

            // Searches the current agent's open timecards, not a passed technician's, for an entry
            // on date dt whose TimeIn is later than its TimeOut. Only saved, non-gap entries with
            // an activity code count.
            List<NewTimeCard> lstTCs = LoadTechTimeCards(Globals.Environment.AgentID);
            if (lstTCs.Count > 0)
            {
                for (int i = 0; i < lstTCs.Count; i++)
                {
                    int tcID = lstTCs[i].TimeCardID;
                    // Basic.IDNull is passed as DayID, and the internal overload takes the
                    // timecard-and-date branch only when that value is 0.
                    List<TimeEntry> lstTEs = LoadPayPeriodDay(Basic.IDNull, tcID, dt).GetEntries();
                    for (int j = 0; j < lstTEs.Count; j++)
                    {
                        if (!lstTEs[j].IsGap
                            && lstTEs[j].TempEntryID > 0
                            && lstTEs[j].ActivityCodeID != Basic.IDNull
                            && lstTEs[j].TimeIn > lstTEs[j].TimeOut)
                        {
                            openDayEntryExists = true;
                            TempEntryID = lstTEs[j].TempEntryID;
                            TimeCardID = lstTEs[j].TimeCardID;
                            DayID = lstTEs[j].DayID;
                            // This break leaves only the entry loop, so later timecards are still
                            // scanned. A match on a later card replaces the outputs, so the last
                            // timecard with a match supplies the returned IDs.
                            break;
                        }
                    }
                }
            }

            return openDayEntryExists;
        }


        /// <summary>
        /// Creates an entry via the CreateTimeEntry
        /// </summary>
        /// <param name="iTechnicianID">TechnicianID</param>
        /// <param name="dtStart">Start Date</param>
        /// <param name="dtEnd">End Date</param>
        /// <param name="iActivityCodeID">Activity Code ID</param>
        /// <param name="sDescription">Description</param>
        public static void CreateTimeEntry(int iTechnicianID, DateTime dtStart, DateTime dtEnd, int iActivityCodeID, string sDescription)
        {
            // An entry must start and end on the same calendar date. Example: 23:00 to 00:30 the
            // next day throws before anything is read.
            if (dtStart.Date != dtEnd.Date)
            {
                throw new ApplicationException(RT.Localization.Strings.TIME_ENTRIES_CANNOT_SPAN_MULTIPLE_DAYS);
            }

            SQLString strSQL = new SQLString();

            // Finds this technician's timecard that has a day row for the date; the new entry is
            // tied to that card.
            strSQL.Append(@"
SELECT tc.TimeCardID
FROM PRPayPeriodTimecards tc
	INNER JOIN PRTimecardDays d ON tc.TimeCardID = d.TimecardID
WHERE tc.AgentID = [@TechnicianID] AND d.Day = [@Date]");

            strSQL.addInt("@TechnicianID", iTechnicianID);
            strSQL.addDate("@Date", dtStart.Date);

            int iTimecardID = Connection.GetSingleDBValueNZInt(strSQL.getSQLString());

            // When no day row exists the lookup yields 0 and nothing is inserted, and no error
            // reaches the caller.
            if (iTimecardID != 0)
            {
                SQLStatement stmt = new SQLStatement("PRTimeCardTempEntries");
                stmt.addDateTime("TimeIn", dtStart);
                stmt.addDateTime("TimeOut", dtEnd);
                stmt.addInt("ActivityCodeID", iActivityCodeID);
                // DeptID, CustomerID and SalesRepID are passed as 0 through the ZN adders, and no
                // odometer columns are set.
                stmt.addZNInt("DeptID", 0);
                stmt.addZNInt("CustomerID", 0);
                stmt.addZNInt("SalesRepID", 0);
                stmt.addString("Description", sDescription);
                stmt.addInt("TimeCardID", iTimecardID);
                // Day is the start date at midnight, the value LoadTimeCardEntry joins on through
                // te.Day = tcd.Day.
                stmt.addDateTime("Day", dtStart.Date);
                // The returned ID is not kept, so the caller gets no handle to the new entry.
                Connection.ExecuteStatement(stmt, SQLStatement.StatementType.INSERT, true);
            }
        }
        
        /// <summary>
        /// Saves/Creates a time card entry.  Creates entry if TempEntry is zero, updates otherwise.
        /// </summary>
        /// <param name="entry">TimeEntry</param>
        private static void SaveTimeCardEntry(TimeEntry entry)
        {
            // Do not save if it is of the call origin
            if (entry.Source != null && entry.Source != "TIME_CARD")
            {
                // An entry with a null Source is treated like TIME_CARD and saved. Any other
                // Source returns without writing anything.
                return;
            }

            Connection.BeginTrans("SBL_TimeCard.SaveTimeCardEntry");
            try
            {
                // The same column set serves both the update and the insert; optional IDs and
                // odometer readings go through the ZN adders.
                SQLStatement stmt = new SQLStatement("PRTimeCardTempEntries");
                stmt.addDateTime("TimeIn", entry.TimeIn);
                stmt.addDateTime("TimeOut", entry.TimeOut);
                stmt.addInt("ActivityCodeID", entry.ActivityCodeID);
                stmt.addZNInt("DeptID", entry.DeptID);
                stmt.addZNInt("CustomerID", entry.CustomerID);
                stmt.addZNInt("SalesRepID", entry.SalesRepID);
                stmt.addString("Description", entry.Description);
                stmt.addZNDouble("BeginOdometer", entry.BeginOdometer);
                stmt.addZNDouble("EndOdometer", entry.EndOdometer);

                // A nonzero TempEntryID means the row already exists. The update does not change
                // TimeCardID or Day, so an existing entry stays on its original day.
                if (entry.TempEntryID != 0)
                {
                    stmt.Where.Append("TempEntryID = [@TempEntryID]");
                    stmt.Where.addInt("@TempEntryID", entry.TempEntryID);
                    Connection.ExecuteStatement(stmt, SQLStatement.StatementType.UPDATE);
                }
                else
                {
                    stmt.addInt("TimeCardID", entry.TimeCardID);
                    stmt.addDateTime("Day", entry.Day);
                    // Writing the new ID back makes a second save of the same object an update.
                    entry.TempEntryID = Connection.ExecuteStatement(stmt, SQLStatement.StatementType.INSERT, true);
                }

                Connection.CommitTrans("SBL_TimeCard.SaveTimeCardEntry");
            }
            catch
            {
                Connection.RollbackTrans("SBL_TimeCard.SaveTimeCardEntry");
                throw;
            }
        }

        /// <summary>
        /// Deletes a Time Card Entry
        /// </summary>
        /// <param name="iEntryID">Time Entry ID</param>
        public static void DeleteTimeCardEntry(int iEntryID)
        {
            // Deletes only the entry row, outside any transaction.
            SQLStatement stmt = new SQLStatement("PRTimeCardTempEntries");
            stmt.Where.Append("TempEntryID=[@TempEntryID]");
            stmt.Where.addInt("@TempEntryID", iEntryID);
            Connection.ExecuteStatement(stmt, SQLStatement.StatementType.DELETE);
        }
        #endregion Time Entry Methods

        #region TimeCard Methods

        /// <summary>
        /// Loads Technician Time Cards
        /// </summary>
        /// <param name="iTechnicianID">Technician ID</param>
        /// <returns>List of NewTimeCard</returns>
        public static List<NewTimeCard> LoadTechTimeCards(int iTechnicianID)
        {
            // Returns only cards with status Open in active pay periods, oldest period first, or
            // an empty list when the technician has none.
            List<NewTimeCard> list = new List<NewTimeCard>();

            SQLString strSQL = new SQLString();
            strSQL.Append(@"
SELECT pptc.TimeCardID, pp.PayFromDate, pp.PayToDate, pptc.Status
FROM PRPayPeriodTimecards pptc
    INNER JOIN PRPayPeriods pp ON pptc.PayPeriodID = pp.PayPeriodID
WHERE pptc.AgentID = [@TechnicianID]
    AND pptc.Status = 'Open'
    AND pp.Active = 1
ORDER BY pp.PayFromDate ASC");

            strSQL.addInt("@TechnicianID", iTechnicianID);
            Results RS = null;

            if (Connection.ExecuteSQLStringWithRs(strSQL, out RS))
            {
                while (RS.HasMoreRecords())
                {
                    NewTimeCard card = new NewTimeCard();
                    card.TimeCardID = RS.FieldValueInt("TimeCardID");
                    // Status is upper-cased on load, so callers compare against OPEN, while
                    // MarkSubmitted writes mixed case.
                    card.Status = RS.FieldValueString("Status").ToUpper();
                    card.PayFromDate = RS.FieldValueDateTime("PayFromDate");
                    card.PayToDate = RS.FieldValueDateTime("PayToDate");
                    list.Add(card);

                    RS.MoveNext();
                }
            }

            return list;
        }

        /// <summary>
        /// Loads a Time Card
        /// </summary>
        /// <param name="iTCID">Time Card ID</param>
        /// <returns>Time Card</returns>
        public static NewTimeCard LoadTimeCard(int iTCID)
        {
            // If no row matches, the default NewTimeCard is returned.
            NewTimeCard tc = new NewTimeCard();

            SQLString strSQL = new SQLString();
            Results RS = null;

            try
            {
                strSQL.Append(@" SELECT tc.TimeCardID, tc.Status, pp.PayFromDate, pp.PayToDate " +
                    " FROM PRPayPeriodTimecards tc " +
                    " INNER JOIN PRPayPeriods pp ON tc.PayPeriodID = pp.PayPeriodID " +
                    " WHERE tc.TimeCardID = [@TimeCardID]");

                strSQL.addInt("@TimeCardID", iTCID);

                if (Connection.GetResults(strSQL.getSQLString(), out RS))
                {
                    tc.TimeCardID = RS.FieldValueInt("TimeCardID");
                    tc.Status = RS.FieldValueString("Status").ToUpper();
                    tc.PayFromDate = RS.FieldValueDateTime("PayFromDate");
                    tc.PayToDate = RS.FieldValueDateTime("PayToDate");
                }
            }
            finally
            {
                Connection.CloseResults(RS);
            }

            return tc;
        }

        #endregion TimeCard Methods

        public static void LoadPayPeriods(int AgentID, out ArrayList PayPeriodList)
        {
            // Lists the active pay periods of the employee's payroll group that have no timecard
            // for this employee yet. The LEFT JOIN with IS NULL keeps only periods without a
            // matching card.
            PayPeriodList = new ArrayList();

            SQLString strSQL = new SQLString();

            strSQL.Append(@" SELECT pp.PayPeriodID, pp.PayFromDate, pp.PayToDate, pp.Active " +
                " FROM PRPayPeriods pp " +
                "   INNER JOIN PREmployees e ON e.PayrollGroupID = pp.PayrollGroupID " +
                "   LEFT JOIN PRPayPeriodTimecards tc ON tc.AgentID = e.EmployeeID AND tc.PayPeriodID = pp.PayPeriodID " +
                " WHERE e.EmployeeID = [@AgentID] AND pp.Active = 1 AND tc.PayPeriodID IS NULL");

            strSQL.addInt("@AgentID", AgentID);

            Results RS = null;

            if (Connection.ExecuteSQLStringWithRs(strSQL, out RS))
            {
                while (RS.HasMoreRecords())
                {
                    PayPeriod pp = new PayPeriod();

                    pp.PayPeriodID = RS.FieldValueInt("PayPeriodID");
                    pp.PayFromDate = RS.FieldValueDateTime("PayFromDate");
                    pp.PayToDate = RS.FieldValueDateTime("PayToDate");
                    pp.Active = RS.FieldValueBool("Active");
                    PayPeriodList.Add(pp);
                    pp = null;
                    RS.MoveNext();
                }
            }

            Connection.CloseResults(RS);
        }

        public void LoadActivityCodes(out ArrayList ActivityCodeList, bool bUseInServiceCalls, bool bUseInTimeCardEntry)
        {
            // Starts from all active codes and narrows them by category flags. When both flags are
            // true, the category must allow both uses; when both are false, no category filter
            // applies. Results are sorted by code.
            ActivityCodeList = new ArrayList();
            SQLString strSQL = new SQLString();

            strSQL.Append(@" SELECT ac.ActivityCodeID, ac.ActivityCode, ac.[Description], ac.Active, RequireCustomer, RequireSalesRep, RequireDescription " +
                " FROM PRActivityCodes ac  " +
                "     INNER JOIN PRActivityCodeCategories cat ON cat.ActivityCodeCategoryID  = ac.ActivityCodeCategoryID  " +
                " WHERE ac.Active = 1 ");

            if (bUseInTimeCardEntry)
            {
                strSQL.Append(" AND cat.UseInTimeCardEntry = 1 ");
            }
            if (bUseInServiceCalls)
            {
                strSQL.Append(" AND cat.UseInServiceCalls = 1 ");
            }

            strSQL.Append(" ORDER BY ac.ActivityCode ");

            Results RS = null;

            if (Connection.ExecuteSQLStringWithRs(strSQL, out RS))
            {
                while (RS.HasMoreRecords())
                {
                    ActivityCode code = new ActivityCode();

                    code.ActivityCodeID = RS.FieldValueInt("ActivityCodeID");
                    code.Code = RS.FieldValueString("ActivityCode");
                    code.Description = RS.FieldValueString("Description");
                    code.Active = RS.FieldValueBool("Active");
                    code.RequireCustomer = RS.FieldValueBool("RequireCustomer");
                    code.RequireDescription = RS.FieldValueBool("RequireDescription");
                    code.RequireSalesRep = RS.FieldValueBool("RequireSalesRep");

                    ActivityCodeList.Add(code);
                    code = null;
                    RS.MoveNext();
                }
            }

            Connection.CloseResults(RS);
        }

        public void LoadSalesReps(out ArrayList SalesRepList)
        {
            // Only reps active in both ARSalesReps and SHAgents are returned, so Active is set to
            // true without being read.
            SalesRepList = new ArrayList();

            SQLString strSQL = new SQLString();

            strSQL.Append(@" SELECT a.AgentID, a.AgentNumber, a.PrefFullName " +
                " FROM ARSalesReps r " +
                " INNER JOIN SHAgents a ON a.AgentID = r.SalesRepID " +
                " WHERE r.Active = 1 AND a.Active = 1 " +
                " ORDER BY a.PrefFullName");

            Results RS = null;

            if (Connection.ExecuteSQLStringWithRs(strSQL, out RS))
            {
                while (RS.HasMoreRecords())
                {
                    SalesRep salesRep = new SalesRep();

                    salesRep.SalesRepID = RS.FieldValueInt("AgentID");
                    salesRep.Code = RS.FieldValueString("AgentNumber");
                    salesRep.PrefFullName = RS.FieldValueString("PrefFullName");
                    salesRep.Active = true;

                    SalesRepList.Add(salesRep);
                    salesRep = null;
                    RS.MoveNext();
                }
            }

            Connection.CloseResults(RS);
        }

        /// <summary>
        /// Creates a Time Card in the Database
        /// </summary>
        /// <param name="iTechnicianID">Employee ID from TechnicianID</param>
        /// <param name="iPayPeriodID">Pay Period ID</param>
        public static void CreateTimeCard(int iTechnicianID, int iPayPeriodID)
        {
            // Creates the card as Open for Environment.User, with GETDATE() stamps evaluated on
            // the server.
            SQLStatement stmt = new SQLStatement("PRPayPeriodTimecards");
            stmt.addInt("AgentID", iTechnicianID);
            stmt.addString("Status", "Open");
            stmt.addInt("PayPeriodID", iPayPeriodID);
            stmt.addString("CreatorID", Environment.User);
            stmt.addString("UpdatorID", Environment.User);
            stmt.addPreparedString("CreateDate", "GETDATE()");
            stmt.addPreparedString("LastUpdate", "GETDATE()");

            int newID = 0;
            try
            {
                // Only the insert is inside the transaction. A failure rolls it back and is
                // rethrown, so no day rows are generated.
                Connection.BeginTrans("CreateTimeCard");

                newID = Connection.ExecuteStatement(stmt,
                    SQLStatement.StatementType.INSERT, true);

                Connection.CommitTrans("CreateTimeCard");
            }
            catch
            {
                Connection.RollbackTrans("CreateTimeCard");
                throw;
            }

            // Day rows are generated after the commit, using the card reloaded by its new ID so
            // the pay period dates come from the database.
            EnsureTimecardDays(LoadTimeCard(newID));
        }

        public static void EnsureTimecardDays(NewTimeCard tc)
        {
            // Make sure that each date of the job gets a "day" object, regardless of whether or not it has any time entries
            SQLString sqlDayGen = new SQLString();
            // Recursive CTE: the anchor row gives PayFromDate with PayToDate as Stop, and each
            // step adds one day until Stop. The insert keeps only dates with no existing row for
            // this timecard, so running it again adds nothing. Example: a period ending six days
            // after PayFromDate produces seven rows. Under SQL Server's default limit of 100
            // recursions this covers periods of up to 101 days.
            sqlDayGen.Append(@"
;WITH DateRange AS (
       SELECT p.PayFromDate [Date], p.PayToDate [Stop]
       FROM PRPayPeriodTimecards tc
              INNER JOIN PRPayPeriods p ON tc.PayPeriodID = p.PayPeriodID
       WHERE tc.TimeCardID = [@TimecardID]
       UNION ALL
       SELECT DATEADD(DD, 1, r.Date) [Date], r.Stop
       FROM DateRange r
       WHERE DATEADD(DD, 1, r.Date) <= r.Stop)
INSERT INTO PRTimecardDays (Day, TimecardID, NormalHours, Conflicts, Gaps, NonPayHours)
SELECT dr.Date,
       [@TimecardID],
       0,0,0,0
FROM DateRange dr
       LEFT JOIN PRTimecardDays d ON dr.Date = d.Day AND d.TimeCardID = [@TimecardID]
WHERE d.DayID IS NULL

");
                sqlDayGen.addInt("@TimecardID", tc.TimeCardID);

            Connection.ExecuteSQLString(sqlDayGen);

            // GetEntries is called on each day and the returned lists are discarded.
            foreach (PayPeriodDay day in tc.GetDays())
            {
                day.GetEntries();
            }
        }

        /// <summary>
        /// Deletes a Timecard in the database.
        /// </summary>
        /// <param name="iTimeCardID">Timecard ID</param>
        public static void DeleteTimeCard(int iTimeCardID)
        {
        }

        /// <summary>
        /// Submits a time card for processing
        /// </summary>
        /// <param name="iTCID"></param>
        /// <returns></returns>
        public bool SubmitTimeCard(int iTCID)
        {
            // If validation fails, false is returned and nothing is written.
            NewTimeCard tc = LoadTimeCard(iTCID);

            if (tc.Validate())
            {
                try
                {
                    int deptID = 0;
                    // The department and the employee written to PRTimeCards come from
                    // Environment.AgentID, not from the card's owner.
                    deptID = SBL_Utils.getTechDept(Environment.AgentID); // this is technican dept id
                    int techID = Environment.AgentID;

                    // All day entries and the status change commit together. Any exception rolls
                    // everything back and is rethrown, leaving the card's status unchanged.
                    Connection.BeginTrans("SubmitTimeCard");
                    foreach (PayPeriodDay day in tc.GetDays())
                    {
                        SubmitDay(day, deptID, techID);
                    }
                    // mark the timecard as submitted for processing
                    MarkSubmitted(iTCID);

                    Connection.CommitTrans("SubmitTimeCard");
                }
                catch
                {
                    Connection.RollbackTrans("SubmitTimeCard");
                    throw;
                }

                return true;
            }

            return false;
        }

        private static void SubmitDay(PayPeriodDay day, int iDeptID, int iAgentID)
        {
            // Each entry with a nonzero duration becomes a PRTimeCards row. Example: 09:00 to
            // 09:00 gives 0 minutes and is skipped, while an entry whose TimeOut precedes its
            // TimeIn has a negative duration and is still written.
            foreach (TimeEntry entry in day.GetEntries())
            {
                DateTime dtTimeIn = entry.TimeIn;
                if (entry.TimeOut.Subtract(dtTimeIn).TotalMinutes != 0)
                {
                    SQLStatement stmt = new SQLStatement("PRTimeCards");
                    stmt.addInt("EmployeeID", iAgentID);
                    stmt.addDateTime("TimeIn", entry.TimeIn);
                    stmt.addDateTime("timeOut", entry.TimeOut);
                    stmt.addString("Batch", "");
                    stmt.addString("CreatorID", Environment.User);
                    stmt.addString("UpdatorID", Environment.User);
                    stmt.addInt("ActivityCodeID", entry.ActivityCodeID);
                    stmt.addZNInt("DeptID", iDeptID);
                    stmt.addInt("PayPeriodTimecardID", day.TimeCardID);
                    // Source is stored as the localized text looked up under the entry's Source
                    // key, so TIME_CARD is written as its resource string.
                    stmt.addString("Source", RT.Localization.Strings.ResourceManager.GetString(entry.Source));
                    stmt.addString("Description", entry.Description);
                    stmt.addZNInt("CustomerID", entry.CustomerID);
                    stmt.addZNInt("SalesRepID", entry.SalesRepID);
                    stmt.addZNDouble("BeginOdometer", entry.BeginOdometer);
                    stmt.addZNDouble("EndOdometer", entry.EndOdometer);
                    // No ID is requested, and the statement's return value is not used.
                    Connection.ExecuteStatement(stmt, SQLStatement.StatementType.INSERT, false);
                }
            }
        }

        /// <summary>
        /// Sets the status to Submitted; it runs inside the transaction SubmitTimeCard opened.
        /// </summary>
        private static void MarkSubmitted(int iTCID)
        {
            SQLStatement stmt = new SQLStatement("PRPayPeriodTimecards");
            stmt.addString("Status", "Submitted");
            stmt.Where.Append("TimeCardID=[@TCID]");
            stmt.Where.addInt("@TCID", iTCID);
            Connection.ExecuteStatement(stmt, SQLStatement.StatementType.UPDATE);
        }

        /// <summary>
        /// Gets business hours. (Used by TimeCard and ServiceEntry)
        /// </summary>
        /// <param name="iAgentID"></param>
        /// <param name="dtCurrentDate"></param>
        /// <param name="hrs"></param>
        public static void GetBusinessHours(int iAgentID, DateTime dtCurrentDate, out NewBusinessHours hrs)
        {
            // hrs stays null if the procedure reports no results.
            hrs = null;

            Command cmd = new Command();
            cmd.SetProcedure("Sh_GetWorkHours");
            cmd.AddDate("@vd_Date", dtCurrentDate.Date);
            // Only the date and the agent are given specific values; the service hour code is
            // Basic.IDNull.
            cmd.AddID("@vi_ServiceHourCodeID", Basic.IDNull);
            cmd.AddID("@vi_AgentID", iAgentID);

            Results RS;

            if (Connection.ExecuteCommandWithRs(cmd, out RS))
            {
                hrs = new NewBusinessHours();
                hrs.Holiday = RS.FieldValueBool("holiday");
                // On a holiday the day is a work day only if holidayopen is set; otherwise stdopen
                // decides. The same holiday flag then picks which start and end columns are read.
                hrs.Workday = (hrs.Holiday ? RS.FieldValueBool("holidayopen") : RS.FieldValueBool("stdopen"));
                hrs.Description = RS.FieldValueString("description");

                if (!hrs.Workday)
                {
                    // Non-work days get both begin and end at midnight of the date, a zero-length
                    // window.
                    hrs.BusinessBegins = dtCurrentDate.Date;
                    hrs.BusinessEnds = dtCurrentDate.Date;
                }
                else
                {
                    DateTime holidayStartTime = hrs.Holiday ? RS.NZFieldValueDateTime("starthour") : RS.NZFieldValueDateTime("stdstart");
                    DateTime holidayEndTime = hrs.Holiday ? RS.NZFieldValueDateTime("endhour") : RS.NZFieldValueDateTime("stdend");

                    // Only the hour and minute of the stored times are kept and laid onto the
                    // requested date. Example: a stdstart of 08:30 gives the requested date at
                    // 08:30, dropping seconds and the stored date part.
                    hrs.BusinessBegins = dtCurrentDate.Date.AddHours(holidayStartTime.Hour).AddMinutes(holidayStartTime.Minute);
                    hrs.BusinessEnds = dtCurrentDate.Date.AddHours(holidayEndTime.Hour).AddMinutes(holidayEndTime.Minute);
                }
            }

            Connection.CloseResults(RS);
        }
    }
}
