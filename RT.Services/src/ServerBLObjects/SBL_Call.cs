/*
 * Server-side logic for service calls: it queues test-fax requests, decides whether holds may be
 * set or released, releases holds, reassigns calls between technicians, and loads the code and
 * lookup lists that clients display. Most methods build an SQLString or Command with bracketed
 * placeholders, run it through the static Connection, copy each result row into eaCodeType or
 * similar objects and then close the Results. Both hold checks depend on LoadOnHoldCodes, which
 * merges the database flags with feature-configuration overrides. ReleaseFromOnHold and Reassign
 * run a stored procedure and a call event history entry in one named transaction, rolling back and
 * rethrowing on any exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Globals;
using RT.Localization;

using DG.DB;
using prirorel.RemoteTechObj;
using prirorel.SynchObjects;
using static DG.DB.Command;

namespace prirorel.ServerBLObjects
{
    public partial class SBL_Call
    {

        /// <summary>
        /// Takes no arguments; the methods below get the current user and agent from
        /// Globals.Environment rather than from constructor parameters.
        /// </summary>
        public SBL_Call() { }


        /// <summary>
        /// Submits a request to Dispatch to have a test fax sent for a given fax number of
        /// the given fax type (i.e. 'To Technician' etc).
        /// </summary>
        /// <param name="sFaxNumber"></param>
        /// <param name="iFaxType"></param>
        public void AskForTestFax(string sFaxNumber, int iFaxType)
        {
            // Only inserts a row into the VWTestFaxQueue view, stamped with the current user as
            // creator; nothing is sent from here.
            DG.DB.SQLStatement sql = new DG.DB.SQLStatement("VWTestFaxQueue");
            sql.addString("FaxNumber", sFaxNumber);
            sql.addInt("FaxType", iFaxType);
            sql.addString("CreatorID", Globals.Environment.User);
            DG.DB.Connection.ExecuteStatement(sql, SQLStatement.StatementType.insert, false);
        }

        /// <summary>
        /// The result is true only when the relevant hold code is in the Releaseable subset of
        /// LoadOnHoldCodes. Without a report hold ID (null or 0), the relevant code is the call's
        /// current OnHoldCodeID in SCCalls. With a report hold ID, it is the code on the call's
        /// hold that has that ReportHoldID. If no hold matches, the result is false.
        /// </summary>
        public bool CanHoldBeReleased(int callid, int? reportholdid = null)
        {
            bool bCanBeReleased = false;
            List<eaHoldCodeType> releasableCodes = LoadOnHoldCodes().Where(x => x.Releaseable).ToList();
            if ((reportholdid ?? 0) == 0)
            {
                SQLString sqlHoldCode = new SQLString();
                sqlHoldCode.Append("SELECT OnHoldCodeID FROM SCCalls WHERE CallID = [@CallID]");
                sqlHoldCode.addInt("@CallID", callid);
                // The value read here is matched against the releasable IDs, so a call whose row
                // yields an ID that is not in that list gives false.
                int holdcodeid = Connection.GetSingleDBValueNZInt(sqlHoldCode.getSQLString());
                bCanBeReleased = releasableCodes.FirstOrDefault(x => x.ID == holdcodeid) != null;
            }
            else
            {
                Call calldata = new Call();
                calldata.CallID = callid;
                // Fills calldata.Holds starting from only the CallID. The object is passed by ref,
                // so the method may replace it.
                this.LoadHolds(ref calldata, false);
                for (int i = 0; i < calldata.Holds.Length; i++)
                {
                    // Only the first hold with a matching ReportHoldID decides the result; any
                    // later duplicates are never examined.
                    if (calldata.Holds[i].ReportHoldID == reportholdid)
                    {
                        bCanBeReleased = releasableCodes.FirstOrDefault(x => x.ID == calldata.Holds[i].OnHoldCodeID) != null;
                        return bCanBeReleased;
                    }
                }
            }
            return bCanBeReleased;
        }

        /// <summary>
        /// Reloads every hold code from the database on each call, then checks whether the given ID
        /// is among the codes flagged Settable.
        /// </summary>
        public bool CanHoldBeSet(int iOnHoldCodeID)
        {
            List<eaHoldCodeType> settableCodes = LoadOnHoldCodes().Where(x => x.Settable).ToList();
            return settableCodes.FirstOrDefault(x => x.ID == iOnHoldCodeID) != null;
        }

        public void ReleaseFromOnHold(int iCallID, int? reportholdid)
        {
            // The same transaction name is passed to BeginTrans, CommitTrans and RollbackTrans.
            Connection.BeginTrans("SBL_Call.ReleaseFromOnHold");
            try
            {
                Command callHoldReleaseCommand = new Command();
                callHoldReleaseCommand.SetProcedure("WebApp_CallHoldRelease");
                callHoldReleaseCommand.AddInt("@CallID", iCallID);
                // A null report hold ID is sent as 0.
                callHoldReleaseCommand.AddZNInt("@ReportHoldID", reportholdid ?? 0);
                callHoldReleaseCommand.AddString("@User", Globals.Environment.User);
                Connection.ExecuteCommand(callHoldReleaseCommand);

                // This runs inside the try, so if writing the history entry throws, the catch
                // rolls back the release as well.
                CallEventHistoryRecord(iCallID, Constants.CallEventHistoryEntryTypes.SET_RELEASE_HOLD, "");
                Connection.CommitTrans("SBL_Call.ReleaseFromOnHold");
            }
            catch (Exception)
            {
                Connection.RollbackTrans("SBL_Call.ReleaseFromOnHold");
                throw;
            }
        }

        /// <summary>
        /// COUNT yields 0 when the call has no rows in SCQReportMaterials, so callers get 0 rather
        /// than a null.
        /// </summary>
        public int CallMaterialRecordCount(int iCallID)
        {
            SQLString countSQL = new SQLString();
            countSQL.Append("SELECT COALESCE(COUNT(m.CallID),0) [count] FROM SCQReportMaterials m WHERE m.CallID = [@CallID]");
            countSQL.addInt("@CallID", iCallID);

            return Connection.GetSingleDBValueInt(countSQL.getSQLString());
        }

        /// <summary>
        /// The order is: refuse if materials are recorded, then in one transaction undispatch from
        /// the old technician, run RT_CallReassign, record the REASSIGN history event and commit.
        /// After the commit, it reloads the call and sends text messages.
        /// </summary>
        public void Reassign(int iCallID, int iOldTechnicianID, int iNewTechnicianID)
        {
            // for the record has any of the call materials been recorded?
            if (CallMaterialRecordCount(iCallID) > 0)
            {
                // Thrown before the transaction begins, so a refused reassignment changes nothing.
                throw new ApplicationException(Strings.CANT_REASSIGN_CALLS_THAT_HAVE_MATERIALS_ALREADY_RECORDED);
            }

            Connection.BeginTrans("SBL_Call.Reassign");
            try
            {
                // Built with the old technician's ID so the undispatch targets whoever currently
                // holds the call. This runs before the reassign procedure, and if it or any later
                // step throws, the catch rolls back and rethrows.
                new Synch_Call { CallData = { CallID = iCallID }, UserID = Globals.Environment.User, TechnicianID = iOldTechnicianID }.EnsureUndispatched();

                Command reassignCallCommand = new Command();
                reassignCallCommand.SetProcedure("RT_CallReassign");
                reassignCallCommand.AddID("@CallID", iCallID);
                reassignCallCommand.AddZNInt("@NewTechnicianID", iNewTechnicianID);
                reassignCallCommand.AddString("@User", Globals.Environment.User);
                Connection.ExecuteCommand(reassignCallCommand);

                CallEventHistoryRecord(iCallID, Constants.CallEventHistoryEntryTypes.REASSIGN, "");
                Connection.CommitTrans("SBL_Call.Reassign");
            }
            catch (Exception)
            {
                Connection.RollbackTrans("SBL_Call.Reassign");
                throw;
            }

            // Runs after the commit. A failure while loading details or sending the message still
            // propagates, but the reassignment stays committed.
            Call callDetail;
            this.LoadCallDetails(iCallID, out callDetail);
            // Both the old and the new technician IDs are passed in the recipient array.
            SendTextMessage(callDetail, Constants.CallEventHistoryEntryTypes.REASSIGN, new int[] { iOldTechnicianID, iNewTechnicianID });
        }

        /// <summary>
        /// Builds a fixed three-entry list without touching the database, using the localized text
        /// as both Code and Description.
        /// </summary>
        public void LoadDeliveryMethods(out List<eaCodeType> DeliveryMethodList)
        {
            DeliveryMethodList = null;
            DeliveryMethodList = new List<eaCodeType>();
            eaCodeType aType = new eaCodeType();
            // The IDs 1, 2 and 3 are hard-coded, so any stored delivery-method values have to use
            // these same numbers.
            aType.ID = 1;
            aType.Code = Strings.PICK_UP;
            aType.Description = Strings.PICK_UP;
            DeliveryMethodList.Add(aType);

            aType = new eaCodeType();
            aType.ID = 2;
            aType.Code = Strings.SHIP_TO_CUSTOMER;
            aType.Description = Strings.SHIP_TO_CUSTOMER;
            DeliveryMethodList.Add(aType);

            aType = new eaCodeType();
            aType.ID = 3;
            aType.Code = Strings.SHIP_TO_TECHNICIAN;
            aType.Description = Strings.SHIP_TO_TECHNICIAN;
            DeliveryMethodList.Add(aType);
        }

        /// <summary>
        /// Returns every active row of SHOnHoldCodes, each carrying Settable and Releasable flags.
        /// A code is flagged when its database column allows it and that column check is on, or
        /// when the code is named in the matching configured list. The list is empty if the query
        /// fails.
        /// </summary>
        public List<eaHoldCodeType> LoadOnHoldCodes()
        {
            List<eaHoldCodeType> lHoldCodes = new List<eaHoldCodeType>();
            Results rs = null;

            // load up the current extension selectable codes (inclusively) or assume defaults will be used otherwise
            try
            {
                // The override feature counts as on only when its Enabled option is exactly "1".
                bool bExtend = (Configuration.GetOption(Constants.RTFeatures.LCOverrides_OnHoldCodes, "Enabled") == "1");
                bool bExtendSet = false;
                bool bExtendRelease = false;

                Dictionary<string, string> dOpts;
                bool bOverridden;
                // dOpts is read below only when the override is on. In that case the keys
                // ExtendRTSettable, ExtendRTReleasable, SettableCodes and ReleasableCodes must all
                // be present, or the indexer throws and the exception leaves through the finally
                // block.
                Configuration.LoadFeatureOptions(Constants.RTFeatures.LCOverrides_OnHoldCodes, Globals.Environment.AgentID, out dOpts, out bOverridden);
                if (bExtend == true)
                {
                    bExtendSet = (dOpts["ExtendRTSettable"] == "1"); //extend the set
                    bExtendRelease = (dOpts["ExtendRTReleasable"] == "1");//extend the release
                }

                // With the override off, both database column checks apply. With it on, a column
                // check applies only if its Extend option is "1"; otherwise only the explicit
                // lists count. Example: Enabled=1, ExtendRTSettable=0 and SettableCodes="5,7" make
                // only codes 5 and 7 settable.
                bool bChkSettable = (!bExtend || bExtendSet);  //extend the set
                bool bChkReleasable = (!bExtend || bExtendRelease);

                // These IDs are barred only from the AllowTechAssign branch of the query. A code
                // named in SettableCodes can still be flagged settable through the OR branch.
                string sExcludedFromSettable = "4";

                // When the AllowPreOrder option is anything other than "1", 2 is added, giving the
                // exclusion list "4,2".
                if (Configuration.GetOption(Constants.RTFeatures.ExtendedInventorySupport, "AllowPreOrder") != "1") 
                {
                    sExcludedFromSettable += "," + "2";
                }

                // Seeded with "0" so the IN lists are never empty. Example: SettableCodes "3,x,9"
                // becomes "0,3,9", because entries that do not parse are dropped without error.
                string sSettableExtended = "0";
                string sReleasableExtended = "0";
                if (bExtend)
                {
                    string[] sFlds = dOpts["SettableCodes"].Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < sFlds.Length; i++)
                    {
                        try
                        {
                            // Each entry is parsed and then re-appended from the int, so only
                            // integer text reaches the list, with the surrounding whitespace
                            // removed.
                            int iFld = int.Parse(sFlds[i]);
                            sSettableExtended += "," + iFld;
                        }
                        catch (Exception) { }
                    }

                    string[] sFldsRel = dOpts["ReleasableCodes"].Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < sFldsRel.Length; i++)
                    {
                        try
                        {
                            int iFldRel = int.Parse(sFldsRel[i]);
                            sReleasableExtended += "," + iFldRel;
                        }
                        catch (Exception) { }
                    }
                }

                SQLString sql = new SQLString();
                sql.Append(@"
SELECT h.OnHoldCodeID,
    h.OnHoldCode,
    h.Description,
    ISNULL(settableCodes.Settable, 0) [Settable],
    ISNULL(releasableCodes.Releasable, 0) [Releasable]
FROM SHOnHoldCodes h
    LEFT JOIN (
        SELECT OnHoldCodeID, 1 [Settable]
        FROM SHOnHoldCodes
        WHERE (AllowTechAssign = 1 AND [@CheckAllowTechAssign] = 1 AND OnHoldCodeID NOT IN ([@ExcludedFromSettable])) OR OnHoldCodeID IN ([@SettableExtended])
    ) settableCodes ON h.OnHoldCodeID = settableCodes.OnHoldCodeID
    LEFT JOIN (
        SELECT OnHoldCodeID, 1 [Releasable]
        FROM SHOnHoldCodes
        WHERE (AllowTechRelease = 1 AND [@CheckAllowTechRelease] = 1) OR OnHoldCodeID IN ([@ReleasableExtended])
    ) releasableCodes ON h.OnHoldCodeID = releasableCodes.OnHoldCodeID
WHERE h.Active = 1");
                // The IN placeholders receive the whole comma-separated lists built above, while
                // the two check flags go in as booleans.
                sql.addBool("@CheckAllowTechAssign", bChkSettable);
                sql.addPreparedString("@ExcludedFromSettable", sExcludedFromSettable);
                sql.addPreparedString("@SettableExtended", sSettableExtended);
                sql.addBool("@CheckAllowTechRelease", bChkReleasable);
                sql.addPreparedString("@ReleasableExtended", sReleasableExtended);

                // If the query reports failure, the list comes back empty rather than null.
                if (Connection.ExecuteSQLStringWithRs(sql, out rs))
                {
                    while (rs.HasMoreRecords())
                    {
                        eaHoldCodeType holdCode = new eaHoldCodeType();
                        holdCode.ID = rs.FieldValueInt("OnHoldCodeID");
                        holdCode.Code = rs.FieldValueString("OnHoldCode");
                        holdCode.Description = rs.FieldValueString("Description");
                        holdCode.Settable = rs.FieldValueBool("Settable");
                        holdCode.Releaseable = rs.FieldValueBool("Releasable");
                        lHoldCodes.Add(holdCode);
                        rs.MoveNext();
                    }
                }
            }
            finally
            {
                // Runs even when an exception is thrown, including when the query never ran and rs
                // is still null.
                Connection.CloseResults(rs);
            }

            return lHoldCodes;
        }

        /// <summary>
        /// Unlike the other loaders, this one always returns a non-null list. activeOnly adds the
        /// Active filter, and rows are ordered by DelayCode.
        /// </summary>
        public void LoadDelayCodes(out List<eaCodeType> DelayCodeList, bool activeOnly)
        {
            DelayCodeList = new List<eaCodeType>();

            SQLString sql = new SQLString();
            sql.Append(" SELECT " +
                        " d.DelayCodeID," +
                        " d.DelayCode," +
                        " d.Description," +
                        " d.Active " +
                    " FROM SCDelayCodes d ");

            // The WHERE clause must be appended before the ORDER BY below, which is why it is
            // added conditionally at this point.
            if (activeOnly) sql.Append(" WHERE d.Active=1 ");

            sql.Append(" ORDER BY d.DelayCode ");
            Results DelayCodes;
            if (Connection.ExecuteSQLStringWithRs(sql, out DelayCodes) == true)
            {
                while (DelayCodes.HasMoreRecords() == true)
                {
                    eaCodeType aCode = new eaCodeType();
                    aCode.ID = DelayCodes.FieldValueInt("DelayCodeID");
                    aCode.Code = DelayCodes.FieldValueString("DelayCode");
                    aCode.Description = DelayCodes.FieldValueString("Description");
                    DelayCodeList.Add(aCode);
                    DelayCodes.MoveNext();
                }
            }
            Connection.CloseResults(DelayCodes);
        }

        /// <summary>
        /// The list stays null when the query reports failure, so callers must handle null as well
        /// as empty.
        /// </summary>
        public void LoadIncompleteCodes(out List<eaCodeType> IncompleteCodeList)
        {
            IncompleteCodeList = null;

            SQLString sql = new SQLString();
            sql.Append(" SELECT " +
                        " i.IncompleteCodeID," +
                        " i.IncompleteCode," +
                        " i.Description," +
                        " i.Active " +
                    " FROM SCIncompleteCodes i " +
                " WHERE i.Active=[@Active] " +
                " ORDER BY i.IncompleteCode ");
            // Only active incomplete codes are loaded; the Active column is selected but not
            // copied into the result.
            sql.addBool("@Active", true);
            Results rs;
            if (Connection.ExecuteSQLStringWithRs(sql, out rs) == true)
            {
                IncompleteCodeList = new List<eaCodeType>();
                while (rs.HasMoreRecords() == true)
                {
                    eaCodeType aType = new eaCodeType();
                    aType.ID = rs.FieldValueInt("IncompleteCodeID");
                    aType.Code = rs.FieldValueString("IncompleteCode");
                    aType.Description = rs.FieldValueString("Description");
                    IncompleteCodeList.Add(aType);
                    rs.MoveNext();
                }
            }
            Connection.CloseResults(rs);
        }

        /// <summary>
        /// Follows the same pattern as LoadIncompleteCodes: active territories ordered by name,
        /// with a null list if the query fails.
        /// </summary>
        public void LoadTerritoryList(out List<eaCodeType> TerritoryList)
        {
            SQLString sql = new SQLString();
            TerritoryList = null;

            sql.Append(" SELECT " +
                        " t.TerritoryID," +
                        " t.Territory," +
                        " t.Description," +
                        " t.Active " +
                    " FROM SCTerritories t " +
                " WHERE t.Active=[@Active] " +
                " ORDER BY t.Territory ");
            sql.addBool("@Active", true);
            Results rs;
            if (Connection.ExecuteSQLStringWithRs(sql, out rs) == true)
            {
                TerritoryList = new List<eaCodeType>();
                while (rs.HasMoreRecords() == true)
                {
                    eaCodeType aType = new eaCodeType();
                    aType.ID = rs.FieldValueInt("TerritoryID");
                    aType.Code = rs.FieldValueString("Territory");
                    aType.Description = rs.FieldValueString("Description");
                    TerritoryList.Add(aType);
                    rs.MoveNext();
                }
            }
            Connection.CloseResults(rs);
        }

        /// <summary>
        /// Returns technicians whose technician row and agent row are both active. Code holds the
        /// agent number and Description the preferred full name. The list is null if the query
        /// fails.
        /// </summary>
        public void LoadTechList(out List<eaCodeType> TechnicianList)
        {
            TechnicianList = null;

            SQLString sql = new SQLString();
            sql.Append(" SELECT " +
                        " t.TechnicianID," +
                        " a.AgentNumber," +
                        " a.PrefFullName," +
                        " t.Active " +
                    " FROM SCTechnicians t " +
                " INNER JOIN SHAgents a ON t.TechnicianID = a.AgentID ");
            // A single @Active parameter serves both active filters.
            sql.Append(" WHERE t.Active=[@Active] AND a.Active=[@Active] ");
            sql.addBool("@Active", true);
            sql.Append(" ORDER BY a.PrefFullName ");
            Results rs;
            if (Connection.ExecuteSQLStringWithRs(sql, out rs) == true)
            {
                TechnicianList = new List<eaCodeType>();
                while (rs.HasMoreRecords() == true)
                {
                    eaCodeType aType = new eaCodeType();
                    aType.ID = rs.FieldValueInt("TechnicianID");
                    aType.Code = rs.FieldValueString("AgentNumber");
                    aType.Description = rs.FieldValueString("PrefFullName");
                    TechnicianList.Add(aType);
                    rs.MoveNext();
                }
            }
            Connection.CloseResults(rs);
        }

        /// <summary>
        /// A nonzero equipment ID takes precedence, so the customer is then ignored even if the
        /// equipment has no technician. Example: equipmentID=0 and customerID=15 give customer 15's
        /// TechnicianID, and both zero gives 0.
        /// </summary>
        public int GetDefaultTechnicianID(int equipmentID, int customerID)
        {
            int defaultTechnicianID = 0;
            if (equipmentID != 0)
            {
                SQLString sql = new SQLString(@"
SELECT e.TechnicianID
FROM SCEquipments e
WHERE e.EquipmentID = [@EquipmentID]");
                sql.addInt("@EquipmentID", equipmentID);
                defaultTechnicianID = Connection.GetSingleDBValueNZInt(sql.getSQLString());
            }
            else if (customerID != 0)
            {
                SQLString sql = new SQLString(@"
SELECT c.TechnicianID
FROM ARCustomers c
WHERE c.CustomerID = [@CustomerID]");
                sql.addInt("@CustomerID", customerID);
                defaultTechnicianID = Connection.GetSingleDBValueNZInt(sql.getSQLString());
            }

            return defaultTechnicianID;
        }

        /// <summary>
        /// Works in two passes. First a T-SQL batch concatenates candidate technician IDs into one
        /// comma-terminated string. Then active technicians in that ID set are loaded. bIncludeMe
        /// controls whether the current agent is added to or excluded from the final result.
        /// </summary>
        public void GetReassignableTechs(out List<eaCodeType> Technicians, bool bIncludeMe, Constants.ReassignmentMode enmMode)
        {
            Technicians = new List<eaCodeType>();
            SQLString sql = new SQLString();
            // The leading SELECT NULL row gives the derived table its first branch, so each
            // appended branch can end in UNION and the final SELECT closes the list.
            sql.Append("DECLARE @TechIDs VARCHAR(8000) SELECT @TechIDs = COALESCE(@TechIDs,'') + CAST(TechnicianID AS VARCHAR) + ',' FROM (SELECT NULL [TechnicianID] UNION ");

            // The option value is lower-cased. Empty adds nothing. "unassigned" adds the
            // registry's unassigned technician. "team" also adds technicians whose agents share
            // the current agent's manager or report to the current agent. "all" adds every
            // technician. Any other value is treated as a literal list of IDs.
            string TechIDs = Configuration.GetOption(Constants.RTFeatures.AllowCallReassignment, "TechIDs").ToLower();
            switch (TechIDs)
            {
                case "":
                    {
                        TechIDs = "";
                        break;
                    }
                case "unassigned":
                    TechIDs = "";
                    sql.Append("SELECT CONVERT(INT, Value) FROM CoRegValues WHERE Name LIKE 'UnassignedTech' UNION");
                    break;
                case "team":
                    TechIDs = "";
                    // get direct reports
                    sql.Append("SELECT TechnicianID FROM SHAgents me INNER JOIN SHAgents a ON me.ManagerID = a.ManagerID OR me.AgentID = a.ManagerID INNER JOIN SCTechnicians t ON a.AgentID = t.TechnicianID WHERE me.AgentID = " + Globals.Environment.AgentID.ToString() + " UNION");
                    sql.Append("SELECT CONVERT(INT, Value) FROM CoRegValues WHERE Name LIKE 'UnassignedTech' UNION");
                    break;
                case "all":
                    TechIDs = "";
                    sql.Append("SELECT TechnicianID FROM SCTechnicians UNION");
                    sql.Append("SELECT CONVERT(INT, Value) FROM CoRegValues WHERE Name LIKE 'UnassignedTech' UNION");
                    break;
                default:
                    // Normalizes to exactly one trailing comma, so "5,8" and "5,8," both become
                    // "5,8,", ready to prepend to the query's list.
                    TechIDs = TechIDs.TrimEnd(",".ToCharArray()) + ",";
                    break;
            }


            string sAgentID = "";
            if (Configuration.GetOption(Constants.RTFeatures.AllowCallReassignment, "AllowGroupReassignment") == "1")
            {
                // When group reassignment is enabled, agents sharing queues with the current agent
                // for this mode are added, each followed by a comma.
                List<Configuration.QueueDetails> qInfo = Configuration.GetSharedQueues(Globals.Environment.AgentID, enmMode);
                for (int i = 0; i < qInfo.Count; i++) sAgentID += qInfo[i].AgentID.ToString() + ",";
            }

            // The current agent is always included at this stage; bIncludeMe decides later whether
            // it stays.
            sql.Append("SELECT TechnicianID FROM SCTechnicians WHERE TechnicianID IN (" + sAgentID + Globals.Environment.AgentID.ToString() + ")");
            sql.Append(") AS tmp SELECT @TechIDs");

            // Example: a literal "5,8," plus the query result "12,3," gives "5,8,12,3,". If both
            // parts are empty, the method returns an empty list without a second query.
            string sPTIDs = TechIDs + Connection.GetSingleDBValueString(sql.getSQLString());
            if (sPTIDs.Length > 0)
            {
                // Removes the final comma so the split yields only IDs.
                sPTIDs = sPTIDs.Substring(0, sPTIDs.Length - 1);

                List<int> alIDs = new List<int>();
                if (!string.IsNullOrEmpty(sPTIDs))
                {
                    try
                    {
                        string[] sFlds = sPTIDs.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        // A value that does not convert ends the loop there, keeping only the IDs
                        // parsed before it.
                        for (int i = 0; i < sFlds.Length; i++) alIDs.Add(Convert.ToInt32(sFlds[i]));
                    }
                    catch (Exception) { }
                }

                sPTIDs = "";
                for (int i = 0; i < alIDs.Count; i++) sPTIDs += "," + alIDs[i].ToString();
                // Rebuilt from integers only. With none, it falls back to "0" so the IN clause
                // still has a value.
                sPTIDs = sPTIDs.Length > 0 ? sPTIDs.Substring(1) : "0";

                sql = new SQLString();
                sql.Append(" SELECT " +
                            " t.TechnicianID," +
                            " a.AgentNumber," +
                            " a.PrefFullName," +
                            " t.Active " +
                        " FROM SCTechnicians t " +
                    " INNER JOIN SHAgents a ON t.TechnicianID = a.AgentID ");
                sql.Append(" WHERE t.Active=[@Active] AND a.Active=[@Active] ");
                sql.addBool("@Active", true);
                sql.Append(" AND (t.TechnicianID IN ([@TechIDs]) ");
                // The parentheses opened above close here. Including me gives "in list OR me", and
                // excluding gives "in list AND not me". Example: list "5,12", current agent 12 and
                // bIncludeMe false return only technician 5.
                if (bIncludeMe) sql.Append(" OR t.TechnicianID = [@MyID])");
                else sql.Append(" AND t.TechnicianID <> [@MyID])");
                sql.addInt("@MyID", Globals.Environment.AgentID);
                sql.Append(" ORDER BY a.PrefFullName");

                sql.addPreparedString("@TechIDs", sPTIDs);

                Results rs;
                if (Connection.ExecuteSQLStringWithRs(sql, out rs) == true)
                {
                    while (rs.HasMoreRecords() == true)
                    {
                        eaCodeType aType = new eaCodeType();
                        aType.ID = rs.FieldValueInt("TechnicianID");
                        aType.Code = rs.FieldValueString("AgentNumber");
                        aType.Description = rs.FieldValueString("PrefFullName");
                        Technicians.Add(aType);
                        rs.MoveNext();
                    }
                }
                Connection.CloseResults(rs);
            }
        }

        /// <summary>
        /// Returns the active technician named by the UnassignedTech registry value, plus the
        /// current agent when bIncludeMe is true. The list is always non-null and may be empty.
        /// </summary>
        public void GetUnassignedTech(out List<eaCodeType> Technician, bool bIncludeMe)
        {
            Technician = new List<eaCodeType>();
            SQLString sql = new SQLString();
            sql.Append(" SELECT " +
                        " t.TechnicianID," +
                        " a.AgentNumber," +
                        " a.PrefFullName," +
                        " t.Active " +
                    " FROM SCTechnicians t " +
                " INNER JOIN SHAgents a ON t.TechnicianID = a.AgentID ");
            sql.Append(" WHERE t.Active=[@Active] AND a.Active=[@Active] ");
            sql.addBool("@Active", true);
            // When the registry value is missing, COALESCE substitutes 0 as the technician ID
            // compared.
            sql.Append(" AND (t.TechnicianID = (SELECT COALESCE((SELECT Value from CoRegValues WHERE KeyID='12' AND Name ='UnassignedTech'), 0 ) [UnassignedTechnicianID]) ");

            if (bIncludeMe == true)
            {
                sql.Append(" OR t.TechnicianID = [@MyID])");
                // @MyID is bound only in this branch because only this branch uses it.
                sql.addInt("@MyID", Globals.Environment.AgentID);
            }
            else
            {
                sql.Append(" )");
            }
            sql.Append(" ORDER BY a.PrefFullName");

            Results rs;
            if (Connection.ExecuteSQLStringWithRs(sql, out rs) == true)
            {
                while (rs.HasMoreRecords() == true)
                {
                    eaCodeType aType = new eaCodeType();
                    aType.ID = rs.FieldValueInt("TechnicianID");
                    aType.Code = rs.FieldValueString("AgentNumber");
                    aType.Description = rs.FieldValueString("PrefFullName");
                    Technician.Add(aType);
                    rs.MoveNext();
                }
            }
            Connection.CloseResults(rs);
        }

        /// <summary>
        /// Returns the raw DataSet instead of objects. It lists other active technicians, excluding
        /// the current agent and the unassigned technician, whose bin holds the item and whose
        /// warehouse's StandardQty minus Allocated is positive.
        /// </summary>
        public void LoadTechSwapList(int iItemID, out DataSet TechnicianList)
        {
            TechnicianList = null;

            SQLString sql = new SQLString();
            // The LEFT JOIN to calls with status 'D' fills CurrentCall and CurrentCallAddress, or
            // blanks if there is none. DISTINCT covers the whole row, so a technician with several
            // such calls appears once per call.
            sql.Append(" SELECT " +
                        " DISTINCT t.TechnicianID," +
                        " a.AgentNumber," +
                        " a.PrefFullName," +
                        " t.Active," +
                        " inv.Quantity," +
                        " COALESCE(c.CallNumber, '') [CurrentCall], " +
                        " COALESCE(c.AddressStreet + ' ' + c.AddressCity, '') [CurrentCallAddress], " +
                        " a.WorkPhone " +
                    " FROM SCTechnicians t " +
                " INNER JOIN SHAgents a ON t.TechnicianID = a.AgentID " +
                " INNER JOIN ICInventory inv ON t.BinID = inv.BinID AND t.WarehouseID = inv.WarehouseID AND inv.ItemID=[@ItemID] " +
                " INNER JOIN ICItemWarehouses w ON inv.WarehouseID = w.WarehouseID AND inv.ItemID = w.ItemID " +
                " LEFT JOIN SCCalls c ON c.TechnicianID = t.TechnicianID AND c.Status = 'D' ");
            sql.Append(" WHERE t.Active=[@Active] AND a.Active=[@Active] " +
                " AND (t.TechnicianID <> (SELECT COALESCE((SELECT Value from CoRegValues WHERE KeyID='12' AND Name ='UnassignedTech'), 0 ) [UnassignedTechnicianID])) " +
                " AND (w.StandardQty-w.Allocated)>0 " +
                " AND t.TechnicianID <> [@MyID] " +
                " ORDER BY a.PrefFullName ");
            sql.addInt("@ItemID", iItemID);
            sql.addBool("@Active", true);
            sql.addInt("@MyID", Globals.Environment.AgentID);

            Results rs;
            // The success flag is ignored, and the underlying DataSet is passed straight to the
            // caller.
            Connection.ExecuteSQLStringWithRs(sql, out rs);

            TechnicianList = rs._InternalRs;
        }

        /// <summary>
        /// Lists every call status type ordered by Type, with no active filter. The list is null if
        /// the query fails.
        /// </summary>
        public void LoadStatusList(out List<eaCodeType> StatusList)
        {
            SQLString sql = new SQLString();
            StatusList = null;

            sql.Append(" SELECT " +
                        " t.TypeID," +
                        " t.Type," +
                        " t.Description " +
                    " FROM SCCallStatusTypes t " +
                " ORDER BY t.Type ");
            Results rs;
            if (Connection.ExecuteSQLStringWithRs(sql, out rs) == true)
            {
                StatusList = new List<eaCodeType>();
                while (rs.HasMoreRecords() == true)
                {
                    eaCodeType aType = new eaCodeType();
                    aType.ID = rs.FieldValueInt("TypeID");
                    aType.Code = rs.FieldValueString("Type");
                    aType.Description = rs.FieldValueString("Description");
                    StatusList.Add(aType);
                    rs.MoveNext();
                }
            }
            Connection.CloseResults(rs);
        }

        /// <summary>
        /// RT_LoadCallHistoryList is called with at most 10 calls and 0 for the month limit. Its
        /// first four result tables are calls, problem codes, repair codes and materials, all keyed
        /// by CallID.
        /// </summary>
        public void LoadCallHistory(int iReferentCallID, string mode, out List<CallHistory> CallHistoryList)
        {
            CallHistoryList = new List<CallHistory>();
            Command historyCommand = new Command();
            historyCommand.SetProcedure("RT_LoadCallHistoryList");
            historyCommand.AddInt("@vi_ReferentCallID", iReferentCallID);
            historyCommand.AddString("@vs_HistoryMode", mode);
            historyCommand.AddInt("@vi_MaxCallsToShow", 10);
            historyCommand.AddInt("@vi_MaxMonthsToShow", 0);

            Results rs;
            if (Connection.ExecuteCommandWithRs(historyCommand, out rs) == true)
            {
                DataSet ds = rs._InternalRs;
                // The relations are created with constraints off, so child rows whose CallID has
                // no call row do not raise errors. GetChildRows then collects each call's
                // children.
                DataRelation resprobs = ds.Relations.Add("ProblemCodes", ds.Tables[0].Columns["CallID"], ds.Tables[1].Columns["CallID"], false);
                DataRelation resrepairs = ds.Relations.Add("RepairCodes", ds.Tables[0].Columns["CallID"], ds.Tables[2].Columns["CallID"], false);
                DataRelation resItems = ds.Relations.Add("Materials", ds.Tables[0].Columns["CallID"], ds.Tables[3].Columns["CallID"], false);

                foreach (DataRow callrow in ds.Tables[0].Rows)
                {
                    CallHistory item = new CallHistory();
                    // CallDate and CallID are cast directly, so these columns must not be DBNull.
                    // CallTypeID and EquipmentID go through NZInt instead.
                    item.CallDate = (DateTime)callrow["CallDate"];
                    item.CallID = (int)callrow["CallID"];
                    item.CallTypeID = Utils.NZInt(callrow["CallTypeID"]);
                    item.CallType = callrow["CallType"].ToString();
                    item.Status = callrow["Status"].ToString();
                    item.Description = callrow["Description"].ToString();
                    item.EquipmentID = Utils.NZInt(callrow["EquipmentID"]);
                    item.MeterType = callrow["MeterType"].ToString();
                    // A null meter shows as blank. Otherwise the "0" format prints the value
                    // without decimals, rounding, so 1234.6 becomes "1235".
                    if (callrow["MeterDisplay"] == System.DBNull.Value)
                        item.MeterDisplay = "";
                    else
                        item.MeterDisplay = ((decimal)callrow["MeterDisplay"]).ToString("0");
                    item.Technician = callrow["Technician"].ToString();
                    item.Remarks = callrow["Remarks"].ToString();
                    item.CallNumber = callrow["CallNumber"].ToString();
                    item.LocationName = callrow["LocationName"].ToString();
                    item.ProblemCodeList = "";
                    item.RepairCodeList = "";
                    item.MaterialList = "";
                    // A row with CallID 0 keeps empty problem, repair and material lists.
                    if (item.CallID != 0)
                    {
                        foreach (DataRow codechild in callrow.GetChildRows(resprobs))
                        {
                            // Each code is followed by a comma, and the trailing comma is removed
                            // afterwards, so children "A" and "B" yield "A,B".
                            item.ProblemCodeList += codechild["ProblemCode"] + ",";
                        }
                        if (item.ProblemCodeList.Length > 0)
                            item.ProblemCodeList = item.ProblemCodeList.Substring(0, item.ProblemCodeList.Length - 1);

                        foreach (DataRow codechild in callrow.GetChildRows(resrepairs))
                        {
                            item.RepairCodeList += codechild["RepairCode"] + ",";
                        }
                        if (item.RepairCodeList.Length > 0)
                            item.RepairCodeList = item.RepairCodeList.Substring(0, item.RepairCodeList.Length - 1);

                        foreach (DataRow materialRow in callrow.GetChildRows(resItems))
                        {
                            item.MaterialList += materialRow["Item"] + ",";
                        }
                        if (item.MaterialList.Length > 0)
                            item.MaterialList = item.MaterialList.Substring(0, item.MaterialList.Length - 1);
                    }
                    CallHistoryList.Add(item);
                }
            }
            Connection.CloseResults(rs);
        }

        public void LoadCallsByFilter(DateTime dtBeginServiceDate, DateTime dtEndServiceDate, string optsTech, string optsTerritory, string optsStatus, string optsCustomer, string optsServiceableEntity, out DataSet dsCalls)
        {
            // Forwards to the fuller overload, passing false and an empty string list as its last
            // two arguments.
            LoadCallsByFilter(dtBeginServiceDate, dtEndServiceDate, optsTech, optsTerritory, optsStatus, optsCustomer, optsServiceableEntity, out dsCalls, false, new List<string>());
        }
        
    }
}
