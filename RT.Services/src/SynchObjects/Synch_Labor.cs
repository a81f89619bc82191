/*
 * Saves a technician's labor records for a service call, together with their interruptions. The
 * caller fills LaborData, CallID, UserID and the inherited TechnicianID. Save inserts, updates or
 * clears the record. Update rewrites an existing record in place. Before writing, both check the
 * prerequisites, reject a dispatch time earlier than the call's received time, and use
 * CalculateHours to split the arrival-to-departure span into regular, overtime and interruption
 * hours. CalcReportLabors separately asks the database to recompute labor for the whole call.
 */
namespace prirorel.SynchObjects
{
    using System;
    using System.Collections;
    using DG.DB;
    using DG.DB.Utils;
    using TA.Core.Utils;
    using prirorel.RemoteTechObj;
    using RT.Localization;

    /// <summary>
    /// Extra server-side values for a labor record; each field starts at -1, an empty string or
    /// DateTime.MinValue. Synch_Labor holds one in extras, but none of its methods reads it.
    /// </summary>
    public class LaborServerFields
    {
        public int LaborRecordID = -1;
        public int TechnicianID = -1;
        public int Assist = -1;
        public int Rollover = -1;
        public decimal LaborRate = -1;
        public decimal OverTimeRate = -1;
        public decimal Amount = -1;
        public decimal BurdenRate = -1;
        public string Dispatcher = "";
        public string CreatorID = "";
        public DateTime CreateDate = DateTime.MinValue;
    }

    /// <summary>
    /// This data access object is for RemoteTech only.
    /// </summary>
    public class Synch_Labor : DataAccess
    {
        #region public fields
        /// <summary>
        /// The record being written. Its Deleted flag chooses between clearing and writing, and
        /// Save stores a newly assigned server ID back into its ServerReportLaborID.
        /// </summary>
        public Labor LaborData;
        /// <summary>
        /// Written as the creator and updater of rows; EnsurePrerequisites rejects an empty value.
        /// </summary>
        public string UserID;
        /// <summary>
        /// Starts at -1, so a caller that never sets it fails EnsurePrerequisites.
        /// </summary>
        public int CallID = -1;
        public LaborServerFields extras;
        #endregion


        public override void LoadList(out ArrayList List)
        {
            List = null;
            throw new NotImplementedException();
        }


        public override void Load(int ID)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Hours between Arrival and Departure, for example 2 h 30 min gives 2.5; 0 while either
        /// is unset, as in CalculateHours.
        /// </summary>
        private double ActualHours
        {
            get { return (LaborData.Arrival > Globals.Environment.MinDateTime && LaborData.Departure > Globals.Environment.MinDateTime) ? LaborData.Departure.Subtract(LaborData.Arrival).TotalMinutes / 60 : 0; }
        }

        /// <summary>
        /// Splits Arrival to Departure into regular and overtime hours by the database's work-hour
        /// rules, then removes the summed interruption hours. When either time is unset, regular
        /// and overtime are 0 and no procedure runs. Throws if the interruptions exceed regular
        /// plus overtime.
        /// </summary>
        public void CalculateHours(ref double dblLaborHours, ref double dblOvertimeHours, ref double dblInterruptionHours)
        {
            Command cmd = null;
            cmd = new Command();

            // Results are reset first, so the values passed in never leak into regular or overtime
            // hours.
            dblLaborHours = 0;
            dblOvertimeHours = 0;
            if (LaborData.Arrival > Globals.Environment.MinDateTime && LaborData.Departure > Globals.Environment.MinDateTime)
            {
                cmd.SetProcedure("Sh_DiffWorkHours");
                cmd.AddInt("@vi_ServiceHourCodeID", 1); //1=CALC_COST_FROM_LABOR
                cmd.AddDateTime("@vd_StartTime", LaborData.Arrival);
                cmd.AddDateTime("@vd_EndTime", LaborData.Departure);
                cmd.AddDouble("@vd_Labor", 0.0D, Command.ParameterDirection.OUTPUT);
                cmd.AddDouble("@vd_Overtime", 0.0D, Command.ParameterDirection.OUTPUT);
                Connection.ExecuteCommand(cmd);
                // The procedure returns minutes in both output parameters; the division below
                // turns 510 minutes into 8.5 hours.
                dblLaborHours = cmd.ParameterDouble("@vd_Labor");
                dblOvertimeHours = cmd.ParameterDouble("@vd_Overtime");
                //-- Convert result to hours
                dblLaborHours = dblLaborHours / 60.0D;
                dblOvertimeHours = dblOvertimeHours / 60.0D;
                // The interruption total restarts at 0 so the ref value passed in is not added to
                // it.
                dblInterruptionHours = 0;

                //-- Get the sum of the interruptions
                foreach (Interruption i in LaborData.Interruptions)
                {
                    dblInterruptionHours += i.Hours;
                }

                // For example, 8 h regular plus 1 h overtime allows up to 9 h of interruptions;
                // 9.5 h throws.
                if (dblInterruptionHours > (dblOvertimeHours + dblLaborHours))
                {
                    throw new ApplicationException(Strings.INTERUPTIONS_EXCEED_TIME_BETWEEN_ARRIVAL_AND_DEPARTURE);
                }
                else
                {
                    // With the InterruptHours setting on, interruptions come out of overtime first
                    // and the rest out of regular hours. With it off, they come out of regular
                    // hours first and the rest out of overtime. With 8 h regular, 1 h overtime and
                    // 1.5 h interruptions, the setting on gives 7.5 and 0, and the setting off
                    // gives 6.5 and 1.
                    if (Core.GetRegValueEZBool(Core.REG_SUBKEY_ENUM.SHELL, "InterruptHours"))
                    {
                        if (dblOvertimeHours >= dblInterruptionHours)
                        {
                            dblOvertimeHours -= dblInterruptionHours;
                        }
                        else
                        {
                            // Overtime could not absorb all of it, so the excess comes out of
                            // regular hours. This cannot go negative because the check above
                            // bounds the total.
                            dblLaborHours = dblLaborHours + dblOvertimeHours - dblInterruptionHours;
                            dblOvertimeHours = 0;
                        }
                    }
                    else if (dblLaborHours >= dblInterruptionHours)
                    {
                        dblLaborHours -= dblInterruptionHours;
                    }
                    else
                    {
                        // Example: 1 h regular, 2 h overtime and 1.5 h interruptions give 0
                        // regular and 1.5 overtime.
                        dblOvertimeHours = (dblLaborHours + dblOvertimeHours) - dblInterruptionHours;
                        dblLaborHours = 0;
                    }
                }
            }
        }


        /// <summary>
        /// Update labors
        /// </summary>
        public void Update()
        {
            // Update only rewrites an existing record and its interruptions. For a record marked
            // deleted it does nothing after these checks, and it never inserts the labor row
            // itself.
            EnsurePrerequisites();

            if (LaborData.Deleted == false)
            {
                SQLString str = new SQLString();
                str.Append("SELECT Date FROM SCCalls WHERE CallID = [@CallID]");
                str.addInt("@CallID", CallID);

                // The call's received time is read before any write, so a bad dispatch time stops
                // the update with nothing changed.
                DateTime lCallReceivedTime = Connection.GetSingleDBValueDateTime(str.getSQLString());

                // Both times drop their seconds, so a dispatch in the same minute as receipt
                // passes: received 10:15:40 and dispatched 10:15:05 compare as equal.
                if (TA.Core.Utils.Time.TruncateSeconds(lCallReceivedTime) > TA.Core.Utils.Time.TruncateSeconds(LaborData.Dispatch))
                {
                    throw new ApplicationException(string.Format(Strings.THE_DISPATCH_TIME_DISPATCHTIME_IS_EARLIER_THAN_THE_CALL_RECEIVED_TIME_CALLRECEIVEDTIME, LaborData.Dispatch.ToString(), lCallReceivedTime.ToString()));
                }

                double LaborHours = 0;
                double OvertimeHours = 0;
                double InterruptionHours = 0;
                // Hours are computed before the ID check below, so interruptions exceeding the
                // worked time throw even when no ID was supplied.
                CalculateHours(ref LaborHours, ref OvertimeHours, ref InterruptionHours);

                // An existing server labor ID is required; without one this throws instead of
                // inserting.
                if (LaborData.ServerReportLaborID > 0)
                {
                    //-- Update action.
                    SQLStatement stmt = new SQLStatement();
                    //-- Get the greatest item num.
                    int maxItemNum = 0;
                    // The highest DetailID present sets where numbering continues: with existing 1
                    // and 3, two new interruptions get 4 and 5.
                    foreach (Interruption i in LaborData.Interruptions)
                    {
                        if (i.DetailID > maxItemNum)
                        {
                            maxItemNum = i.DetailID;
                        }
                    }

                    //-- Loop through interruptions.
                    foreach (Interruption i in LaborData.Interruptions)
                    {
                        // The same statement is reset for each interruption so the previous one's
                        // values do not carry over.
                        stmt.Reset("SCQReportInterrupts");
                        stmt.addInt("InterruptCodeID", i.ID);
                        stmt.addString("Description", i.Description);
                        stmt.addDouble("Hours", i.Hours);
                        stmt.addString("UpdatorID", UserID);
                        stmt.addPreparedString("LastUpdate", "GETDATE()");

                        // DetailID 0 marks an interruption not yet on the server; the number
                        // assigned here is written back into the object.
                        if (i.DetailID == 0)
                        {
                            //-- Create action.
                            //-- Fill in item number.
                            i.DetailID = ++maxItemNum;
                            //-- Create with keys.
                            stmt.addInt("ReportLaborID", LaborData.ServerReportLaborID);
                            stmt.addInt("DetailID", i.DetailID);
                            stmt.addString("CreatorID", UserID);
                            stmt.addPreparedString("CreateDate", "GETDATE()");
                            //-- Execute.
                            Connection.ExecuteStatement(stmt, SQLStatement.StatementType.INSERT, false);
                        }
                        else
                        {
                            //-- Update action.
                            stmt.Where.Append("ReportLaborID=[@ReportLaborID] AND DetailID = [@DetailID] AND (InterruptCodeID <> [@InterruptCodeID] OR Description <> [@Description] OR Hours <> [@Hours])");
                            // The where clause matches only when the code, description or hours
                            // differ, so an unchanged interruption is not rewritten and keeps its
                            // LastUpdate.
                            stmt.Where.addInt("@ReportLaborID", LaborData.ServerReportLaborID);
                            stmt.Where.addInt("@DetailID", i.DetailID);
                            stmt.Where.addInt("@InterruptCodeID", i.ID);
                            stmt.Where.addString("@Description", i.Description);
                            stmt.Where.addDouble("@Hours", i.Hours);
                            Connection.ExecuteStatement(stmt, SQLStatement.StatementType.UPDATE);
                        }
                    }

                    //-- Redefine for convenience.
                    stmt.Reset("SCQReportLabors");
                    // The labor row is written after its interruptions, using the hours from
                    // CalculateHours; TechnicianID is not among the updated columns.
                    stmt.addInt("ActivityCodeID", LaborData.ActivityCodeID);
                    stmt.addZNDateTime("ArrivalDate", LaborData.Arrival);
                    stmt.addZNDateTime("DispatchDate", LaborData.Dispatch);
                    stmt.addZNDateTime("DepartureDate", LaborData.Departure);
                    stmt.addZNDouble("ActualHours", ActualHours);
                    stmt.addZNDouble("BeginOdometer", LaborData.OdometerStart);
                    stmt.addZNDouble("EndOdometer", LaborData.OdometerEnd);
                    // Mileage is the odometer difference; for example, 1250 minus 1200 gives 50.
                    stmt.addZNDouble("Mileage", LaborData.OdometerEnd - LaborData.OdometerStart);
                    stmt.addDouble("TravelHours", LaborData.TravelHours);
                    stmt.addZNDouble("LaborHours", LaborHours);
                    stmt.addZNDouble("OvertimeHours", OvertimeHours);
                    stmt.addZNDouble("InterruptHours", InterruptionHours);
                    stmt.addString("Remarks", LaborData.Remarks, 1024);
                    stmt.addString("Notes", LaborData.Notes, 1024);
                    stmt.addString("UpdatorID", UserID);
                    stmt.addBool("RecalcNeeded", true);

                    //-- Establish Coherency keys.
                    stmt.Where.Append("CallID = [@CallID] AND ReportLaborID = [@ReportLaborID]");
                    // Matching on both CallID and the labor ID leaves unchanged a labor ID that
                    // belongs to another call.
                    stmt.Where.addInt("@CallID", CallID);
                    stmt.Where.addInt("@ReportLaborID", LaborData.ServerReportLaborID);

                    //-- Execute.
                    Connection.ExecuteStatement(stmt, SQLStatement.StatementType.UPDATE);
                }
                else
                {
                    throw new ApplicationException(Strings.LABOR_ID_IS_REQUIRED_FOR_UPDATE_AND_WAS_NOT_SUPPLIED);
                }
            }
        }


        /// <summary>
        /// Run at the start of Update, Save and CalcReportLabors. CallID and the inherited
        /// TechnicianID must be positive and UserID non-empty, and each failure throws a localized
        /// ApplicationException.
        /// </summary>
        private void EnsurePrerequisites()
        {
            if (CallID <= 0)
            {
                throw new ApplicationException(Strings.NO_CALL_ID_WAS_SPECIFIED_THE_SYSTEM_CANNOT_DETERMINE_WHICH_CALL_THE_LABOR_RECORD_REFERENCES);
            }
            if (UserID.Length == 0)
            {
                throw new ApplicationException(Strings.NO_USER_ID_WAS_SPECIFIED);
            }
            if (TechnicianID <= 0)
            {
                throw new ApplicationException(Strings.NO_TECHNICIAN_ID_WAS_SPECIFIED_THE_SYSTEM_CANNOT_CONTINUE_SAVING_LABOR);
            }
        }


        /// <summary>
        /// Update, Insert, or Delete a Labor record
        /// </summary>
        public override void Save()
        {
            EnsurePrerequisites();

            // A deleted record is cleared by a procedure using only its server ID; no dispatch
            // check or hour calculation runs.
            if (LaborData.Deleted)
            {
                Command cmd = new Command();
                cmd.SetProcedure("RT_SCClearCallLabors");
                cmd.AddInt("@ReportLaborID", LaborData.ServerReportLaborID);
                Connection.ExecuteCommand(cmd);
            }
            else
            {
                SQLString str = new SQLString();
                str.Append("SELECT Date FROM SCCalls WHERE CallID = [@CallID]");
                str.addInt("@CallID", CallID);

                DateTime lCallReceivedTime = Connection.GetSingleDBValueDateTime(str.getSQLString());

                // Same minute-level dispatch check as Update, done before the transaction opens.
                if (TA.Core.Utils.Time.TruncateSeconds(lCallReceivedTime) > TA.Core.Utils.Time.TruncateSeconds(LaborData.Dispatch))
                {
                    throw new ApplicationException(string.Format(Strings.THE_DISPATCH_TIME_DISPATCHTIME_IS_EARLIER_THAN_THE_CALL_RECEIVED_TIME_CALLRECEIVEDTIME, LaborData.Dispatch.ToString(), lCallReceivedTime.ToString()));
                }

                double LaborHours = 0;
                double OvertimeHours = 0;
                double InterruptionHours = 0;
                // The hour calculation also runs outside the transaction, so an exception here
                // leaves the database untouched.
                CalculateHours(ref LaborHours, ref OvertimeHours, ref InterruptionHours);

                //-- Ensure that there is an activity code specified.
                if (LaborData.ActivityCodeID <= 0)
                {
                    // A missing activity code is taken from the default of the call's call type
                    // and stored back into LaborData.
                    str.Reset();
                    str.Append(" SELECT ct.ActivityCodeID [DefaultActivityCodeID] ");
                    str.Append(" FROM SCCalls c ");
                    str.Append(" INNER JOIN SCCallTypes ct ON ct.CallTypeID = c.CallTypeID ");
                    str.Append(" WHERE c.CallID = [@CallID]");
                    str.addInt("@CallID", CallID);
                    LaborData.ActivityCodeID = Connection.GetSingleDBValueInt(str.getSQLString());
                }

                // One statement carries the columns shared by insert and update; the insert-only
                // columns are added inside the transaction.
                SQLStatement stmt = new SQLStatement("SCQReportLabors");
                stmt.addInt("CallID", CallID);
                stmt.addInt("TechnicianID", TechnicianID);
                stmt.addZNDateTime("ArrivalDate", LaborData.Arrival);
                stmt.addZNDateTime("DepartureDate", LaborData.Departure);
                stmt.addZNDateTime("DispatchDate", LaborData.Dispatch);
                stmt.addZNDouble("TravelHours", LaborData.TravelHours);
                stmt.addZNDouble("BeginOdometer", LaborData.OdometerStart);
                stmt.addZNDouble("EndOdometer", LaborData.OdometerEnd);
                stmt.addZNDouble("Mileage", LaborData.OdometerEnd - LaborData.OdometerStart);
                stmt.addZNDouble("LaborHours", LaborHours);
                stmt.addZNDouble("OvertimeHours", OvertimeHours);
                stmt.addZNDouble("ActualHours", ActualHours);
                stmt.addZNDouble("InterruptHours", InterruptionHours);
                stmt.addInt("ActivityCodeID", LaborData.ActivityCodeID);
                stmt.addBool("RecalcNeeded", true);
                stmt.addString("UpdatorID", UserID);
                stmt.addPreparedString("LastUpdate", "GETDATE()");
                stmt.addString("Remarks", LaborData.Remarks);
                stmt.addString("Notes", LaborData.Notes);

                // The labor row and all its interruptions are written in one transaction, so a
                // failure at any step rolls all of them back.
                Connection.BeginTrans("Synch_Labor.LaborInsert");
                try
                {
                    if (LaborData.ServerReportLaborID <= 0)
                    {
                        stmt.addString("CreatorID", UserID);
                        stmt.addBool("Assist", false);

                        // The new ID comes from the counter and is stored in LaborData, so a later
                        // Save of the same object takes the update path.
                        LaborData.ServerReportLaborID = Core.GetCounter("SCQReportLabors", "ReportLaborID");

                        stmt.addInt("ReportLaborID", LaborData.ServerReportLaborID);
                        Connection.ExecuteStatement(stmt, SQLStatement.StatementType.INSERT, false);
                    }
                    else
                    {
                        // An existing record is matched by its labor ID alone.
                        stmt.Where.Append("ReportLaborID=[@LaborID]");
                        stmt.Where.addInt("@LaborID", LaborData.ServerReportLaborID);
                        Connection.ExecuteStatement(stmt, SQLStatement.StatementType.UPDATE);
                    }

                    // All of the record's interruptions are deleted and re-inserted, numbered 1,
                    // 2, 3 in list order; the DetailID values held on the Interruption objects are
                    // not used here.
                    stmt.Reset("SCQReportInterrupts");
                    stmt.Where.Append("ReportLaborID=[@ReportLaborID]");
                    stmt.Where.addInt("@ReportLaborID", LaborData.ServerReportLaborID);
                    Connection.ExecuteStatement(stmt, SQLStatement.StatementType.DELETE);

                    //-- Insert all interruptions
                    int i = 0;
                    Command cmd = new Command();
                    foreach (Interruption item in LaborData.Interruptions)
                    {
                        i++;
                        cmd.SetProcedure("RT_LaborInterruptionInsert");
                        cmd.AddID("@ReportLaborID", LaborData.ServerReportLaborID);
                        cmd.AddID("@DetailID", i);
                        cmd.AddID("@InterruptCodeID", item.ID);
                        cmd.AddString("@Description", item.Description);
                        cmd.AddDouble("@Hours", item.Hours);
                        cmd.AddString("@UserID", UserID);
                        Connection.ExecuteCommand(cmd);
                        // The reused command is cleared so each insert starts without the previous
                        // row's parameters.
                        cmd.ClearParameters();
                    }
                    Connection.CommitTrans("Synch_Labor.LaborInsert");
                }
                catch
                {
                    // Rolls back, then rethrows the original exception for the caller.
                    Connection.RollbackTrans("Synch_Labor.LaborInsert");
                    throw;
                }
            }
        }


        // -----------------------------------------------------------------
        /// <summary>
        /// Recalculate the cost to the job for the labor record
        /// </summary>
        public void CalcReportLabors()
        {
            // The recalculation covers the whole call and is identified only by CallID; LaborData
            // is not read.
            EnsurePrerequisites();
            Command cmd = new Command();
            cmd.SetProcedure("RT_SCCallCalcReportLabors");
            cmd.AddInt("@vi_CallID", CallID);
            Connection.ExecuteCommand(cmd);
        }
    }
}
