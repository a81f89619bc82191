namespace prirorel.ServerBLObjects
{
    #region Standard Usings

    using System;
    using prirorel.SynchObjects;
    using prirorel.RemoteTechObj;
    using RT.Localization;
    using DG.DB;
    using DG.DB.Utils;

    #endregion Standard Usings

    /// <summary>
    /// Business rules for call labor.
    /// </summary>
    public partial class SBL_Call
    {
        #region Labor

        #region Non-interface Methods

        #region AddLabor

        /// <summary>
        /// Add a labor record to a call.
        /// </summary>
        /// <param name="iCallID">CallID for the call</param>
        /// <param name="dtDispatch">Dispatch time of the call</param>
        /// <param name="dtArrival">Arrival time of the call</param>
        /// <param name="dtDeparture">Departure time of the call</param>
        /// <param name="dblTravelHours">Travel hours for the call</param>
        /// <param name="sLaborRemarks">Remarks to associate with the labor</param>
        /// <param name="sLaborNotes">Notes to associate with the labor</param>
        public void AddLabor(int iCallID, DateTime dtDispatch, DateTime dtArrival, DateTime dtDeparture, double dblTravelHours,
            string sLaborRemarks, string sLaborNotes)
        {
            // Activity code 0 is used when no activity code is supplied.
            AddLabor(iCallID, 0, dtDispatch, dtArrival, dtDeparture, dblTravelHours, sLaborRemarks, sLaborNotes);
        }

        /// <summary>
        /// Add a labor record to a call.
        /// </summary>
        /// <param name="iCallID">CallID for the call</param>
        /// <param name="iActivityCodeID">Activity code ID to use for the new labor.</param>
        /// <param name="dtDispatch">Dispatch time of the call</param>
        /// <param name="dtArrival">Arrival time of the call</param>
        /// <param name="dtDeparture">Departure time of the call</param>
        /// <param name="dblTravelHours">Travel hours for the call</param>
        /// <param name="sLaborRemarks">Remarks to associate with the labor</param>
        /// <param name="sLaborNotes">Notes to associate with the labor</param>
        public void AddLabor(int iCallID, int iActivityCodeID, DateTime dtDispatch, DateTime dtArrival, DateTime dtDeparture, double dblTravelHours,
            string sLaborRemarks, string sLaborNotes)
        {
            // Builds a new labor record, validates the time order, saves it and recalculates the
            // call's report labors.
            Synch_Labor synchObject = new Synch_Labor();

            synchObject.LaborData = new Labor();

            synchObject.CallID = iCallID;
            synchObject.UserID = Globals.Environment.User;
            synchObject.TechnicianID = Globals.Environment.AgentID;
            synchObject.LaborData.ActivityCodeID = iActivityCodeID;
            // Times are converted to server time before they are checked, so the comparisons
            // against MinDateTime use that converted form.
            synchObject.LaborData.Dispatch = Globals.Environment.TranslateToSQLServer(dtDispatch);
            synchObject.LaborData.Arrival = Globals.Environment.TranslateToSQLServer(dtArrival);
            synchObject.LaborData.Departure = Globals.Environment.TranslateToSQLServer(dtDeparture);
            synchObject.LaborData.TravelHours = dblTravelHours;

            // Times must be filled in order: departure needs an arrival and arrival needs a
            // dispatch. Each later time may not be earlier than the one before it, though equal
            // times are allowed.
            if (synchObject.LaborData.Departure != Globals.Environment.MinDateTime)
            {
                if (synchObject.LaborData.Arrival == Globals.Environment.MinDateTime)
                {
                    throw new ApplicationException(Strings.ARRIVAL_TIME_MUST_BE_SET_IF_DEPARTURE_IS_SET);
                }
                if (synchObject.LaborData.Departure < synchObject.LaborData.Arrival)
                {
                    throw new ApplicationException(Strings.ARRIVAL_TIME_MUST_BE_SET_IF_DEPARTURE_IS_SET);
                }
            }

            if (synchObject.LaborData.Arrival != Globals.Environment.MinDateTime)
            {
                if (synchObject.LaborData.Dispatch == Globals.Environment.MinDateTime)
                {
                    throw new ApplicationException(Strings.DISPATCH_TIME_MUST_BE_SET_IF_ARRIVAL_IS_SET);
                }
                if (synchObject.LaborData.Arrival < synchObject.LaborData.Dispatch)
                {
                    throw new ApplicationException(Strings.ARRIVAL_TIME_MUST_BE_LATER_THAN_DISPATCH_TIME);
                }
            }
            // Remarks and notes are set only after validation, so an invalid record is never
            // saved.
            synchObject.LaborData.Remarks = sLaborRemarks;
            synchObject.LaborData.Notes = sLaborNotes;

            synchObject.Save();
            synchObject.CalcReportLabors();
        }

        #endregion AddLabor

        #region UpdateLabor

        /// <summary>
        /// Update a labor record for a call.
        /// </summary>
        /// <param name="iCallID">CallID for the call</param>
        /// <param name="iReportLaborID">ReportLaborID of the labor to update.</param>
        /// <param name="lbr">Updated labor.</param>
        public void UpdateLabor(int iCallID, int iReportLaborID, Labor lbr)
        {
            Synch_Labor synchObject = new Synch_Labor();

            // The incoming labor is cloned, so setting the server ID below does not change the
            // caller's object.
            synchObject.LaborData = lbr.CloneForDatabase();

            synchObject.CallID = iCallID;
            synchObject.UserID = Globals.Environment.User;
            synchObject.TechnicianID = Globals.Environment.AgentID;
            synchObject.LaborData.ServerReportLaborID = iReportLaborID;

            synchObject.Update();
            // The recalculation runs after the update, so the report totals reflect the changed
            // labor.
            synchObject.CalcReportLabors();
        }

        #endregion UpdateLabor

        #region RemoveLabor

        /// <summary>
        /// Remove a labor record from a call.
        /// </summary>
        /// <param name="iCallID">CallID for the call</param>
        /// <param name="iReportLaborID">ReportLaborID of the labor to remove</param>
        public void RemoveLabor(int iCallID, int iReportLaborID)
        {
            Synch_Labor synchObject = new Synch_Labor();

            // Only the server ID and the Deleted flag matter here, so the rest of the record is
            // left empty.
            synchObject.LaborData = new Labor();

            synchObject.TechnicianID = Globals.Environment.AgentID;
            synchObject.UserID = Globals.Environment.User;
            synchObject.CallID = iCallID;
            synchObject.LaborData.ServerReportLaborID = iReportLaborID;
            synchObject.LaborData.Deleted = true;
            // Removal is done by saving a record flagged as deleted, not by a direct delete.
            synchObject.Save();
            synchObject.CalcReportLabors();
        }

        #endregion RemoveLabor

        #region AddLaborInterruption

        /// <summary>
        /// Add an interruption to the labor record.
        /// </summary>
        /// <param name="iReportLaborID">ReportLaborID of the labor to update</param>
        /// <param name="iInterruptCodeID">Interrupt Code ID</param>
        /// <param name="sDescription">Description for the interrupt</param>
        /// <param name="iMinutes">Length of the interruption in minutes</param>
        public void AddLaborInterruption(int iReportLaborID, int iInterruptCodeID, string sDescription, int iMinutes)
        {
            // DetailID is the next number per labor record: MAX + 1, or 1 when the record has no
            // interruptions. Two adds at the same time can read the same MAX value.
            SQLString sqlSB = new SQLString();
            sqlSB.Append("SELECT MAX(DetailID) FROM SCQReportInterrupts WHERE ReportLaborID = [@ReportLaborID]");
            sqlSB.addInt("@ReportLaborID", iReportLaborID);

            int iInterruptDetailID = Connection.GetSingleDBValueNZInt(sqlSB.getSQLString()) + 1;

            // Now Insert to record
            SQLStatement sqlInsertInt = new SQLStatement("SCQReportInterrupts");
            sqlInsertInt.addInt("ReportLaborID", iReportLaborID);
            sqlInsertInt.addInt("DetailID", iInterruptDetailID);
            sqlInsertInt.addInt("InterruptCodeID", iInterruptCodeID);
            sqlInsertInt.addString("Description", sDescription);
            // Interruptions are stored in hours. For example, 45 minutes is stored as 0.75.
            sqlInsertInt.addDouble("Hours", iMinutes / 60.0);
            sqlInsertInt.addString("CreatorID", Globals.Environment.User);
            sqlInsertInt.addPreparedString("CreateDate", "GETDATE()");
            sqlInsertInt.addString("UpdatorID", Globals.Environment.User);
            sqlInsertInt.addPreparedString("LastUpdate", "GETDATE()");

            Connection.ExecuteStatement(sqlInsertInt, SQLStatement.StatementType.Insert, false);

            // The labor's interruption total is recomputed after every insert, so it always
            // matches the detail rows.
            UpdateLaborInterruptHours(iReportLaborID);
        }

        #endregion AddLaborInterruption

        #region RemoveLaborInterruption

        /// <summary>
        /// Remove an interruption from a labor record.
        /// </summary>
        /// <param name="iReportLaborID">ReportLaborID of the labor to update</param>
        /// <param name="iDetailID">DetailID of the interruption to remove</param>
        public void RemoveLaborInterruption(int iReportLaborID, int iDetailID)
        {
            SQLStatement sqlDelete = new SQLStatement("SCQReportInterrupts");

            sqlDelete.Where.Append("ReportLaborID = [@ReportLaborID] AND DetailID = [@DetailID]");
            sqlDelete.Where.addInt("@ReportLaborID", iReportLaborID);
            sqlDelete.Where.addInt("@DetailID", iDetailID);

            Connection.ExecuteStatement(sqlDelete, SQLStatement.StatementType.Delete);
            // The total is recomputed after the delete. It also runs when no row matched.
            UpdateLaborInterruptHours(iReportLaborID);
        }

        #endregion RemoveLaborInterruption

        #endregion Non-interface Methods

        #region Private

        /// <summary>
        /// Update the interrupt hours on a labor record.
        /// </summary>
        /// <param name="iReportLaborID">ReportLaborID of the labor to update</param>
        private void UpdateLaborInterruptHours(int iReportLaborID)
        {
            SQLStatement sqlUpdateLabor = new SQLStatement("SCQReportLabors");
            // The total is summed in SQL from all interrupts. With none left, SUM returns NULL.
            sqlUpdateLabor.addPreparedString("InterruptHours", "(SELECT SUM(Hours) FROM SCQReportInterrupts WHERE ReportLaborID = " + iReportLaborID.ToString() + ")");
            // RecalcNeeded marks the labor for later recalculation. OkToInvoice clears TravelHours
            // on rows that carry this flag.
            sqlUpdateLabor.addBool("RecalcNeeded", true);
            sqlUpdateLabor.Where.Append("ReportLaborID = [@ReportLaborID]");
            sqlUpdateLabor.Where.addInt("@ReportLaborID", iReportLaborID);

            Connection.ExecuteStatement(sqlUpdateLabor, SQLStatement.StatementType.Update);
        }
        #endregion Private

        #endregion Labor
    }
}
