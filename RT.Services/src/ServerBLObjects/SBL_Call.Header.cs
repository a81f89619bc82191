/*
 * Builds RemoteTechLib.Call objects from the database in three ways. LoadHistoricalCallDetails
 * reads an archived report through a series of inline SQL queries on the SCHReport tables and
 * marks the result as historical with a negated ID. LoadCallHeader runs the RT_SCLoadCallHeader
 * procedure and reads up to three result sets: the header, the primary technician and the
 * assistants. It then applies the standard adjustment and the open time-entry state. LoadMeters
 * replaces a call's meter array from RT_SCLoadCallMeters, and only runs its query for positive
 * call IDs. Each method closes its results before the shared variable is reused or another loader
 * runs.
 */
using System;
using System.Collections.Generic;
using RemoteTechLib = prirorel.RemoteTechObj;
using DGDB = DG.DB;
using DGEnv = Globals.Environment;
using DGConfig = Globals.Configuration;
using DGConst = Globals.Constants;

namespace prirorel.ServerBLObjects
{
    public partial class SBL_Call
    {
        /// <summary>
        /// Fills calldata from one archived report and never returns a failure flag. If a query
        /// does not execute, the matching part of calldata keeps the defaults set during
        /// initialization. The report ID is negated into CallID, so report 42 becomes CallID -42.
        /// LoadMeters skips its query for any CallID that is not positive, so calling it on this
        /// object would replace the single default meter with an empty array.
        /// </summary>
        public void LoadHistoricalCallDetails(int iReportID, out RemoteTechLib.Call calldata)
        {
            //----   Initialization
            calldata = new RemoteTechLib.Call();
            // Every collection starts as an empty array, so callers can iterate all of them even
            // when a later query fails and its array is never replaced.
            calldata.MeterReadings = new RemoteTechLib.CallMeter[0];
            calldata.LaborRecords = new RemoteTechLib.Labor[0];
            calldata.MaterialsUsed = new RemoteTechLib.Material[0];
            calldata.ProblemCodes = new RemoteTechLib.eaCodeType[0];
            calldata.RepairCodes = new RemoteTechLib.eaCodeType[0];
            calldata.Assistants = new RemoteTechLib.Technician[0];
            calldata.Holds = new RemoteTechLib.CallHold[0];
            calldata.Attachments = new RemoteTechLib.Attachment[0];
            //----   Load up call header
            calldata.CallID = (-1) * iReportID;
            // Historical amounts are read only as home amounts, so the call is tagged with the
            // home currency and an exchange rate of 1.0 instead of a per-call currency.
            calldata.CurrencyID = DGEnv.HomeCurrencyID;
            calldata.ExchangeRate = 1.0M;
            calldata.Symbol = DGEnv.HomeSymbol;
            calldata.MinorUnits = DGEnv.HomeMinorUnits;
            calldata.Currency = DGEnv.HomeCurrency;
            DGDB.SQLString loSql = new DGDB.SQLString();
            DGDB.Results loResults = null;
            // The LEFT JOINs keep the report row even when its customer, equipment or model row no
            // longer exists; in that case those columns come back empty and are read through the
            // NZ accessors.
            loSql.Append("SELECT cust.Address, r.Contract, r.BillCode, r.CallDate, r.CallNumber, r.CallTypeDescription, " +
                        " cust.City, equip.EquipmentNumber, equip.SerialNumber, model.Model, cust.CustomerName, " +
                        " cust.CustomerNumber, r.CallDescription, equip.Contact, equip.Location, equip.Remarks, " +
                        " cust.Zip, cust.Phone1, cust.Email, r.PreventativeMaintenance, " +
                        " cust.State, r.Term, r.PONumber, r.DueDate, r.MeterDisplay, equip.InstallDate, r.CallNotes " +
                        " FROM SCHReports r " +
                        " LEFT JOIN ARCustomers cust ON r.CustomerID = cust.CustomerID " +
                        " LEFT JOIN SCEquipments equip ON r.EquipmentID = equip.EquipmentID " +
                        " LEFT JOIN ICModels model ON equip.ModelID = model.ModelID " +
                        "WHERE ReportID = [@ReportID]");
            // Binds the report ID to the [@ReportID] placeholder in the statement text; the same
            // parameter is added again after every Reset below.
            loSql.addInt("@ReportID", iReportID);
            if (DGDB.Connection.ExecuteSQLStringWithRs(loSql, out loResults))
            {
                // Header fields are copied only when the query executes; otherwise the header
                // stays at the values set above.
                calldata.Address = loResults.NZFieldValueString("Address");
                calldata.ContractNumber = loResults.NZFieldValueString("Contract");
                calldata.BillCode = loResults.NZFieldValueString("BillCode");
                calldata.CallDate = loResults.NZFieldValueDateTime("CallDate");
                // Fields with no column in the archived report get the localized not-available
                // text instead of being left unset.
                calldata.Caller = RT.Localization.Strings.NA_NOT_AVAILABLE;
                calldata.SalesRep = RT.Localization.Strings.NA_NOT_AVAILABLE;
                calldata.CallNumber = loResults.NZFieldValueString("CallNumber");
                calldata.CallType = loResults.NZFieldValueString("CallTypeDescription");
                calldata.City = loResults.NZFieldValueString("City");
                calldata.EquipmentNumber = loResults.NZFieldValueString("EquipmentNumber");
                calldata.SerialNumber = loResults.NZFieldValueString("SerialNumber");
                calldata.ModelNumber = loResults.NZFieldValueString("Model");
                calldata.CustomerName = loResults.NZFieldValueString("CustomerName");
                calldata.CustomerNumber = loResults.NZFieldValueString("CustomerNumber");
                // The archived report has no separate location, so the location name and number
                // repeat the customer name and number.
                calldata.LocationName = loResults.NZFieldValueString("CustomerName");
                calldata.LocationNumber = loResults.NZFieldValueString("CustomerNumber");
                calldata.Description = loResults.NZFieldValueString("CallDescription");
                calldata.EquipmentContact = loResults.NZFieldValueString("Contact");
                calldata.EquipmentLocationRemarks = loResults.NZFieldValueString("Location");
                calldata.EquipmentItemPrimaryNote = loResults.NZFieldValueString("Remarks");
                calldata.InstallDate = loResults.NZFieldValueDateTime("InstallDate");
                calldata.Zip = loResults.NZFieldValueString("Zip");
                calldata.Phone = loResults.NZFieldValueString("Phone1");
                calldata.Email = loResults.NZFieldValueString("Email");
                calldata.PreventativeMaintenance = loResults.NZFieldValueBool("PreventativeMaintenance");
                calldata.PriorityCode = RT.Localization.Strings.NA_NOT_AVAILABLE;
                calldata.State = loResults.NZFieldValueString("State");
                // The fixed status "HIST" separates these objects from live calls, whose status
                // LoadCallHeader reads from the procedure.
                calldata.Status = "HIST";
                calldata.TechnicianName = RT.Localization.Strings.NA_NOT_AVAILABLE;
                calldata.Technician = RT.Localization.Strings.NA_NOT_AVAILABLE;
                calldata.TermCode = loResults.NZFieldValueString("Term");
                calldata.WorkOrderNumber = RT.Localization.Strings.NA_NOT_AVAILABLE;
                calldata.PONumber = loResults.NZFieldValueString("PONumber");
                calldata.DueDate = loResults.NZFieldValueDateTime("DueDate");
                calldata.Notes = loResults.NZFieldValueString("CallNotes");
                //----   meters
                calldata.MeterReadings = new RemoteTechLib.CallMeter[1];
                RemoteTechLib.CallMeter loMeter = new RemoteTechLib.CallMeter();
                loMeter.MeterType = RT.Localization.Strings.DEFAULT;
                loMeter.MeterDisplay = loResults.NZFieldValueDouble("MeterDisplay");
                calldata.MeterReadings[0] = loMeter;

            }
            // Closes the header results before loSql and loResults are reused for the materials
            // query; the same close follows every section.
            DGDB.Connection.CloseResults(loResults);
            //---   Materials.
            loSql.Reset();
            // The computed Type column is cast to ItemType further down. It is 0 when no item
            // matched, 1 for an inventory code, 2 for an expense code, and 3 otherwise. Because
            // CASE stops at the first match, an item with both an inventory code and an expense
            // code gets 1. The item and service categories are both selected so that the option
            // check below can choose between them.
            loSql.Append(@"
SELECT hm.Item, hm.Quantity, hm.SerialNumber, hm.Description, hm.Price, hm.Discount, hm.Amount, hm.Bill, hm.SystemComputedPrice,
    CASE WHEN i.ItemID IS NULL THEN 0
         WHEN i.InventoryCodeID IS NOT NULL THEN 1 
	     WHEN i.ExpenseCodeID IS NOT NULL THEN 2
	     ELSE 3 END [Type],
    i.IsReturnable, i.PrefMfgNumber,
    cat.Category [ItemCategory], sc.Category [ServiceCategory]
FROM SCHReportMaterials hm
    LEFT JOIN ICItems i ON hm.ItemID = i.ItemID
    LEFT JOIN ICCategories cat ON i.CategoryID = cat.CategoryID
    LEFT JOIN ICServiceCodes sc ON i.ServiceCodeID = sc.ServiceCodeID
WHERE hm.ReportID = [@ReportID]");
            loSql.addInt("@ReportID", iReportID);
            if (DGDB.Connection.ExecuteSQLStringWithRs(loSql, out loResults))
            {
                // The array is sized from RecordCount, and liIndex fills it in row order. This
                // relies on the loop visiting no more rows than RecordCount reported.
                calldata.MaterialsUsed = new RemoteTechLib.Material[loResults.RecordCount()];
                int liIndex = 0;
                while (loResults.HasMoreRecords())
                {
                    RemoteTechLib.Material arec = new RemoteTechLib.Material();
                    // Price and Amount must be allocated before their fields are set below.
                    arec.Price = new RemoteTechLib.CurrencyAmount();
                    arec.Amount = new RemoteTechLib.CurrencyAmount();
                    arec.Item = loResults.NZFieldValueString("Item");
                    arec.Quantity = loResults.NZFieldValueDouble("Quantity");
                    arec.SerialNumber = loResults.NZFieldValueString("SerialNumber");
                    arec.Description = loResults.NZFieldValueString("Description");
                    // Stored prices are read as doubles and converted to decimal. Amount and
                    // HomeAmount receive the same value with CurrencyID 1, matching the
                    // home-currency tagging of the header.
                    arec.Price.Amount = Convert.ToDecimal(loResults.NZFieldValueDouble("Price"));
                    arec.Price.HomeAmount = Convert.ToDecimal(loResults.NZFieldValueDouble("Price"));
                    arec.Price.CurrencyID = 1;
                    arec.Discount = loResults.NZFieldValueDouble("Discount");
                    arec.Amount.Amount = Convert.ToDecimal(loResults.NZFieldValueDouble("Amount"));
                    arec.Amount.HomeAmount = Convert.ToDecimal(loResults.NZFieldValueDouble("Amount"));
                    arec.Amount.CurrencyID = 1;
                    arec.Bill = loResults.NZFieldValueBool("Bill");
                    arec.SystemComputedPrice = loResults.NZFieldValueDouble("SystemComputedPrice");
                    arec.Type = (RemoteTechLib.ItemType)loResults.NZFieldValueInt("Type");
                    arec.IsReturnable = loResults.NZFieldValueBool("IsReturnable");
                    arec.PrefMfgNumber = loResults.NZFieldValueString("PrefMfgNumber");
                    // When the ShowItemCategory option is "1", the item's own category text is
                    // shown. Otherwise the service category letter is mapped to a localized label.
                    // The option is read again for every row.
                    if (DGConfig.GetOption(DGConst.RTFeatures.ExtendedInventorySupport, "ShowItemCategory") == "1")
                    {
                        arec.Category = loResults.NZFieldValueString("ItemCategory");
                    }
                    else
                    {
                        // The letter is uppercased and trimmed before matching, so " p" becomes
                        // "P" and shows as PART. An empty or unrecognized value gives an empty
                        // category.
                        switch (loResults.NZFieldValueString("ServiceCategory").ToUpper().Trim())
                        {
                            case "P":
                                arec.Category = RT.Localization.Strings.PART;
                                break;
                            case "S":
                                arec.Category = RT.Localization.Strings.SUPPLY;
                                break;
                            default:
                                arec.Category = "";
                                break;
                        }
                    }
                    // The post-increment stores the row at the current slot and then advances, so
                    // the first row lands at index 0.
                    calldata.MaterialsUsed[liIndex++] = arec;
                    loResults.MoveNext();
                }
            }
            DGDB.Connection.CloseResults(loResults);
            //---   Labors
            loSql.Reset();
            // Historical labor keeps only the dispatch, arrival and departure times; no technician
            // or amounts are loaded for each row.
            loSql.Append("SELECT DispatchDate, ArrivalDate, DepartureDate FROM SCHReportLabors WHERE ReportID = [@ReportID]");
            loSql.addInt("@ReportID", iReportID);
            if (DGDB.Connection.ExecuteSQLStringWithRs(loSql, out loResults))
            {
                // Sized from RecordCount and filled in order, as with the materials array.
                calldata.LaborRecords = new RemoteTechLib.Labor[loResults.RecordCount()];
                int liIndex = 0;
                while (loResults.HasMoreRecords())
                {
                    RemoteTechLib.Labor labor = new RemoteTechLib.Labor();
                    labor.Dispatch = loResults.NZFieldValueDateTime("DispatchDate");
                    labor.Arrival = loResults.NZFieldValueDateTime("ArrivalDate");
                    labor.Departure = loResults.NZFieldValueDateTime("DepartureDate");
                    calldata.LaborRecords[liIndex++] = labor;
                    loResults.MoveNext();
                }
            }
            DGDB.Connection.CloseResults(loResults);
            //---   Problem codes
            loSql.Reset();
            // Problem codes carry only the code text. The repair-code section below follows the
            // same pattern against its own table.
            loSql.Append("SELECT ProblemCode FROM SCHReportProblemCodes WHERE ReportID = [@ReportID]");
            loSql.addInt("@ReportID", iReportID);
            if (DGDB.Connection.ExecuteSQLStringWithRs(loSql, out loResults))
            {
                // When the query executes and returns no rows, RecordCount gives a zero-length
                // array, the same as the initial default.
                calldata.ProblemCodes = new RemoteTechLib.eaCodeType[loResults.RecordCount()];
                int liIndex = 0;
                while (loResults.HasMoreRecords())
                {
                    RemoteTechLib.eaCodeType acodetype = new RemoteTechLib.eaCodeType();
                    acodetype.Code = loResults.NZFieldValueString("ProblemCode");
                    calldata.ProblemCodes[liIndex++] = acodetype;
                    loResults.MoveNext();
                }
            }
            DGDB.Connection.CloseResults(loResults);
            //---   Repair Codes
            loSql.Reset();
            loSql.Append("SELECT RepairCode FROM SCHReportRepairCodes WHERE ReportID = [@ReportID]");
            loSql.addInt("@ReportID", iReportID);
            if (DGDB.Connection.ExecuteSQLStringWithRs(loSql, out loResults))
            {
                // Sized from RecordCount like the other collections; each eaCodeType receives only
                // its Code.
                calldata.RepairCodes = new RemoteTechLib.eaCodeType[loResults.RecordCount()];
                int liIndex = 0;
                while (loResults.HasMoreRecords())
                {
                    RemoteTechLib.eaCodeType acodetype = new RemoteTechLib.eaCodeType();
                    acodetype.Code = loResults.NZFieldValueString("RepairCode");
                    calldata.RepairCodes[liIndex++] = acodetype;
                    loResults.MoveNext();
                }
            }
            // Closes the last result set, so no results from this method stay open after it
            // returns.
            DGDB.Connection.CloseResults(loResults);
        }

        /// <summary>
        /// Returns true only when RT_SCLoadCallHeader executes. The standard-adjustment and
        /// time-entry steps after the header block run even when it does not execute, so calldata
        /// still receives those values with a false return.
        /// </summary>
        public bool LoadCallHeader(int iCallID, out RemoteTechLib.Call calldata)
        {
            //----   Initialization
            calldata = new RemoteTechLib.Call();
            // Assistants starts as an empty array so it is set even when the procedure does not
            // execute; a successful read replaces it.
            calldata.Assistants = new RemoteTechLib.Technician[0];

            //----   Load up call header
            bool lbRetVal = false;
            DGDB.Command loCmd = new DGDB.Command();
            DGDB.Results loResults = null;
            loCmd.SetProcedure("RT_SCLoadCallHeader");
            loCmd.AddID("@CallID", iCallID);
            // Besides the call ID, the procedure receives the user's culture name.
            loCmd.AddString("@UserLanguage", DGEnv.UserCultureName);
            if (DGDB.Connection.ExecuteCommandWithRs(loCmd, out loResults))
            {
                //---   call header
                calldata.Address = loResults.NZFieldValueString("Address");
                calldata.ContractID = loResults.NZFieldValueInt("ContractID");
                calldata.ContractNumber = loResults.NZFieldValueString("ContractNumber");
                calldata.BillCode = loResults.NZFieldValueString("BillCode");
                // CallDate and CloseDate pass through TranslateFromSQLServer. The other dates read
                // below, such as InstallDate, ReqDate and the PM dates, are stored as returned.
                calldata.CallDate = DGEnv.TranslateFromSQLServer(loResults.NZFieldValueDateTime("Date"));
                calldata.CallerID = loResults.NZFieldValueInt("CallerID");
                // Some columns are read with the NZ accessors and others, such as Caller,
                // CallNumber and the customer and location fields, with the plain FieldValue
                // accessors.
                calldata.Caller = loResults.FieldValueString("Caller");
                calldata.CallerEmail = loResults.NZFieldValueString("CallerEmail");
                calldata.CallerPhone = loResults.NZFieldValueString("CallerPhone");
                calldata.SalesRepID = loResults.NZFieldValueInt("SalesRepID");
                calldata.SalesRep = loResults.NZFieldValueString("SalesRep");
                calldata.SalesRepEmail = loResults.NZFieldValueString("SalesRepEmail");
                calldata.SalesRepPhone = loResults.NZFieldValueString("SalesRepPhone");
                // CallID comes from the argument rather than from a column, so it matches the
                // requested ID whenever the header loads.
                calldata.CallID = iCallID;
                calldata.CallNumber = loResults.FieldValueString("CallNumber");
                calldata.CallType = loResults.FieldValueString("CallType");
                calldata.CallTypeID = loResults.FieldValueInt("CallTypeID");
                calldata.EstimatedDuration = loResults.FieldValueInt("EstDuration");
                calldata.CancelCodeID = loResults.NZFieldValueInt("CancelCodeID");
                calldata.CancelDescription = loResults.NZFieldValueString("CancelDescription");
                calldata.City = loResults.NZFieldValueString("City");
                calldata.CloseDate = DGEnv.TranslateFromSQLServer(loResults.NZFieldValueDateTime("CloseDate"));
                calldata.EquipmentID = loResults.NZFieldValueInt("EquipmentID");
                calldata.EquipmentNumber = loResults.NZFieldValueString("EquipmentNumber");
                calldata.ItemID = loResults.NZFieldValueInt("ItemID");
                calldata.Item = loResults.NZFieldValueString("Item");
                calldata.EquipmentItemDescription = loResults.NZFieldValueString("EquipmentItemDescription");
                calldata.SerialNumber = loResults.NZFieldValueString("SerialNumber");
                calldata.MakeID = loResults.NZFieldValueInt("MakeID");
                calldata.MakeNumber = loResults.NZFieldValueString("Make");
                calldata.ModelID = loResults.NZFieldValueInt("ModelID");
                calldata.ModelNumber = loResults.NZFieldValueString("Model");
                calldata.CreateEquipment = loResults.NZFieldValueBool("AutoGenerateEquipOnInvoice");
                calldata.CustomerID = loResults.FieldValueInt("CustomerID");
                calldata.CustomerName = loResults.FieldValueString("CustomerName");
                calldata.CustomerNumber = loResults.FieldValueString("CustomerNumber");
                calldata.LocationID = loResults.FieldValueInt("LocationID");
                calldata.LocationName = loResults.FieldValueString("LocationName");
                calldata.LocationNumber = loResults.FieldValueString("LocationNumber");
                calldata.Description = loResults.NZFieldValueString("Description");
                calldata.EquipmentID = loResults.NZFieldValueInt("EquipmentID");
                calldata.EquipmentContact = loResults.NZFieldValueString("EquipmentContact");
                calldata.EquipmentContactPhone = loResults.NZFieldValueString("EquipmentContactPhone");
                calldata.EquipmentContactFax = loResults.NZFieldValueString("EquipmentContactFax");
                calldata.EquipmentLocationRemarks = loResults.NZFieldValueString("EquipmentLocation");
                calldata.EquipmentItemPrimaryNote = loResults.NZFieldValueString("EquipmentItemPrimaryNote");
                calldata.IncompleteCodeID = loResults.NZFieldValueInt("IncompleteCodeID");
                calldata.InstallDate = loResults.NZFieldValueDateTime("InstallDate");
                calldata.IncompleteDescription = loResults.NZFieldValueString("IncompleteDescription");
                calldata.MiscDescription = loResults.NZFieldValueString("MiscDescription");
                calldata.Notes = loResults.NZFieldValueString("Notes");
                calldata.Zip = loResults.NZFieldValueString("Zip");
                calldata.Phone = loResults.NZFieldValueString("Phone1");
                calldata.Email = loResults.NZFieldValueString("Email");
                calldata.PreventativeMaintenance = loResults.NZFieldValueBool("PreventativeMaintenance");
                calldata.UseStandardAdjustment = loResults.NZFieldValueBool("UseStandardAdjustment");
                calldata.PriorityCode = loResults.NZFieldValueString("PriorityCode");
                calldata.PriorityID = loResults.NZFieldValueInt("PriorityCodeID");
                calldata.Rank = loResults.NZFieldValueInt("Rank");
                calldata.State = loResults.NZFieldValueString("State");
                // Status is uppercased and trimmed here so that the exact comparison with "H"
                // below also matches a stored value such as "h ".
                calldata.Status = loResults.NZFieldValueString("Status").ToUpper().Trim();
                calldata.TechnicianName = loResults.NZFieldValueString("TechnicianName");
                calldata.Technician = loResults.NZFieldValueString("TechnicianNumber");
                calldata.TechnicianID = loResults.NZFieldValueInt("TechnicianID");
                calldata.TermID = loResults.NZFieldValueInt("TermCodeID");
                calldata.TermCode = loResults.NZFieldValueString("TermCode");
                calldata.Territory = loResults.NZFieldValueString("TerritoryCode");
                calldata.WarrantyDate = loResults.NZFieldValueDateTime("WarrantyDate");
                calldata.IPAddress = loResults.NZFieldValueString("IPAddress");
                calldata.MACAddress = loResults.NZFieldValueString("MACAddress");
                calldata.WorkOrderID = loResults.FieldValueInt("WorkOrderID");
                calldata.WorkOrderNumber = loResults.FieldValueString("WorkOrderNumber");
                calldata.PONumber = loResults.NZFieldValueString("PONumber");
                // The procedure's ReqDate column fills DueDate, which the historical loader fills
                // from the report's DueDate.
                calldata.DueDate = loResults.NZFieldValueDateTime("ReqDate");
                calldata.EstStartDate = loResults.NZFieldValueDateTime("EstStartDate");
                calldata.DelayCodeID = loResults.NZFieldValueInt("DelayCodeID");
                calldata.CallOrder = loResults.FieldValueInt("CallOrder");
                calldata.PMUseDate = loResults.NZFieldValueBool("PMUseDate");
                calldata.PMDateLastPerformed = loResults.NZFieldValueDateTime("PMDateLastPerformed");
                calldata.PMDateInterval = loResults.NZFieldValueInt("PMDateInterval");
                calldata.PMDateDue = loResults.NZFieldValueDateTime("PMDateDue");
                calldata.PMUseMeter = loResults.NZFieldValueBool("PMUseMeter");
                calldata.PMMeterLastPerformed = loResults.NZFieldValueDouble("PMMeterLastPerformed");
                calldata.PMMeterInterval = loResults.NZFieldValueDouble("PMMeterInterval");
                calldata.PMMeterDue = loResults.NZFieldValueDouble("PMMeterDue");
                calldata.CurrencyID = loResults.FieldValueInt("CurrencyID");
                calldata.Symbol = loResults.FieldValueString("Symbol");
                calldata.Currency = loResults.FieldValueString("Currency");
                // ExchangeRate must be set before the amounts below, because SetAmount receives it
                // whenever a foreign amount column is null.
                calldata.ExchangeRate = Convert.ToDecimal(loResults.FieldValueDouble("ExchangeRate"));
                calldata.MinorUnits = loResults.FieldValueInt("MinorUnits");
                // Each amount is built with the call's currency, symbol and minor units. When the
                // foreign column is null, SetAmount gets the home amount and the call's exchange
                // rate. Otherwise SetExchangeRate gets both the home and the foreign amount. For
                // example, TravelAmountHome 100 with a null TravelAmount and a rate of 1.25 leads
                // to SetAmount(100, 1.25). The same branch is repeated for labor, material, misc,
                // subtotal and tax.
                calldata.TravelAmount = new RemoteTechLib.CurrencyAmount(calldata.CurrencyID) { Symbol = calldata.Symbol, Currency = calldata.Currency, MinorUnits = calldata.MinorUnits };
                if (loResults.FieldValueIsNull("TravelAmount"))
                {
                    calldata.TravelAmount.SetAmount(Convert.ToDecimal(loResults.FieldValueDouble("TravelAmountHome")), calldata.ExchangeRate);
                }
                else
                {
                    calldata.TravelAmount.SetExchangeRate(Convert.ToDecimal(loResults.FieldValueDouble("TravelAmountHome")), Convert.ToDecimal(loResults.FieldValueDouble("TravelAmount")));
                }
                // Labor follows the same null check on its foreign column, falling back to
                // LaborAmountHome and the call's exchange rate.
                calldata.LaborAmount = new RemoteTechLib.CurrencyAmount(calldata.CurrencyID) { Symbol = calldata.Symbol, Currency = calldata.Currency, MinorUnits = calldata.MinorUnits };
                if (loResults.FieldValueIsNull("LaborAmount"))
                {
                    calldata.LaborAmount.SetAmount(Convert.ToDecimal(loResults.FieldValueDouble("LaborAmountHome")), calldata.ExchangeRate);
                }
                else
                {
                    calldata.LaborAmount.SetExchangeRate(Convert.ToDecimal(loResults.FieldValueDouble("LaborAmountHome")), Convert.ToDecimal(loResults.FieldValueDouble("LaborAmount")));
                }
                calldata.MaterialAmount = new RemoteTechLib.CurrencyAmount(calldata.CurrencyID) { Symbol = calldata.Symbol, Currency = calldata.Currency, MinorUnits = calldata.MinorUnits };
                if (loResults.FieldValueIsNull("MaterialAmount"))
                {
                    calldata.MaterialAmount.SetAmount(Convert.ToDecimal(loResults.FieldValueDouble("MaterialAmountHome")), calldata.ExchangeRate);
                }
                else
                {
                    calldata.MaterialAmount.SetExchangeRate(Convert.ToDecimal(loResults.FieldValueDouble("MaterialAmountHome")), Convert.ToDecimal(loResults.FieldValueDouble("MaterialAmount")));
                }
                // MiscAmount is built here, and the standard adjustment below may later overwrite
                // its HomeAmount.
                calldata.MiscAmount = new RemoteTechLib.CurrencyAmount(calldata.CurrencyID) { Symbol = calldata.Symbol, Currency = calldata.Currency, MinorUnits = calldata.MinorUnits };
                if (loResults.FieldValueIsNull("MiscAmount"))
                {
                    calldata.MiscAmount.SetAmount(Convert.ToDecimal(loResults.FieldValueDouble("MiscAmountHome")), calldata.ExchangeRate);
                }
                else
                {
                    calldata.MiscAmount.SetExchangeRate(Convert.ToDecimal(loResults.FieldValueDouble("MiscAmountHome")), Convert.ToDecimal(loResults.FieldValueDouble("MiscAmount")));
                }
                calldata.SubTotal = new RemoteTechLib.CurrencyAmount(calldata.CurrencyID) { Symbol = calldata.Symbol, Currency = calldata.Currency, MinorUnits = calldata.MinorUnits };
                if (loResults.FieldValueIsNull("SubTotal"))
                {
                    calldata.SubTotal.SetAmount(Convert.ToDecimal(loResults.FieldValueDouble("SubTotalHome")), calldata.ExchangeRate);
                }
                else
                {
                    calldata.SubTotal.SetExchangeRate(Convert.ToDecimal(loResults.FieldValueDouble("SubTotalHome")), Convert.ToDecimal(loResults.FieldValueDouble("SubTotal")));
                }
                // Tax uses the same pattern; TaxKnown is read separately just after it.
                calldata.Tax = new RemoteTechLib.CurrencyAmount(calldata.CurrencyID) { Symbol = calldata.Symbol, Currency = calldata.Currency, MinorUnits = calldata.MinorUnits };
                if (loResults.FieldValueIsNull("Tax"))
                {
                    calldata.Tax.SetAmount(Convert.ToDecimal(loResults.FieldValueDouble("TaxHome")), calldata.ExchangeRate);
                }
                else
                {
                    calldata.Tax.SetExchangeRate(Convert.ToDecimal(loResults.FieldValueDouble("TaxHome")), Convert.ToDecimal(loResults.FieldValueDouble("Tax")));
                }
                calldata.TaxKnown = loResults.FieldValueBool("TaxKnown");
                //---   Onhold
                if (calldata.Status == "H")
                {
                    calldata.OnHoldCodeID = loResults.NZFieldValueInt("HoldCodeID");
                    calldata.OnHoldCodeDescription = loResults.NZFieldValueString("HoldCodeDescription");
                }
                //---   primary tech, should be one returned;
                if (loResults.HasMoreResults())
                {
                    // NextResults moves to the technician set, so the column names below refer to
                    // that set rather than to the header.
                    loResults.NextResults();
                    RemoteTechLib.Technician technician = new RemoteTechLib.Technician();
                    technician.ID = loResults.FieldValueInt("ID");
                    technician.Number = loResults.FieldValueString("Number");
                    technician.Name = loResults.FieldValueString("Name");
                    technician.Phone = loResults.FieldValueString("Phone");
                    technician.Dispatched = loResults.FieldValueBool("Dispatched");
                    // The dispatch call, labor and call-number columns use the NZ accessors, while
                    // ID, name and the dispatch flags use the plain ones.
                    technician.DispatchedCallID = loResults.NZFieldValueInt("CallID");
                    technician.DispatchedLaborID = loResults.NZFieldValueInt("LaborID");
                    technician.DispatchedCallNumber = loResults.NZFieldValueString("CallNumber");
                    technician.Arrived = loResults.FieldValueBool("Arrived");
                    technician.Departed = loResults.FieldValueBool("Departed");
                    calldata.PrimaryTechnician = technician;
                }
                //---   assistants
                List<RemoteTechLib.Technician> assistants = new List<RemoteTechLib.Technician>();
                // This checks for a set after the technician set, so the assistants are read only
                // when both earlier sets were consumed in order.
                if (loResults.HasMoreResults())
                {
                    loResults.NextResults();
                    while (loResults.HasMoreRecords())
                    {
                        RemoteTechLib.Technician assistant = new RemoteTechLib.Technician();
                        assistant.ID = loResults.FieldValueInt("ID");
                        assistant.Number = loResults.FieldValueString("Number");
                        assistant.Name = loResults.FieldValueString("Name");
                        assistant.Phone = loResults.FieldValueString("Phone");
                        assistant.Dispatched = loResults.FieldValueBool("Dispatched");
                        assistant.DispatchedCallID = loResults.NZFieldValueInt("CallID");
                        assistant.DispatchedLaborID = loResults.NZFieldValueInt("LaborID");
                        assistant.DispatchedCallNumber = loResults.NZFieldValueString("CallNumber");
                        assistant.Arrived = loResults.FieldValueBool("Arrived");
                        assistant.Departed = loResults.FieldValueBool("Departed");
                        assistants.Add(assistant);
                        loResults.MoveNext();
                    }
                }
                calldata.Assistants = assistants.ToArray();

                //---   done
                lbRetVal = true;
            }

            //----   Standard Adjustment
            double ldStandardAdjustment;
            string lcStdAdjDescription;
            // The procedure results are closed before LoadStandardAdjustment and the time-card
            // check run their own lookups.
            DGDB.Connection.CloseResults(loResults);
            // When an adjustment exists, StandardCharge and StandardDescription are always set.
            // MiscAmount.HomeAmount and MiscDescription are replaced only when the header's
            // UseStandardAdjustment flag is true. For example, an adjustment of 25.0 with the flag
            // set makes MiscAmount.HomeAmount 25; with the flag clear, the misc values from the
            // procedure are kept.
            if (LoadStandardAdjustment(iCallID, out ldStandardAdjustment, out lcStdAdjDescription))
            {
                calldata.HasStandardAdjustment = true;
                calldata.StandardCharge.HomeAmount = Convert.ToDecimal(ldStandardAdjustment);
                calldata.StandardDescription = lcStdAdjDescription;
                calldata.MiscAmount.HomeAmount = calldata.UseStandardAdjustment ? Convert.ToDecimal(ldStandardAdjustment) : calldata.MiscAmount.HomeAmount;
                calldata.MiscDescription = calldata.UseStandardAdjustment ? lcStdAdjDescription : calldata.MiscDescription;
            }
            else
            {
                // Without an adjustment, UseStandardAdjustment is forced to false even if the
                // header returned true, so callers never see the flag set with a zero standard
                // charge.
                calldata.HasStandardAdjustment = false;
                calldata.UseStandardAdjustment = false;
                calldata.StandardCharge.HomeAmount = 0;
                calldata.StandardDescription = "";
            }
            //---   Is there an open day entry
            int liTempEntryID;
            int liTimeCardID;
            int liDayID;
            // The open-entry check is passed only the current time, not the call ID, so these four
            // values do not depend on which call is loaded.
            calldata.TimeEntryStarted = SBL_TimeCard.OpenDayEntryFromMainPageExists(DateTime.Now, out liTempEntryID, out liTimeCardID, out liDayID);
            calldata.TempEntryID = liTempEntryID;
            calldata.TimeCardID = liTimeCardID;
            calldata.DayID = liDayID;
            return lbRetVal;
        }

        /// <summary>
        /// Always replaces calldata.MeterReadings. A CallID of zero or less skips the query and
        /// yields an empty array. This includes the negative IDs produced by
        /// LoadHistoricalCallDetails, whose single default meter would be dropped.
        /// </summary>
        public void LoadMeters(ref RemoteTechLib.Call calldata)
        {
            List<RemoteTechLib.CallMeter> lcCollection = new List<RemoteTechLib.CallMeter>();
            if (calldata.CallID > 0)
            {
                DGDB.Command lCmd = new DGDB.Command();
                DGDB.Results lResults = null;
                lCmd.SetProcedure("RT_SCLoadCallMeters");
                lCmd.AddID("@CallID", calldata.CallID);
                // When the procedure does not execute, the list stays empty and the call ends up
                // with no meters.
                if (DGDB.Connection.ExecuteCommandWithRs(lCmd, out lResults))
                {
                    while (lResults.HasMoreRecords())
                    {
                        RemoteTechLib.CallMeter currentRecord = new RemoteTechLib.CallMeter();
                        // Each meter keeps the owning call's ID, copied from calldata rather than
                        // read from the results.
                        currentRecord.CallID = calldata.CallID;
                        currentRecord.MeterID = lResults.FieldValueInt("MeterID");
                        currentRecord.MeterDescription = lResults.FieldValueString("MeterDescription");
                        currentRecord.MeterType = lResults.FieldValueString("MeterType");
                        // MeterDisplay is read through NZ first, and then the null check decides
                        // the string form. A null reading gives an empty display string and sets
                        // Delete. A present reading is formatted through DGEnv.Format.Double with
                        // the -1 argument.
                        currentRecord.MeterDisplay = lResults.NZFieldValueDouble("MeterReading");
                        if (lResults.FieldValueIsNull("MeterReading"))
                        {
                            currentRecord.MeterDisplayString = "";
                            currentRecord.Delete = true;
                        }
                        else
                        {
                            currentRecord.MeterDisplayString = DGEnv.Format.Double(currentRecord.MeterDisplay, -1);
                        }
                        // MeterReadingDate, the require flags and the digit and average columns
                        // use the plain accessors, while credits, remarks and the last-reading
                        // fields use the NZ ones.
                        currentRecord.MeterReadingDate = lResults.FieldValueDateTime("MeterReadingDate");
                        currentRecord.RequireReading = lResults.FieldValueBool("RequireReading");
                        currentRecord.RequireMeterOnServiceCalls = lResults.FieldValueBool("RequireMeterOnServiceCalls");
                        currentRecord.MeterCredits = lResults.NZFieldValueDouble("MeterCredits");
                        currentRecord.Remarks = lResults.NZFieldValueString("MeterRemarks");
                        currentRecord.LastReadingActual = lResults.NZFieldValueDouble("LastMeterActual");
                        currentRecord.LastReadingDisplay = lResults.NZFieldValueDouble("LastMeterDisplay");
                        // The last-reading string follows the same rule as the current reading:
                        // empty when LastMeterDisplay is null, otherwise formatted with -1. A null
                        // value does not set Delete.
                        if (lResults.FieldValueIsNull("LastMeterDisplay"))
                        {
                            currentRecord.LastReadingDisplayString = "";
                        }
                        else
                        {
                            currentRecord.LastReadingDisplayString = DGEnv.Format.Double(currentRecord.LastReadingDisplay, -1);
                        }
                        currentRecord.LastReadingDate = lResults.NZFieldValueDateTime("LastMeterDate");
                        currentRecord.LastReadingSource = lResults.NZFieldValueString("LastMeterSource");
                        currentRecord.MeterDigits = lResults.FieldValueInt("MeterDigits");
                        currentRecord.SequentialMeter = lResults.FieldValueBool("SequentialMeter");
                        // The 3-, 6- and 12-month and since-install averages are copied as
                        // returned; nothing here computes them.
                        currentRecord.MonthlyAvg3Mo = lResults.FieldValueDouble("MonthlyAvg3Mo");
                        currentRecord.MonthlyAvg6Mo = lResults.FieldValueDouble("MonthlyAvg6Mo");
                        currentRecord.MonthlyAvg12Mo = lResults.FieldValueDouble("MonthlyAvg12Mo");
                        currentRecord.MonthlyAvgInstall = lResults.FieldValueDouble("MonthlyAvgInstall");
                        // The PM-by-clicks values are copied per meter, next to the call-level PM
                        // meter fields that LoadCallHeader reads.
                        currentRecord.DoPMByClicks = lResults.FieldValueBool("DoPMByClicks");
                        currentRecord.LastPMClicks = lResults.NZFieldValueDouble("LastPMClicks");
                        currentRecord.PMIntervalClicks = lResults.NZFieldValueDouble("PMIntervalClicks");
                        currentRecord.PMDueClicks = lResults.NZFieldValueDouble("PMDueClicks");
                        lcCollection.Add(currentRecord);
                        lResults.MoveNext();
                    }
                }
                // Results are closed only inside the positive-ID branch, because no command runs
                // otherwise.
                DGDB.Connection.CloseResults(lResults);
            }
            // Assigned outside the ID check, so every call to this method replaces the existing
            // meter array, even with an empty one.
            calldata.MeterReadings = lcCollection.ToArray();
        }
    }
}
