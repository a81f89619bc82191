/*
 * Handles the dispatch-side life of a service call: rescheduling an incomplete call into a new
 * one, dispatching and undispatching a technician, scheduling, odometer and labor-note edits,
 * equipment field edits, time-card gap filling, and an editability check. Most methods write
 * straight through the shared Connection using SQLStatement, SQLString or stored-procedure
 * Commands, and many stamp LastUpdate with GETDATE() and UpdatorID with the current user.
 * Reschedule runs in a single transaction. It validates the parent call, closes it as OKB, reuses
 * the same Synch_Call object to save a new pending copy, records needed materials, then fixes the
 * new call's order, master link and hold. UnDispatch reads the technician's status and labor
 * records, decides from configuration whether and how to undispatch, and then hands off to
 * PostUndispatch.
 */
using System;
using System.Data;
using System.Collections.Generic;
using TA.Core;
using TA.Core.Utils;
using DG.DB;
using DG.DB.Utils;
using prirorel.RemoteTechObj;
using prirorel.SynchObjects;
using prirorel.ServerBLObjects;
using System.Data.SqlTypes;
using RT.Localization;
using Globals;

namespace prirorel.ServerBLObjects
{
    public partial class SBL_Call
    {
        /// <summary>
        /// Closes the parent call as incomplete and creates a follow-up call that copies its
        /// header. Needed items with a real ItemID become NEEDED usage lines on the new call. Items
        /// without one are only described as text in BadSynchData and force a WP hold.
        /// </summary>
        public void Reschedule(int iParentingCallID, int iIncompleteCodeID, string sIncompleteDescription, List<CallMaterialInfo> arNeededItems)
        {
            // Collects a short ", item (qty)" list of items that have no ID. It is later replaced
            // by the detailed tag text when that text fits in 1024 characters.
            string sBadSyncData = "";
            bool bBadInventory = false;

            List<string> arMissingInfo;
            List<string> arReadOnlyManagementCodes;
            // Validation runs before the transaction opens, so a failure writes nothing. Only the
            // first missing-info message is raised.
            CheckStateForComplete(iParentingCallID, out arMissingInfo, out arReadOnlyManagementCodes);
            if (arMissingInfo.Count > 0)
            {
                throw new ApplicationException(arMissingInfo[0]);
            }

            // Every write from here to the commit shares one named transaction. Any exception
            // rolls it back and rethrows, so closing the parent and creating the new call succeed
            // or fail together.
            Connection.BeginTrans("SBL_Call.Reschedule");
            try
            {
                // The hold code comes from the incomplete code. A WP hold with no needed items is
                // rejected, and any positive hold value is later applied to the new call.
                int iOnHold = SBL_Utils.getHoldCodeFromIncompleteCode(iIncompleteCodeID);
                if (iOnHold == (int)Globals.Constants.HoldCodes.WP && arNeededItems.Count == 0)
                    throw new ApplicationException(Strings.NEEDED_ITEMS_MUST_BE_SPECIFIED_TO_INCOMPLETE_CALL_FOR_PARTS);

                DateTime dt = DateTime.Now;

                // Get Call Data - to copy
                Call callData;
                // callData is a snapshot of the parent header taken before any change. synCall's
                // fields get overwritten below, so the new call is built from this copy.
                LoadCallHeader(iParentingCallID, out callData);

                // Incomplete Parent Call
                Synch_Call synCall = new Synch_Call();
                synCall.CallData.CallID = iParentingCallID;
                synCall.TechnicianID = Globals.Environment.AgentID;
                synCall.UserID = Globals.Environment.User;
                synCall.CallData.Status = "OKB";
                synCall.FixDispatch();
                synCall.CallData.IncompleteCodeID = iIncompleteCodeID;
                synCall.CallData.IncompleteDeliveryMethodID = (int)Globals.Constants.DeliveryMethods.PICKUP;
                synCall.CallData.IncompleteDescription = sIncompleteDescription;
                synCall.CallData.CallID = iParentingCallID;
                synCall.CallData.CloseDate = dt;
                synCall.CallData.MiscDescription = callData.MiscDescription;
                synCall.CallData.MiscAmount = callData.MiscAmount;
                synCall.CallData.PreventativeMaintenance = callData.PreventativeMaintenance;
                synCall.CallData.UseStandardAdjustment = callData.UseStandardAdjustment;
                synCall.EnsureReport();

                SQLStatement stmt = new SQLStatement("SCCalls");
                stmt.addString("Status", "OKB");
                // Sets the parent's CallOrder to int.MaxValue. The order subquery for the new call
                // only looks at values below 2147483637, so this value never raises the next order
                // number.
                stmt.addInt("CallOrder", int.MaxValue);
                stmt.Where.Append("CallID=[@CallID]");
                stmt.Where.addInt("@CallID", iParentingCallID);
                Connection.ExecuteStatement(stmt, SQLStatement.StatementType.Update);

                stmt.Reset("SCQReportLabors");
                // Labor rows flagged RecalcNeeded get their TravelHours cleared before CalcReport
                // runs on the parent.
                stmt.addPreparedString("TravelHours", "NULL");
                stmt.Where.Append("CallID=[@CallID] AND RecalcNeeded=1");
                stmt.Where.addInt("@CallID", iParentingCallID);
                Connection.ExecuteStatement(stmt, SQLStatement.StatementType.Update);

                synCall.CalcReport();

                CallEventHistoryRecord(iParentingCallID, Globals.Constants.CallEventHistoryEntryTypes.MARK_COMPLETE, "");

                // Create New Call
                synCall.CallData.CallID = callData.CallID;
                synCall.CallData.CurrencyID = callData.CurrencyID;
                synCall.CallData.Symbol = callData.Symbol;
                synCall.CallData.MinorUnits = callData.MinorUnits;
                synCall.CallData.ExchangeRate = callData.ExchangeRate;
                synCall.CallData.Currency = callData.Currency;
                synCall.CallData.ExistsOnServer = false;
                synCall.CallData.IncompleteCodeID = 0;
                synCall.CallData.IncompleteDeliveryMethodID = 0;
                synCall.CallData.IncompleteDescription = "";
                synCall.CallData.MiscDescription = "";
                // Resets the misc amount to an empty amount in the same currency. It is restored
                // below only when the parent uses the standard adjustment.
                synCall.CallData.MiscAmount = new CurrencyAmount(synCall.CallData.MiscAmount.CurrencyID);
                synCall.CallData.UseStandardAdjustment = false;
                synCall.CallData.PreventativeMaintenance = false;
                synCall.CallData.DueDate = DateTime.Now;
                synCall.CallData.WorkOrderID = callData.WorkOrderID;
                // Non-positive equipment and item IDs are stored as -1 on the new call.
                if (callData.EquipmentID > 0)
                    synCall.CallData.EquipmentID = callData.EquipmentID;
                else
                    synCall.CallData.EquipmentID = -1;
                if (callData.ItemID > 0)
                    synCall.CallData.ItemID = callData.ItemID;
                else
                    synCall.CallData.ItemID = -1;
                synCall.CallData.CustomerID = callData.CustomerID;
                synCall.CallData.LocationID = callData.LocationID;
                synCall.CallData.Caller = callData.Caller;
                synCall.CallData.CallDate = DateTime.Now;
                synCall.CallData.DueDate = DateTime.Now;
                // When the registry flag is set, the new call goes to the technician stored under
                // UnassignedTech instead of the parent's technician.
                if (DG.DB.Utils.Core.GetRegValueEZBool(DG.DB.Utils.Core.REG_SUBKEY_ENUM.RemoteTech, "AutoAssignUnassignedTechToRescheduledCall"))
                    synCall.CallData.TechnicianID = DG.DB.Utils.Core.GetRegValueEZInt(DG.DB.Utils.Core.REG_SUBKEY_ENUM.RemoteTech, "UnassignedTech");
                else
                    synCall.CallData.TechnicianID = callData.TechnicianID;
                string sICandDesc;
                // Prefixes the incomplete description to the parent's description, then cuts the
                // result to 255 characters. For example, "Waiting" and "Fix pump" give "Waiting -
                // Fix pump".
                if (sIncompleteDescription.Length > 0)
                    sICandDesc = sIncompleteDescription + " - " + callData.Description;
                else
                    sICandDesc = callData.Description;
                synCall.CallData.Description = sICandDesc.Substring(0, Math.Min(sICandDesc.Length, 255));
                synCall.CallData.CallTypeID = callData.CallTypeID;
                synCall.CallData.EstimatedDuration = callData.EstimatedDuration;
                synCall.CallData.PriorityID = callData.PriorityID;
                synCall.CallData.Notes = "";
                synCall.CallData.Status = "P";
                synCall.CallData.OnHoldCodeID = 0;
                synCall.CallData.Address = callData.Address;
                synCall.CallData.City = callData.City;
                synCall.CallData.State = callData.State;
                synCall.CallData.Zip = callData.Zip;
                synCall.CallData.Country = callData.Country;
                synCall.CallData.CloseDate = Consts.DateNull;
                // -1 is only a placeholder. The real CallOrder is written by the update after the
                // materials loop.
                synCall.CallData.CallOrder = -1;
                // A parent using the standard adjustment passes its misc amount and description
                // on. Otherwise they stay cleared.
                if (callData.UseStandardAdjustment)
                {
                    synCall.CallData.UseStandardAdjustment = true;
                    synCall.CallData.MiscAmount = callData.MiscAmount;
                    synCall.CallData.MiscDescription = callData.MiscDescription;
                }

                synCall.SaveHeader(true);
                int iNewCallID = synCall.CallData.CallID;

                // The new call's CallDate becomes the SetDate of its hold.
                DateTime dtNCstart = synCall.CallData.CallDate;

                int iDefaultBinID;
                int iTechBinID;
                // Needed items are booked against the current agent's tech bin, not the bin of the
                // new call's technician.
                SBL_Inventory.GetTechBin(Globals.Environment.AgentID, out iDefaultBinID, out iTechBinID);

                //  Needed Material
                string sItemsDescBITag = "";
                foreach (CallMaterialInfo neededItem in arNeededItems)
                {
                    // An item without a positive ID cannot be added as a material line. It is
                    // written into two texts: the short list, and a detailed tag with description,
                    // delivery method, date needed and notes.
                    if (neededItem.ItemID <= 0)
                    {
                        sBadSyncData += ", " + neededItem.Item + " (" + neededItem.Quantity + ")";
                        sItemsDescBITag += "\r\n" + neededItem.Item + " (" + neededItem.Quantity + ")";
                        if (!string.IsNullOrEmpty(neededItem.Description))
                        {
                            sItemsDescBITag += " [" + Strings.BADSYNCDATA_DESCRIPTION + ":" + neededItem.Description + "]";
                        }

                        // Delivery methods outside these three cases add no tag.
                        switch ((Globals.Constants.DeliveryMethods)neededItem.DeliveryMethodID)
                        {
                            case Globals.Constants.DeliveryMethods.PICKUP:
                                sItemsDescBITag += "[" + Strings.BADSYNC_DELIVERY_METHOD + ":" + Strings.PICK_UP + "]";
                                break;
                            case Globals.Constants.DeliveryMethods.SHIPTOCUSTOMER:
                                sItemsDescBITag += "[" + Strings.BADSYNC_DELIVERY_METHOD + ":" + Strings.CUSTOMER + "]";
                                break;
                            case Globals.Constants.DeliveryMethods.SHIPTTOTECHNICIAN:
                                sItemsDescBITag += "[" + Strings.BADSYNC_DELIVERY_METHOD + ":" + Strings.TECHNICIAN + "]";
                                break;
                        }
                        if (neededItem.DateNeeded != Consts.DateNull)
                        {
                            sItemsDescBITag += "[" + Strings.BADSYNC_DATE_NEEDED + ":" + Globals.Environment.Format.Date(neededItem.DateNeeded) + "]";
                        }
                        if (!string.IsNullOrEmpty(neededItem.Notes))
                        {
                            sItemsDescBITag += " [" + Strings.BADSYNC_NOTES + ":" + neededItem.Notes + "]";
                        }

                        bBadInventory = true;
                    }
                    else
                    {
                        try
                        {
                            // A quantity warning from AddItem is swallowed so it does not roll
                            // back the reschedule. Any other exception aborts the whole
                            // transaction.
                            AddItem(iNewCallID, neededItem.ItemID, neededItem.DateNeeded, neededItem.Quantity, null, iTechBinID, neededItem.Description, neededItem.Notes, (int)Globals.Constants.UsageStatusCodes.NEEDED, neededItem.DeliveryMethodID, null, 0, false, true);
                        }
                        catch (RTItemQuantityWarning)
                        { }
                    }
                }
                // Both texts start with a two-character separator, either ", " or "\r\n", which is
                // stripped here. sBadSyncData is non-empty only when at least one item lacked an
                // ID.
                if (sBadSyncData.Length > 0)
                {
                    sBadSyncData = sBadSyncData.Substring(2);
                    sItemsDescBITag = sItemsDescBITag.Substring(2);
                }
                // The detailed text is kept when it is 1024 characters or less; otherwise the
                // short list is used. With no bad items both are empty, and BadSynchData is not
                // written anyway.
                if (sItemsDescBITag.Length <= 1024)
                {
                    sBadSyncData = sItemsDescBITag;
                }
                // Any unidentified item forces a WP hold, overriding the hold derived from the
                // incomplete code.
                if (bBadInventory)
                {
                    iOnHold = (int)Globals.Constants.HoldCodes.WP;
                }

                stmt.Reset("SCCalls");
                // Places the new call after the technician's highest order below 2147483637, or at
                // 1 if none exist. For example, orders 3, 7 and 2147483647 give 8.
                stmt.addPreparedString("CallOrder", "(SELECT COALESCE(MAX(CallOrder)+1,1) FROM SCCalls WHERE TechnicianID = " +
                    synCall.CallData.TechnicianID + " AND CallOrder < " + 2147483637 + ")");
                stmt.addInt("RescheduledCallID", iParentingCallID);
                // The new call inherits the parent's MasterCallID, or the parent's own ID when
                // that is null. A chain of reschedules therefore keeps pointing at the first call.
                stmt.addPreparedString("MasterCallID", "(SELECT ISNULL(MasterCallID,CallID) FROM SCCalls WHERE CallID = " + iParentingCallID + ") ");
                stmt.addPreparedString("LastUpdate", "GETDATE()");
                stmt.addString("UpdatorID", Globals.Environment.User);
                if (bBadInventory)
                    stmt.addString("BadSynchData", sBadSyncData);
                stmt.Where.Append("CallID=[@NewCallID]");
                stmt.Where.addInt("@NewCallID", iNewCallID);
                Connection.ExecuteStatement(stmt, SQLStatement.StatementType.Update);

                // The hold is applied through WebApp_CallHoldSet. Its date is the new call's
                // CallDate converted to local time and then translated for SQL Server.
                if (iOnHold > 0)
                {
                    Command cmd = new Command();
                    cmd.SetProcedure("WebApp_CallHoldSet");
                    cmd.AddInt("@CallID", iNewCallID);
                    cmd.AddInt("@OnHoldCodeID", iOnHold);
                    cmd.AddString("@User", Globals.Environment.User);
                    cmd.AddDateTime("@SetDate", Globals.Environment.TranslateToSQLServer(dtNCstart.ToLocalTime()));
                    Connection.ExecuteCommand(cmd);
                }

                CallEventHistoryRecord(iNewCallID, Globals.Constants.CallEventHistoryEntryTypes.REASSIGN, "");

                Connection.CommitTrans("SBL_Call.Reschedule");
            }
            catch
            {
                Connection.RollbackTrans("SBL_Call.Reschedule");
                throw;
            }
        }

        /// <summary>
        /// Reads the technician's DeliveryMethodID from SCTechnicians through GetSingleDBValueInt.
        /// </summary>
        public int GetDefaultDeliveryMethodForTech(int iTechnicianID)
        {
            SQLString sql = new SQLString();
            sql.Append("SELECT t.DeliveryMethodID FROM SCTechnicians t WHERE t.TechnicianID = [@TechnicianID]");
            sql.addInt("@TechnicianID", iTechnicianID);
            return Connection.GetSingleDBValueInt(sql.getSQLString());
        }

        /// <summary>
        /// Returns the highest EndOdometer on this technician's labor rows with DispatchDate
        /// strictly between the bounds. The start defaults to today and is raised to MinDateTime if
        /// earlier. The end defaults to DateTime.MaxValue and is raised to the start if earlier.
        /// Equal bounds match no rows because both comparisons are strict.
        /// </summary>
        public double GetPrevOdo(int iTechnicianID, DateTime? dtStart = null, DateTime? dtEnd = null)
        {
            dtStart = dtStart ?? DateTime.Today;
            if (dtStart < Globals.Environment.MinDateTime)
            {
                dtStart = Globals.Environment.MinDateTime;
            }

            dtEnd = dtEnd ?? DateTime.MaxValue;

            if (dtEnd < dtStart)
            {
                dtEnd = dtStart;
            }

            SQLString sql = new SQLString();
            sql.Append(" SELECT MAX(EndOdometer) [prev]  FROM SCQReportLabors  WHERE DispatchDate > [@StartDate] AND DispatchDate < [@EndDate] AND TechnicianID = [@TechnicianID] ");
            sql.addInt("@TechnicianID", iTechnicianID);
            sql.addDateTime("@StartDate", dtStart.Value);
            sql.addDateTime("@EndDate", dtEnd.Value);

            return Connection.GetSingleDBValueNZDouble(sql.getSQLString());
        }

        /// <summary>
        /// Writes BeginOdometer on one labor row of the call and flags it RecalcNeeded.
        /// CalcReportLabors then recomputes the call's labor with the current agent as technician.
        /// Unlike UpdateLaborNotes, the row is not filtered by technician.
        /// </summary>
        public void UpdateStartOdo(int iCallID, int iLaborID, double dblStartOdo)
        {
            SQLString sql = new SQLString();
            sql.Append(" UPDATE SCQReportLabors SET ");
            sql.Append(" BeginOdometer = [@Odo], ");
            sql.Append(" LastUpdate=[@LastUpdate], ");
            sql.Append(" UpdatorID=[@User], ");
            // RecalcNeeded=1 marks the row for recalculation. Reschedule clears TravelHours on
            // such rows before recalculating.
            sql.Append(" RecalcNeeded = 1 ");
            sql.Append(" FROM SCQReportLabors l ");
            sql.Append(" WHERE l.CallID = [@CallID] AND l.ReportLaborID = [@LaborID]");
            sql.addString("@User", Globals.Environment.User);
            sql.addPreparedString("@LastUpdate", "GETDATE()");
            sql.addInt("@CallID", iCallID);
            sql.addInt("@LaborID", iLaborID);
            sql.addDouble("@Odo", dblStartOdo);

            Connection.ExecuteSQLString(sql);
            Synch_Labor syn = new Synch_Labor();
            syn.CallID = iCallID;
            syn.UserID = Globals.Environment.User;
            syn.TechnicianID = Globals.Environment.AgentID;
            syn.CalcReportLabors();
        }

        /// <summary>
        /// Mirror of UpdateStartOdo for EndOdometer, followed by the same labor recalculation.
        /// </summary>
        public void UpdateEndOdo(int iCallID, int iLaborID, double dblEndOdo)
        {
            SQLString sql = new SQLString();
            sql.Append(" UPDATE SCQReportLabors SET ");
            sql.Append(" EndOdometer = [@Odo], ");
            sql.Append(" LastUpdate=[@LastUpdate], ");
            sql.Append(" UpdatorID=[@User], ");
            sql.Append(" RecalcNeeded = 1 ");
            sql.Append(" FROM SCQReportLabors l ");
            sql.Append(" WHERE l.CallID = [@CallID] AND l.ReportLaborID = [@LaborID]");
            sql.addString("@User", Globals.Environment.User);
            sql.addPreparedString("@LastUpdate", "GETDATE()");
            sql.addInt("@CallID", iCallID);
            sql.addInt("@LaborID", iLaborID);
            sql.addDouble("@Odo", dblEndOdo);

            Connection.ExecuteSQLString(sql);
            Synch_Labor syn = new Synch_Labor();
            syn.CallID = iCallID;
            syn.UserID = Globals.Environment.User;
            syn.TechnicianID = Globals.Environment.AgentID;
            syn.CalcReportLabors();
        }

        /// <summary>
        /// Stores the remarks in the call's Notes column inside its own named transaction, rolling
        /// back and rethrowing on failure.
        /// </summary>
        public void SaveRemarks(int iCallID, string sRemarks)
        {
            Connection.BeginTrans("SBL_Call.SaveRemarks");
            try
            {
                SQLStatement stmt = new SQLStatement("SCCalls");
                stmt.addString("Notes", sRemarks);
                stmt.addPreparedString("LastUpdate", "GETDATE()");
                stmt.addString("UpdatorID", Globals.Environment.User);
                stmt.Where.Append("CallID=[@CallID]");
                stmt.Where.addInt("@CallID", iCallID);
                Connection.ExecuteStatement(stmt, SQLStatement.StatementType.Update);

                Connection.CommitTrans("SBL_Call.SaveRemarks");
            }
            catch
            {
                Connection.RollbackTrans("SBL_Call.SaveRemarks");
                throw;
            }
        }

        /// <summary>
        /// Moves a call from pending P to scheduled S with the estimated start truncated to the
        /// minute. The Status='P' filter makes this a silent no-op for a call in any other status.
        /// </summary>
        public void Schedule(int iCallID, DateTime dtEstStart)
        {
            if (DG.DB.Utils.Basic.IsDateNull(dtEstStart))
                throw new ApplicationException(Strings.A_VALID_SCHEDULED_DATE_MUST_BE_PROVIDED);
            SQLStatement stmt = new SQLStatement("SCCalls");
            stmt.addString("Status", "S");
            stmt.addDateTime("EstStartDate", Time.TruncateSeconds(dtEstStart));
            stmt.addPreparedString("LastUpdate", "GETDATE()");
            stmt.addString("UpdatorID", Globals.Environment.User);
            stmt.Where.Append("CallID=[@CallID] AND Status = 'P'");
            stmt.Where.addInt("@CallID", iCallID);
            Connection.ExecuteStatement(stmt, SQLStatement.StatementType.Update);
        }
        /// <summary>
        /// Reverses Schedule, changing only a call currently in S back to P. Other statuses are
        /// left unchanged without error.
        /// </summary>
        public void UnSchedule(int iCallID)
        {
            SQLStatement stmt = new SQLStatement("SCCalls");
            stmt.addString("Status", "P");
            stmt.addPreparedString("LastUpdate", "GETDATE()");
            stmt.addString("UpdatorID", Globals.Environment.User);
            stmt.Where.Append("CallID=[@CallID] AND Status = 'S'");
            stmt.Where.addInt("@CallID", iCallID);
            Connection.ExecuteStatement(stmt, SQLStatement.StatementType.Update);

        }
        /// <summary>
        /// Changes only EstStartDate, truncated to the minute, whatever the call's status. A null
        /// date is rejected.
        /// </summary>
        public void UpdateEstStart(int iCallID, DateTime dtEstStart)
        {
            if (DG.DB.Utils.Basic.IsDateNull(dtEstStart))
                throw new ApplicationException(Strings.A_VALID_START_DATE_MUST_BE_PROVIDED);
            SQLStatement stmt = new SQLStatement("SCCalls");
            stmt.addDateTime("EstStartDate", Time.TruncateSeconds(dtEstStart));
            stmt.addPreparedString("LastUpdate", "GETDATE()");
            stmt.addString("UpdatorID", Globals.Environment.User);
            stmt.Where.Append("CallID=[@CallID]");
            stmt.Where.addInt("@CallID", iCallID);
            Connection.ExecuteStatement(stmt, SQLStatement.StatementType.Update);
        }
        /// <summary>
        /// The call type change is done entirely by the RT_ChangeCallType procedure.
        /// </summary>
        public void UpdateCallType(int iCallID, int iCallTypeID)
        {
            Command cmd = new Command();
            cmd.SetProcedure("RT_ChangeCallType");
            cmd.AddString("@UserID", Globals.Environment.User);
            cmd.AddInt("@CallID", iCallID);
            cmd.AddInt("@CallTypeID", iCallTypeID);
            Connection.ExecuteCommand(cmd);
        }
        public void UpdateDescription(int iCallID, string sDescription)
        {
            SQLStatement stmt = new SQLStatement("SCCalls");
            stmt.addString("Description", sDescription);
            stmt.addPreparedString("LastUpdate", "GETDATE()");
            stmt.addString("UpdatorID", Globals.Environment.User);
            stmt.Where.Append("CallID=[@CallID]");
            stmt.Where.addInt("@CallID", iCallID);
            Connection.ExecuteStatement(stmt, SQLStatement.StatementType.Update);
        }

        /// <summary>
        /// The equipment row is located through a subquery on the call's EquipmentID, so no
        /// separate lookup is made. A call whose EquipmentID matches no SCEquipments row updates
        /// nothing.
        /// </summary>
        public void UpdateEquipLocationRemarks(int iCallID, string sEquipLocationRemarks)
        {
            SQLString sql = new SQLString();
            sql.Append("UPDATE SCEquipments SET Location = [@Location] WHERE EquipmentID = [@EquipmentID]");
            sql.addString("@Location", sEquipLocationRemarks);
            sql.addPreparedString("@EquipmentID", "(SELECT EquipmentID FROM SCCalls WHERE CallID = " + iCallID + ")");
            Connection.ExecuteSQLString(sql);
        }

        public void UpdateIPAddress(int iCallID, string sIPAddress)
        {
            SQLString sql = new SQLString();
            sql.Append("UPDATE SCEquipments SET IPAddress = [@IPAddress] WHERE EquipmentID = [@EquipmentID]");
            sql.addString("@IPAddress", sIPAddress);
            sql.addPreparedString("@EquipmentID", "(SELECT EquipmentID FROM SCCalls WHERE CallID = " + iCallID + ")");
            Connection.ExecuteSQLString(sql);
        }

        public void UpdateMACAddress(int iCallID, string sMACAddress)
        {
            SQLString sql = new SQLString();
            sql.Append("UPDATE SCEquipments SET MACAddress = [@MACAddress] WHERE EquipmentID = [@EquipmentID]");
            sql.addString("@MACAddress", sMACAddress);
            sql.addPreparedString("@EquipmentID", "(SELECT EquipmentID FROM SCCalls WHERE CallID = " + iCallID + ")");
            Connection.ExecuteSQLString(sql);
        }

        /// <summary>
        /// Updates remarks and notes only on the current agent's labor row. A null argument keeps
        /// the stored value by inlining the column name, so the SQL reads, for example, Remarks =
        /// Remarks.
        /// </summary>
        public void UpdateLaborNotes(int iCallID, int iLaborID, string sLaborRemarks, string sLaborNotes)
        {
            SQLString sql = new SQLString();
            sql.Append(" UPDATE SCQReportLabors SET ");
            sql.Append(" Remarks = [@Remarks], ");
            sql.Append(" Notes = [@Notes]");
            sql.Append(" FROM SCQReportLabors l ");
            sql.Append(" WHERE l.CallID = [@CallID] AND l.TechnicianID = [@TechnicianID] AND l.ReportLaborID = [@LaborID]");
            sql.addInt("@CallID", iCallID);
            sql.addInt("@TechnicianID", Globals.Environment.AgentID);
            sql.addInt("@LaborID", iLaborID);
            if (sLaborRemarks == null)
                sql.addPreparedString("@Remarks", "Remarks");
            else
                sql.addString("@Remarks", sLaborRemarks);
            if (sLaborNotes == null)
                sql.addPreparedString("@Notes", "Notes");
            else
                sql.addString("@Notes", sLaborNotes);

            Connection.ExecuteSQLString(sql);
        }

        /// <summary>
        /// Returns the number of time-card gaps left unfilled. Gaps are loaded only when time entry
        /// and gap assistance are both set to "1"; otherwise the result is 0. Gaps are filled from
        /// the front and filling stops at the first gap longer than FillMaxGapLength minutes. For
        /// example, gaps of 10 and 45 minutes with a 30-minute limit fill the first and return 1.
        /// </summary>
        public int GapCount(DateTime dtCheckDate, int iTechnicianID, bool bAttemptToFill)
        {
            // Seconds are dropped so the TimeOut cap below lines up with minute-precision times.
            dtCheckDate = Time.TruncateSeconds(dtCheckDate);
            List<TimeEntry> gaps = new List<TimeEntry>();
            if (Globals.Configuration.GetOption(iTechnicianID, Globals.Constants.RTFeatures.AllowTimeEntry, "Enabled") == "1" &&
                Globals.Configuration.GetOption(iTechnicianID, Globals.Constants.RTFeatures.AllowTimeEntry, "AssistanceFillingGaps") == "1")
            {
                // int.Parse throws if either option is not a number. This happens before any gap
                // is loaded.
                int iMaxGapLength = int.Parse(Globals.Configuration.GetOption(iTechnicianID, Globals.Constants.RTFeatures.AllowTimeEntry, "FillMaxGapLength"));
                int iAcCode = int.Parse(Globals.Configuration.GetOption(iTechnicianID, Globals.Constants.RTFeatures.AllowTimeEntry, "FillActivityCode"));
                gaps = SBL_TimeCard.LoadGaps(iTechnicianID, dtCheckDate);
                PayPeriodDay day = null;
                while (gaps.Count > 0)
                {
                    if (bAttemptToFill == false)
                        break;
                    if ((gaps[0].TimeOut - gaps[0].TimeIn).TotalMinutes > iMaxGapLength)
                        break;
                    // The pay-period day is reloaded only when the gap's DayID changes, so
                    // consecutive gaps on one day share an object.
                    if (day == null || day.DayID != gaps[0].DayID)
                        day = SBL_TimeCard.LoadPayPeriodDay(gaps[0].DayID);

                    TimeEntry entry = new TimeEntry();
                    entry.Day = gaps[0].Day;
                    entry.TimeCardID = gaps[0].TimeCardID;
                    entry.DayID = gaps[0].DayID;
                    entry.TimeIn = gaps[0].TimeIn;
                    // A gap reaching past the check date is filled only up to that date.
                    entry.TimeOut = new DateTime(Math.Min(gaps[0].TimeOut.Ticks, dtCheckDate.Ticks));
                    entry.ActivityCodeID = iAcCode;
                    entry.Description = string.Format(Strings.AUTO_FILLED_FROM_PRODUCT, "RemoteTech");

                    day.AddEntry(entry);

                    // The day is saved after each entry, so entries already added stay saved if a
                    // later gap fails.
                    SBL_TimeCard.SavePayPeriodDay(day);
                    gaps.RemoveAt(0);
                }
            }
            return gaps.Count;
        }

        /// <summary>
        /// RT_DispatchCall does the dispatch and returns the new ReportLaborID through an output
        /// parameter.
        /// </summary>
        public int Dispatch(int iCallID, DateTime dtDispatch, int iTechnicianID)
        {
            Command cmd = new Command();
            cmd.SetProcedure("RT_DispatchCall");
            cmd.AddString("@UserID", Globals.Environment.User);
            cmd.AddInt("@CallID", iCallID);
            cmd.AddDateTime("@DispatchDate", dtDispatch);
            cmd.AddInt("@TechnicianID", iTechnicianID);
            cmd.AddID("@ReportLaborID", 0, Command.ParameterDirection.Output);
            Connection.ExecuteCommand(cmd);
            return cmd.ParameterInt("@ReportLaborID");
        }

        /// <summary>
        /// Returns without action unless the technician is dispatched on this call. A nonzero
        /// iLaborID must also match the dispatched labor, while 0 accepts any. The newest matching
        /// labor record is searched from the end. Without one, PostUndispatch is never called.
        /// </summary>
        public void UnDispatch(int iCallID, int iLaborID, int iTechnicianID, DateTime undispatchDate, bool bForceLeavePartialLabor = false)
        {
            Technician techStatus = SBL_Utils.getTechStatus(iTechnicianID);
            if (techStatus.DispatchedCallID != iCallID || (iLaborID != 0 && techStatus.DispatchedLaborID != iLaborID))
                return;

            bool bLeavePartialLabor = false;
            Call callData = new Call();
            callData.CallID = iCallID;
            LoadLabors(ref callData);
            Labor laborData = null;
            for (int i = callData.LaborRecords.Length - 1; i >= 0; i--)
            {
                if (callData.LaborRecords[i].TechnicianID == iTechnicianID && callData.LaborRecords[i].ServerReportLaborID == techStatus.DispatchedLaborID)
                {
                    laborData = callData.LaborRecords[i];
                    break;
                }
            }
            if (laborData != null)
            {
                // Times at or below SqlDateTime.MinValue count as unset. After departure,
                // undispatch needs UndispatchPostCompletion. After arrival without departure, it
                // is always refused.
                if (laborData.Departure > SqlDateTime.MinValue.Value)
                {
                    if (Globals.Configuration.GetOption(Globals.Constants.RTFeatures.AdvancedLaborOptions, "UndispatchPostCompletion") != "1")
                        return;
                }
                else if (laborData.Arrival > SqlDateTime.MinValue.Value)
                {
                    return;
                }
                else
                {
                    // Before arrival, undispatch needs UndispatchPreArrival. The partial-labor
                    // option then decides what happens to the open labor.
                    if (Globals.Configuration.GetOption(Globals.Constants.RTFeatures.AdvancedLaborOptions, "UndispatchPreArrival") != "1")
                        return;
                    // When bForceLeavePartialLabor is true, the option is skipped and
                    // bLeavePartialLabor stays false.
                    if (!bForceLeavePartialLabor)
                    {
                        // int.Parse throws on a non-numeric option. A value matching none of the
                        // cases leaves the flag false.
                        switch ((Globals.Constants.PartialLaborOptions)int.Parse(Globals.Configuration.GetOption(Globals.Constants.RTFeatures.AdvancedLaborOptions, "PartialLaborOption")))
                        {
                            case Globals.Constants.PartialLaborOptions.Complete:
                                // Complete arrives and departs at the undispatch time, giving a
                                // zero-length visit. The labor is then kept, since the flag stays
                                // false.
                                Arrive(iCallID, techStatus.DispatchedLaborID, undispatchDate, Globals.Environment.AgentID);
                                Depart(iCallID, techStatus.DispatchedLaborID, undispatchDate, Globals.Environment.AgentID);
                                break;
                            case Globals.Constants.PartialLaborOptions.Ignore:
                                break;
                            case Globals.Constants.PartialLaborOptions.Remove:
                                bLeavePartialLabor = true;
                                break;
                            case Globals.Constants.PartialLaborOptions.ReplaceWithTimeEntry:
                                {
                                    // Looks up the agent's dispatch date for this call. When one
                                    // exists, the span up to the undispatch time becomes a time
                                    // entry under ReplacementActivityCodeID. The labor is removed
                                    // either way.
                                    DateTime dtArriveDate = Connection.GetSingleDBValueNZDateTime("SELECT l.DispatchDate " +
                                        "FROM SCQReportLabors l " +
                                        "INNER JOIN SCDispatches d ON l.DispatchID = d.DispatchID " +
                                        "WHERE l.CallID = " + iCallID + " AND l.TechnicianID = " + Globals.Environment.AgentID);
                                    if (dtArriveDate != Consts.DateNull)
                                    {
                                        int iReplacementAC = int.Parse(Globals.Configuration.GetOption(Globals.Constants.RTFeatures.AdvancedLaborOptions, "ReplacementActivityCodeID"));
                                        SBL_TimeCard.CreateTimeEntry(Globals.Environment.AgentID, dtArriveDate, undispatchDate, iReplacementAC, "Technician undispatched from RemoteTech");
                                    }
                                    bLeavePartialLabor = true;
                                    break;
                                }
                        }
                    }
                }

                // The value passed here becomes @RemoveEmptyLabor. The Remove and ReplaceWithTimeEntry
                // options both set it to true.
                PostUndispatch(iCallID, iTechnicianID, bLeavePartialLabor);
            }
        }
        public void PostUndispatch(int iCallID, int iTechnicianID, bool bRemoveEmptyLabor)
        {
            Command cmd = new Command();
            cmd.SetProcedure("RT_UndispatchCall");
            cmd.AddString("@UserID", Globals.Environment.User);
            cmd.AddInt("@CallID", iCallID);
            cmd.AddBool("@RemoveEmptyLabor", bRemoveEmptyLabor);
            cmd.AddInt("@TechnicianID", iTechnicianID);
            Connection.ExecuteCommand(cmd);
        }

        /// <summary>
        /// Checks run in a fixed order: a real CallID, an editable status (D, P or S), assignment
        /// as technician or assistant, then call order. Only when all pass is the call checked out,
        /// and a failed checkout returns CHECKED_OUT_IN_ANOTHER_APPLICATION. Any other failure
        /// checks the call in, except the CallID &lt;= 0 case, which returns HISTORICAL
        /// immediately.
        /// </summary>
        public bool IsEditable(Call calldata, out string reason)
        {
            reason = "";
            if (calldata.CallID <= 0)
            {
                reason = "HISTORICAL";
                return false;
            }
            switch (calldata.Status)
            {
                case "D":
                case "P":
                case "S":
                    break;
                case "C":
                case "HIST":
                case "CMP":
                case "H":
                case "I":
                case "OKB":
                case "X":
                    // The reason is a key built from the status, for example
                    // "STATUS_DESCRIPTION_C" for a closed-status call.
                    reason = "STATUS_DESCRIPTION_" + calldata.Status;
                    break;
                default:
                    reason = "STATUS_UNKNOWN";
                    break;
            }
            // A call assigned to another technician is still editable when the current agent is
            // listed among its assistants.
            if (reason == "" && calldata.TechnicianID != Globals.Environment.AgentID)
            {
                bool isAssistant = false;
                for (int i = 0; i < calldata.Assistants.Length; i++)
                {
                    if (calldata.Assistants[i].ID == Globals.Environment.AgentID)
                    {
                        isAssistant = true;
                        break;
                    }
                }
                if (!isAssistant)
                    reason = "NOT_ASSIGNED_TO_CALL";
            }
            // The sequence check runs only after status and assignment pass, so OUT_OF_SEQUENCE
            // never hides an earlier reason.
            if (reason == "" && !CallIsEditableByOrder(calldata.CallID))
                reason = "OUT_OF_SEQUENCE";
            if (reason == "")
            {
                if (!CheckOutCall(calldata.CallID))
                {
                    reason = "CHECKED_OUT_IN_ANOTHER_APPLICATION";
                    return false;
                }
                return true;
            }
            else
            {
                CheckInCall(calldata.CallID);
                return false;
            }
        }
    }
}
