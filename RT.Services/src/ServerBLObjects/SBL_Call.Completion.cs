namespace prirorel.ServerBLObjects
{
    #region Standard Usings

    using System;
    using System.Collections.Generic;
    using DG.DB;
    using DG.DB.Utils;
    using prirorel.RemoteTechObj;
    using prirorel.SynchObjects;
    using Globals;
    using RT.Localization;
    using TA.Core.Utils;
    using static Globals.Constants;

    #endregion Standard Usings

    /// <summary>
    /// Business rules for calls.
    /// </summary>
    #region Class

    public partial class SBL_Call
    {
        #region Non-Interface Methods

        #region OkToInvoice

        /// <summary>
        /// Mark a call OK To Invoice.
        /// </summary>
        /// <param name="iCallID">Call ID</param>
        public void OkToInvoice(int iCallID)
        {
            // Every step from validation through the history record commits or rolls back as one
            // unit.
            Connection.BeginTrans("SBL_Call.OkToInvoice");
            try
            {
                // Check the state of the call first.  This will throw an exception if there are issues
                // on the call
                CheckStateForComplete(iCallID, out var lstErrors, out var _);
                // Warnings are ignored here. Only the first error is raised.
                if (lstErrors.Count > 0)
                {
                    throw new ApplicationException(lstErrors[0]);
                }

                Synch_Call call = new Synch_Call();

                call.CallData.CallID = iCallID;
                call.TechnicianID = Globals.Environment.AgentID;
                call.UserID = Globals.Environment.User;

                // The status is set on the call object so that FixDispatch and CalcReport work
                // with OKB.
                call.CallData.Status = "OKB";

                // The server-side Synch_Call object will auto-correct dispatch
                // if this Technician isn't assigned at dispatch.
                call.FixDispatch();

                SQLStatement sqlUpdate = new SQLStatement("SCQReportMaterials");

                // Update Materials - set Usage Status to Used
                sqlUpdate.addInt("UsageStatusID", (int)Constants.UsageStatusCodes.USED);
                sqlUpdate.Where.Append("CallID=[@CallID]");
                sqlUpdate.Where.addInt("@CallID", iCallID);

                Connection.ExecuteStatement(sqlUpdate, SQLStatement.StatementType.Update);

                sqlUpdate.Reset("SCCalls");

                // Setting CallOrder = 2147483647 places these calls at bottom of call sort, after journaled calls
                // but before cancels and on hold calls
                sqlUpdate.addString("Status", "OKB");           // OKB To Invoice
                sqlUpdate.addDateTime("CloseDate", Globals.Environment.TranslateToSQLServer(System.DateTime.Now).TruncateSeconds());   // Date mark called closed
                sqlUpdate.addString("UpdatorID", Globals.Environment.User);
                sqlUpdate.addPreparedString("LastUpdate", "GETDATE()");
                // Int32.MaxValue is 2147483647, which places the call last in the sort order.
                sqlUpdate.addInt("CallOrder", Int32.MaxValue);
                sqlUpdate.Where.Append("CallID=[@CallID]");
                sqlUpdate.Where.addInt("@CallID", iCallID);

                Connection.ExecuteStatement(sqlUpdate, SQLStatement.StatementType.Update);

                sqlUpdate.Reset("SCQReportLabors");
                // Travel hours are cleared only on labors flagged RecalcNeeded, before CalcReport
                // runs.
                sqlUpdate.addPreparedString("TravelHours", "NULL");
                sqlUpdate.Where.Append("CallID=[@CallID] AND RecalcNeeded=1");
                sqlUpdate.Where.addInt("@CallID", iCallID);

                Connection.ExecuteStatement(sqlUpdate, SQLStatement.StatementType.Update);

                call.CalcReport();

                CallEventHistoryRecord(iCallID, CallEventHistoryEntryTypes.MARK_COMPLETE, "");

                Connection.CommitTrans("SBL_Call.OkToInvoice");
            }
            catch
            {
                Connection.RollbackTrans("SBL_Call.OkToInvoice");
                throw;
            }
        }

        #endregion OkToInvoice

        #region CheckCompleteState

        /// <summary>
        /// Check the call for 'complete' state.
        /// </summary>
        /// <param name="iCallID">CallID to check</param>
        /// <param name="lstErrors">List of errors that need to be addressed</param>
        /// <param name="lstWarnings">List of Warnings</param>
        public void CheckStateForComplete(int iCallID, out List<string> lstErrors, out List<string> lstWarnings)
        {
            // Collects every problem instead of stopping at the first one. Errors block
            // completion, and warnings are only for display.
            lstErrors = new List<string>();
            lstWarnings = new List<string>();

            SQLString cmd = new SQLString();

            // The status is read with a raw CallID filter and trimmed, because the stored value
            // may be padded.
            string sCurrentStatus = Connection.GetSingleDBValueString("Status", "SCCalls", "CallID = " + iCallID).Trim();

            // Make sure that the call is in assigned, scheduled, or dispatched status in order to be in the call
            // out process.
            if (sCurrentStatus != "P" && sCurrentStatus != "S" && sCurrentStatus != "D")
                lstErrors.Add("THE_CURRENT_STATUS_OF_THIS_CALL_PREVENTS_IT_FROM_BEING_COMPLETED");

            // Load the call.  We're going to check a number of components on the call which don't have raw
            // query-based methods on the db structure, so we will go to the Call object instead.
            var canBypassMeterReadings = CanBypassMeterReadings(iCallID);
            var call = new Call {CallID = iCallID};

            LoadLabors(ref call);

            bool bHasLabors = false;
            if (call.LaborRecords != null && call.LaborRecords.Length != 0)
                bHasLabors = true;

            if (!bHasLabors)
            {
                lstErrors.Add("THIS_CALL_HAS_NO_LABOR_RECORDS");
            }
            else
            {
                // totalHoursWorked is actually a count of minutes. It is compared below against
                // hours multiplied by 60.
                int totalHoursWorked = 0, totalDepartedHours = 0;
                int totalMilesDriven = 0;
                var incompleteEntries = false;
                var badLaborSequence = false;
                var badOdoSequence = false;

                // The loop continues after a bad record, so each kind of error is reported only
                // once however many labors have it.
                foreach (Labor labor in call.LaborRecords)
                {
                    // Make sure that this record is fully filled in
                    if (Basic.IsDateNull(labor.Dispatch) || Basic.IsDateNull(labor.Arrival) || Basic.IsDateNull(labor.Departure))
                    {
                        incompleteEntries = true;
                    }
                    else
                    {
                        // Check that they are in sequence
                        if (labor.Dispatch > labor.Arrival || labor.Arrival > labor.Departure)
                        {
                            badLaborSequence = true;
                        }
                    }

                    if (labor.OdometerStart > labor.OdometerEnd)
                    {
                        badOdoSequence = true;
                    }

                    // Accumulate potential warnings
                    totalMilesDriven += (int)(labor.OdometerEnd - labor.OdometerStart);
                    // Labors with unset times still add to this sum.
                    totalHoursWorked += System.Convert.ToInt32((labor.Departure - labor.Arrival).TotalMinutes);
                }

                if (incompleteEntries)
                {
                    lstErrors.Add("NOT_ALL_RECORDS_ON_THIS_CALL_ARE_COMPLETELY_FILLED_OUT");
                }
                if (badLaborSequence)
                {
                    lstErrors.Add("YOUR_LABOR_TIMES_ARE_NOT_ALL_IN_SEQUENCE");
                }
                if (badOdoSequence)
                {
                    lstErrors.Add("ODOMETER_READINGS_ARE_NOT_IN_SEQUENCE_RT_DOES_NOT_SUPPORT_ROLLOVERS");
                }

                // Get the warning sequence values.
                int maxLaborHoursWarn = 0, maxMileageWarn = 0, maxRespHoursWarn = 0, maxDelayHoursWarn = 0;

                // Limits that are missing or unreadable stay at 0, and a value of 0 turns off that
                // warning.
                try
                {
                    maxLaborHoursWarn = Core.GetRegValueEZInt(Core.REG_SUBKEY_ENUM.SC_CONFIG, "WarnLaborHours");
                    maxMileageWarn = Core.GetRegValueEZInt(Core.REG_SUBKEY_ENUM.SC_CONFIG, "WarnMileage");
                    maxRespHoursWarn = Core.GetRegValueEZInt(Core.REG_SUBKEY_ENUM.SC_CONFIG, "WarnResponseHours");
                    maxDelayHoursWarn = Core.GetRegValueEZInt(Core.REG_SUBKEY_ENUM.SC_CONFIG, "DelayCodeResponseHours");
                }
                catch (Exception)
                {
                    // We don't log this, since it's expected to not be there normally
                }

                // Now compare them to the warning values
                if (maxLaborHoursWarn > 0)
                {
                    if (totalHoursWorked > (maxLaborHoursWarn * 60))
                    {
                        lstWarnings.Add(string.Format(Strings.THE_TOTAL_LABOR_TIME_EXCEEDS_IWARNLABOR_HOURS, maxLaborHoursWarn));
                    }
                }
                if (maxMileageWarn > 0)
                {
                    if (totalMilesDriven > maxMileageWarn)
                    {
                        lstWarnings.Add(string.Format(Strings.THE_TOTAL_MILEAGE_EXCEEDS_IWARNMILEAGE_iWarn_MILES, maxMileageWarn));
                    }
                }
                // We need to retrieve the current response time.  We do this directly from the DB
                cmd.Reset();
                cmd.Append("SELECT ResponseHours FROM SCQReports WHERE CallID = [@CallID]");
                cmd.addInt("@CallID", iCallID);

                var callResponseHours = Connection.GetSingleDBValueDouble(cmd.getSQLString());

                if (maxRespHoursWarn > 0)
                {
                    if (callResponseHours > maxRespHoursWarn)
                    {
                        lstWarnings.Add(string.Format(Strings.THE_RESPONSE_TIME_EXCEEDS_IWARNRESPONSE_HOURS, maxRespHoursWarn));
                    }
                }
                // Only responses slower than the delay threshold require a delay code. A missing
                // code is an error, not a warning.
                if (maxDelayHoursWarn > 0)
                {
                    if (callResponseHours > maxDelayHoursWarn)
                    {
                        // We need to retrieve the current delay code.  We do this directly from the DB
                        cmd.Reset();
                        cmd.Append("SELECT DelayCodeID FROM SCQReports WHERE CallID = [@CallID]");
                        cmd.addInt("@CallID", iCallID);

                        var delayCodeID = Connection.GetSingleDBValueNZInt(cmd.getSQLString());

                        if (delayCodeID == Basic.IDNull)
                        {
                            lstErrors.Add("A_DELAY_CODE_IS_REQUIRED_AND_HAS_NOT_BEEN_PROVIDED");
                        }
                    }
                }
            }

            // If they have RemoteTech enabled, and they have equipment automation booked
            // then make sure that all material tickets are marked as completed.
            if (Globals.Configuration.GetOption(RTFeatures.RemoteTech, RTOptions.Enabled) == RTOptionValues.Yes
                && Globals.Configuration.GetOption(RTFeatures.EquipmentAutomation, RTOptions.Enabled) == RTOptionValues.Yes)
            {
                cmd.Reset();
                // Finds a move-order detail with no linked detail pointing back at it, which is a
                // swap with only one half. Any row found blocks completion.
                cmd.Append(@"
SELECT TOP 1 md.DetailID
FROM SCQReportMaterials md
LEFT JOIN SCQReportMaterials ld ON md.CallID = ld.CallID AND md.DetailID = ld.MoveOrderLinkedDetailID
WHERE md.MoveOrderDetail = 1
AND md.MoveOrderLinkedDetailID IS NULL
AND md.CallID = [@CallID]
GROUP BY md.DetailID
HAVING COUNT(ld.DetailID) = 0");
                cmd.addInt("@CallID", iCallID);

                if (Connection.GetSingleDBValueNZInt(cmd.getSQLString()) > 0)
                {
                    lstErrors.Add("ONLY_COMPLETE_EQUIPMENT_SWAPS_ARE_ALLOWED_ONE_OR_MORE_DETAILS_ARE_NOT_IN_A_COMPLETED_STATE");
                }
            }

            // Check to see if the equipment is set correctly
            cmd.Reset();
            // When there is no equipment ID, item ID or non-zero auto-generate flag, the call has
            // unknown equipment. The registry option adds only a warning for this.
            cmd.Append("SELECT COALESCE(EquipmentID, ItemID, NULLIF(AutoGenerateEquipOnInvoice, 0)) FROM SCCalls WHERE CallID = [@CallID]");
            cmd.addInt("@CallID", iCallID);

            if (Connection.GetSingleDBValueIsNull(cmd.getSQLString()))
            {
                try
                {
                    // Quick, grab the system registry option
                    if ((int)Core.GetRegValue(Core.REG_ROOT_ENUM.CLASSES_ROOT, "Config\\S/C", "RequireEquipOnCallsPriorToInvoicing") == 1)
                        lstWarnings.Add("CALLS_FOR_UNKNOWN_EQUIPMENT_ITEMS_CANNOT_BE_INVOICED_CALL_WILL_NEED_TO_BE_RESOLVED_TO_KNOWN_EQUIPOMENT_ITEM_PRIOR_TO_INVOICING");
                }
                catch (Exception)
                {
                    // We don't log this, since it's expected to not be there normally
                }
            }

            LoadMeters(ref call);
            if (call.MeterReadings != null && call.MeterReadings.Length != 0)
            {
                var foundACompleteReading = false;
                var foundAnIncompleteMeter = false;
                var foundAnIncompleteMeterWithForceSetting = false;

                foreach (CallMeter meter in call.MeterReadings)
                {
                    // Any reading above 0 counts as complete. A reading of 0 that is not deleted
                    // is not counted as incomplete.
                    if (meter.MeterDisplay > 0)
                    {
                        foundACompleteReading = true;
                        continue;
                    }

                    if (meter.RequireReading)
                    {
                        if (meter.Delete || meter.MeterDisplay < 0)
                        {
                            foundAnIncompleteMeter = true;

                            if (meter.RequireMeterOnServiceCalls)
                            {
                                foundAnIncompleteMeterWithForceSetting = true;
                            }
                        }
                    }
                }

                // A mix of complete and incomplete required meters is treated as though the meter
                // were forced on service calls.
                foundAnIncompleteMeterWithForceSetting |= foundAnIncompleteMeter && foundACompleteReading;

                // A bypass applies only when no reading at all was entered. A partial entry still
                // goes to the missing-reading check.
                if (canBypassMeterReadings && !foundACompleteReading)
                {
                    lstWarnings.Add("REQUIRED_METER_READINGS_ARE_BEING_BYPASSED_ON_THIS_CALL");
                }
                else if (foundAnIncompleteMeterWithForceSetting)
                {
                    if (Globals.Configuration.GetOption(RTFeatures.BypassMeterReadingRequirement, RTOptions.Enabled) == RTOptionValues.Yes)
                    {
                        lstErrors.Add(string.Format(Strings.REQUIRED_METER_READINGS_ARE_MISSING_AND_CAN_NOT_BE_BYPASSED_FROM_PRODUCT_AT_THIS_TIME, TA.Core.Navigation.Constants.Product.DISPLAYNAME_REMOTETECH));                        
                    }
                    else
                    {
                        lstErrors.Add("NOT_ALL_REQUIRED_METER_READINGS_HAVE_BEEN_SUPPLIED");
                    }
                }
            }

            LoadMaterials(ref call);

            // 1 is the "used" status, the same value OkToInvoice writes.
            const int usedStatus = 1;

            if (call.MaterialsUsed != null)
            {
                foreach (Material material in call.MaterialsUsed)
                {
                    if (material.UsageStatusID != usedStatus)
                    {
                        lstErrors.Add("NOT_ALL_ITEMS_ARE_MARKED_USED_ON_THIS_CALL_YOU_MUST_HAVE_ONLY_USED_PARTS_SPECIFIED_TO_CLOSE_A_CALL");
                        // One error covers all materials that are not used.
                        break;
                    }
                }
            }
        }

        #endregion CheckCompleteState

        /// <summary>
        /// Bypassing is possible only when the meter readings feature is enabled. The stored
        /// procedure makes the decision for each call.
        /// </summary>
        private bool CanBypassMeterReadings(int callId)
        {
            bool bypassMeterReadings = false;

            if (Globals.Configuration.GetOption(RTFeatures.BypassMeterReadingRequirement, RTOptions.Enabled) == RTOptionValues.Yes)
            {
                Command cmd = new Command();
                cmd.SetProcedure("RT_CanBypassMeterReadings");
                cmd.AddInt("@CallID", callId);
                cmd.AddBool("@CanBypass", bypassMeterReadings, Command.ParameterDirection.Output);

                Connection.ExecuteCommand(cmd);

                bypassMeterReadings = cmd.ParameterBool("@CanBypass");
            }

            return bypassMeterReadings;
        }

        #region SetOnHold

        /// <summary>
        /// Set the call on hold for a specific reason.
        /// </summary>
        /// <param name="iCallID">CallID of the call.</param>
        /// <param name="iOnHoldCodeID">OnHold Code ID to use.</param>
        public void SetOnHold(int iCallID, int iOnHoldCodeID)
        {
            Connection.BeginTrans("SBL_Call.SetOnHold");
            try
            {
                SQLString cmd = new SQLString();

                // Hold code 2 requires at least one material still marked needed (status 2).
                if (iOnHoldCodeID == 2) // Waiting for parts
                {
                    // First check the requirements for this particular status.
                    cmd.Append(@"
SELECT COUNT(*)
FROM SCQReportMaterials
WHERE CallID = [@CallID]
	AND UsageStatusID = [@UsageStatusID]");
                    cmd.addInt("@CallID", iCallID);
                    cmd.addInt("@UsageStatusID", 2); // Needed

                    if (Connection.GetSingleDBValueNZInt(cmd.getSQLString()) <= 0)
                    {
                        throw new ApplicationException(Strings.AT_LEAST_ONE_MATERIAL_MUST_BE_MARKED_NEEDED_TO_PLACE_THIS_CALL_ON_HOLD_FOR_PARTS);
                    }
                }

                // Now unassign the call to remove it from the technician's queue
                UnDispatch(iCallID, 0, Globals.Environment.AgentID, DateTime.Now, true);

                Command cmdHold = new Command();
                cmdHold.SetProcedure("WebApp_CallHoldSet");
                cmdHold.AddInt("@CallID", iCallID);
                cmdHold.AddInt("@OnHoldCodeID", iOnHoldCodeID);
                cmdHold.AddString("@User", Globals.Environment.User);

                Connection.ExecuteCommand(cmdHold);

                CallEventHistoryRecord(iCallID, CallEventHistoryEntryTypes.SET_RELEASE_HOLD, "");

                Connection.CommitTrans("SBL_Call.SetOnHold");
            }
            catch
            {
                Connection.RollbackTrans("SBL_Call.SetOnHold");
                throw;
            }
        }

        #endregion SetOnHold

        #endregion Non-Interface Methods
    }
    #endregion Class
}
