/*
 * Builds and runs the SQL that lists service calls for a board or search screen, and writes
 * changes to a single call: its problem and repair codes, equipment, serviceable entity, meters,
 * miscellaneous charge and remarks. The list query is assembled as text. A shared column-and-join
 * body is built first, filter joins are appended to it, and a separately collected WHERE clause is
 * added last. The result is then wrapped either in one sorted SELECT or in a batch of several
 * board SELECTs. The update methods reach the database through Connection, stored procedures or
 * Synch_ objects, and take the acting agent and user from Globals.Environment.
 * LoadStandardAdjustment computes a signed charge from the customer's adjustment settings, and
 * LoadCallDetails fills a Call through a fixed sequence of loaders.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Text.RegularExpressions;
using DG.DB;
using DG.DB.Utils;
using RT.Localization;
using prirorel.RemoteTechObj;
using prirorel.SynchObjects;

namespace prirorel.ServerBLObjects
{
    public partial class SBL_Call
    {
        /// <summary>
        /// Fills dsCalls with the calls that match every non-empty filter argument. When bBoardList
        /// is true and the call-order feature is enabled, the result is a batch of separate
        /// SELECTs, one per board section. Otherwise it is a single query sorted by the caller's
        /// columns or by status and date. A filter value that is not recognised throws
        /// ApplicationException, except optsCustomer and optsServiceableEntity, which are ignored
        /// when they cannot be used.
        /// </summary>
        public void LoadCallsByFilter(DateTime dtBeginServiceDate, DateTime dtEndServiceDate, string optsTech,     string optsTerritory, string optsStatus, string optsCustomer, string optsServiceableEntity, out DataSet dsCalls, bool bBoardList, List<string> lstSortColumns)
        {
            SQLString oOrderByString = new SQLString();
            SQLString oDispatchedString = new SQLString();
            SQLString oScheduledString = new SQLString();
            SQLString oOnHoldString = new SQLString();
            SQLString oSQL = new SQLString();
            SQLString whereClause = new SQLString();
            Results oResults;
            // These board options stay false or 0 unless bBoardList is set and the
            // SortCallsByCallOrder feature is enabled, so a non-board call always takes the
            // single-query path.
            bool bDispatchedWarn = false;
            int iDispatchedWarnLimit = 0;
            bool bScheduledWarn = false;
            bool bOnHoldWarn = false;
            bool bReleasableOnHoldWarn = false;
            string itemColumn, locationColumn;

            if (bBoardList)
            {
                bDispatchedWarn = Globals.Configuration.GetOption(Globals.Constants.RTFeatures.SortCallsByCallOrder, "Enabled") == "1";
                if (bDispatchedWarn)
                {
                    Dictionary<string, string> dicOpts;
                    bool bOverridden;
                    // The per-agent options are read with the dictionary indexer, so all four keys
                    // must be present. If VisibleCallsLimit is not numeric, TryParse leaves the
                    // limit at 0, which later means no TOP.
                    Globals.Configuration.LoadFeatureOptions(Globals.Constants.RTFeatures.SortCallsByCallOrder, Globals.Environment.AgentID, out dicOpts, out bOverridden);
                    Int32.TryParse(dicOpts["VisibleCallsLimit"], out iDispatchedWarnLimit);
                    bScheduledWarn = (dicOpts["ShowScheduledSeparately"] == "1");
                    bOnHoldWarn = (dicOpts["ShowOnHoldCalls"] == "1");
                    bReleasableOnHoldWarn = (dicOpts["ShowOnlyReleasableOnHold"] == "1");
                }
            }

            // These column names are formatted into the ICItems (si) and location ARCustomers
            // (loc) joins below as {0} and {1}.
            itemColumn = "c.ItemID";
            locationColumn = "c.LocationID";            

            // The body has no SELECT keyword, so the same text can be prefixed with "SELECT
            // DISTINCT" or "SELECT DISTINCT TOP n". StatusOrder gives D=0, S and P=1, H=2, CMP=3,
            // C=4, OKB=5, I=6 and anything else 7. DateSort counts minutes until EstStartDate for
            // D, S, P and H calls, and minutes since CloseDate for the rest.
            oSQL.Append(string.Format(@"
c.CallID,
c.CallNumber,
w.WorkOrderNumber,
c.Description,
c.Caller,
c.Date [CallDate],
c.ReqDate [DueDate],
c.EstStartDate,
c.CallOrder,
p.Priority,
p.Rank [PriorityRank],
c.AddressStreet + ', ' + c.AddressCity [FullAddress],
LTRIM(RTRIM(c.Status)) [Status],
c.OnHoldCodeID,
h.OnHoldCode [OnHoldCodeDescription],
c.TechnicianID,
a.PrefFullName,
e.SerialNumber,
e.Location,
e.OfficeOpen,
e.OfficeClose,
ct.CallType,
mk.Make + '-' + md.Model [MakeModel],
md.Model,
mk.Make,
(CASE c.Status
    WHEN 'D' THEN 0
    WHEN 'S' THEN 1 WHEN 'P' THEN 1
    WHEN 'H' THEN 2
    WHEN 'CMP' THEN 3
    WHEN 'C' THEN 4
    WHEN 'OKB' THEN 5
    WHEN 'I' THEN 6
    ELSE 7 END) [StatusOrder],
(CASE WHEN c.Status IN ('D','S','P','H') THEN DATEDIFF(MINUTE, GETDATE(), c.EstStartDate) ELSE DATEDIFF(MINUTE, c.CloseDate, GETDATE()) END) [DateSort],
(CASE WHEN c.Status IN ('D','S','P','H') THEN NULL ELSE c.CloseDate END) [CloseDate],
CONVERT( VARCHAR, c.Notes) [Notes],
concode.ContractCode,
bc.BillCode,
cu.CustomerNumber [CustomerNumber],
cu.CustomerName [CustomerName],
loc.CustomerNumber [LocationNumber],
loc.CustomerName [LocationName],
COALESCE(e.EquipmentNumber, si.Item, c.EquipDescription) [EquipmentItem],
COALESCE(eqitem.Description, si.Description, '') [EquipmentItemDescription]
FROM SCCalls c
    INNER JOIN ARCustomers cu ON cu.CustomerID = c.CustomerID
    INNER JOIN SCTechnicians t ON t.TechnicianID = c.TechnicianID
    INNER JOIN SHAgents a ON t.TechnicianID = a.AgentID
    INNER JOIN SCCallStatusTypes st ON st.Type = c.Status
    INNER JOIN SCCallTypes ct ON ct.CallTypeID = c.CallTypeID
    INNER JOIN SCPriorities p ON c.PriorityID = p.PriorityID
    INNER JOIN SCWorkOrders w ON w.WorkOrderID = c.WorkOrderID
    LEFT JOIN SHOnHoldCodes h ON c.Status = 'H' AND h.OnHoldCodeID = c.OnHoldCodeID
    LEFT JOIN SCEquipments e ON e.EquipmentID = c.EquipmentID
    LEFT JOIN ICItems eqitem ON e.ItemID = eqitem.ItemID
    LEFT JOIN ICItems si ON si.ItemID = {0}
    LEFT JOIN ICModels md ON md.ModelID = ISNULL(e.ModelID, si.ModelID)
    LEFT JOIN ICMakes mk ON mk.MakeID = md.MakeID
    INNER JOIN ARCustomers loc ON loc.CustomerID = {1}
    LEFT JOIN SCContracts con ON c.ContractID = con.ContractID
    LEFT JOIN SCContractCodes concode ON con.ContractCodeID = concode.ContractCodeID
    LEFT JOIN SCBillCodes bc ON c.BillCodeID = bc.BillCodeID
    LEFT JOIN SCCallTechnicians calltechs ON c.CallID = calltechs.CallID AND calltechs.Assist = 1
", itemColumn, locationColumn));

            // Starting with "1 = 1" lets every later filter begin with AND, whichever of them are
            // present.
            whereClause.Append(" WHERE 1 = 1 ");

            // The range is applied only if at least one bound differs from the SqlDateTime limits.
            // A call matches on CloseDate, or, when CloseDate is null, on CreateDate.
            if (dtBeginServiceDate != SqlDateTime.MinValue.Value || dtEndServiceDate != SqlDateTime.MaxValue.Value)
            {
                whereClause.Append(" AND (c.CloseDate BETWEEN [@StartTime] AND [@EndTime] OR (c.CloseDate IS NULL AND c.CreateDate BETWEEN [@StartTime] AND [@EndTime])) ");
                whereClause.addDateTime("@StartTime", dtBeginServiceDate);
                whereClause.addDateTime("@EndTime", dtEndServiceDate);
            }

            int iTechId;

            // A numeric value filters to that technician. Any other value is treated as a named
            // scope that adds an INNER JOIN to oSQL rather than a WHERE condition.
            if (!string.IsNullOrWhiteSpace(optsTech))
            {
                if (int.TryParse(optsTech, out iTechId))
                {
                    whereClause.Append(" AND (c.TechnicianID = [@TechnicianID]");
                    // With ShowDetWithRlp enabled on a board list, calls where the technician is
                    // an assisting technician (the calltechs join with Assist = 1) also match.
                    if (bBoardList && Globals.Configuration.GetOption(Globals.Constants.RTFeatures.ShowDetWithRlp, "Enabled") == "1")
                    {
                        whereClause.Append(" OR calltechs.TechnicianID = [@TechnicianID]");
                    }
                    whereClause.Append(") ");
                    whereClause.addInt("@TechnicianID", iTechId);
                }
                else
                {
                    bool bGroupBasedFilter = false;
                    switch (optsTech)
                    {
                        case "MT":

                            // Keeps calls whose technician shares a manager with the current
                            // agent, is the current agent, or is managed by the current agent. The
                            // last two conditions do not restrict m, so one call can repeat across
                            // m rows. The later SELECT DISTINCT collapses those repeats.
                            oSQL.Append(" INNER JOIN SHAgents m ON (m.AgentID = [@TechnicianID] AND m.ManagerID = a.ManagerID) OR (a.AgentID = [@TechnicianID]) or (a.ManagerID = [@TechnicianID]) ");
                            oSQL.addInt("@TechnicianID", Globals.Environment.AgentID);

                            break;

                        case "MG":

                            bGroupBasedFilter = true;
                            // Limits calls to technicians who share any group with the current
                            // agent and have RTVisible = 1.
                            oSQL.Append(@"
INNER JOIN (
    SELECT gm.AgentID
    FROM rsm.GroupMembers gm
    INNER JOIN rsm.GroupMembers mygroups ON gm.GroupID = mygroups.GroupID
    WHERE mygroups.AgentID = [@MyAgentID]
        AND gm.RTVisible = 1
) AS queues ON c.TechnicianID = queues.AgentID");
                            oSQL.addInt("@MyAgentID", Globals.Environment.AgentID);
                            break;

                        case "MRG":

                            bGroupBasedFilter = true;
                            // Limits calls to visible members of groups related to the agent's
                            // groups, excluding any group the agent belongs to.
                            oSQL.Append(@"
INNER JOIN (
    SELECT gm.AgentID
    FROM rsm.GroupMembers gm
    INNER JOIN rsm.GroupRelations gr ON gm.GroupID = gr.RelatedGroupID
    INNER JOIN rsm.GroupMembers mygroups ON gr.GroupID = mygroups.GroupID
    WHERE mygroups.AgentID = [@MyAgentID] AND gm.GroupID NOT IN (SELECT GroupID FROM rsm.GroupMembers WHERE AgentID = [@MyAgentID])
        AND gm.RTVisible = 1
) AS queues ON c.TechnicianID = queues.AgentID");
                            oSQL.addInt("@MyAgentID", Globals.Environment.AgentID);
                            break;

                        case "PULL":

                            bGroupBasedFilter = true;
                            // Own-group members plus visible members of related groups whose
                            // relation has CanPull = 1. The UNION removes duplicate agent IDs.
                            oSQL.Append(@"
INNER JOIN (
    SELECT gm.AgentID
    FROM rsm.GroupMembers gm
    INNER JOIN rsm.GroupMembers mygroups ON gm.GroupID = mygroups.GroupID
    WHERE mygroups.AgentID = [@MyAgentID]
        AND gm.RTVisible = 1
    UNION
    SELECT gm.AgentID
    FROM rsm.GroupMembers gm
    INNER JOIN rsm.GroupRelations gr ON gm.GroupID = gr.RelatedGroupID AND gr.CanPull = 1
    INNER JOIN rsm.GroupMembers mygroups ON gr.GroupID = mygroups.GroupID
    WHERE mygroups.AgentID = [@MyAgentID]
        AND gm.RTVisible = 1
) AS queues ON c.TechnicianID = queues.AgentID");
                            oSQL.addInt("@MyAgentID", Globals.Environment.AgentID);
                            break;

                        case "PUSH":

                            bGroupBasedFilter = true;
                            // Same shape as PULL, but the related groups are taken through
                            // relations with CanPush = 1.
                            oSQL.Append(@"
INNER JOIN (
    SELECT gm.AgentID
    FROM rsm.GroupMembers gm
    INNER JOIN rsm.GroupMembers mygroups ON gm.GroupID = mygroups.GroupID
    WHERE mygroups.AgentID = [@MyAgentID]
        AND gm.RTVisible = 1
    UNION
    SELECT gm.AgentID
    FROM rsm.GroupMembers gm
    INNER JOIN rsm.GroupRelations gr ON gm.GroupID = gr.RelatedGroupID AND gr.CanPush = 1
    INNER JOIN rsm.GroupMembers mygroups ON gr.GroupID = mygroups.GroupID
    WHERE mygroups.AgentID = [@MyAgentID]
        AND gm.RTVisible = 1
) AS queues ON c.TechnicianID = queues.AgentID");
                            oSQL.addInt("@MyAgentID", Globals.Environment.AgentID);
                            break;

                        // ALL adds no restriction.
                        case "ALL":

                            break;

                        default:

                            throw new ApplicationException(string.Format(Strings.INVALID_FILTER_INPUT_FOR_OPTS_TECH, optsTech));
                            
                    }

                    // The MG, MRG, PULL and PUSH scopes are rejected unless the AllowGroupView
                    // feature is enabled. The exception is thrown after the join text was
                    // appended, so that text is never executed.
                    if (bGroupBasedFilter && Globals.Configuration.GetOption(Globals.Constants.RTFeatures.AllowGroupView, "Enabled") != "1")
                    {
                        throw new ApplicationException(string.Format(Strings.INVALID_FILTER_INPUT_FOR_OPTS_TECH, optsTech));
                    }
                }
            }

            int iTerrId;

            if (!string.IsNullOrWhiteSpace(optsTerritory))
            {
                // A numeric territory filters by the technician's TerritoryID. "A" adds nothing,
                // and "T" joins to keep calls whose technician is in the current agent's
                // territory.
                if (int.TryParse(optsTerritory, out iTerrId))
                {
                    whereClause.Append(" AND t.TerritoryID = [@TerritoryID] ");
                    whereClause.addInt("@TerritoryID", iTerrId);
                }
                else if (optsTerritory == "A")
                {

                }
                else if (optsTerritory == "T")
                {
                    oSQL.Append(" INNER JOIN SCTechnicians t2 ON t2.TerritoryID = t.TerritoryID AND t2.TechnicianID = [@TechnicianID] ");
                    oSQL.addInt("@TechnicianID", Globals.Environment.AgentID);
                }
                else
                {
                    throw new ApplicationException(string.Format(Strings.INVALID_FILTER_INPUT_FOR_OPTS_TERRITORY, optsTerritory));
                }
            }

            if (!string.IsNullOrWhiteSpace(optsStatus))
            {
                // Matching is case-insensitive through ToUpper. "O" expands to P, S, D and H, "CL"
                // to C, CMP, OKB and I, and a single code is passed as a parameter. "X" is
                // accepted here and sorts with StatusOrder 7.
                switch (optsStatus.ToUpper())
                {
                    case "A":
                        break;
                    case "O":
                        whereClause.Append(" AND c.Status IN ('P', 'S', 'D', 'H') ");
                        break;
                    case "CL":
                        whereClause.Append(" AND c.Status IN ('C', 'CMP', 'OKB', 'I') ");
                        break;
                    case "D":
                    case "S":
                    case "P":
                    case "H":
                    case "CMP":
                    case "C":
                    case "OKB":
                    case "I":
                    case "X":
                        whereClause.Append(" AND c.Status = [@CallStatus] ");
                        whereClause.addString("@CallStatus", optsStatus.ToUpper());
                        break;
                    default:
                        throw new ApplicationException(string.Format(Strings.INVALID_FILTER_INPUT_FOR_OPTS_STATUS, optsStatus));
                }
            }

            int iCustomerID;

            // The customer filter applies to the location customer (loc), not the billing customer
            // (cu). A non-numeric value is silently ignored.
            if (!string.IsNullOrWhiteSpace(optsCustomer) && int.TryParse(optsCustomer, out iCustomerID))
            {
                whereClause.Append(" AND loc.CustomerID = [@LocationID] ");
                whereClause.addInt("@LocationID", iCustomerID);
            }

            // The first three characters select the entity kind and the rest is the ID. For
            // example, "eq-42" filters to EquipmentID 42 and "si-7" to item 7. "unk" keeps calls
            // with neither, and any other prefix adds no filter.
            if (!string.IsNullOrWhiteSpace(optsServiceableEntity) && optsServiceableEntity.Length >= 3)
            {
                string entityType = optsServiceableEntity.Substring(0, 3);
                int entityID;
                // The TryParse result is not checked, so a non-numeric suffix leaves entityID at
                // 0. For "unk", the suffix is not used at all.
                int.TryParse(optsServiceableEntity.Substring(3), out entityID);

                switch (entityType)
                {
                    case "eq-":
                        whereClause.Append(" AND e.EquipmentID = [@EquipmentID] ");
                        whereClause.addInt("@EquipmentID", entityID);
                        break;
                    case "si-":
                        whereClause.Append(" AND si.ItemID = [@ItemID] ");
                        whereClause.addInt("@ItemID", entityID);
                        break;
                    case "unk":
                        whereClause.Append(" AND e.EquipmentID IS NULL AND si.ItemID IS NULL ");
                        break;
                }
            }

            // The WHERE clause was kept separate so it lands after every filter join appended to
            // oSQL above, since those joins must precede WHERE.
            oSQL.Append(whereClause.getSQLString());

            // The board path emits up to four SELECTs in one batch: dispatched, scheduled,
            // rerouted and on-hold, each present only when its option built it.
            if (bBoardList & bDispatchedWarn)
            {
                SQLString oAfterReroutedString = new SQLString();
                if (Globals.Configuration.GetOption(Globals.Constants.RTFeatures.ShowDetWithRlp, "Enabled") == "1")
                {
                    // The rerouted query is taken before the line below narrows oSQL to the
                    // agent's own calls. It therefore holds only calls owned by other technicians,
                    // which reach this list through the assist join.
                    oAfterReroutedString.Append(" SELECT DISTINCT " + oSQL.getSQLString() + " AND c.TechnicianID <> [@TechnicianID] ORDER BY CallOrder ASC ");                    
                    oAfterReroutedString.addInt("@TechnicianID", Globals.Environment.AgentID);

                    oSQL.Append(" AND c.TechnicianID = [@TechnicianID] ");
                    oSQL.addInt("@TechnicianID", Globals.Environment.AgentID);
                }

                // A positive limit caps the dispatched section with TOP n, and 0 means no cap. A
                // negative limit builds no dispatched query at all, because neither branch
                // matches.
                if (iDispatchedWarnLimit > 0)
                {
                    // When scheduled calls are shown separately, 'S' is removed here and gets its
                    // own SELECT below.
                    if (!bScheduledWarn)
                    {
                        oDispatchedString.Append(" SELECT DISTINCT TOP " + iDispatchedWarnLimit.ToString() + " " + oSQL.getSQLString() + " AND c.Status IN ('D', 'P', 'S') ORDER BY CallOrder ASC ");
                    }
                    else
                    {
                        oDispatchedString.Append(" SELECT DISTINCT TOP " + iDispatchedWarnLimit.ToString() + " " + oSQL.getSQLString() + " AND c.Status IN ('D', 'P') ORDER BY CallOrder ASC ");
                    }
                }
                else if (iDispatchedWarnLimit == 0)
                {
                    if (!bScheduledWarn)
                    {
                        oDispatchedString.Append(" SELECT DISTINCT " + oSQL.getSQLString() + " AND c.Status IN ('D', 'P', 'S') ORDER BY CallOrder ASC ");
                    }
                    else
                    {
                        oDispatchedString.Append(" SELECT DISTINCT " + oSQL.getSQLString() + " AND c.Status IN ('D', 'P') ORDER BY CallOrder ASC ");
                    }
                }

                if (bScheduledWarn)
                {
                    oScheduledString.Append(" SELECT DISTINCT " + oSQL.getSQLString() + " AND c.Status = 'S' ORDER BY CallOrder ASC ");
                }

                if (bOnHoldWarn)
                {
                    // When only releasable holds are wanted, a call is dropped if it has any
                    // unreleased hold whose code is not releasable. An empty releasable list
                    // becomes "0", so the IN list stays valid SQL.
                    oOnHoldString.Append(" SELECT DISTINCT " + oSQL.getSQLString() + " AND c.Status = 'H' ");
                    if (bReleasableOnHoldWarn)
                    {
                        var availableStatuses = LoadOnHoldCodes().Where(x => x.Releaseable).Select(x => x.ID);
                        var availableStatusStr = string.Join(",", availableStatuses);
                        oOnHoldString.Append(" AND NOT EXISTS (SELECT 1 FROM SCQReportHolds WHERE CallID = c.CallID AND ReleaseTime IS NULL AND OnHoldCodeID NOT IN ("  + (availableStatusStr.Length == 0 ? "0" : availableStatusStr)  + ")) ");
                    }
                    oOnHoldString.Append(" ORDER BY CallOrder ASC ");
                }
                // Concatenation order fixes the order of result sets (tables) in dsCalls. Empty
                // strings contribute nothing, so a missing section shifts the later tables up.
                oOrderByString.Append(oDispatchedString.getSQLString() + oScheduledString.getSQLString() + oAfterReroutedString.getSQLString() + oOnHoldString.getSQLString());
            }
            else
            {
                // The non-board path is a single query. Its ORDER BY always has content, either
                // the accepted caller columns or the default.
                oOrderByString.Append(" SELECT DISTINCT " + oSQL.getSQLString());
                oOrderByString.Append(" ORDER BY ");
                List<string> lstSafeSortColumns = new List<string>();
                if (lstSortColumns != null)
                {
                    foreach (string sSortColumn in lstSortColumns)
                    {
                        // Only plain or bracketed identifiers, optionally dotted and followed by
                        // ASC or DESC in any case, are accepted. For example, "[CallDate] desc"
                        // and "c.CallNumber" pass, while "Priority, Rank" fails because of the
                        // comma. Rejected entries are dropped without error.
                        if (sSortColumn != null && Regex.IsMatch(sSortColumn.Trim(), @"^\[?[A-Za-z_][A-Za-z0-9_\.]*\]?(\s+(ASC|DESC))?$", RegexOptions.IgnoreCase))
                        {
                            lstSafeSortColumns.Add(sSortColumn.Trim());
                        }
                    }
                }
                if (lstSafeSortColumns.Count > 0)
                {
                    oOrderByString.Append(string.Join(", ", lstSafeSortColumns.ToArray()));
                }
                else
                {
                    // The default order shows open statuses first, then nearest start time or most
                    // recent close within each status group.
                    oOrderByString.Append("[StatusOrder] ASC, [DateSort] ASC");
                }
            }
            // Only the DataSet is handed back. For a board batch it contains one table per emitted
            // SELECT.
            Connection.ExecuteSQLStringWithRs(oOrderByString, out oResults);
            dsCalls = oResults._InternalRs;
        }



        /// <summary>
        /// Deletes the link between one problem code and one call. If no such row exists, nothing
        /// changes.
        /// </summary>
        public void RemoveProblem(int iCallID, int iProblemCodeID)
        {
            SQLStatement sqlDelete = new SQLStatement("SCQReportProblemCodes");
            sqlDelete.Where.Append("ProblemCodeID=[@ProblemCodeID] AND CallID=[@CallID] ");
            sqlDelete.Where.addInt("@ProblemCodeID", iProblemCodeID);
            sqlDelete.Where.addInt("@CallID", iCallID);
            Connection.ExecuteStatement(sqlDelete, SQLStatement.StatementType.Delete);
        }

        /// <summary>
        /// Deletes the link between one repair code and one call, in the same way RemoveProblem
        /// does for problem codes.
        /// </summary>
        public void RemoveRepair(int iCallID, int iRepairCodeID)
        {
            SQLStatement sqlDelete = new SQLStatement("SCQReportRepairCodes");
            sqlDelete.Where.Append("RepairCodeID=[@RepairCodeID] AND CallID=[@CallID] ");
            sqlDelete.Where.addInt("@RepairCodeID", iRepairCodeID);
            sqlDelete.Where.addInt("@CallID", iCallID);
            Connection.ExecuteStatement(sqlDelete, SQLStatement.StatementType.Delete);
        }       
        /// <summary>
        /// Sets the call's equipment from an equipment number and derives the contract and bill
        /// code from it. It then clears the report's contract-related meter fields and deletes the
        /// call's meter readings, so readings tied to the previous equipment do not remain.
        /// </summary>
        public void UpdateEquipment(int iCallID, string sEquipmentNumber)
        {
            int iEquipmentId = Basic.IDNull,
                iContractId = Basic.IDNull,
                iContractBillCodeId = Basic.IDNull;

            // A lookup that throws is treated as no equipment, not as an error, so an unknown
            // number still updates the call.
            try
            {
                iEquipmentId = SBL_Utils.getEquipmentIDFromNumber(sEquipmentNumber);
            }
            catch (Exception)
            {
                iEquipmentId = Basic.IDNull;
            }

            // The contract search runs only when the ID is not 0. The first returned contract with
            // CurrentAndActive set supplies both ContractID and ContractBillCodeID, and the loop
            // stops there.
            if (iEquipmentId != 0)
            {
                Command oCommand = new Command();
                oCommand.SetProcedure("SC_GetContractsForCustomer");
                oCommand.AddDateTime("@vd_Date", DateTime.Now);
                oCommand.AddInt("@vi_EquipmentID", iEquipmentId);
                oCommand.AddInt("@vi_ContractID", Basic.IDNull);
                oCommand.AddInt("@vi_CustomerID", Basic.IDNull);

                Results oResults;
                if (Connection.ExecuteCommandWithRs(oCommand, out oResults))
                {
                    while (oResults.HasMoreRecords())
                    {
                        if (oResults.FieldValueBool("CurrentAndActive") == true)
                        {
                            iContractId = oResults.FieldValueInt("ContractID");
                            iContractBillCodeId = oResults.FieldValueInt("ContractBillCodeID");
                            break;
                        }
                        oResults.MoveNext();
                    }
                }
                Connection.CloseResults(oResults);
                // With no active contract, the bill code falls back to the equipment's own
                // BillCodeID, read by a query built from the integer ID.
                if (iContractId == Basic.IDNull)
                {
                    iContractBillCodeId = Connection.GetSingleDBValueNZInt("SELECT BillCodeID FROM SCEquipments WHERE EquipmentID = " + iEquipmentId);
                }
            }

            SQLStatement statement = new SQLStatement("SCCalls");
            statement.addZNInt("EquipmentID", iEquipmentId);
            statement.addZNInt("ContractID", iContractId);
            statement.addZNInt("BillCodeID", iContractBillCodeId);
            statement.Where.Append("CallID=[@CallID] ");
            statement.Where.addInt("@CallID", iCallID);
            Connection.ExecuteStatement(statement, SQLStatement.StatementType.Update);

            // The same statement object is reused for the report update, so the report's contract
            // and bill code match what was just written to SCCalls.
            statement.Reset("SCQReports");
            statement.addZNInt("ContractID", iContractId);
            statement.addZNInt("BillCodeID", iContractBillCodeId);
            statement.addPreparedString("MeterDate", "NULL");
            statement.addPreparedString("MeterDisplay", "NULL");
            statement.addPreparedString("MeterActual", "NULL");
            statement.addBool("MeterOverride", false);
            statement.addInt("CopyCredits", 0);
            statement.addPreparedString("MeterReadingDate", "NULL");
            statement.Where.Append("CallID=[@CallID]");
            statement.Where.addInt("@CallID", iCallID);
            Connection.ExecuteStatement(statement, SQLStatement.StatementType.Update);

            // The meter readings are deleted last, after the report's meter fields were cleared
            // above.
            statement.Reset("SCQReportMeterReadings");
            statement.Where.Append("CallID=[@CallID] ");
            statement.Where.addInt("@CallID", iCallID);
            Connection.ExecuteStatement(statement, SQLStatement.StatementType.Delete);
        }

        /// <summary>
        /// Passes the call's serviceable-entity fields to the WebApp_ChangeServiceableEntity
        /// procedure. The call is identified by id, not by any ID inside inCall. CreateEquipment is
        /// passed as the procedure's equipment-create flag.
        /// </summary>
        public void UpdateEntity(int id, Call inCall)
        {
            Command cmd = new Command();
            cmd.SetProcedure("WebApp_ChangeServiceableEntity");
            cmd.AddInt("@CallID", id);
            cmd.AddZNInt("@EquipmentID", inCall.EquipmentID);
            cmd.AddInt("@LocationID", inCall.LocationID);
            cmd.AddZNInt("@ItemID", inCall.ItemID);
            cmd.AddZNString("@UnknownDesc", inCall.EquipmentItemDescription);
            cmd.AddZNInt("@UnknownModelID", inCall.ModelID);
            cmd.AddZNString("@UnknownSN", inCall.SerialNumber);
            cmd.AddBool("@UnknownEquipCreate", inCall.CreateEquipment);
            Connection.ExecuteCommand(cmd);
        }

        /// <summary>
        /// One Synch_CallMeter is reused for every meter, each validated and saved in array order.
        /// CalcReportMeters runs once after the loop, and runs even when the array is empty.
        /// </summary>
        public void UpdateMeters(int iCallID, CallMeter[] CallMeters)
        {
            Synch_CallMeter oSynchCallMeter = new Synch_CallMeter();
            foreach (CallMeter MeterData in CallMeters)
            {
                oSynchCallMeter.MeterData = MeterData;
                oSynchCallMeter.CallID = iCallID;
                oSynchCallMeter.UserID = Globals.Environment.User;
                oSynchCallMeter.ValidateAndSave();
            }
            oSynchCallMeter.CalcReportMeters();
        }


        /// <summary>
        /// Writes the miscellaneous charge fields through Synch_Call.EnsureReport, then saves the
        /// remarks with a separate update to SCCalls.
        /// </summary>
        public void UpdateMisc(int iCallID, bool bUseStdAdj, double dMiscAmount, string sMiscDescription, bool bPM, int iDelayCodeID, string sRemarks)
        {
            // The nested "CallData = { ... }" initializer sets properties on the CallData object
            // the Synch_Call already holds, rather than assigning a new one. Convert.ToDecimal
            // throws OverflowException for NaN, infinity or values outside the decimal range.
            Synch_Call oSynchCall = new Synch_Call()
            {
                UserID = Globals.Environment.User,
                TechnicianID = Globals.Environment.AgentID,
                CallData = { 
                    CallID = iCallID, 
                    UseStandardAdjustment = bUseStdAdj, 
                    MiscAmount = new CurrencyAmount()
                    {
                        HomeAmount = Convert.ToDecimal(dMiscAmount)
                    },
                    MiscDescription = sMiscDescription, 
                    PreventativeMaintenance = bPM, 
                    DelayCodeID = iDelayCodeID
                } 
            };
            oSynchCall.EnsureReport();
            UpdateRemarks(iCallID, sRemarks);
        }

        /// <summary>
        /// Returns the Notes column of one call, using a query built by concatenating the integer
        /// ID.
        /// </summary>
        public string GetRemarks(int iCallID)
        {
            return Connection.GetSingleDBValueString("SELECT Notes FROM SCCalls WHERE CallID = " + iCallID);
        }

        /// <summary>
        /// Replaces the call's Notes and also stamps LastUpdate with the server's GETDATE() and
        /// UpdatorID with the current user.
        /// </summary>
        public void UpdateRemarks(int iCallID, string sRemarks)
        {
            SQLStatement sqlNotes = new SQLStatement("SCCalls");
            sqlNotes.addString("Notes", sRemarks);
            sqlNotes.addPreparedString("LastUpdate", "GETDATE()");
            sqlNotes.addString("UpdatorID", Globals.Environment.User);
            sqlNotes.Where.Append("CallID=[@CallID]");
            sqlNotes.Where.addInt("@CallID", iCallID);
            Connection.ExecuteStatement(sqlNotes, SQLStatement.StatementType.Update);
        }

        /// <summary>
        /// Computes the standard adjustment for a call from its report amounts and its customer's
        /// adjustment row. It returns false, with 0 and an empty description, when the query call
        /// reports failure.
        /// </summary>
        public bool LoadStandardAdjustment(int iCallID, out double dMiscAmount, out string sMiscDescription)
        {
            SQLString sqlSA = new SQLString();
            Results oResults = null;
            sqlSA.Append(@"
SELECT adj.Description, adj.Type, adj.BaseRate, adj.PercentOfTotal, adj.MinimumFee, adj.MaximumFee, adj.Flags,
rp.TravelAmount, rp.LaborAmount, rp.MaterialAmount
FROM SCCalls c
    INNER JOIN SCQReports rp ON c.CallID = rp.CallID
    INNER JOIN ARCustomers cust ON c.CustomerID = cust.CustomerID
    INNER JOIN SCAdjustment adj ON cust.AdjustmentID = adj.AdjustmentID
WHERE c.CallID = [@CallID]");
            sqlSA.addInt("@CallID", iCallID);
            if (Connection.ExecuteSQLStringWithRs(sqlSA, out oResults))
            {
                sMiscDescription = oResults.FieldValueString("Description");
                double dTravel = oResults.FieldValueDouble("TravelAmount"),
                        dLabor = oResults.FieldValueDouble("LaborAmount"),
                        dMaterial = oResults.FieldValueDouble("MaterialAmount"),
                        dPerTotal = oResults.FieldValueDouble("PercentOfTotal"),
                        dBase = oResults.FieldValueDouble("BaseRate"),
                        dMin = oResults.FieldValueDouble("MinimumFee"),
                        dMax = oResults.FieldValueDouble("MaximumFee"),
                        dTotal;
                int iFlags = oResults.FieldValueInt("Flags"),
                    iType = oResults.FieldValueInt("Type");

                // Flag bits choose the included amounts: 1 for material, 2 for labor and 4 for
                // travel. For example, with Flags 3, material 100, labor 50, travel 20 and
                // PercentOfTotal 0.1, the result is (100 + 50) × 0.1 = 15.
                dTotal = (((iFlags & 1) > 0 ? dMaterial : 0) + ((iFlags & 2) > 0 ? dLabor : 0) + ((iFlags & 4) > 0 ? dTravel : 0)) * dPerTotal;
                // The base rate is added, then the value is clamped between MinimumFee and
                // MaximumFee. Continuing the example with base 5, min 10 and max 100: 15 + 5 = 20,
                // which stays 20.
                dTotal = Math.Max(dMin, dTotal + dBase);
                dTotal = Math.Min(dMax, dTotal);
                // Type bit 2 turns the amount into a credit, so the example becomes -20.
                dTotal *= ((iType & 2) > 0 ? -1 : 1);
                dMiscAmount = dTotal;
                Connection.CloseResults(oResults);
                return true;
            }
            else
            {
                dMiscAmount = 0;
                sMiscDescription = "";
                Connection.CloseResults(oResults);
                return false;
            }
        }

        /// <summary>
        /// The detail loaders run only when LoadCallHeader succeeds. Each receives the same Call by
        /// ref and fills its own part, in the order shown, with LoadHolds called with false.
        /// </summary>
        public void LoadCallDetails(int iCallID, out Call calldata)
        {
            if (LoadCallHeader(iCallID, out calldata))
            {
                LoadMeters(ref calldata);
                LoadLabors(ref calldata);
                LoadMaterials(ref calldata);
                LoadProblems(ref calldata);
                LoadRepairs(ref calldata);
                LoadHolds(ref calldata, false);
                LoadAttachments(ref calldata);
            }
        }

        
    }
}
