/*
 * Loads and edits the detail records of a service call: materials, labor with interruptions,
 * problem and repair codes, holds, attachments and move-order lines, and it also creates new
 * calls. The Call loaders take the call by ref, run a stored procedure or parameterized SQL
 * through Connection, map each row into a RemoteTechObj type, and end by replacing the matching
 * array on the call, leaving it empty when CallID is not positive or the query fails.
 * LoadMaterials fills the call's currency fields from its first row when CurrencyID is 0, and
 * LoadLabors builds labor amounts from those same fields, so materials should be loaded before
 * labor. Multi-step writes run inside named transactions that commit at the end and roll back and
 * rethrow on any exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using RT.Localization;
using DG.DB;
using TA.Core.Utils;
using Globals;
using prirorel.SynchObjects;
using prirorel.RemoteTechObj;

namespace prirorel.ServerBLObjects
{
    public partial class SBL_Call
    {
        public void LoadMaterials(ref RemoteTechObj.Call calldata)
        {
            List<RemoteTechObj.Material> alItems = new List<RemoteTechObj.Material>();
            // A CallID of 0 or less skips the database call, so MaterialsUsed ends up as an empty
            // array rather than null.
            if( calldata.CallID > 0 )
            {
                Command cmd = new Command();
                Results rs = null;
                cmd.SetProcedure("RT_LoadCallMaterials");
                cmd.AddString("@UserLanguage", Globals.Environment.UserCultureName);
                cmd.AddID("@vi_CallID", calldata.CallID);

                // If the procedure fails, no rows are read and the empty list still replaces
                // MaterialsUsed below.
                if( Connection.ExecuteCommandWithRs( cmd, out rs ) )
                {
                    while ( rs.HasMoreRecords() )
                    {
                        // The currency header is copied from the first row only while CurrencyID
                        // is still 0. If the caller already set a currency, every row's currency
                        // columns are ignored. If the first row itself carries CurrencyID 0, the
                        // next row is tried again.
                        if (calldata.CurrencyID == 0)
                        {
                            calldata.CurrencyID = rs.FieldValueInt("CurrencyID");
                            calldata.Symbol = rs.FieldValueString("Symbol");
                            calldata.Currency = rs.FieldValueString("Currency");
                            calldata.ExchangeRate = Convert.ToDecimal(rs.FieldValueDouble("ExchangeRate"));
                            calldata.MinorUnits = rs.FieldValueInt("MinorUnits");
                        }

                        RemoteTechObj.Material obj = new RemoteTechObj.Material();
                        
                        // Price and Amount take the call's currency, which the block above has
                        // already filled by this point, so even the first row's amounts get the
                        // row's currency.
                        obj.Price = new RemoteTechObj.CurrencyAmount(calldata.CurrencyID) { Symbol = calldata.Symbol, Currency = calldata.Currency, MinorUnits = calldata.MinorUnits };
                        obj.Amount = new RemoteTechObj.CurrencyAmount(calldata.CurrencyID) { Symbol = calldata.Symbol, Currency = calldata.Currency, MinorUnits = calldata.MinorUnits };
                        obj.Quantity =              rs.FieldValueDouble("Quantity");
                        obj.Item =                  rs.FieldValueString("Item");
                        obj.ItemID =                rs.FieldValueInt("ItemID");
                        obj.UsageStatusID =         rs.FieldValueInt("UsageStatusID");
                        // The NZ readers are used for columns that may be null; the plain readers
                        // are used for columns the procedure is expected to always fill.
                        obj.CallMaterialBinID =     rs.NZFieldValueInt("CallMaterialBinID");
                        obj.BinID =                 rs.NZFieldValueInt("BinID");
                        obj.Notes =                 rs.NZFieldValueString("Notes");
                        obj.Bin =                   rs.NZFieldValueString("Bin");
                        obj.WarehouseID =           rs.NZFieldValueInt("WarehouseID");
                        obj.Warehouse =             rs.NZFieldValueString("Warehouse");
                        obj.LinkedPurchaseOrderExists = rs.FieldValueBool("LinkedPurchaseOrderExists");
                        obj.LinkedTransferOrderExists = rs.FieldValueBool( "LinkedTransferOrderExists");
                        obj.ServerDetailID =        rs.FieldValueInt("DetailID");
                        obj.SerialNumber =          rs.NZFieldValueString("SerialNumber");
                        obj.Serialized =            rs.FieldValueBool("Serialized");
                        obj.Description =           rs.FieldValueString("Description");
                        // When the foreign Price is null, only the home price and the call-level
                        // exchange rate are passed in. When it is present, the home and foreign
                        // prices are both passed so the rate comes from the row itself.
                        if( rs.FieldValueIsNull("Price") )
                            obj.Price.SetAmount( Convert.ToDecimal( rs.FieldValueDouble("PriceHome") ), calldata.ExchangeRate );
                        else
                            obj.Price.SetExchangeRate(Convert.ToDecimal(rs.FieldValueDouble("PriceHome")), Convert.ToDecimal(rs.FieldValueDouble("Price")));
                        obj.Discount =              rs.FieldValueDouble("Discount");
                        // Same rule as Price: a null Amount falls back to AmountHome with the
                        // call's exchange rate, otherwise both stored amounts are used.
                        if( rs.FieldValueIsNull("Amount") )
                            obj.Amount.SetAmount( Convert.ToDecimal( rs.FieldValueDouble("AmountHome") ), calldata.ExchangeRate );
                        else
                            obj.Amount.SetExchangeRate(Convert.ToDecimal(rs.FieldValueDouble("AmountHome")), Convert.ToDecimal(rs.FieldValueDouble("Amount")));
                        obj.Bill =                  rs.FieldValueBool("Bill");
                        obj.SystemComputedPrice =   rs.FieldValueDouble("SystemComputedPrice");
                        obj.DeliveryMethodID =      rs.NZFieldValueInt("DeliveryMethodID");
                        obj.DateNeeded =            rs.NZFieldValueDateTime("ReqDate");
                        // A C# cast to an enum does not check the value, so an integer with no
                        // matching ItemType member is kept as it is.
                        obj.Type =                  (RemoteTechObj.ItemType)rs.FieldValueInt("Type");
                        obj.IsReturnable =          rs.FieldValueBool("IsReturnable");
                        obj.PrefMfgNumber =         rs.FieldValueString("PrefMfgNumber");
                        // The option must equal the exact string "1" to show the item category.
                        // Any other value, including "true" or " 1", falls through to the
                        // service-category mapping.
                        if ( Globals.Configuration.GetOption(Constants.RTFeatures.ExtendedInventorySupport, "ShowItemCategory") == "1" )
                            obj.Category = rs.FieldValueString("ItemCategory");
                        else 
                        {
                            // The code is upper-cased and trimmed before matching, so " p" maps to
                            // PART and "s " to SUPPLY; every other value gives an empty category.
                            switch( rs.NZFieldValueString("ServiceCategory").ToUpper().Trim())
                            {
                                case "P":
                                    obj.Category = RT.Localization.Strings.PART;
                                    break;
                                case "S":
                                    obj.Category = RT.Localization.Strings.SUPPLY;
                                    break;
                                default:
                                    obj.Category = "";
                                    break;
                            }
                        }
                        alItems.Add(obj);
                        rs.MoveNext();
                    }
                }
                // Runs whether or not the procedure succeeded, so the result set is released on
                // both paths.
                Connection.CloseResults( rs );
            }
            calldata.MaterialsUsed = alItems.ToArray();
        }

        /// <summary>
        /// Builds labor records from RT_LoadCallLabors. The first result table holds labor rows and
        /// the second holds their interruptions; amounts use the currency already on calldata.
        /// </summary>
        public void LoadLabors(ref RemoteTechObj.Call calldata)
        {
            List<RemoteTechObj.Labor> labors = new List<RemoteTechObj.Labor>();

            if (calldata.CallID > 0)
            {
                Command cmd = new Command();
                Results rs = null;
                cmd.SetProcedure("RT_LoadCallLabors");
                cmd.AddID("@vi_CallID", calldata.CallID);

                if (Connection.ExecuteCommandWithRs(cmd, out rs))
                {
                    // Links each labor's SuperID to interruption rows with the same ReportLaborID.
                    // By default this also creates constraints, so duplicate SuperID values in the
                    // first table, or an interruption whose ReportLaborID has no labor row, make
                    // Add throw.
                    DataRelation relInter = rs._InternalRs.Relations.Add(rs._InternalRs.Tables[0].Columns["SuperID"], rs._InternalRs.Tables[1].Columns["ReportLaborID"]);

                    bool bDispatchRecordFound = false;
                    // Rows are read straight from the underlying DataSet table, so column values
                    // come from row and not from the rs field readers.
                    foreach (DataRow row in rs._InternalRs.Tables[0].Rows)
                    {
                        Labor lab = new Labor();
                        // If LoadMaterials has not run and CurrencyID is still 0, every labor
                        // amount is created with currency 0.
                        lab.Amount = new CurrencyAmount(calldata.CurrencyID) { Symbol = calldata.Symbol, Currency = calldata.Currency, MinorUnits = calldata.MinorUnits };

                        // Null dates are first converted by NZDateTime and only then passed to
                        // TranslateFromSQLServer.
                        lab.Dispatch      = Globals.Environment.TranslateFromSQLServer( Utils.NZDateTime(row["Dispatch"]) );
                        lab.Arrival       = Globals.Environment.TranslateFromSQLServer( Utils.NZDateTime(row["Arrival"]) );
                        lab.Departure     = Globals.Environment.TranslateFromSQLServer( Utils.NZDateTime(row["Departure"]) );
                        lab.OdometerStart = Utils.NZDouble(row["OdometerStart"]);
                        lab.OdometerEnd   = Utils.NZDouble(row["OdometerEnd"]);
                        // These direct casts require the columns to be non-null and of exactly
                        // that type; a DBNull value here throws InvalidCastException.
                        lab.TravelHours   = (double)row["TravelHours"];
                        // RTReportLaborID 0 together with ExistsOnServer true marks the record as
                        // coming from the server rather than being created locally.
                        lab.RTReportLaborID = 0;
                        lab.ServerReportLaborID = Utils.NZInt(row["ReportLaborID"]);
                        lab.SuperID       = (int)row["SuperID"];
                        lab.TechnicianID  = (int)row["TechnicianID"];
                        lab.TechnicianName= row["TechnicianName"].ToString();
                        lab.LaborType     = (int)row["LaborType"];
                        lab.ActivityCodeID= (int)row["ActivityCodeID"];
                        lab.Remarks       = row["Remarks"].ToString();
                        lab.Notes         = row["Notes"].ToString();
                        lab.Deleted       = false;
                        lab.ExistsOnServer = true;
                        // Only the first labor row that has a dispatch history ID gets flagged.
                        // Once one is flagged, bDispatchRecordFound stays true, so any later rows with a
                        // dispatch history are treated as ordinary labor.
                        lab.IsDispatchRecord = Utils.NZInt(row["DispatchHistoryID"]) > 0 && !bDispatchRecordFound; // takes worst-case condition into account (more than 1 dispatch history record saved on server for a call) and only considers 1
                        lab.StandardHours = Utils.NZDouble(row["StandardHours"]);
                        lab.OvertimeHours = Utils.NZDouble(row["OvertimeHours"]);
                        // Uses the same choice as materials: a null foreign Amount falls back to
                        // the call's exchange rate, otherwise both stored amounts are used.
                        if (rs.FieldValueIsNull("Amount"))
                        {
                            lab.Amount.SetAmount(Convert.ToDecimal(Utils.NZDouble(row["AmountHome"])), calldata.ExchangeRate);
                        }
                        else
                        {
                            lab.Amount.SetExchangeRate(Convert.ToDecimal(Utils.NZDouble(row["AmountHome"])), Convert.ToDecimal(Utils.NZDouble(row["Amount"])));
                        }
                        
                        // The flag is set only after IsDispatchRecord has been computed, so the
                        // row that sets it is itself the one flagged.
                        if (lab.IsDispatchRecord)
                            bDispatchRecordFound = true;

                        // Returns the interruption rows whose ReportLaborID equals this labor's
                        // SuperID. A labor row with no matches gets an empty array.
                        DataRow[] interrupts = row.GetChildRows(relInter);
                        foreach( DataRow irow in interrupts)
                        {
                            Interruption i = new Interruption();
                            i.Hours =       Utils.NZDouble(irow["Hours"]);
                            // InterruptCodeID, DetailID and LastUpdate are cast directly and must
                            // be non-null in every interruption row.
                            i.ID =          (int)irow["InterruptCodeID"];
                            i.RTReportLaborID = 0;
                            i.Name =        irow["InterruptCode"].ToString();
                            i.Description = irow["Description"].ToString();
                            i.DetailID =    (int)irow["DetailID"];
                            i.LastUpdate = (DateTime)irow["LastUpdate"];
                            lab.Interruptions.Add(i);
                        }
                        // Every labor therefore ends with an entry that has ID 0 and DetailID 0.
                        // For example, a labor with two server interruptions has three items in
                        // Interruptions.
                        Interruption dummy = new Interruption();
                        dummy.ID = 0;
                        dummy.DetailID = 0;
                        lab.Interruptions.Add(dummy); // this is for adding interrupts later. It allows us to not have to add the first one
                        labors.Add(lab);
                        rs.MoveNext();
                    }
                }
                Connection.CloseResults(rs);
            }
            // Replaces LaborRecords, which is empty when CallID is not positive or the procedure
            // fails.
            calldata.LaborRecords = labors.ToArray();
        }

        /// <summary>
        /// Checks whether the technician already has any report labor row on the call.
        /// </summary>
        public static bool TechHasPreviousLaborsOnCall(int callid, int technicianid)
        {
            SQLString sql = new SQLString();
            sql.Append(@"
SELECT TOP 1 CAST(1 AS BIT)
FROM SCQReportLabors
WHERE CallID = [@CallID]
    AND TechnicianID = [@TechnicianID]");

            sql.addInt("@CallID", callid);
            sql.addInt("@TechnicianID", technicianid );

            // The query yields a single 1 when any row matches and no row otherwise, and the NZ
            // boolean reader turns that result into the return value.
            return Connection.GetSingleDBValueNZBool(sql.getSQLString());
        }

        /// <summary>
        /// Reloads the move-order lines of the call named by order.CallID into order.Details.
        /// </summary>
        public void LoadMoveOrderDetails(ref RemoteTechObj.MoveOrder order)
        {
            if (order.CallID > 0)
            {
                Command cmd = new Command();
                Results rs = null;
                cmd.SetProcedure("RT_LoadMoveOrderDetails");
                cmd.AddID("@CallID", order.CallID);

                if (Connection.ExecuteCommandWithRs(cmd, out rs))
                {
                    // Details is cleared only after the procedure succeeds, so on failure or when
                    // CallID is not positive the existing lines are left untouched.
                    order.Details.Clear();

                    while (rs.HasMoreRecords())
                    {
                        RemoteTechObj.MoveOrderDetail d = new RemoteTechObj.MoveOrderDetail();
                        // Both identifiers are read with FieldValueID, so each line keeps its
                        // server DetailID and the bin id used later by update and remove.
                        d.DetailID =            rs.FieldValueID("DetailID");
                        d.CallMaterialBinID =   rs.FieldValueID("CallMaterialBinID");
                        d.EquipmentNumber =     rs.FieldValueString("EquipmentNumber");
                        d.SerialNumber =        rs.FieldValueString("SerialNumber");
                        d.Make =                rs.FieldValueString("Make");
                        d.Model =               rs.FieldValueString("Model");
                        d.SrcLocation =         rs.FieldValueString("SrcLocation");
                        d.DestLocation =        rs.FieldValueString("DestLocation");
                        d.LocationRemarks =     rs.NZFieldValueString("DestLocationRemarks");
                        d.LinkedEquipNumber =   rs.NZFieldValueString("LinkedEquipmentNumber");

                        order.Details.Add(d);
                        rs.MoveNext();
                    }
                }
                Connection.CloseResults( rs );
            }
        }

        /// <summary>
        /// Fills a move-order detail from its equipment number. An empty number skips the lookup
        /// and leaves the detail as it was.
        /// </summary>
        public void GetMoveOrderDetailInfoFromEquipNumber( int iCallID, ref RemoteTechObj.MoveOrderDetail detail )
        {
            if( detail.EquipmentNumber != "" )
            {
                Command cmd = new Command();
                Results rs = null;
                cmd.SetProcedure("RT_GetMoveOrderDetailInfo");
                cmd.AddID("@CallID", iCallID );
                cmd.AddString("@EquipmentNumber", detail.EquipmentNumber );
                // Only the current record of the result is read, with no HasMoreRecords check.
                // DetailID, CallMaterialBinID and LinkedEquipNumber are not changed here.
                if (Connection.ExecuteCommandWithRs(cmd, out rs))
                {
                    detail.EquipmentNumber =rs.FieldValueString("EquipmentNumber");
                    detail.SerialNumber =   rs.FieldValueString("SerialNumber");
                    detail.Make =           rs.FieldValueString("Make");
                    detail.Model =          rs.FieldValueString("Model");
                    detail.SrcLocation =    rs.FieldValueString("SrcLocation");
                    detail.DestLocation =   rs.FieldValueString("DestLocation");
                    detail.LocationRemarks =rs.NZFieldValueString("DestLocationRemarks");
                }
                Connection.CloseResults( rs );
            }
        }

        /// <summary>
        /// Adds a move-order line for the equipment number and returns the new CallMaterialBinID.
        /// The insert and the material recalculation commit together or not at all.
        /// </summary>
        public int AddMoveOrderDetail( int iCallID, string sEquipmentNumber, string sLinkedEquipmentNumber, string sLocationRemarks )
        {
            DG.DB.Connection.BeginTrans( "SBL_Call.AddMoveOrderDetail" );

            try
            {
                Command cmd = new Command();
                cmd.ClearParameters();
                cmd.SetProcedure("RT_AddMoveOrderDetail");
                cmd.AddID("@CallID", iCallID );
                cmd.AddString("@EquipmentNumber", sEquipmentNumber );
                // The output parameter starts at 0, and the procedure's value replaces it once
                // ExecuteCommand returns.
                cmd.AddID("@CallMaterialBinID", 0, Command.ParameterDirection.Output );
                cmd.AddZNString("@MoveOrderLinkedEquipmentNumber", sLinkedEquipmentNumber );
                cmd.AddZNString("@DestLocationRemarks", sLocationRemarks );
                Connection.ExecuteCommand(cmd);
                int callMaterialBinId = cmd.ParameterID("@CallMaterialBinID");

                // A returned id of 0 means the procedure added no line. The exception names the
                // equipment number and sends control to the rollback below.
                if(callMaterialBinId == 0)
                    throw new ApplicationException(String.Format(Strings.EQUIP_NUMBER_CANNOT_BE_EXCHANGED_ON_CALL_VERIFY_EQUIP_NUMBER_AND_TRY_AGAIN_CONSIDER_USING_SEARCH_FEATURE_TO_LOCATE_CORRECT_EQUIP_NUMBER, sEquipmentNumber));

                // recalc materials (syncmaterial calcreportmaterials) 
                Synch_Material m = new Synch_Material();
                // Report materials are recalculated inside the same transaction, so a failure here
                // also undoes the inserted line.
                m.CallID = iCallID;
                m.UserID = Globals.Environment.User;
                m.CalcReportMaterials();

                DG.DB.Connection.CommitTrans("SBL_Call.AddMoveOrderDetail");

                return callMaterialBinId;
            }
            catch (Exception)
            {
                // Any exception, including the zero-id check above, rolls back the named
                // transaction and is then rethrown to the caller.
                DG.DB.Connection.RollbackTrans("SBL_Call.AddMoveOrderDetail");
                throw;
            }
        }

        /// <summary>
        /// Changes only the destination remarks of an existing line. It runs as a single procedure
        /// call with no transaction and no existence check.
        /// </summary>
        public void UpdateMoveOrderDetail( int iCallID, int iCallMaterialBinID, string sLocationRemarks )
        {
            Command cmd = new Command();
            cmd.ClearParameters();
            cmd.SetProcedure("RT_UpdateMoveOrderDetail");
            cmd.AddID("@CallID", iCallID );
            cmd.AddID("@CallMaterialBinID", iCallMaterialBinID );
            cmd.AddString("@DestLocationRemarks", sLocationRemarks );
            Connection.ExecuteCommand( cmd );
        }

        /// <summary>
        /// Deletes a move-order line unless report materials still point at it, with the check and
        /// the delete sharing one transaction.
        /// </summary>
        public void RemoveMoveOrderDetail( int iCallID, int iCallMaterialBinID )
        {
            DG.DB.Connection.BeginTrans("SBL_Call.RemoveMoveOrderDetail");
            try
            {
                SQLString sql = new SQLString();
                // Counts report materials on the call whose MoveOrderLinkedDetailID equals the
                // DetailID of the bin being removed.
                sql.Append(" SELECT COUNT(*) " +
                                " FROM SCQReportMaterials " +
                                " WHERE CallID = [@CallID] " +
                                "AND MoveOrderLinkedDetailID = " +
                                " ( " +
                                "SELECT DetailID FROM SCQReportMaterialBins WHERE CallID = [@CallID] AND CallMaterialBinID = [@CallMaterialBinID] " +
                                ") " );
                sql.addID("@CallID", iCallID);
                sql.addID("@CallMaterialBinID", iCallMaterialBinID );
                // Any positive count blocks the delete with a user-facing message, and the
                // transaction is rolled back by the catch.
                if (Connection.GetSingleDBValueInt(sql.getSQLString()) > 0)
                {
                    throw new ApplicationException(Strings.THIS_DETAIL_IS_CURRENTLY_BEING_REFERENCED_AND_CANNOT_BE_DELETED);
                }

                // Removal is handed to the class's RemoveItem inside the open transaction, so it
                // commits only if that call returns normally.
                RemoveItem(iCallID, iCallMaterialBinID, true, true);

                DG.DB.Connection.CommitTrans("SBL_Call.RemoveMoveOrderDetail");
            }
            catch (Exception)
            {
                DG.DB.Connection.RollbackTrans("SBL_Call.RemoveMoveOrderDetail");
                throw;
            }
        }

        /// <summary>
        /// Records a problem code against the call, rejecting a code already recorded for it.
        /// </summary>
        public void AddProblem(int iCallID, int iProblemCodeID)
        {
            SQLString sql = new SQLString();      
            sql.Append("SELECT COUNT(*) FROM SCQReportProblemCodes WHERE ProblemCodeID=[@ProblemCodeID] AND CallID=[@CallID]");
            sql.addInt("@ProblemCodeID", iProblemCodeID);
            sql.addInt("@CallID", iCallID);
            // A count above zero means this exact CallID and ProblemCodeID pair exists, so the
            // insert never runs.
            if (Connection.GetSingleDBValueInt(sql.getSQLString()) > 0)
            {
                throw new ApplicationException(Strings.YOU_HAVE_ALREADY_RECORDED_THIS_PROBLEM_CODE);
            }
            Command cmd = new Command();
            cmd.ClearParameters();
            // The current user is sent as @UserID with the insert.
            cmd.SetProcedure("RT_CallProblemCodesInsert");
            cmd.AddID("@CallID", iCallID);
            cmd.AddID("@ProblemCodeID", iProblemCodeID);
            cmd.AddString("@UserID", Globals.Environment.User);
            Connection.ExecuteCommand( cmd );
        }

        /// <summary>
        /// Same flow as AddProblem, for repair codes and SCQReportRepairCodes.
        /// </summary>
        public void AddRepair(int iCallID, int iRepairCodeID)
        {
            SQLString sql = new SQLString();            
            sql.Append("SELECT COUNT(*) FROM SCQReportRepairCodes WHERE RepairCodeID=[@RepairCodeID] AND CallID=[@CallID]");
            sql.addInt("@RepairCodeID", iRepairCodeID);
            sql.addInt("@CallID", iCallID);
            if (Connection.GetSingleDBValueInt(sql.getSQLString()) > 0)
            {
                throw new ApplicationException(Strings.YOU_HAVE_ALREADY_RECORDE_THIS_REPAIR_CODE);
            }
            Command cmd = new Command();
            cmd.ClearParameters();            
            cmd.SetProcedure("RT_CallRepairCodesInsert");
            cmd.AddID("@CallID", iCallID);
            cmd.AddID("@RepairCodeID", iRepairCodeID);
            cmd.AddString("@UserID", Globals.Environment.User);            
            Connection.ExecuteCommand( cmd );
        }

        /// <summary>
        /// Returns every row of the SCProblem utility table through the out list.
        /// </summary>
        public void LoadProblemCodeList(out ArrayList Problems)
        {
            Synch_UtilityTable t = new Synch_UtilityTable();
            t.TableName = "SCProblem";
            // LastSyncDate is set to SqlDateTime.MinValue, the earliest value SQL Server's
            // datetime type holds.
            t.LastSyncDate = SqlDateTime.MinValue.Value;
            t.Load(0);
            // The caller receives the table's Rows list itself, not a separate array.
            Problems = t.Rows;
        }

        /// <summary>
        /// Same as LoadProblemCodeList, for the SCRepair table.
        /// </summary>
        public void LoadRepairCodeList(out ArrayList Repairs)
        {
            Synch_UtilityTable t = new Synch_UtilityTable();
            t.TableName = "SCRepair";
            t.LastSyncDate = SqlDateTime.MinValue.Value;
            t.Load(0);
            Repairs = t.Rows;
        }

        /// <summary>
        /// Runs the two loaders in turn. Each one replaces only its own array on calldata.
        /// </summary>
        public void LoadProblemsAndRepairs(ref RemoteTechObj.Call calldata)
        {
            LoadProblems( ref calldata );
            LoadRepairs( ref calldata );
        }

        /// <summary>
        /// Fills ProblemCodes for the call; a CallID of 0 or less gives an empty array.
        /// </summary>
        private void LoadProblems(ref RemoteTechObj.Call calldata)
        {
            List<RemoteTechObj.eaCodeType> probs = new List<RemoteTechObj.eaCodeType>();
            if (calldata.CallID > 0)
            {
                Results rs = null;
                SQLString sql = new SQLString();
                sql.Append(" SELECT p.CallID, pc.ProblemCodeID, pc.ProblemCode, pc.Description " +
                                " FROM SCQReportProblemCodes p " +
                                " INNER JOIN SCProblemCodes pc ON p.ProblemCodeID = pc.ProblemCodeID " +
                                " INNER JOIN SCCalls c ON p.CallID = c.CallID " +
                                " WHERE p.CallID =[@CallID] AND c.Status NOT IN ('X','I') " +
                                " UNION ALL " +
                                " SELECT scr.CallID, pc.ProblemCodeID, pc.ProblemCode, pc.Description " +
                                " FROM SCReportProblemCodes p " +
                                " INNER JOIN SCReports scr ON p.ReportID = scr.ReportID " +
                                " INNER JOIN SCProblemCodes pc ON p.ProblemCodeID = pc.ProblemCodeID " +
                                " INNER JOIN SCCalls c ON scr.CallID = c.CallID " +
                                " WHERE scr.CallID = [@CallID] AND c.Status IN ('X','I')");
                sql.addInt("@CallID", calldata.CallID);

                if (Connection.ExecuteSQLStringWithRs(sql, out rs))
                {
                    while (rs.HasMoreRecords())
                    {
                        RemoteTechObj.eaCodeType cd = new RemoteTechObj.eaCodeType();
                        cd.ID = rs.FieldValueInt("ProblemCodeID");
                        cd.Code = rs.FieldValueString("ProblemCode");
                        cd.Description = rs.FieldValueString("Description");
                        probs.Add(cd);
                        rs.MoveNext();
                    }
                }
                Connection.CloseResults(rs);
            }
            // Replaces ProblemCodes, which is empty when no rows matched or the query failed.
            calldata.ProblemCodes = probs.ToArray();
        }

        /// <summary>
        /// Fills RepairCodes using the same status-based split as LoadProblems, but against the
        /// repair code tables.
        /// </summary>
        private void LoadRepairs(ref RemoteTechObj.Call calldata)
        {
            List<RemoteTechObj.eaCodeType> repairs = new List<RemoteTechObj.eaCodeType>();
            if (calldata.CallID > 0)
            {
                Results rs = null;
                SQLString sql = new SQLString();
                sql.Append(@" 
SELECT r.CallID, rc.RepairCodeID, rc.RepairCode, rc.Description 
FROM SCQReportRepairCodes r 
	INNER JOIN SCRepairCodes rc ON r.RepairCodeID = rc.RepairCodeID 
	INNER JOIN SCCalls c ON r.CallID = c.CallID 
WHERE r.CallID = [@CallID] AND c.Status NOT IN ('X','I') 
UNION ALL 
SELECT scr.CallID, rc.RepairCodeID, rc.RepairCode, rc.Description 
FROM SCReportRepairCodes r 
	INNER JOIN SCReports scr ON r.ReportID = scr.ReportID 
	INNER JOIN SCRepairCodes rc ON r.RepairCodeID = rc.RepairCodeID 
	INNER JOIN SCCalls c ON scr.CallID = c.CallID 
WHERE scr.CallID = [@CallID] AND c.Status IN ('X','I')");
                sql.addInt("@CallID", calldata.CallID);

                if (Connection.ExecuteSQLStringWithRs(sql, out rs))
                {
                    calldata.RepairCodes = new RemoteTechObj.eaCodeType[rs.RecordCount()];
                    while (rs.HasMoreRecords())
                    {
                        RemoteTechObj.eaCodeType cd = new RemoteTechObj.eaCodeType();
                        cd.ID = rs.FieldValueInt("RepairCodeID");
                        cd.Code = rs.FieldValueString("RepairCode");
                        cd.Description = rs.FieldValueString("Description");
                        repairs.Add(cd);
                        rs.MoveNext();
                    }
                }
                Connection.CloseResults(rs);
            }
            // This assignment sets the final RepairCodes from the collected list, and the array is
            // empty when nothing was read.
            calldata.RepairCodes = repairs.ToArray();
        }

        /// <summary>
        /// Loads hold records for the call from WebApp_LoadCallHolds. The includeHistory value is
        /// passed through to the procedure and defaults to false.
        /// </summary>
        public void LoadHolds(ref RemoteTechObj.Call calldata, bool includeHistory = false)
        {
            List<RemoteTechObj.CallHold> holds = new List<RemoteTechObj.CallHold>();
            if (calldata.CallID > 0)
            {
                Command cmd = new Command();
                Results rs = null;

                cmd.SetProcedure("WebApp_LoadCallHolds");
                cmd.AddID("@CallID", calldata.CallID);
                cmd.AddBool("@IncludeHistory", includeHistory);

                if (Connection.ExecuteCommandWithRs(cmd, out rs))
                {
                    while (rs.HasMoreRecords())
                    {
                        // Set and release times and users are read with NZ readers, since these
                        // columns may be null. The codes, identifiers and exclusion flags use the
                        // plain readers.
                        var hold = new CallHold
                        {
                            ReportHoldID = rs.FieldValueInt("ReportHoldID"),
                            CallID = rs.FieldValueInt("CallID"),
                            OnHoldCodeID = rs.FieldValueInt("OnHoldCodeID"),
                            OnHoldCode = rs.FieldValueString("OnHoldCode"),
                            OnHoldCodeDescription = rs.FieldValueString("OnHoldCodeDescription"),
                            SetTime = rs.NZFieldValueDateTime("SetTime"),
                            SetByUser = rs.NZFieldValueString("SetByUser"),
                            ReleaseTime = rs.NZFieldValueDateTime("ReleaseTime"),
                            ReleasedByUser = rs.NZFieldValueString("ReleasedByUser"),
                            ExcludeFromResponseTime = rs.FieldValueBool("ExcludeFromResponseTime"),
                            ExcludeFromResolutionTime = rs.FieldValueBool("ExcludeFromResolutionTime")
                        };
                        holds.Add(hold);
                        rs.MoveNext();
                    }
                }
                Connection.CloseResults(rs);
            }
            // Replaces Holds, which is empty when CallID is not positive or the procedure fails.
            calldata.Holds = holds.ToArray();
        }

        /// <summary>
        /// Fetches attachments linked to the call as a service call. A CallID of 0 or less leaves
        /// the preset empty list, so Attachments becomes an empty array.
        /// </summary>
        private void LoadAttachments(ref RemoteTechObj.Call calldata)
        {
            IEnumerable<Attachment> attachments = new List<Attachment>();
            if (calldata.CallID > 0)
            {
                attachments = SBL_Utils.GetLinkedAttachments(calldata.CallID, LinkTypes.ServiceCalls);
            }
            calldata.Attachments = attachments.ToArray();
        }
    
        /// <summary>
        /// Creates a service call through RT_SCInsertServiceCall and returns its new CallID. The
        /// insert and its CREATE history entry share one transaction.
        /// </summary>
        public int NewCall(System.DateTime dtReceivedDate, int iEquipmentID, string sCaller, string sDescription, int iLocationID, string sEquipDesc, string sModelNumber, string sSerial, int iCallType, int iTechnicianID, int iItemID, bool bEquipCreate)
        {
            int ret = 0;
            try
            {
                Connection.BeginTrans("SBL_Call.NewCall");
                Command cmd = new Command();
                cmd.SetProcedure("RT_SCInsertServiceCall");
                // The received date is passed through TruncateSeconds before being sent as
                // @CallDate.
                cmd.AddDateTime("@CallDate", dtReceivedDate.TruncateSeconds());
                cmd.AddZNInt("@EquipmentID", iEquipmentID );
                cmd.AddString("@Caller", sCaller );
                cmd.AddString("@Description", sDescription );
                cmd.AddID("@CallID", 0, Command.ParameterDirection.Output );
                // The customer PO is always sent as an empty string from here.
                cmd.AddZNString("@CustomerPO", "" );
                // The same location id is sent as both @EQCustID and @LocationID.
                cmd.AddZNID("@EQCustID", iLocationID );
                cmd.AddZNID("@LocationID", iLocationID);
                cmd.AddZNString("@EquipDesc", sEquipDesc );
                cmd.AddZNString("@EquipModel", sModelNumber );
                cmd.AddZNString("@EquipSN", sSerial );
                cmd.AddInt("@EquipCreate", bEquipCreate ? 1:0 );
                cmd.AddZNID("@CallTypeID", iCallType );
                cmd.AddInt("@TechnicianID", iTechnicianID );
                cmd.AddZNInt("@ItemID", iItemID);
                Connection.ExecuteCommand( cmd );
                // The new CallID comes back through the output parameter and is needed before the
                // history entry can be written.
                ret = cmd.ParameterID("@CallID");
                // Writing the history entry before the commit means that if it fails, the new call
                // is rolled back as well.
                CallEventHistoryRecord(ret, Constants.CallEventHistoryEntryTypes.CREATE, ""); 
                Connection.CommitTrans("SBL_Call.NewCall");
                return ret;
            }
            catch
            {
                // Any failure undoes the insert, and the exception is rethrown unchanged.
                Connection.RollbackTrans("SBL_Call.NewCall");
                throw;
            }
        }
        /// <summary>
        /// Creates a call from either an equipment id or a customer id, with the current agent as
        /// technician. It uses the same procedure and transaction name as NewCall.
        /// </summary>
        public int NewCallOld(System.DateTime dtReceivedDate, int iEquipmentID, string sCaller, string sDescription, int iCallType, int iCustomerID, string sEquipDesc, string sModel, string sSerial, bool bEquipCreate)
        {
            // A nonzero equipment id takes priority: the customer and free-text equipment fields
            // are cleared and equipment creation is turned off. For example, equipment 12 with
            // customer 7 sends customer 0.
            if (iEquipmentID != 0)
            {
                iCustomerID = 0;
                sEquipDesc = "";
                sModel = "";
                sSerial = "";
                bEquipCreate = false;
            }
            else if (iCustomerID == 0)
            {
                // With neither an equipment id nor a customer id, the method throws before any
                // transaction is opened.
                throw new ApplicationException(Strings.EQUIPMENT_OR_CUSTOMER_MUST_BE_SPECIFIED_WHEN_CREATING_A_CALL);
            }
            int ret = 0;
            try
            {
                Connection.BeginTrans("SBL_Call.NewCall");
                Command cmd = new Command();
                cmd.SetProcedure("RT_SCInsertServiceCall");
                cmd.AddDateTime("@CallDate", dtReceivedDate.TruncateSeconds());
                cmd.AddZNInt("@EquipmentID", iEquipmentID);
                cmd.AddString("@Caller", sCaller);
                cmd.AddString("@Description", sDescription);
                cmd.AddID("@CallID", 0, Command.ParameterDirection.Output);
                cmd.AddZNString("@CustomerPO", "");
                // The customer id is sent as both @EQCustID and @LocationID.
                cmd.AddZNID("@EQCustID", iCustomerID);
                cmd.AddZNID("@LocationID", iCustomerID);
                cmd.AddZNString("@EquipDesc", sEquipDesc);
                cmd.AddZNString("@EquipModel", sModel);
                cmd.AddZNString("@EquipSN", sSerial);
                cmd.AddInt("@EquipCreate", bEquipCreate ? 1 : 0);
                cmd.AddZNID("@CallTypeID", iCallType);
                // The technician is taken from Globals.Environment.AgentID, not from a parameter.
                cmd.AddInt("@TechnicianID", Globals.Environment.AgentID);
                Connection.ExecuteCommand(cmd);
                ret = cmd.ParameterID("@CallID");
                CallEventHistoryRecord(ret, Constants.CallEventHistoryEntryTypes.CREATE, "");
                Connection.CommitTrans("SBL_Call.NewCall");
                return ret;
            }
            catch
            {
                Connection.RollbackTrans("SBL_Call.NewCall");
                throw;
            }
        }
    }
}
