/*
 * Reads and writes a technician's inventory data. It resolves item numbers to item IDs and
 * details, checks stock by bin or serial number, creates and posts transfer orders between
 * technicians, drives a per-user staged transfer through stored procedures, files inventory
 * requests, and runs searchable item, bin, serial and model queries. Most methods build an
 * SQLString, SQLStatement, SQLSearcher or Command, run it through the shared Connection, and
 * either map rows into RemoteTechObj types or hand back the raw DataSet. Every write runs inside a
 * named transaction; on failure the method rolls back and rethrows. The current user and agent
 * come from Globals.Environment, and each feature switch is a Globals.Configuration option that
 * counts as on only when it equals "1".
 */
namespace prirorel.ServerBLObjects
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Data;

    using DG.DB;
    using DG.DB.Utils;

    using Globals;

    using RT.Localization;

    using prirorel.RemoteTechObj;

    #endregion

    /// <summary>
    /// Inventory business logic.
    /// </summary>
    public class SBL_Inventory
    {
        #region Item Inventory

        /// <summary>
        /// Resolves the provided Item Number or MfgNumber to an item, updates the passed iItemID with the resolved item id
        /// </summary>
        /// <param name="sItem">Item to resolve</param>
        /// <param name="iItemID">the resolved itemid ( zero, positive or negative integer:: if integer is positive, its a matched item if its integer is negative, item exists multiple times)</param>
        /// <returns>True if the item was identified.</returns>
        public static bool IdentifyItem(ref string sItem, out int iItemID)
        {
            // The returned flag is set to true whenever the lookup yields a positive ItemID.
            var bIdentified = false;
            // The serialized flag is only recorded inside the try and is acted on after the
            // finally. That way the result set is already closed when the serialized exception is
            // raised, and the catch-all below cannot rewrap it as item-not-found.
            var bSerialized = false;
            // An out parameter must be assigned before any return or throw. Starting at zero means
            // that when the procedure returns no row, the caller sees 0 alongside a false result.
            iItemID = 0;

            var cmd = new Command();
            Results results = null;

            try
            {
                // The procedure's first row supplies ItemID, Item, Serialized and Type. Only that
                // first row is read here.
                cmd.SetProcedure("RT_SCResolvePartNumber");
                cmd.AddString("@ItemNumber", sItem);
                // When the procedure returns no row, none of the branches below run: no exception
                // is thrown, iItemID stays 0 and the method returns false. ItemInfo(string, ...)
                // turns that false into an ItemNotFoundException.
                if (Connection.ExecuteCommandWithRs(cmd, out results))
                {
                    // A null ItemID reads as 0. The sign carries the outcome: positive is a single
                    // match, zero is no match, and negative is the match count negated. For
                    // example, -3 means three items matched, and the message below reports 3 by
                    // multiplying by -1.
                    iItemID = results.NZFieldValueInt("ItemID");
                    if (iItemID > 0)
                    {
                        // sItem is passed by ref, so the caller's string is replaced with the Item
                        // value from the row. A caller that passed another identifier gets back
                        // the resolved item number, which is also what the exception messages and
                        // Data entries below use.
                        sItem = results.FieldValueString("Item");
                        bIdentified = true;
                        bSerialized = results.FieldValueBool("Serialized");

                        // Type is cast straight to ItemType. The two checks below reject expense
                        // and non-inventory items unless the matching ExtendedInventorySupport
                        // option is exactly "1"; an empty or missing option counts as disabled.
                        var eItemType = (ItemType)results.FieldValueInt("Type");
                        var sAEAllowEx = Globals.Configuration.GetOption(Constants.RTFeatures.ExtendedInventorySupport, "AllowExpenseItems");
                        var sAENOInv = Globals.Configuration.GetOption(Constants.RTFeatures.ExtendedInventorySupport, "AllowNonInventoriedItems");

                        // The exception carries the feature, the option name, the required value
                        // "1" and the actual value, so a caller can report which setting blocked
                        // the item rather than a generic not-found.
                        if (eItemType == ItemType.EXPENSE && sAEAllowEx != "1")
                            throw new RTInsufficientRightsException(Constants.RTFeatures.ExtendedInventorySupport, "AllowExpenseItems", "1", sAEAllowEx, // generally caught by configuration, but leaving here for added safety
                                                            string.Format(Strings.ITEM_SITEM_IS_AN_EXPENSE_ITEM_PRODUCT_IS_NOT_CURRENTLY_CONFIGURED_TO_SUPPORT_ADDING_EXPENSE_ITEMS, sItem, "RemoteTech"));

                        // Both item-type rejections are thrown inside the try, but the dedicated
                        // catch clauses below rethrow them unchanged, so the caller receives
                        // RTInsufficientRightsException rather than ItemNotFoundException.
                        if (eItemType == ItemType.NONINVENTORY && Globals.Configuration.GetOption(Constants.RTFeatures.ExtendedInventorySupport, "AllowNonInventoriedItems") != "1")
                            throw new RTInsufficientRightsException(Constants.RTFeatures.ExtendedInventorySupport, "AllowNonInventoriedItems", "1", sAENOInv, // generally caught by configuration, but leaving here for added safety
                                                            string.Format(Strings.ITEM_SITEM_IS_A_NONINVENTORY_ITEM_PRODUCT_IS_NOT_CURRENTLY_CONFIGURED_TO_SUPPORT_NONINVENOTRY_ITEMS, sItem, "RemoteTech"));
                    }
                    else if (iItemID < 0)
                        throw new ItemNotFoundException(string.Format(Strings.FOUND_MATCHCOUNT_FOR_ITEM_SITEM_CHECK_HISTORY_OF_VENDOR_MANUFACTURING_NUMBERS_FOR_A_CONFLICT, iItemID * -1, sItem));
                    else
                        throw new ItemNotFoundException(string.Format(Strings.FOUND_ZERO_MATCHES_FOR_SITEM_THIS_ITEM_DOES_NOT_EXIST_IS_NOT_ACTIVE_OR_DOES_NOT_HAVE_A_SERVICE_CODE, sItem));
                }

            }
            catch (RTInsufficientRightsException) //This is not caught by the generic exception handler to give it another chance to pop a different message than the item not found
            { throw; }
            catch (ItemNotFoundException) //This is not caught by the generic exception handler to give it another chance to pop a different message than the item not found
            { throw; }
            catch (Exception exc)
            {
                // Any other failure, such as a connection error, a field read or the enum cast, is
                // wrapped as ItemNotFoundException with the original kept as the inner exception.
                // Callers therefore only deal with the three exception types this method raises.
                throw new ItemNotFoundException(string.Format(Strings.ITEM_SITEM_COULD_NOT_BE_IDENTIFIED, sItem), exc);
            }
            finally { Connection.CloseResults(results); }

            // This is raised after the result set is closed. Item and ItemID go into Data so a
            // caller that catches it still has the resolved values; because iItemID is an out
            // parameter, the caller's variable already holds the ID as well. ItemInfo(string, ...)
            // relies on this and treats the exception as a successful identification.
            if (bSerialized)
                throw new DGItemIsSerializedException(Strings.ITEM_IS_SERIALIZED) { Data = { { "Item", sItem }, { "ItemID", iItemID } } };

            // Reached with true only for a single, allowed, non-serialized match. Reached with
            // false only when the procedure returned no row.
            return bIdentified;
        }

        /// <summary>
        /// Returns the BinID for a specific serialized item in a technican's inventory, or zero if not present
        /// </summary>
        /// <param name="iCallID">Call ID</param>
        /// <param name="iItemID">ItemID</param>
        /// <param name="sSerialNumber">Serial Number</param>
        /// <param name="iTechnicianID">Technician ID</param>
        /// <param name="iCallMaterialBinID">Call Material Bin ID</param>
        /// <returns>BinID of zero if the item cannot be found</returns>
        public static int CheckTechSerializedInventory(int iCallID, int iItemID, string sSerialNumber, int iTechnicianID, int iCallMaterialBinID = 0)
        {
            // Zero is the not-found result, so a BinID of 0 from a matching row cannot be told
            // apart from no match.
            int iBinID = 0;

            List<InventoryInfo> invSummary;
            // The list is filled from RT_LoadInventoryInfo for this technician and item. A call ID
            // of 0 is sent as null, and the call material bin ID is passed through, so the rows
            // reflect the bins the procedure considers for that call.
            LoadInventoryInfo(iCallID, iCallMaterialBinID, iTechnicianID, iItemID, out invSummary);
            InventoryInfo invSearch = null;
            foreach (InventoryInfo invInfo in invSummary)
            {
                // The comparison is exact and case-sensitive, and the first matching row wins. If
                // the same serial number shows up in two rows, only the bin of the first is
                // returned.
                if (invInfo.SerialNumber == sSerialNumber)
                {
                    invSearch = invInfo;
                    break;
                }
            }
            if (invSearch != null)
            {
                iBinID = invSearch.BinID;
            }

            return iBinID;
        }

        /// <summary>
        /// Returns the available quantity in a bin for an item
        /// </summary>
        /// <param name="iCallID">Call ID</param>
        /// <param name="iItemID">Item ID</param>
        /// <param name="iBinID">Bin ID</param>
        /// <param name="iTechnicianID">Technician ID</param>
        /// <returns>Available quantity in bin</returns>
        public static double CheckTechInventory(int iCallID, int iItemID, int iBinID, int iTechnicianID)
        {
            // The result is the available quantity (standard minus allocated, each truncated to an
            // integer in LoadInventoryInfo) for one bin. Zero means either no stock or no row for
            // that bin.
            double dblAvailQty = 0.0;

            List<InventoryInfo> invSummary;
            // No call material bin is supplied here, unlike CheckTechSerializedInventory, so the
            // bin list is whatever the procedure returns for the technician and call alone.
            LoadInventoryInfo(iCallID, 0, iTechnicianID, iItemID, out invSummary);
            InventoryInfo invSearch = null;
            foreach (InventoryInfo invInfo in invSummary)
            {
                // The first row whose BinID matches is used. For example, a row with StandardQty 5
                // and Allocated 2 gives Available 3, so asking for 4 units in CheckTransferRequest
                // fails.
                if (invInfo.BinID == iBinID)
                {
                    invSearch = invInfo;
                    break;
                }
            }
            if (invSearch != null)
            {
                dblAvailQty = invSearch.Available;
            }

            // A bin absent from the technician's rows returns 0. Callers comparing against a
            // positive requested quantity therefore treat a missing bin as out of stock.
            return dblAvailQty;
        }

        /// <summary>
        /// Loads  transfer orders that have a given technician as the destination
        /// </summary>
        /// <param name="dsTransfersIn">dataset containing the transfer orders coming in</param>
        /// <param name="iCancelShowHours">How many hours old completed transfers should be before canceling</param>
        public void LoadTransfersIn(out DataSet dsTransfersIn, int iCancelShowHours)
        {
            // The out parameter is assigned up front so it is defined even if building the query
            // throws.
            dsTransfersIn = null;
            var sqlstring = new SQLString();
            // The SELECT is built in three appends because the Category column depends on a
            // configuration option read at run time.
            sqlstring.Append(
                 " SELECT " +
                "  tos.TOID, " +
                "  t.TechnicianID, " +
                "  a.AgentNumber, " +
                "  a.PrefFullName, " +
                "  tod.Quantity, " +
                "  tod.ItemID, " +
                "  i.Item, " +
                "  tod.SerialNumber, " +
                "  i.Description, ");

            // With ShowItemCategory set to "1", the item's own category name is shown. Otherwise
            // the service-code category is mapped, 'P' to PART and 'S' to SUPPLY; the LEFT JOIN
            // leaves items without a service code with an empty category.
            if (Globals.Configuration.GetOption(Constants.RTFeatures.ExtendedInventorySupport, "ShowItemCategory") == @"1")
                sqlstring.Append(
                "  cat.Category, ");
            else
                sqlstring.Append(
                "  CASE WHEN sc.Category = 'P' THEN 'PART' WHEN sc.Category = 'S' THEN 'SUPPLY' ELSE '' END [Category], ");

            // Status is CANCELLED when anything was canceled, CLOSED when Quantity minus
            // (Transfered plus Canceled) is zero or less, and OPEN otherwise. For example,
            // Quantity 5, Transfered 5, Canceled 0 gives CLOSED. The technician and agent columns
            // come from the order's source technician, while the filter is on the destination
            // technician.
            sqlstring.Append(
                "  sw.Description as [SourceWarehouse], " +
                "  dw.Description as [DestWarehouse], " +
                "  (CASE WHEN Canceled>0 THEN 'CANCELLED' ELSE CASE WHEN Quantity-(Transfered+Canceled)<=0 " +
                "   THEN 'CLOSED' ELSE 'OPEN' END END) AS [Status], " +
                "  a.WorkPhone " +
                " FROM ICTransferOrders tos " +
                "  INNER JOIN ICTransferOrderDetails tod ON tos.TOID = tod.TOID " +
                "  INNER JOIN ICItems i ON i.ItemID = tod.ItemID " +
                "  INNER JOIN ICCategories cat ON i.CategoryID = cat.CategoryID " +
                "  LEFT JOIN ICServiceCodes sc ON i.ServiceCodeID = sc.ServiceCodeID " +
                "  INNER JOIN SCTechnicians t ON t.TechnicianID = tos.RTSourceTechnicianID  " +
                "  INNER JOIN SHAgents a ON t.TechnicianID = a.AgentID " +
                "  INNER JOIN ICWarehouses sw ON tod.SourceWarehouseID = sw.WarehouseID " +
                "  INNER JOIN ICWarehouses dw ON tod.WarehouseID = dw.WarehouseID " +
                " WHERE ((tod.Quantity-(tod.Transfered) > 0 " +
                "   AND (DateDiff(hh,tos.Date,GETDATE()) < [@CancelShowHours] ))" +
                "    OR (tod.Quantity-(tod.Transfered+canceled) > 0)) " +
                "    AND tos.RTDestTechnicianID = [@MyTechnicianID]" +
                " ORDER BY ((tod.Quantity-Transfered)-Canceled) DESC, tos.Date DESC ");
            // The WHERE keeps a line if it still has untransferred quantity and the order is
            // younger than this many hours, or if quantity remains after cancellations. For
            // example, with 24 hours, a line of 4 that was fully canceled stays listed only for
            // its first 24 hours.
            sqlstring.addInt("@CancelShowHours", iCancelShowHours);
            // The destination technician is always the current agent from Globals.Environment,
            // never a caller-supplied value.
            sqlstring.addInt("@MyTechnicianID", Globals.Environment.AgentID);

            Results results;
            // The boolean result is not checked. The DataSet is taken from the Results object
            // whether or not rows came back.
            Connection.ExecuteSQLStringWithRs(sqlstring, out results);
            dsTransfersIn = results._InternalRs;
        }

        /// <summary>
        /// Counts the number of transfers out
        /// </summary>
        /// <returns></returns>
        public int CountTransfersOut()
        {
            // The count runs over joined detail rows, so an order with two open detail lines adds
            // two. Only lines with quantity left after transfers and cancellations are counted.
            var ssql = new SQLString();
            ssql.Append(
                "SELECT COUNT(tos.TOID) " +
                " FROM ICTransferOrders tos " +
                "  INNER JOIN ICTransferOrderDetails tod ON tos.TOID = tod.TOID" +
                "  WHERE (tod.Quantity-(tod.Transfered+canceled) > 0) " +
                "  AND tos.RTSourceTechnicianID  = [@MyTechnicianID]");
            ssql.addInt("@MyTechnicianID", Globals.Environment.AgentID);

            // The NZ read returns 0 when the query yields null.
            return Connection.GetSingleDBValueNZInt(ssql.getSQLString());
        }

        /// <summary>
        /// Loads all transfer orders that have a given technician as the source
        /// </summary>
        /// <param name="dsTransfersOut">dataset containing the transfer orders going out</param>
        public void LoadTransfersOut(out DataSet dsTransfersOut)
        {
            // The out parameter is set first so it is defined even if the query build throws.
            dsTransfersOut = null;
            var sqlstring = new SQLString();
            sqlstring.Append(
                 " SELECT " +
                "  tos.TOID, " +
                "  t.TechnicianID, " +
                "  a.AgentNumber, " +
                "  a.PrefFullName, " +
                "  tod.Quantity, " +
                "  tod.ItemID, " +
                "  i.Item, " +
                "  tod.SerialNumber, " +
                "  i.Description, ");

            // This uses the same category rule as LoadTransfersIn, so both lists show the same
            // Category text for an item.
            if (Globals.Configuration.GetOption(Constants.RTFeatures.ExtendedInventorySupport, "ShowItemCategory") == @"1")
                sqlstring.Append(
                "  cat.Category, ");
            else
                sqlstring.Append(
                "  CASE WHEN sc.Category = 'P' THEN 'PART' WHEN sc.Category = 'S' THEN 'SUPPLY' ELSE '' END [Category], ");

            // Unlike the incoming list, this query has no Status column and no age window. Only
            // lines with quantity still open are returned, oldest order first, for orders the
            // current agent is sending.
            sqlstring.Append(
                "  sw.Description as [SourceWarehouse], " +
                "  dw.Description as [DestWarehouse], " +
                "  a.WorkPhone " +
                " FROM ICTransferOrders tos " +
                "  INNER JOIN ICTransferOrderDetails tod ON tos.TOID = tod.TOID " +
                "  INNER JOIN ICItems i ON i.ItemID = tod.ItemID " +
                "  INNER JOIN ICCategories cat ON i.CategoryID = cat.CategoryID " +
                "  LEFT JOIN ICServiceCodes sc ON i.ServiceCodeID = sc.ServiceCodeID " +
                "  INNER JOIN SCTechnicians t ON t.TechnicianID = tos.RTSourceTechnicianID  " +
                "  INNER JOIN SHAgents a ON t.TechnicianID = a.AgentID " +
                "  INNER JOIN ICWarehouses sw ON tod.SourceWarehouseID = sw.WarehouseID " +
                "  INNER JOIN ICWarehouses dw ON tod.WarehouseID = dw.WarehouseID " +
                " WHERE (tod.Quantity-(tod.Transfered+canceled) > 0) " +
                "  AND tos.RTSourceTechnicianID  = [@MyTechnicianID]" +
                " ORDER BY tos.Date ");
            // The source technician is the current agent, matching CountTransfersOut, so the count
            // and this list agree.
            sqlstring.addInt("@MyTechnicianID", Globals.Environment.AgentID);

            Results results;
            // As in LoadTransfersIn, the DataSet is taken from the Results object regardless of
            // the boolean result.
            Connection.ExecuteSQLStringWithRs(sqlstring, out results);
            dsTransfersOut = results._InternalRs;
        }

        /// <summary>
        /// Verifies a transfer
        /// </summary>
        /// <param name="iItemID">Item ID to identify</param>
        /// <param name="dblQuantity">Quantity to transfer</param>
        /// <param name="sSerialNumber">Serial number to transfer</param>
        /// <param name="iSourceTechnicianID">Technician doing the transferring</param>
        public static void CheckTransferRequest(int iItemID, double dblQuantity, string sSerialNumber, int iSourceTechnicianID)
        {
            //Preconditions
            if (iItemID <= 0)
                throw new ApplicationException(Strings.ITEM_IS_REQUIRED);

            // The checks run in order: item, then technician, then quantity. The first failure
            // throws, so only one message is reported per call.
            if (iSourceTechnicianID <= 0)
                throw new ApplicationException(Strings.INVALID_TECHNICIAN_PARAMETERS_SUPPLIED_CANT_PERFORM_TRANSFER);

            if (dblQuantity <= 0)
                throw new ApplicationException(Strings.INVALID_QUANTITY_HAS_BEEN_PROVIDED_PLEASE_PROVIDE_A_VALID_POSITIVE_QUANTITY);

            ItemInfo info;
            // This loads the item row and a price. It throws ItemNotFoundException for an ID with
            // no matching item, unit or category, before any stock is checked.
            ItemInfo(iItemID, dblQuantity, out info);

            if (info.Serialized)
            {
                // sSerialNumber must be non-null here, because its Length is read directly. An
                // empty serial number on a serialized item is rejected.
                if (sSerialNumber.Length == 0)
                    throw new ApplicationException(Strings.ITEM_IS_SERIALIZED_AND_NO_SERIAL_NUMBER_HAS_BEEN_PROVIDED_PLEASE_PROVIDE_A_SERIAL_NUMBER);

                // With call 0 and call material bin 0, the lookup covers the technician's bins
                // without call context. A result of 0 means the serial number was not found in any
                // of them.
                if (CheckTechSerializedInventory(0, iItemID, sSerialNumber, iSourceTechnicianID, 0) == 0)
                    throw new ApplicationException(Strings.TECHNICIAN_YOU_SPECIFIED_DOES_NOT_HAVE_THE_SERIAL_NUMBER_REQUESTED_IN_STOCK);
            }
            else
            {
                int iWarehouseID;
                int iBinID;

                // Non-serialized stock is checked only in the technician's assigned bin from
                // SCTechnicians. If GetTechBin finds no row, iBinID is 0 and the stock check below
                // looks for a bin with ID 0.
                GetTechBin(iSourceTechnicianID, out iWarehouseID, out iBinID);

                // For example, asking to transfer 3 when the assigned bin shows 2 available throws
                // here.
                if (CheckTechInventory(0, iItemID, iBinID, iSourceTechnicianID) < dblQuantity)
                    throw new ApplicationException(Strings.TECHNICIAN_YOU_SPECIFIED_DOES_NOT_HAVE_THE_QUANITY_OF_ITEM_REQUESTED_IN_STOCK);
            }

        }

        /// <summary>
        /// Request item exchange between technicians
        /// </summary>
        /// <param name="iItemID">Item ID to transfer</param>
        /// <param name="dblQuantity">Quantity to transfer</param>
        /// <param name="sSerialNumber">Serial number (if given) to transfer</param>
        /// <param name="iSourceTechnicianID">Technician trying to swap the item</param>
        /// <param name="iDestinationTechnicianID">Technician from which to swap the item</param>
        public static void RequestSwapItem(int iItemID, double dblQuantity, string sSerialNumber, int iSourceTechnicianID, int iDestinationTechnicianID)
        {
           // The destination must be a positive ID and must differ from the source; both are
           // checked before any database access.
           if (iDestinationTechnicianID <= 0 || iDestinationTechnicianID == iSourceTechnicianID)
               throw new ApplicationException(Strings.INVALID_TECHNICIAN_PARAMETERS_SUPPLIED_CANT_PERFORM_TRANSFER);

           // The source's stock is validated before any lookups or writes, so a rejected request
           // leaves no transfer order behind.
           CheckTransferRequest(iItemID, dblQuantity, sSerialNumber, iSourceTechnicianID);

            int iSrcWhsID;
            int iSrcBinID;
            // The source technician's assigned warehouse and bin become the order's source.
            GetTechBin(iSourceTechnicianID, out iSrcWhsID, out iSrcBinID);

            int iDestWhsID;
            int iDestBinID;
            // The destination technician's assigned warehouse and bin become the detail's
            // destination. A technician with no row yields zeros here.
            GetTechBin(iDestinationTechnicianID, out iDestWhsID, out iDestBinID);

            // Both technician IDs are stored on the order header. LoadTransfersIn,
            // LoadTransfersOut, CountTransfersOut and ValidateRTPostTransfer all find orders
            // through them.
            CreateTransferOrder(iItemID, sSerialNumber, dblQuantity, iSrcWhsID, iSrcBinID, iDestWhsID, iDestBinID, "RemoteTech Item Exchange Request", iSourceTechnicianID, iDestinationTechnicianID);
        }

        /// <summary>
        /// Return the branch ID where the technician's warehouse resides
        /// </summary>
        /// <param name="iTechnicianID">Technician ID</param>
        /// <param name="iBranchID">Branch ID Where the technician's warehouse resides</param>
        /// <returns>True If successful</returns>
        private static bool GetTechWarehouseBranch(int iTechnicianID, out int iBranchID)
        {
            // On failure the method returns false with branch 0.
            bool bSuccessful = false;
            iBranchID = 0;

            var sqlstring = new SQLString();
            // The branch is that of the technician's assigned warehouse. The INNER JOIN means a
            // technician without a matching warehouse yields no row.
            sqlstring.Append(
                " SELECT " +
                "     w.BranchID " +
                " FROM SCTechnicians t " +
                "     INNER JOIN ICWarehouses w On w.WarehouseID = t.WarehouseID " +
                " WHERE TechnicianID= [@TechnicianID] ");
            sqlstring.addInt("@TechnicianID", iTechnicianID);

            Results results;
            if (Connection.ExecuteSQLStringWithRs(sqlstring, out results))
            {
                // A null or zero BranchID falls back to branch 1, so any returned row produces a
                // positive branch.
                iBranchID = results.NZFieldValueInt("BranchID");
                if (iBranchID == 0)
                {
                    iBranchID = 1;
                }
                bSuccessful = true;
            }
            // The result set is closed whether or not a row was found.
            Connection.CloseResults(results);

            return bSuccessful;
        }

        /// <summary>
        /// Get the technician's current bin
        /// </summary>
        /// <param name="iTechnicianID">Technician ID</param>
        /// <param name="iWhsID">Warehouse ID</param>
        /// <param name="iBinID">Bin ID</param>
        /// <returns>True If successful</returns>
        public static bool GetTechBin(int iTechnicianID, out int iWhsID, out int iBinID)
        {
            // The warehouse and bin names are fetched by the full overload but discarded here.
            string warehouse;
            string bin;

            return GetTechBin(iTechnicianID, out iWhsID, out warehouse, out iBinID, out bin);
        }

        /// <summary>
        /// Get technician's warehouse and bin information
        /// </summary>
        /// <param name="iTechnicianID">Technician ID</param>
        /// <param name="iWarehouseID">Warehouse ID, 0 if not found</param>
        /// <param name="sWarehouse">Warehouse, empty if not found</param>
        /// <param name="iBinID">Bin ID, 0 if not found</param>
        /// <param name="sBin">Bin, empty if not found</param>
        /// <returns>True If successful</returns>
        public static bool GetTechBin(int iTechnicianID, out int iWarehouseID, out string sWarehouse, out int iBinID, out string sBin)
        {
            // All outputs start at zero or empty, so a failed lookup leaves these documented
            // defaults.
            bool bSuccessful = false;
            iWarehouseID = 0;
            sWarehouse = "";
            iBinID = 0;
            sBin = "";

            var sqlstring = new SQLString();
            // Both INNER JOINs must match. A technician whose BinID or WarehouseID has no row in
            // ICBins or ICWarehouses returns false with all defaults.
            sqlstring.Append(
                @"
SELECT w.WarehouseID, w.Warehouse, b.BinID, b.Bin
FROM SCTechnicians t
    INNER JOIN ICWarehouses w ON t.WarehouseID = w.WarehouseID
    INNER JOIN ICBins b ON t.BinID = b.BinID
WHERE t.TechnicianID = [@TechnicianID]");
            sqlstring.addInt("@TechnicianID", iTechnicianID);

            Results results;
            if (Connection.ExecuteSQLStringWithRs(sqlstring, out results))
            {
                // These values come from the first row only. The technician ID is a key, so at
                // most one row is expected.
                iWarehouseID = results.FieldValueInt("WarehouseID");
                sWarehouse = results.FieldValueString("Warehouse");
                iBinID = results.FieldValueInt("BinID");
                sBin = results.FieldValueString("Bin");
                bSuccessful = true;
            }
            Connection.CloseResults(results);

            return bSuccessful;
        }

        /// <summary>
        /// Determines if the bin ID is one of a technician's usable bins
        /// </summary>
        /// <param name="iTechnicianID">Technician ID</param>
        /// <param name="iCallID">Call ID</param>
        /// <param name="iBinID">Bin ID</param>
        /// <returns>True If successful</returns>
        public static bool IsTechBin(int iTechnicianID, int iCallID, int iBinID)
        {
            // fnRT_GetTechBins supplies the technician's usable bins for the call; this query only
            // tests membership of one bin.
            var sqlstring = new SQLString();
            sqlstring.Append(
                @"
SELECT BinID
FROM [dbo].[fnRT_GetTechBins]([@TechnicianID],[@CallID])
WHERE BinID = [@BinID]");
            sqlstring.addInt("@TechnicianID", iTechnicianID);
            // addZNInt sends a call ID of 0 as null, letting the function return bins without a
            // call.
            sqlstring.addZNInt("@CallID", iCallID);
            sqlstring.addInt("@BinID", iBinID);

            // The NZ read gives the matching BinID, or 0 when no row matches, so any nonzero
            // result means the bin belongs to the set.
            return Connection.GetSingleDBValueNZInt(sqlstring.getSQLString()) != 0;
        }

        /// <summary>
        /// Update a transfer order
        /// </summary>
        /// <param name="iTOID">Transfer Order ID to update</param>
        /// <param name="iItemID">Item to transfer</param>
        /// <param name="dblQuantity">Quantity to transfer</param>
        /// <param name="sSerialNumber">Serial number to transfer</param>
        /// <param name="iSourceTechnicianID">Technician doing the transfer</param>
        public static void UpdateTO(int iTOID, int iItemID, double dblQuantity, string sSerialNumber, int iSourceTechnicianID)
        {
            // The new quantity and serial are checked against the source technician's stock again
            // before anything is written.
            CheckTransferRequest(iItemID, dblQuantity, sSerialNumber, iSourceTechnicianID);

            var sqlstatement = new SQLStatement("ICTransferOrderDetails");
            // Canceled is reset to 0 alongside the new quantity. An order shown as CANCELLED in
            // LoadTransfersIn therefore returns to OPEN or CLOSED depending on what has been
            // transferred.
            sqlstatement.addDouble("Quantity", dblQuantity);
            sqlstatement.addDouble("Canceled", 0);
            sqlstatement.addString("UpdatorID", Globals.Environment.User);
            // addPreparedString inserts the expression as raw SQL, so LastUpdate takes the
            // database server's clock rather than the client's.
            sqlstatement.addPreparedString("LastUpdate", "GETDATE()");
            sqlstatement.addString("SerialNumber", sSerialNumber);
            // All three keys must match. If the item ID differs from the one stored on the order's
            // first detail, no row is updated and no error is raised here.
            sqlstatement.Where.Append("TOID=[@TOID] AND ItemID=[@ItemID] AND DetailID=[@DetailID]");
            sqlstatement.Where.addInt("@TOID", iTOID);
            sqlstatement.Where.addInt("@ItemID", iItemID);
            sqlstatement.Where.addInt("@DetailID", 1); //RemoteTech only uses the first item, don't change this assumption without looking at CheckTransferRequest
            Connection.ExecuteStatement(sqlstatement, SQLStatement.StatementType.Update);
        }

        /// <summary>
        /// Creates a request for a batch of inventory items to be transferred to a technician's vehicle
        /// </summary>
        /// <param name="dtDateNeeded">Date the items are needed</param>
        /// <param name="sRemarks">User provided remarks</param>
        /// <param name="arNeededItems">List of items to request</param>
        public static void CreateInventoryRequest(DateTime dtDateNeeded, string sRemarks, List<ItemInfo> arNeededItems)
        {
            // The list must be non-null. An empty list is rejected before any transaction starts.
            if (arNeededItems.Count == 0) //Preconditions
                throw new ApplicationException(Strings.AN_INVENTORY_REQUEST_MUST_CONTAIN_AT_LEAST_ONE_ITEM);
            
            try
            {
                // The header and every detail insert share this transaction, so a failure on any
                // item leaves no partial request.
                Connection.BeginTrans("CreateRequest");

                var ssql = new SQLString();
                Results srs;
                
                // RequestID comes from a separate counter from the displayed RequestNumber drawn
                // below.
                var iRequestID = DG.DB.Utils.Core.GetCounter("ICRequests", "RequestID");
                var sRequestNumber = "";
                var blnTOExists = true;

                ssql = new SQLString("SELECT 1 FROM ICRequests WHERE RequestNumber = [@RequestNumber]");
                // Request numbers are drawn from the registry counter until one is not already in
                // ICRequests; a returned row means the number is taken and another is drawn.
                while (blnTOExists)
                {
                    sRequestNumber = DG.DB.Utils.Core.GetRegCounter(0, @"Config\I/C", "RQ");
                    // ResetParams keeps the SQL text and clears only the bound value, so the same
                    // query is reused for each candidate number.
                    ssql.ResetParams();
                    ssql.addString("@RequestNumber", sRequestNumber);

                    blnTOExists = Connection.ExecuteSQLStringWithRs(ssql, out srs);
                    Connection.CloseResults(srs);
                }

                // Reset clears both text and parameters before the query is reused for the agent
                // lookup.
                ssql.Reset();
                ssql.Append(
                    @"SELECT t.WarehouseID, t.BinID, a.BranchID FROM SHAgents a INNER JOIN SCTechnicians t ON a.AgentID = t.TechnicianID WHERE a.AgentID = [@AgentID]");
                ssql.addInt("@AgentID", Globals.Environment.AgentID);

                int iBranchID;
                int iWarehouseID;
                int iBinID;
                
                // The requesting agent must have a technician row. Otherwise the configuration
                // error is thrown inside the try, so the transaction is rolled back.
                if (Connection.ExecuteSQLStringWithRs(ssql, out srs))
                {
                    iBranchID = srs.FieldValueID("BranchID");
                    iWarehouseID = srs.FieldValueID("WarehouseID");
                    iBinID = srs.FieldValueID("BinID");
                }
                else
                {
                    throw new ApplicationException(Strings.A_CONFIGURATION_ERROR_WAS_ENCOUNTERED_PLEASE_CONTACT_YOUR_SYSTEM_ADMINISTRATOR);
                }
                
                // The header records the agent's branch, today's date, the needed date and the
                // remarks. addZNDate lets a null-equivalent needed date be stored as null.
                var sqlstatement = new SQLStatement("ICRequests");
                sqlstatement.addInt("RequestID", iRequestID);
                sqlstatement.addString("RequestNumber", sRequestNumber);
                sqlstatement.addDate("Date", DateTime.Now);
                sqlstatement.addString("Description", "Request from RemoteTech");
                sqlstatement.addZNDate("ReqDate", dtDateNeeded);
                sqlstatement.addString("Remarks", sRemarks);
                sqlstatement.addString("CreatorID", Globals.Environment.User);
                sqlstatement.addString("UpdatorID", Globals.Environment.User);
                sqlstatement.addPreparedString("CreateDate", "GETDATE()");
                sqlstatement.addPreparedString("LastUpdate", "GETDATE()");
                sqlstatement.addInt("AgentID", Globals.Environment.AgentID);
                sqlstatement.addInt("BranchID", iBranchID);
                sqlstatement.addInt("NoteFlag", 0);

                Connection.ExecuteStatement(sqlstatement, SQLStatement.StatementType.Insert, false);

                ssql.Reset();
                // One query per item fetches the unit of measure text for the item's UMID.
                ssql.Append(
                    @"SELECT TextID FROM ICUnits u INNER JOIN ICItems i ON i.UMID = u.ID WHERE i.ItemID = [@ItemID]");
                for (int i = 0; i < arNeededItems.Count; i++)
                {
                    string sUM = "";

                    ssql.ResetParams();
                    ssql.addInt("@ItemID", arNeededItems[i].ItemID);

                    // An item with no unit row aborts the whole request. The message names the
                    // item so the user can remove it, and the rollback below discards the header
                    // already inserted.
                    if (Connection.ExecuteSQLStringWithRs(ssql, out srs))
                    {
                        sUM = srs.FieldValueString("TextID");
                        // The unit text is cut to its first four characters; for example, a
                        // six-character unit keeps only its first four.
                        if (sUM.Length > 4)
                        {
                            sUM = sUM.Substring(0, 4);
                        }
                    }
                    else
                        throw new ApplicationException(string.Format(Strings.A_PROBLEM_WAS_ENCOUNTERED_ADDING_ITEM_NEEDEDITEM_TO_THE_REQUEST_PLEASE_REMOVE_IT_and_try_again, arNeededItems[i].Item));

                    // Reset with a table name reuses the same statement object for each detail row
                    // and clears the previous row's columns.
                    sqlstatement.Reset("ICRequestDetails");
                    sqlstatement.addInt("RequestID", iRequestID);
                    // DetailIDs are 1-based in list order; a list of three items produces details
                    // 1, 2 and 3.
                    sqlstatement.addInt("DetailID", i + 1);
                    sqlstatement.addInt("ItemID", arNeededItems[i].ItemID);
                    // The requested quantity is taken from each ItemInfo's Available field, so
                    // callers put the quantity they want there.
                    sqlstatement.addDouble("Quantity", arNeededItems[i].Available);
                    sqlstatement.addString("UM", sUM);
                    // Every line is requested into the agent's own assigned warehouse and bin read
                    // above.
                    sqlstatement.addInt("WarehouseID", iWarehouseID);
                    sqlstatement.addInt("BinID", iBinID);
                    sqlstatement.addDouble("Picketed", 0);
                    sqlstatement.addDouble("Transfered", 0);
                    sqlstatement.addDouble("Canceled", 0);
                    sqlstatement.addString("CreatorID", Globals.Environment.User);
                    sqlstatement.addString("UpdatorID", Globals.Environment.User);
                    sqlstatement.addPreparedString("CreateDate", "GETDATE()");
                    sqlstatement.addPreparedString("LastUpdate", "GETDATE()");
                    sqlstatement.addDouble("PurchaseOrdered", 0);
                    sqlstatement.addDouble("TransferOrdered", 0);

                    Connection.ExecuteStatement(sqlstatement, SQLStatement.StatementType.Insert, false);
                }

                Connection.CommitTrans("CreateRequest");
            }
            catch (Exception exc)
            {
                // The rollback runs before the same exception object is thrown again, so callers
                // see the original error.
                Connection.RollbackTrans("CreateRequest");
                throw exc;
            }
        }

        /// <summary>
        /// Load transfer bins based on filter
        /// </summary>
        /// <param name="iSourceBinID">Source Bin ID</param>
        /// <param name="sBinInquiry">String to be searched for bins</param>
        /// <param name="dsBins">Dataset of bins returned</param>
        /// <param name="PatternMatch">Pattern matching method to be performed</param>
        public static void FindBinByFilter(int iSourceBinID, string sBinInquiry, out DataSet dsBins, SQLSearcher.enPatternMatchType PatternMatch)
        {
            Results srs;
            var ssql = new SQLSearcher();

            // The base SELECT is added when either warehouse-transfer feature is on. DISTINCT is
            // needed because the LEFT JOIN to serialized inventory gives one row per serial number
            // in a bin, which lets the search match serial numbers while listing each bin once.
            if ("1" == Globals.Configuration.GetOption(Constants.RTFeatures.AllowWHTransfers, "Enabled")
                || "1" == Globals.Configuration.GetOption(Constants.RTFeatures.AllowCustomerOnSiteWHTransfers, "Enabled"))
            {
                ssql.Append(
                    @"
SELECT DISTINCT
    b.BinID, 
    b.Bin, 
    b.Description [BinDescription], 
    st.StockType, 
    w.Warehouse, 
    w.Description [WHDescription]
FROM ICWarehouses w
    INNER JOIN ICBins b ON b.WarehouseID = w.WarehouseID
    LEFT JOIN ICInventory inv ON inv.BinID = b.BinID AND inv.SerialNumber <> ''
    INNER JOIN ICStockTypes st ON st.StockTypeID = b.StockTypeID
    LEFT JOIN SCTechnicians t ON t.WarehouseID = w.WarehouseID AND t.TechnicianID = [@TechnicianID]"
                );
            }

            // If the current agent has any rows in RTFeatureOptions_AllowWHTransfers, only those
            // rows apply. Otherwise the rows with a null TechnicianID act as the shared defaults.
            if ("1" == Globals.Configuration.GetOption(Constants.RTFeatures.AllowWHTransfers, "Enabled"))
            {
                var sMatch = new SQLString();
                sMatch.Append(
                    "SELECT TOP 1 CAST(1 AS BIT) FROM RTFeatureOptions_AllowWHTransfers WHERE TechnicianID = [@TechnicianID]");
                sMatch.addInt("@TechnicianID", Globals.Environment.AgentID);

                string sCondition;
                if (Connection.GetSingleDBValueNZBool(sMatch.getSQLString()))
                    sCondition = "TechnicianID = [@TechnicianID]";
                else
                    sCondition = "TechnicianID IS NULL";

                // The join condition is spliced in from one of the two fixed literals chosen
                // above. The warehouse join (fow) and the bin join (fob) let either a whole
                // warehouse or a single bin be allowed.
                ssql.Append(@"
    LEFT JOIN RTFeatureOptions_AllowWHTransfers fow ON fow.WarehouseID = w.WarehouseID AND fow." + sCondition + @"
    LEFT JOIN RTFeatureOptions_AllowWHTransfers fob ON fob.BinID = b.BinID AND fob." + sCondition
                );
            }

            if ("1" == Globals.Configuration.GetOption(Constants.RTFeatures.AllowCustomerOnSiteWHTransfers, "Enabled"))
            {
                // On-site warehouses are reached through the technician's dispatches, their calls
                // and the call equipment whose on-site warehouse is this warehouse. The customer
                // is taken from the equipment's location, then the equipment's customer, then the
                // call's customer, whichever is first non-null.
                ssql.Append(@"
    LEFT JOIN SCDispatches d ON d.TechnicianID = [@TechnicianID]
    LEFT JOIN SCCalls c ON c.CallID = d.CallID
    LEFT JOIN SCEquipments e ON e.EquipmentID = c.EquipmentID AND e.OnSiteWarehouseID = w.WarehouseID
    LEFT JOIN ARCustomers cust ON cust.CustomerID = COALESCE(e.LocationID, e.CustomerID, c.CustomerID) AND cust.OnSiteWarehouseID = w.WarehouseID"
                );
            }

            // @TechnicianID is bound once and used by every join that references it.
            ssql.addInt("@TechnicianID", Globals.Environment.AgentID);
            // A bin qualifies when its warehouse and bin are active and at least one reason
            // applies. The reasons are: it is in the technician's own warehouse, it is allowed by
            // the options table, or it is an on-site warehouse. The parenthesis opened here is
            // closed by the later append.
            ssql.BaseWhere.Append("w.Active = 1 AND b.Active = 1 AND (t.WarehouseID IS NOT NULL");
            if ("1" == Globals.Configuration.GetOption(Constants.RTFeatures.AllowWHTransfers, "Enabled"))
            {
                ssql.BaseWhere.Append("OR fow.WarehouseID IS NOT NULL OR fob.BinID IS NOT NULL");
            }
            if ("1" == Globals.Configuration.GetOption(Constants.RTFeatures.AllowCustomerOnSiteWHTransfers, "Enabled"))
            {
                ssql.BaseWhere.Append("OR e.OnSiteWarehouseID IS NOT NULL OR cust.OnSiteWarehouseID IS NOT NULL");
            }
            // The source bin itself is excluded, so the list only offers destinations.
            ssql.BaseWhere.Append(") AND b.BinID <> [@SourceBinID]");
            ssql.BaseWhere.addInt("@SourceBinID", iSourceBinID);
            ssql.OrderBy.Append("w.Warehouse, b.Bin");

            // The inquiry text is matched by the chosen pattern against each of these columns. The
            // inventory serial number is among them, so typing a serial number finds the bin
            // holding it.
            ssql.AddSearchColumnString("b.Bin");
            ssql.AddSearchColumnString("b.Description");
            ssql.AddSearchColumnString("w.Warehouse");
            ssql.AddSearchColumnString("w.Description");
            ssql.AddSearchColumnString("w.Address");
            ssql.AddSearchColumnString("w.City");
            ssql.AddSearchColumnString("inv.SerialNumber");

            // getSearchQuery combines the SELECT text, the base WHERE, the order and the pattern
            // condition into the final query.
            Connection.GetResults(ssql.getSearchQuery(sBinInquiry, PatternMatch), out srs);
            dsBins = srs._InternalRs;
        }

        /// <summary>
        /// Resolves the warehouse and bin information to a bin ID
        /// </summary>
        /// <param name="sWarehouse">Warehouse name</param>
        /// <param name="sBin">Bin name</param>
        /// <returns>Bin ID'' will be null if not resolved.</returns>
        public static int IdentifyBin(string sWarehouse, string sBin)
        {
            // IDNull is returned unchanged when no bin matches.
            int iBinID = DG.DB.Utils.Basic.IDNull;
            var ssql = new SQLString();
            Results srs = null;

            try
            {
                // When either transfer feature is on, the same visibility rules as FindBinByFilter
                // are applied, so only a bin the technician could have picked there resolves here.
                // Otherwise any bin is resolved by its warehouse and bin names alone.
                if ("1" == Globals.Configuration.GetOption(Constants.RTFeatures.AllowWHTransfers, "Enabled")
                    || "1" == Globals.Configuration.GetOption(Constants.RTFeatures.AllowCustomerOnSiteWHTransfers, "Enabled"))
                {
                    ssql.Append(
                        @"
SELECT DISTINCT
    b.BinID, 
    b.Bin, 
    b.Description [BinDescription], 
    st.StockType, 
    w.Warehouse, 
    w.Description [WHDescription]
FROM ICWarehouses w
    INNER JOIN ICBins b ON b.WarehouseID = w.WarehouseID
    LEFT JOIN ICInventory inv ON inv.BinID = b.BinID AND inv.SerialNumber <> ''
    INNER JOIN ICStockTypes st ON st.StockTypeID = b.StockTypeID
    LEFT JOIN SCTechnicians t ON t.WarehouseID = w.WarehouseID AND t.TechnicianID = [@TechnicianID]");

                    if ("1" == Globals.Configuration.GetOption(Constants.RTFeatures.AllowWHTransfers, "Enabled"))
                    {
                        var sMatch = new SQLString();
                        sMatch.Append(
                            "SELECT TOP 1 CAST(1 AS BIT) FROM RTFeatureOptions_AllowWHTransfers WHERE TechnicianID = [@TechnicianID]");
                        sMatch.addInt("@TechnicianID", Globals.Environment.AgentID);

                        string sCondition;
                        if (Connection.GetSingleDBValueNZBool(sMatch.getSQLString()))
                            sCondition = "TechnicianID = [@TechnicianID]";
                        else
                            sCondition = "TechnicianID IS NULL";

                        // As in FindBinByFilter, the current agent's own option rows are used if
                        // any exist; otherwise the default rows with a null TechnicianID apply.
                        ssql.Append(@"
    LEFT JOIN RTFeatureOptions_AllowWHTransfers fow ON fow.WarehouseID = w.WarehouseID AND fow." + sCondition + @"
    LEFT JOIN RTFeatureOptions_AllowWHTransfers fob ON fob.BinID = b.BinID AND fob." + sCondition);
                    }

                    if ("1" == Globals.Configuration.GetOption(Constants.RTFeatures.AllowCustomerOnSiteWHTransfers, "Enabled"))
                    {
                        // Unlike FindBinByFilter, the equipment join is not tied to this
                        // warehouse, and only the customer's on-site warehouse counts in the WHERE
                        // below.
                        ssql.Append(@"
    LEFT JOIN SCDispatches d ON d.TechnicianID = [@TechnicianID]
    LEFT JOIN SCCalls c ON c.CallID = d.CallID
    LEFT JOIN SCEquipments e ON e.EquipmentID = c.EquipmentID
    LEFT JOIN ARCustomers cust ON cust.CustomerID = COALESCE(e.LocationID, e.CustomerID, c.CustomerID) AND cust.OnSiteWarehouseID = w.WarehouseID"
                            );
                    }

                    ssql.addInt("@TechnicianID", Globals.Environment.AgentID);
                    // An SQLString has no separate BaseWhere, so the WHERE text is appended
                    // straight onto the query.
                    ssql.Append("WHERE w.Active = 1 AND b.Active = 1 AND (t.WarehouseID IS NOT NULL");
                    if ("1" == Globals.Configuration.GetOption(Constants.RTFeatures.AllowWHTransfers, "Enabled"))
                    {
                        ssql.Append("OR fow.WarehouseID IS NOT NULL OR fob.BinID IS NOT NULL");
                    }
                    if ("1" == Globals.Configuration.GetOption(Constants.RTFeatures.AllowCustomerOnSiteWHTransfers, "Enabled"))
                    {
                        ssql.Append("OR cust.OnSiteWarehouseID IS NOT NULL");
                    }
                    // Warehouse and bin names are compared for equality. Both are bound as
                    // parameters by the shared code after the if/else.
                    ssql.Append(") AND w.Warehouse = [@Warehouse] AND b.Bin = [@Bin]");
                }
                else
                {
                    ssql.Append(@"
SELECT b.BinID
FROM ICBins b
    INNER JOIN ICWarehouses w ON b.WarehouseID = w.WarehouseID
WHERE w.Warehouse = [@Warehouse]
    AND b.Bin = [@Bin]");
                }

                ssql.addString("@Warehouse", sWarehouse);
                ssql.addString("@Bin", sBin);

                // Only the first matching row's BinID is used.
                if (Connection.ExecuteSQLStringWithRs(ssql, out srs))
                {
                    iBinID = srs.FieldValueID("BinID");
                }
            }
            finally
            {
                // The finally closes the result set even when building or running the query
                // throws.
                Connection.CloseResults(srs);
            }

            return iBinID;
        }

        /// <summary>
        /// Returns the warehouse and bin information of a bin
        /// </summary>
        /// <param name="iBinID">Bin ID</param>
        /// <returns>BinInfo, empty if the bin is not found</returns>
        public static BinInfo LoadBinInfo(int iBinID)
        {
            Results results = null;
            // A default BinInfo is returned when the bin is not found, so callers compare its IDs
            // rather than checking for null.
            var info = new BinInfo();

            try
            {
                var ssql = new SQLString(@"
SELECT w.WarehouseID, w.Warehouse, b.BinID, b.Bin
FROM ICBins b
    INNER JOIN ICWarehouses w ON b.WarehouseID = w.WarehouseID
WHERE b.BinID = [@BinID]");
                // The bin and its warehouse come from one INNER JOIN, so a bin without a warehouse
                // row also returns the default BinInfo.
                ssql.addID("@BinID", iBinID);

                if (Connection.ExecuteSQLStringWithRs(ssql, out results))
                {
                    info.WarehouseID = results.FieldValueID("WarehouseID");
                    info.Warehouse = results.FieldValueString("Warehouse");
                    info.BinID = results.FieldValueID("BinID");
                    info.Bin = results.FieldValueString("Bin");
                }
            }
            finally
            {
                Connection.CloseResults(results);
            }

            return info;
        }

        /// <summary>
        /// Returns information about the pending transfer
        /// </summary>
        /// <returns>TransferInfo, empty if none is pending</returns>
        public static TransferInfo LoadPendingTransferInfo()
        {
            Results results = null;
            var info = new TransferInfo();

            try
            {
                // This reads the current user's staged transfer with AdHocID 1. Destinations are
                // matched to sources by item and serial number, and item details come through the
                // destination side, so a source row without a destination has null item fields.
                var ssql = new SQLString(@"
SELECT ts.BinID [SourceBinID], td.BinID [DestinationBinID], ts.ICQTransferSourceID, i.Item, i.Description, cat.Category [ItemCategory], sc.Category [ServiceCategory], i.Serialized, td.SerialNumber, td.Quantity
FROM ICQTransfers t
    LEFT JOIN ICQTransferSources ts ON t.QTransferID = ts.QTransferID
    LEFT JOIN ICQTransferDestinations td ON t.QTransferID = td.QTransferID AND ts.ItemID = td.ItemID AND ts.SerialNumber = td.SerialNumber
    LEFT JOIN ICItems i ON td.ItemID = i.ItemID
    LEFT JOIN ICCategories cat ON i.CategoryID = cat.CategoryID
    LEFT JOIN ICServiceCodes sc ON i.ServiceCodeID = sc.ServiceCodeID
WHERE UserID = [@UserID] AND AdHocID = 1");
                ssql.addString("@UserID", Globals.Environment.User);

                // The method returns the empty TransferInfo when the user has no staged transfer.
                if (Connection.ExecuteSQLStringWithRs(ssql, out results))
                {
                    bool bDetailedCategory = Globals.Configuration.GetOption(Constants.RTFeatures.ExtendedInventorySupport, "ShowItemCategory") == "1";

                    // Source and destination bins come from the first row only, with null read as
                    // 0.
                    info.SourceBinID = results.NZFieldValueID("SourceBinID");
                    info.DestinationBinID = results.NZFieldValueID("DestinationBinID");
                    // Items are cleared so the list holds only this transfer's rows.
                    info.Items.Clear();

                    // A do-while is used because the first row is already current once the query
                    // reports rows. Each pass reads the current row, then MoveNext advances before
                    // HasMoreRecords is tested.
                    do
                    {
                        var item = new TransferItem();
                        item.TransferSourceID = results.FieldValueID("ICQTransferSourceID");
                        item.Item = results.FieldValueString("Item");
                        item.Description = results.FieldValueString("Description");
                        item.Serialized = results.FieldValueBool("Serialized");
                        item.SerialNumber = results.FieldValueString("SerialNumber");
                        // Quantity is read as an integer.
                        item.Quantity = results.FieldValueInt("Quantity");
                        if (bDetailedCategory)
                            item.Category = results.FieldValueString("ItemCategory");
                        else
                        {
                            // The service category is trimmed and upper-cased before the match, so
                            // a value such as " p" still maps to PART. Anything other than P or S
                            // gives an empty category.
                            switch (results.FieldValueString("ServiceCategory").ToUpper().Trim())
                            {
                                case "P":
                                    item.Category = Strings.PART;
                                    break;
                                case "S":
                                    item.Category = Strings.SUPPLY;
                                    break;
                                default:
                                    item.Category = "";
                                    break;
                            }
                        }

                        info.Items.Add(item);
                        results.MoveNext();
                    } while (results.HasMoreRecords());
                }
            }
            finally
            {
                Connection.CloseResults(results);
            }

            return info;
        }

        /// <summary>
        /// Validates the bin information for a transfer by ensuring at least one of the bins resides in the technician's warehouse
        /// </summary>
        /// <param name="iSrcBinID">Source bin ID</param>
        /// <param name="iDestBinID">Destination bin ID</param>
        private static bool ValidateTransferBins(int iSrcBinID, int iDestBinID)
        {
            int iWhsID;
            int iBinID;
            // The technician's assigned warehouse and bin are the reference. If no row is found,
            // both are 0.
            GetTechBin(Globals.Environment.AgentID, out iWhsID, out iBinID);

            // If either bin is the technician's own bin, the check passes without further queries.
            if (iBinID != iSrcBinID && iBinID != iDestBinID)
            {
                BinInfo srcBinInfo = LoadBinInfo(iSrcBinID);
                BinInfo dstBinInfo = LoadBinInfo(iDestBinID);

                // Otherwise, one of the two bins must belong to the technician's warehouse. For
                // example, with the technician in warehouse 10, a source bin in warehouse 10
                // passes, but a source in warehouse 12 and a destination in warehouse 14 throws.
                if (iWhsID != srcBinInfo.WarehouseID && iWhsID != dstBinInfo.WarehouseID)
                    throw new ApplicationException(Strings.AT_LEAST_ONE_BIN_MUST_RESIDE_IN_THE_TECHNICIANS_WAREHOUSE);
            }

            // Reaching this line means the check passed, so the callers' if always enters when no
            // exception was thrown.
            return true;
        }

        /// <summary>
        /// Validate transfer item, verifying that at least one instance of the item (standard or defective or unavailable) exists in the bin
        /// </summary>
        /// <param name="iSrcBinID">Source bin ID</param>
        /// <param name="iItemID">Item to be checked</param>
        /// <returns>True if a transfer can be made</returns>
        public static bool ValidateTransferItem(int iSrcBinID, int iItemID)
        {
            var ssql = new SQLString();
            // Stock is checked at warehouse level through the bin's warehouse, using the quantity
            // column that matches the bin's stock type. For example, a Standard bin whose
            // warehouse shows StandardQty 5 and Allocated 5 has 0 available and fails.
            ssql.Append(@"
SELECT CAST(1 AS BIT) 
FROM ICItemWarehouses iw
    INNER JOIN ICBins b ON iw.WarehouseID = b.WarehouseID
    INNER JOIN ICStockTypes st ON b.StockTypeID = st.StockTypeID
WHERE b.BinID = [@BinID]
    AND iw.ItemID = [@ItemID]
    AND ((st.StockType = 'Standard' AND (iw.StandardQty - iw.Allocated) > 0)
        OR (st.StockType = 'Defective' AND iw.DefectiveQty > 0)
        OR (st.StockType = 'Unavailable' AND iw.UnavailableQty > 0))");
            ssql.addInt("@BinID", iSrcBinID);
            ssql.addInt("@ItemID", iItemID);

            // With no qualifying row, the NZ read gives false.
            return Connection.GetSingleDBValueNZBool(ssql.getSQLString());
        }

        /// <summary>
        /// Validates and adds a transfer item
        /// </summary>
        /// <param name="sItem">Item to be added</param>
        /// <param name="iQuantity">Quantity to be added</param>
        /// <param name="iSrcBinID">Source bin ID</param>
        /// <param name="iDestBinID">Destination bin ID</param>
        public static void AddTransferItem(string sItem, int iQuantity, int iSrcBinID, int iDestBinID)
        {
            // The bins are checked before the transaction starts, so a rejection opens no
            // transaction.
            if (ValidateTransferBins(iSrcBinID, iDestBinID))
            {
                try {
                    // RT_TransferItemAdd adds the line to the current user's staged transfer. Any
                    // text it returns in @ErrMessage (up to 255 characters) is thrown as an
                    // ApplicationException, which triggers the rollback below.
                    Connection.BeginTrans("AddTransferItem");

                    var cmd = new Command();
                    cmd.SetProcedure("RT_TransferItemAdd");
                    cmd.AddString("@UserID", Globals.Environment.User);
                    cmd.AddString("@Item", sItem);
                    cmd.AddInt("@Quantity", iQuantity);
                    // An empty serial number marks a non-serialized line, with the quantity taken
                    // from the caller.
                    cmd.AddString("@SerialNumber", "");
                    cmd.AddID("@SourceBinID", iSrcBinID);
                    cmd.AddID("@DestinationBinID", iDestBinID);
                    cmd.AddString("@ErrMessage", "", 255, Command.ParameterDirection.Output);

                    Connection.ExecuteCommand(cmd);

                    var info = cmd.ParameterString("@ErrMessage");
                    if (!string.IsNullOrEmpty(info))
                        throw new ApplicationException(info);

                    Connection.CommitTrans("AddTransferItem");
                }
                catch (Exception exc)
                {
                    Connection.RollbackTrans("AddTransferItem");
                    // The transaction is rolled back before the original exception is thrown
                    // again.
                    throw exc;
                }
            }
        }

        /// <summary>
        /// Validates and adds a transfer serialized item
        /// </summary>
        /// <param name="sItem">Item to be added</param>
        /// <param name="sSerialNumber">Serial number to be added</param>
        /// <param name="iSrcBinID">Source bin ID</param>
        /// <param name="iDestBinID">Destination bin ID</param>
        public static void AddTransferItemSerialized(string sItem, string sSerialNumber, int iSrcBinID, int iDestBinID)
        {
            if (ValidateTransferBins(iSrcBinID, iDestBinID))
            {
                try {
                    Connection.BeginTrans("AddTransferItemSerialized");

                    var cmd = new Command();
                    cmd.SetProcedure("RT_TransferItemAdd");
                    cmd.AddString("@UserID", Globals.Environment.User);
                    cmd.AddString("@Item", sItem);
                    // A serialized line always moves exactly one unit, identified by the serial
                    // number below.
                    cmd.AddInt("@Quantity", 1);
                    cmd.AddString("@SerialNumber", sSerialNumber);
                    cmd.AddID("@SourceBinID", iSrcBinID);
                    cmd.AddID("@DestinationBinID", iDestBinID);
                    cmd.AddString("@ErrMessage", "", 255, Command.ParameterDirection.Output);

                    Connection.ExecuteCommand(cmd);

                    var info = cmd.ParameterString("@ErrMessage");
                    if (!string.IsNullOrEmpty(info))
                        throw new ApplicationException(info);

                    Connection.CommitTrans("AddTransferItemSerialized");
                }
                catch (Exception exc)
                {
                    Connection.RollbackTrans("AddTransferItemSerialized");
                    throw exc;
                }
            }
        }

        /// <summary>
        /// Updates a transfer item
        /// </summary>
        /// <param name="sItem">Item to be updated</param>
        /// <param name="iQuantity">Updated quantity</param>
        public static void UpdateTransferItem(string sItem, int iQuantity)
        {
            try {
                Connection.BeginTrans("UpdateTransferItem");

                var cmd = new Command();
                // The same procedure handles both quantity changes and serial-number changes. This
                // form passes @Quantity, while the serialized form passes @OldSerialNumber and
                // @NewSerialNumber instead.
                cmd.SetProcedure("RT_TransferItemUpdate");
                cmd.AddString("@UserID", Globals.Environment.User);
                cmd.AddString("@Item", sItem);
                cmd.AddInt("@Quantity", iQuantity);
                cmd.AddString("@ErrMessage", "", 255, Command.ParameterDirection.Output);

                Connection.ExecuteCommand(cmd);

                // A non-empty @ErrMessage is raised as ApplicationException, which causes the
                // rollback below.
                var info = cmd.ParameterString("@ErrMessage");
                if (!string.IsNullOrEmpty(info))
                    throw new ApplicationException(info);

                Connection.CommitTrans("UpdateTransferItem");
            }
            catch (Exception exc)
            {
                Connection.RollbackTrans("UpdateTransferItem");
                throw exc;
            }
        }

        /// <summary>
        /// Updates a transfer item
        /// </summary>
        /// <param name="sItem">Item to be updated</param>
        /// <param name="sOldSerialNumber">Serial number assigned to item</param>
        /// <param name="sNewSerialNumber">New serial number to be assigned to item</param>
        public static void UpdateTransferItemSerialized(string sItem, string sOldSerialNumber, string sNewSerialNumber)
        {
            try {
                Connection.BeginTrans("UpdateTransferItemSerialized");

                var cmd = new Command();
                cmd.SetProcedure("RT_TransferItemUpdate");
                cmd.AddString("@UserID", Globals.Environment.User);
                cmd.AddString("@Item", sItem);
                // The old serial number identifies which line to change, and the new serial number
                // replaces it.
                cmd.AddString("@OldSerialNumber", sOldSerialNumber);
                cmd.AddString("@NewSerialNumber", sNewSerialNumber);
                cmd.AddString("@ErrMessage", "", 255, Command.ParameterDirection.Output);

                Connection.ExecuteCommand(cmd);

                var info = cmd.ParameterString("@ErrMessage");
                if (!string.IsNullOrEmpty(info))
                    throw new ApplicationException(info);

                Connection.CommitTrans("UpdateTransferItemSerialized");
            }
            catch (Exception exc)
            {
                Connection.RollbackTrans("UpdateTransferItemSerialized");
                throw exc;
            }
        }

        /// <summary>
        /// Rmeoves a transfer item
        /// </summary>
        /// <param name="sItem">Item to be removed</param>
        public static void RemoveTransferItem(string sItem)
        {
            try {
                Connection.BeginTrans("RemoveTransferItem");

                var cmd = new Command();
                // The line is identified by user and item only. The serialized form adds
                // @SerialNumber to pick one unit.
                cmd.SetProcedure("RT_TransferItemRemove");
                cmd.AddString("@UserID", Globals.Environment.User);
                cmd.AddString("@Item", sItem);
                cmd.AddString("@ErrMessage", "", 255, Command.ParameterDirection.Output);

                Connection.ExecuteCommand(cmd);

                var info = cmd.ParameterString("@ErrMessage");
                if (!string.IsNullOrEmpty(info))
                    throw new ApplicationException(info);

                Connection.CommitTrans("RemoveTransferItem");
            }
            catch (Exception exc)
            {
                Connection.RollbackTrans("RemoveTransferItem");
                throw exc;
            }
        }

        /// <summary>
        /// Removes the serialized transfer item
        /// </summary>
        /// <param name="sItem">Item to remove</param>
        /// <param name="sSerialNumber">Serial number vbo rthe item to remove</param>
        public static void RemoveTransferItemSerialized(string sItem, string sSerialNumber)
        {
            try {
                Connection.BeginTrans("RemoveTransferItemSerialized");

                var cmd = new Command();
                cmd.SetProcedure("RT_TransferItemRemove");
                cmd.AddString("@UserID", Globals.Environment.User);
                cmd.AddString("@Item", sItem);
                // The serial number narrows the removal to one serialized line of the item.
                cmd.AddString("@SerialNumber", sSerialNumber);
                cmd.AddString("@ErrMessage", "", 255, Command.ParameterDirection.Output);

                Connection.ExecuteCommand(cmd);

                var info = cmd.ParameterString("@ErrMessage");
                if (!string.IsNullOrEmpty(info))
                    throw new ApplicationException(info);

                Connection.CommitTrans("RemoveTransferItemSerialized");
            }
            catch (Exception exc)
            {
                Connection.RollbackTrans("RemoveTransferItemSerialized");
                throw exc;
            }
        }

        /// <summary>
        /// Removes a transfer
        /// </summary>
        public static void RemoveTransfer()
        {
            try {
                Connection.BeginTrans("RemoveTransfer");

                var cmd = new Command();
                // RT_TransferRemove discards the current user's whole staged transfer; only the
                // user ID identifies it.
                cmd.SetProcedure("RT_TransferRemove");
                cmd.AddString("@UserID", Globals.Environment.User);
                cmd.AddString("@ErrMessage", "", 255, Command.ParameterDirection.Output);

                Connection.ExecuteCommand(cmd);

                var info = cmd.ParameterString("@ErrMessage");
                if (!string.IsNullOrEmpty(info))
                    throw new ApplicationException(info);

                Connection.CommitTrans("RemoveTransfer");
            }
            catch (Exception exc)
            {
                Connection.RollbackTrans("RemoveTransfer");
                throw exc;
            }
        }

        /// <summary>
        /// Posts a transfer
        /// </summary>
        public static void PostTransfer()
        {
            // info is declared outside the try so its value is still visible after the transaction
            // block ends.
            var info = "";

            try
            {
                Connection.BeginTrans("PostTransfer");

                var cmd = new Command();
                // RT_TransferPost posts the current user's staged transfer as a whole. A non-empty
                // @ErrMessage rolls it back.
                cmd.SetProcedure("RT_TransferPost");
                cmd.AddString("@UserID", Globals.Environment.User);
                cmd.AddString("@ErrMessage", "", 255, Command.ParameterDirection.Output);

                Connection.ExecuteCommand(cmd);

                info = cmd.ParameterString("@ErrMessage");
                if (!string.IsNullOrEmpty(info))
                    throw new ApplicationException(info);

                Connection.CommitTrans("PostTransfer");
            }
            catch (Exception exc)
            {
                Connection.RollbackTrans("PostTransfer");
                throw exc;
            }

            if (!string.IsNullOrEmpty(info))
                throw new ApplicationException(info);
        }

        /// <summary>
        /// Creates a transfer order
        /// </summary>
        /// <param name="iItemID">Item to create transfer order for</param>
        /// <param name="sSerialNumber">Serial number of item to create transfer order for</param>
        /// <param name="dblQuantity">Quantity of items to create the transfer order for</param>
        /// <param name="iSrcWhsID">Source warehouse ID</param>
        /// <param name="iSrcBinID">Source bin ID</param>
        /// <param name="iDestWhsID">Destination warehouse ID</param>
        /// <param name="iDestBinID">Destination bin ID</param>
        /// <param name="sDescription">Description for the transfer order</param>
        /// <param name="iSrcTech">Source technician ID</param>
        /// <param name="iDestTech">Destination technician ID</param>
        private static void CreateTransferOrder(int iItemID, string sSerialNumber, double dblQuantity, int iSrcWhsID, int iSrcBinID, int iDestWhsID, int iDestBinID, string sDescription, int iSrcTech, int iDestTech)
        {
            // The serial number, when given, is appended to the remarks. For example, description
            // "X" with serial "123" gives "X Serial: 123".
            var sRemarks = sDescription;
            if (sSerialNumber.Length > 0)
                sRemarks += " Serial: " + sSerialNumber;

            int iTOID;
            string sTONumber = "";

            int iBranchID = 1;
            // The out parameter replaces the preset 1. A technician with no row gives 0, while a
            // warehouse with a null or zero BranchID gives 1.
            GetTechWarehouseBranch(iSrcTech, out iBranchID);

            var UM = "EA";
            ItemInfo info;
            // ItemInfo throws for an unknown item before the transaction starts. The "EA" default
            // is always replaced by the item's unit text.
            ItemInfo(iItemID, dblQuantity, out info);
            UM = info.UM;

            try
            {
                Connection.BeginTrans("CreateTransferOrder");

                Results counterResults;
                var TOExists = true;
                var counterSQL = new SQLString();

                counterSQL.Append("SELECT 1 FROM ICTransferOrders WHERE TONumber = [@TONumber]");
                // Transfer order numbers are drawn until one is unused, as for request numbers.
                // This counter call also passes the current user.
                while (TOExists)
                {
                    sTONumber = DG.DB.Utils.Core.GetRegCounter(0, @"Config\I/C", "TO", Globals.Environment.User);
                    counterSQL.ResetParams();
                    counterSQL.addString("@TONumber", sTONumber);

                    TOExists = Connection.ExecuteSQLStringWithRs(counterSQL, out counterResults);
                    Connection.CloseResults(counterResults);
                }

                var sqlstatement = new SQLStatement("ICTransferOrders");
                sqlstatement.addString("TONumber", sTONumber);
                // addZNInt stores 0 as null, so a missing agent ID or destination warehouse is
                // written as null rather than 0.
                sqlstatement.addZNInt("AgentID", Globals.Environment.AgentID);
                sqlstatement.addInt("BranchID", iBranchID);
                sqlstatement.addInt("SourceWarehouseID", iSrcWhsID);
                sqlstatement.addZNInt("DestWarehouseID", iDestWhsID);
                sqlstatement.addDate("Date", DateTime.Now);
                sqlstatement.addString("Description", sDescription);
                sqlstatement.addZNDate("ReqDate", DateTime.Now);
                sqlstatement.addString("Remarks", sRemarks);
                sqlstatement.addString("UpdatorID", Globals.Environment.User);
                sqlstatement.addString("CreatorID", Globals.Environment.User);
                sqlstatement.addInt("RTSourceTechnicianID", iSrcTech);
                sqlstatement.addInt("RTDestTechnicianID", iDestTech);

                // This insert is called without the trailing false, and its int result is used as
                // the new order's TOID for the detail row.
                iTOID = Connection.ExecuteStatement(sqlstatement, SQLStatement.StatementType.Insert);

                sqlstatement.Reset("ICTransferOrderDetails");
                sqlstatement.addInt("TOID", iTOID);
                sqlstatement.addInt("DetailID", 1); //RemoteTech only supports 1 item at a time, don't change this assumption without seeing CheckTransferRequest
                sqlstatement.addInt("ItemID", iItemID);
                sqlstatement.addDouble("Quantity", dblQuantity);
                sqlstatement.addDouble("Canceled", 0);
                sqlstatement.addString("UM", UM);
                // The detail's WarehouseID and BinID are the destination, and SourceWarehouseID
                // repeats the source; a zero destination bin or source warehouse is stored as
                // null.
                sqlstatement.addInt("WarehouseID", iDestWhsID);
                sqlstatement.addZNInt("BinID", iDestBinID);
                sqlstatement.addZNInt("SourceWarehouseID", iSrcWhsID);
                sqlstatement.addString("UpdatorID", Globals.Environment.User);
                sqlstatement.addString("CreatorID", Globals.Environment.User);
                // An empty serial number is stored for non-serialized items.
                sqlstatement.addString("SerialNumber", sSerialNumber);
                
                Connection.ExecuteStatement(sqlstatement, SQLStatement.StatementType.Insert, false);

                Connection.CommitTrans("CreateTransferOrder");
            }
            catch (Exception exc)
            {

                Connection.RollbackTrans("CreateTransferOrder");
                throw exc;
            }
        }

        /// <summary>
        /// Posts a transfer order
        /// </summary>
        /// <param name="iTOID">Transfer Order ID to post</param>
        public void PostTransferOrder(int iTOID)
        {
            // An empty string means the order passed validation. Otherwise the messages are
            // concatenated and thrown as a plain Exception.
            string sErrorMessage = ValidateRTPostTransfer(iTOID);
            if (sErrorMessage == "")
            {
                var sqlstring = new SQLString();
                // Only the first returned row is used, which matches the single-detail rule the
                // validation just enforced.
                sqlstring.Append(
                    " SELECT " +
                    "     tod.DetailID, " +
                    "     tod.ItemID, " +
                    "     tod.SerialNumber, " +
                    "     tod.Quantity, " +
                    "     tod.WareHouseID, " +
                    "     tod.BinID, " +
                    "     tod.SourceWarehouseID, " +
                    "     tos.Description, " +
                    "     tod.SerialNumber " +
                    " FROM ICTransferOrders tos " +
                    "     INNER JOIN ICTransferOrderDetails tod ON tod.TOID = tos.TOID " +
                    " WHERE tos.TOID = [@TOID] ");
                sqlstring.addInt("@TOID", iTOID);

                Results results;
                if (Connection.ExecuteSQLStringWithRs(sqlstring, out results))
                {
                    int iTODetailID = results.FieldValueInt("DetailID");
                    int iItemID = results.FieldValueInt("ItemID");
                    string sSerialNumber = results.NZFieldValueString("SerialNumber");
                    string sDescription = results.FieldValueString("Description");
                    double dblQuantity = results.FieldValueDouble("Quantity");

                    int iSrcWhsID = results.FieldValueInt("SourceWarehouseID");
                    int iSrcBinID;
                    // The destination comes from the detail row. The source bin is the current
                    // agent's assigned bin, not a value stored on the order.
                    int iDestWhsID = results.FieldValueInt("WarehouseID");
                    int iDestBinID = results.FieldValueInt("BinID");

                    int iWhsID;
                    GetTechBin(Globals.Environment.AgentID, out iWhsID, out iSrcBinID);

                    // Passing the order and detail IDs lets the transfer procedure tie the stock
                    // movement to this order line.
                    PostTransferOrder(iItemID, sSerialNumber, dblQuantity, iSrcWhsID, iSrcBinID, iDestWhsID, iDestBinID, sDescription, iTOID, iTODetailID);
                }
                // The result set is closed whether or not a row was found. An order with no detail
                // row is skipped without an error.
                Connection.CloseResults(results);
            }
            else
            {
                throw new Exception(sErrorMessage);
            }
        }

        /// <summary>
        /// Validate a post transfer
        /// </summary>
        /// <param name="iTOID">Transfer Order ID</param>
        private string ValidateRTPostTransfer(int iTOID)
        {
            string sResults = "";
            var ssql = new SQLString();

            ssql.Reset();
            ssql.Append(
                " SELECT Count(tod.DetailID) " +
                " FROM ICTransferOrderDetails tod " +
                "  WHERE tod.TOID = [@TOID] ");
            ssql.addInt("@TOID", iTOID);
            // An order with more than one detail line is refused with a fixed message.
            if (Connection.GetSingleDBValueNZInt(ssql.getSQLString()) > 1)
                sResults = "This transfer order has been modified in e-automate and is no longer compatible with RemoteTech.";

            ssql.Reset();
            ssql.Append(
                " SELECT Count(tos.TOID) " +
                " FROM ICTransferOrders tos " +
                "  WHERE tos.TOID = [@TOID] AND tos.RTDestTechnicianID IS NOT NULL AND tos.RTSourceTechnicianID = [@MyTechnicianID] ");

            ssql.addInt("@TOID", iTOID);
            ssql.addInt("@MyTechnicianID", Globals.Environment.AgentID);
            // Exactly one header must match: this order, with a destination technician set and the
            // current agent as source. For example, an order sent by another technician counts 0
            // and adds the second message; both messages can appear together.
            if (Connection.GetSingleDBValueNZInt(ssql.getSQLString()) != 1)
                sResults += string.Format(Strings.THIS_TRANSFER_IS_NO_LONGER_COMPATIBLE_WITH_PRODUCT_TECHNICIANID_FIELDS_NOT_SET_CORRECTLY_COULD_HAPPEN_IF_NOT_EDITED_FROM_EAUTO, "RemoteTech");

            return sResults;
        }

        /// <summary>
        /// Cancels a transfer order
        /// </summary>
        /// <param name="iTOID">Transfer Order ID</param>
        public void CancelTransferOrder(int iTOID)
        {
            try // DAL level
            {
                Connection.BeginTrans("CancelTransferOrder");

                var sqlstatementDetails = new SQLStatement("ICTransferOrderDetails");
                // Canceled is set server-side to Quantity minus Transfered, only on lines not yet
                // picked. For example, Quantity 5 with Transfered 2 gets Canceled 3, leaving 0
                // remaining and a CANCELLED status. Lines with Picketed not 0 are untouched.
                sqlstatementDetails.addPreparedString("Canceled", "Quantity - Transfered");
                sqlstatementDetails.Where.Append("Picketed = 0 AND TOID = [@TOID]");
                sqlstatementDetails.Where.addInt("@TOID", iTOID);

                Connection.ExecuteStatement(sqlstatementDetails, SQLStatement.StatementType.Update);
                
                Connection.CommitTrans("CancelTransferOrder");
            }
            catch (Exception exc)
            {
                Connection.RollbackTrans("CancelTransferOrder");
                throw exc;
            }
        }

        /// <summary>
        /// Transfers an itmem form one place to another
        /// </summary>
        /// <param name="iItemID">Item to transfer</param>
        /// <param name="sSerialNumber">Serial number to transfer</param>
        /// <param name="dblQuantity">Quantity to transfer</param>
        /// <param name="iSrcWhsID">Source warehouse ID</param>
        /// <param name="iSrcBinID">Source bin ID</param>
        /// <param name="iDestWhsID">Destination warehouse ID</param>
        /// <param name="iDestBinID">Destination bin ID</param>
        /// <param name="sDescription">Transfer description</param>
        private static void TransferPart(int iItemID, string sSerialNumber, double dblQuantity, int iSrcWhsID, int iSrcBinID, int iDestWhsID, int iDestBinID, string sDescription)
        {
            // This moves stock without a transfer order, passing 0 for both order IDs.
            PostTransferOrder(iItemID, sSerialNumber, dblQuantity, iSrcWhsID, iSrcBinID, iDestWhsID, iDestBinID, sDescription, 0, 0);
        }

        /// <summary>
        /// Posts/completes a transfer order
        /// </summary>
        /// <param name="iItemID">Item to complete transfer order for</param>
        /// <param name="sSerialNumber">Serial number for transfer order</param>
        /// <param name="dblQuantity">Quantity of items to transfer</param>
        /// <param name="iSrcWhsID">Source warehouse ID</param>
        /// <param name="iSrcBinID">Source bin ID</param>
        /// <param name="iDestWhsID">Destination warehouse ID</param>
        /// <param name="iDestBinID">Destination bin ID</param>
        /// <param name="sDescription">Transfer description</param>
        /// <param name="iTOID">Transfer Order ID</param>
        /// <param name="iTODetailID">Transfer Order Detail ID</param>
        private static void PostTransferOrder(int iItemID, string sSerialNumber, double dblQuantity, int iSrcWhsID, int iSrcBinID, int iDestWhsID, int iDestBinID, string sDescription, int iTOID, int iTODetailID)
        {
            try //DAL level
            {
                Connection.BeginTrans("PostTransferOrder");

                var cmd = new Command();
                cmd.SetProcedure("RT_ICTransfer");
                // The AddZNID calls below send zero warehouse and bin IDs as null.
                cmd.AddID("@ItemID", iItemID);
                cmd.AddString("@SerialNumber", sSerialNumber);
                cmd.AddDouble("@Quantity", dblQuantity);
                cmd.AddZNID("@SrcWarehouseID", iSrcWhsID);
                cmd.AddZNID("@SrcBinID", iSrcBinID);
                cmd.AddZNID("@DestWarehouseID", iDestWhsID);
                cmd.AddZNID("@DestBinID", iDestBinID);
                cmd.AddString("@Description", sDescription);
                cmd.AddString("@UserID", Globals.Environment.User);

                // The order parameters are added only when both IDs differ from IDNull. Otherwise
                // the procedure receives neither @vi_TOID nor @vi_TODetailID.
                if (iTOID != DG.DB.Utils.Basic.IDNull && iTODetailID != DG.DB.Utils.Basic.IDNull)
                {
                    cmd.AddID("@vi_TOID", iTOID);
                    cmd.AddID("@vi_TODetailID", iTODetailID);
                }

                Connection.ExecuteCommand(cmd);
                Connection.CommitTrans("PostTransferOrder");
            }
            catch (Exception exc)
            {
                Connection.RollbackTrans("PostTransferOrder");
                throw exc;
            }
        }
        #endregion

        /// <summary>
        /// Determines information about an item
        /// </summary>
        /// <param name="sItem">Item Number or ManufacturerNumber to resolve</param>
        /// <param name="info">information about the item</param>
        public static void ItemInfo(string sItem, out ItemInfo info)
        {
            // The quantity defaults to 1, and through the next overload the call ID defaults to 0.
            ItemInfo(sItem, 1, out info);
        }

        /// <summary>
        /// Determines information about an item
        /// </summary>
        /// <param name="sItem">Item Number or ManufacturerNumber to resolve</param>
        /// <param name="dblQuantity">Quantity to be requested</param>
        /// <param name="info">information about the item</param>
        public static void ItemInfo(string sItem, double dblQuantity, out ItemInfo info)
        {
            ItemInfo(sItem, dblQuantity, 0, out info);
        }

        /// <summary>
        /// Determines information about an item
        /// </summary>
        /// <param name="sItem">Item Number or ManufacturerNumber to resolve</param>
        /// <param name="dblQuantity">Quantity to be requested</param>
        /// <param name="iCallID">Call ID related to the item</param>
        /// <param name="info">information about the item</param>
        public static void ItemInfo(string sItem, double dblQuantity, int iCallID, out ItemInfo info)
        {
            var iItemID = 0;
            var bIdentified = false;

            try
            {
                // Insufficient-rights and not-found exceptions pass through to the caller. For a
                // serialized item, iItemID already holds the resolved ID because the out parameter
                // was assigned before the throw, so the lookup continues with it.
                bIdentified = IdentifyItem(ref sItem, out iItemID);
            }
            catch (DGItemIsSerializedException)
            { bIdentified = true; } // DAL handles this in combination with iCallID quite frequently, no need to log it

            // bIdentified is false only when the resolver returned no row, which becomes
            // ItemNotFoundException here.
            if (bIdentified)
                ItemInfo(iItemID, dblQuantity, iCallID, out info);
            else
                throw new ItemNotFoundException(string.Format(Strings.ITEM_SITEM_COULD_NOT_BE_IDENTIFIED, sItem));
        }

        /// <summary>
        /// Returns information about a trnasfer order
        /// </summary>
        /// <param name="iTOID">Transfer Order ID to lookup</param>
        /// <param name="toinfo">Transfer Order Information</param>
        /// <param name="info">Item Information for the Transfer Order</param>
        public static void TOInfo(int iTOID, out TOInfo toinfo, out ItemInfo info)
        {
            // Both outputs stay null until the order row and its item are found.
            toinfo = null;
            info = null;

            bool bSuccess = false;

            var sqlstring = new SQLString();
            // The INNER JOIN to the details and the first-row read mean that only the first detail
            // line describes the order.
            sqlstring.Append(
                "SELECT " +
                " tos.TOID, " +
                " tod.ItemID, " +
                " tos.RTSourceTechnicianID, " +
                " tod.Quantity, " +
                " tod.SerialNumber " +
                " FROM ICTransferOrders tos " +
                "     INNER JOIN ICTransferOrderDetails tod ON tos.TOID = tod.TOID" +
                " WHERE tos.TOID =[@TOID] ");
            sqlstring.addInt("@TOID", iTOID);

            Results results;
            if (Connection.ExecuteSQLStringWithRs(sqlstring, out results))
            {
                toinfo = new TOInfo();
                toinfo.TOID = iTOID;
                toinfo.ItemID = results.FieldValueInt("ItemID");
                toinfo.SourceTechnicianID = results.FieldValueInt("RTSourceTechnicianID");
                toinfo.Quantity = results.FieldValueDouble("Quantity");
                toinfo.SerialNumber = results.FieldValueString("SerialNumber");

                bSuccess = true;
            }
            Connection.CloseResults(results);

            if (!bSuccess)
                throw new ApplicationException(Strings.TRANSFER_ORDER_SPECIFIED_NOT_FOUND_NO_INFO_IS_KNOWN);

            // Item information is looked up for quantity 1, so the attached price is a single-unit
            // price.
            ItemInfo(toinfo.ItemID, 1.0, out info);
        }

        /// <summary>
        /// Determines information about an item
        /// </summary>
        /// <param name="iItemID">Item ID</param>
        /// <param name="dblQuantity">Quantity to be requested</param>
        /// <param name="info">information about the item</param>
        public static void ItemInfo(int iItemID, double dblQuantity, out ItemInfo info)
        {
            ItemInfo(iItemID, dblQuantity, 0, out info);
        }

        /// <summary>
        /// Determines information about an item
        /// </summary>
        /// <param name="iItemID">Item ID</param>
        /// <param name="dblQuantity">Quantity to be requested</param>
        /// <param name="iCallID">Call rleated to the Item ID</param>
        /// <param name="info">information about the item</param>
        public static void ItemInfo(int iItemID, double dblQuantity, int iCallID, out ItemInfo info)
        {
            // info stays null until the row is read, and the exception below keeps callers from
            // seeing null.
            info = null;

            bool bSuccess = false;

            var sqlstring = new SQLString();
            // Available is the item's company-wide StandardQty minus Allocated. Type is 1 with an
            // inventory code, 2 with an expense code, and 3 otherwise. The INNER JOINs mean an
            // item without a unit or category row is reported as not found.
            sqlstring.Append(@"
SELECT um.TextID,
    i.ItemID,
    i.Item,
    i.Description,
    i.Serialized,
    i.IsReturnable,
    i.StandardQty - i.Allocated [Available],
    i.PrefMfgNumber,
    CASE WHEN i.InventoryCodeID IS NOT NULL THEN 1 
	     WHEN i.ExpenseCodeID IS NOT NULL THEN 2
	     ELSE 3 END [Type],
    cat.Category [ItemCategory],
    sc.Category [ServiceCategory]
FROM ICItems i
    INNER JOIN ICUnits um ON i.UMID = um.ID
    INNER JOIN ICCategories cat ON i.CategoryID = cat.CategoryID
    LEFT JOIN ICServiceCodes sc ON i.ServiceCodeID = sc.ServiceCodeID
WHERE i.ItemID=[@ItemID]");
            sqlstring.addInt("@ItemID", iItemID);

            Results results;
            if (Connection.ExecuteSQLStringWithRs(sqlstring, out results))
            {
                info = new ItemInfo();
                info.ItemID = iItemID;
                info.Item = results.FieldValueString("Item");
                info.Serialized = results.FieldValueBool("Serialized");
                info.IsReturnable = results.FieldValueBool("IsReturnable");
                info.Description = results.FieldValueString("Description");
                // Available is truncated to an integer; for example, 2.7 becomes 2.
                info.Available = (int)results.FieldValueDouble("Available");
                info.PrefMfgNumber = results.FieldValueString("PrefMfgNumber");
                info.UM = results.FieldValueString("TextID");
                info.Type = (ItemType)results.FieldValueInt("Type");
                
                if (Globals.Configuration.GetOption(Constants.RTFeatures.ExtendedInventorySupport, "ShowItemCategory") == @"1")
                    info.Category = results.FieldValueString("ItemCategory");
                else
                {
                    // The NZ read turns a null service category from the LEFT JOIN into an empty
                    // string, which falls to the empty default.
                    switch (results.NZFieldValueString("ServiceCategory").ToUpper().Trim())
                    {
                        case "P":
                            info.Category = Strings.PART;
                            break;
                        case "S":
                            info.Category = Strings.SUPPLY;
                            break;
                        default:
                            info.Category = "";
                            break;
                    }
                }

                bSuccess = true;
            }
            Connection.CloseResults(results);

            if (!bSuccess)
                throw new ItemNotFoundException(Strings.ITEM_SPECIFIED_NOT_FOUND_NO_ITEM_INFO_IS_KNOWN);

            // The price is fetched after the result set is closed, through a separate
            // stored-procedure call made on every ItemInfo lookup.
            info.Price = GetPrice(iItemID, dblQuantity, "", iCallID);
        }

        /// <summary>
        /// Resolves a currency amount and returns it as a currency object
        /// </summary>
        /// <param name="iItemID">Item ID</param>
        /// <param name="dblQuantity">Quantity to find price for</param>
        /// <param name="sSerialNumber">Serial number to find price for</param>
        /// <param name="iCallID">Call ID to find price for</param>
        /// <returns></returns>
        public static CurrencyAmount GetPrice(int iItemID, double dblQuantity, string sSerialNumber, int iCallID)
        {
            var resultamount = new CurrencyAmount();
            // A null serial number is sent as an empty string.
            if (sSerialNumber == null)
                sSerialNumber = "";

            int iPriceSourceID = 0;
            int iPriceLevelID = 0;
            int iItemPriceID = 0;

            var cmd = new Command();
            cmd.SetProcedure("RT_ComputePrice");
            cmd.AddInt("@CallID", iCallID);
            cmd.AddInt("@ItemID", iItemID);
            cmd.AddString("@SerialNumber", sSerialNumber);
            cmd.AddDouble("@Quantity", dblQuantity);
            // The input-output parameters are seeded from a fresh CurrencyAmount's values. Only
            // @Price, @PriceHome and @CurrencyID are read back; the price source and level outputs
            // are not used.
            cmd.AddDouble("@Price", Convert.ToDouble(resultamount.Amount), Command.ParameterDirection.InputOutput);
            cmd.AddInt("@PriceSourceID", iPriceSourceID, Command.ParameterDirection.InputOutput);
            cmd.AddInt("@UsedPriceLevelID", iPriceLevelID, Command.ParameterDirection.InputOutput);
            cmd.AddInt("@UsedItemPriceID", iItemPriceID, Command.ParameterDirection.InputOutput);
            cmd.AddDouble("@PriceHome", Convert.ToDouble(resultamount.HomeAmount), Command.ParameterDirection.InputOutput);
            cmd.AddID("@CurrencyID", resultamount.CurrencyID, Command.ParameterDirection.InputOutput);

            Connection.ExecuteCommand(cmd);

            // A new CurrencyAmount is built for the returned currency ID, and the returned home
            // price and price are passed to SetExchangeRate.
            resultamount = new CurrencyAmount(cmd.ParameterInt("@CurrencyID"));
            resultamount.SetExchangeRate(Convert.ToDecimal(cmd.ParameterDouble("@PriceHome")), Convert.ToDecimal(cmd.ParameterDouble("@Price")));

            return resultamount;
        }

        /// <summary>
        /// Loads a technician's inventory (available and allocated) for identifying serialized items, and transferring any items
        /// </summary>
        /// <param name="iCallID">Call ID</param>
        /// <param name="iCallMaterialBinID">Call Material Bin ID</param>
        /// <param name="iTechnicianID">Technician ID</param>
        /// <param name="iItemID">Item ID</param>
        /// <param name="invSummary">List of summary information of the item</param>
        public static void LoadInventoryInfo(int iCallID, int iCallMaterialBinID, int iTechnicianID, int iItemID, out List<InventoryInfo> invSummary)
        {
            // The list is created first, so callers always get a list to iterate, empty when the
            // procedure returns no rows.
            invSummary = new List<InventoryInfo>();

            var Cmd = new Command();
            Results Rs = null;

            try
            {
                Cmd.SetProcedure("RT_LoadInventoryInfo");
                Cmd.AddInt("@TechnicianID", iTechnicianID);
                Cmd.AddInt("@ItemID", iItemID);
                // A call ID of 0 is sent as null, but the call material bin ID is sent as given.
                Cmd.AddZNInt("@CallID", iCallID);
                Cmd.AddInt("@CallMaterialBinID", iCallMaterialBinID);

                if (Connection.ExecuteCommandWithRs(Cmd, out Rs))
                {
                    while (Rs.HasMoreRecords())
                    {
                        InventoryInfo invInfo = new InventoryInfo();
                        invInfo.SerialNumber = Rs.FieldValueString("SerialNumber");
                        invInfo.Warehouse = Rs.FieldValueString("Warehouse");
                        invInfo.WarehouseID = Rs.FieldValueInt("WarehouseID");
                        invInfo.Bin = Rs.FieldValueString("Bin");
                        invInfo.BinID = Rs.FieldValueInt("BinID");
                        invInfo.Quantity = (int)Rs.FieldValueDouble("StandardQty");
                        // Each quantity is truncated to an integer before subtracting. For
                        // example, StandardQty 4.9 and Allocated 1.5 give Quantity 4 and Available
                        // 3.
                        invInfo.Available = invInfo.Quantity - (int)Rs.FieldValueDouble("Allocated");

                        invSummary.Add(invInfo);

                        Rs.MoveNext();
                    }
                }
            }
            finally
            {
                Connection.CloseResults(Rs);
            }
        }

        /// <summary>
        /// Load a technician's current stock of items and bins of those items
        /// </summary>
        /// <param name="iTechnicianID"></param>
        /// <param name="iItemID"></param>
        /// <param name="iCallID"></param>
        /// <param name="items"></param>
        /// <param name="itemBinContents"></param>
        /// <param name="bOnlyOnsiteStock"></param>
        public static void LoadCurrentStock(int iTechnicianID, int iItemID, int iCallID, out Dictionary<int, ItemInfo> items, out Dictionary<int, Dictionary<int, StockInfo>> itemBinContents, bool bOnlyOnsiteStock = false)
        {
            // items maps item ID to its details. itemBinContents maps item ID to a map from bin ID
            // to that bin's stock.
            items = new Dictionary<int, ItemInfo>();
            itemBinContents = new Dictionary<int, Dictionary<int, StockInfo>>();
            bool bDetailedCategory = Globals.Configuration.GetOption(Constants.RTFeatures.ExtendedInventorySupport, "ShowItemCategory") == "1";

            var Cmd = new Command();
            Results Rs = null;

            try
            {
                Cmd.SetProcedure("RT_LoadCurrentStock");
                Cmd.AddInt("@TechnicianID", iTechnicianID);
                Cmd.AddInt("@ItemID", iItemID);
                Cmd.AddInt("@CallID", iCallID);
                Cmd.AddBool("@OnlyOnsiteStock", bOnlyOnsiteStock);

                if (Connection.ExecuteCommandWithRs(Cmd, out Rs))
                {
                    while (Rs.HasMoreRecords())
                    {
                        int curItemID = Rs.FieldValueInt("ItemID");
                        int binID = Rs.FieldValueInt("BinID");
                        bool bSerialized = Rs.FieldValueBool("Serialized");

                        // Item details are taken from the first row seen for each item; later rows
                        // for the same item only add stock.
                        if (!items.ContainsKey(curItemID))
                        {
                            var item = new ItemInfo();
                            item.ItemID = Rs.FieldValueInt("ItemID");
                            item.Item = Rs.FieldValueString("Item");
                            item.Description = Rs.FieldValueString("Description");
                            item.Serialized = Rs.FieldValueBool("Serialized");
                            item.IsReturnable = Rs.FieldValueBool("IsReturnable");
                            item.PrefMfgNumber = Rs.FieldValueString("PrefMfgNumber");
                            item.Type = (prirorel.RemoteTechObj.ItemType)Rs.FieldValueInt("Type");
                            if (bDetailedCategory)
                                item.Category = Rs.FieldValueString("ItemCategory");
                            else
                            {
                                switch (Rs.FieldValueString("ServiceCategory").ToUpper().Trim())
                                {
                                    case "P":
                                        item.Category = Strings.PART;
                                        break;
                                    case "S":
                                        item.Category = Strings.SUPPLY;
                                        break;
                                    default:
                                        item.Category = "";
                                        break;
                                }
                            }
                            items.Add(curItemID, item);
                        }

                        if (!itemBinContents.ContainsKey(curItemID))
                        {
                            itemBinContents.Add(curItemID, new Dictionary<int, StockInfo>());
                        }
                        if (!itemBinContents[curItemID].ContainsKey(binID))
                        {
                            // The stock kind for a bin is fixed by the Serialized flag of the row
                            // that first creates it, and later rows for that item and bin are cast
                            // to that kind.
                            StockInfo stockInfo = bSerialized ? (StockInfo)new SerializedStockInfo() : new StandardStockInfo();
                            itemBinContents[curItemID].Add(binID, stockInfo);
                        }

                        if (bSerialized)
                        {
                            var serializedStock = (SerializedStockInfo)itemBinContents[curItemID][binID];
                            // Serialized stock arrives one row per serial number, and each row
                            // appends its serial to the bin's list.
                            serializedStock.SerialNumbers.Add(Rs.FieldValueString("SerialNumber"));
                        }
                        else
                        {
                            var standardStock = (StandardStockInfo)itemBinContents[curItemID][binID];
                            // Standard stock for the same item and bin is summed across rows; for
                            // example, rows of 2 and 3 give 5.
                            standardStock.WarehouseQuantity += Rs.FieldValueDouble("WarehouseQuantity");
                        }

                        Rs.MoveNext();
                    }
                }
            }
            finally
            {
                Connection.CloseResults(Rs);
            }
        }

        /// <summary>
        /// Verifies the Item is covered by a Bill Code
        /// </summary>
        /// <param name="iItemID">Item ID to verify</param>
        /// <param name="iBillCodeID">BillCode ID to verify</param>
        /// <returns>True if the BillCode Covers the Item</returns>
        public static bool BillForItem(int iItemID, int iBillCodeID)
        {
            // A bill code of 0 counts as billable without calling the procedure.
            if (iBillCodeID == 0) return true;
            bool bBill = true;

            var Cmd = new Command();
            Cmd.SetProcedure("RT_IsItemCoveredByBillCode");
            Cmd.AddInt("@ItemID", iItemID);
            Cmd.AddInt("@BillCodeID", iBillCodeID);
            // @Bill is output-only, so the value read back comes from the procedure, not from the
            // true seed.
            Cmd.AddBool("@Bill", bBill, Command.ParameterDirection.Output);

            Connection.ExecuteCommand(Cmd);

            bBill = Cmd.ParameterBool("@Bill");
            return bBill;
        }

        /// <summary>
        /// Returns a dataset of serials for a specified bin and item
        /// </summary>
        /// <param name="iItemID">Item ID</param>
        /// <param name="iSourceBinID">Source Bin ID</param>
        /// <param name="dsSerials">Dataset containing the serials</param>
        public void BinSerials(int iItemID, int iSourceBinID, out DataSet dsSerials)
        {
            var ssql = new SQLString();
            // Only serialized inventory in the given bin is listed. Serials whose substatus is 'A'
            // are left out; a null substatus is treated as empty and kept.
            ssql.Append(
                " SELECT " +
                "  inv.LookupID, " +
                "  inv.ItemID, " +
                "  i.Item, " +
                "  i.Description, " +
                "  inv.SerialNumber, " +
                "  inv.WarehouseID, " +
                "  w.Warehouse, " +
                "  inv.BinID, " +
                "  b.Bin " +
                " FROM ICInventory inv " +
                "  INNER JOIN ICItems i ON i.ItemID = inv.ItemID " +
                "  INNER JOIN ICWarehouses w ON w.WarehouseID = inv.WarehouseID " +
                "  INNER JOIN ICBins b ON b.BinID = inv.BinID" +
                "  INNER JOIN ICSerialNumbers ser ON inv.ItemID = ser.ItemID AND inv.SerialNumber = ser.SerialNumber AND ISNULL(ser.Substatus,'') <> 'A' " +
                " WHERE i.Serialized=1 " +
                " AND inv.BinID = [@BinID] " +
                " AND  inv.ItemID = [@ItemID]");
            ssql.addInt("@BinID", iSourceBinID);
            ssql.addInt("@ItemID", iItemID);

            Results results;
            Connection.ExecuteSQLStringWithRs(ssql, out results);
            // As elsewhere, the DataSet is taken without checking whether rows came back.
            dsSerials = results._InternalRs;
        }

        /// <summary>
        /// Returns a dataset of serials for a specified technician and item
        /// </summary>
        /// <param name="iItemID">Item ID</param>
        /// <param name="iTechnicianID">Technician ID</param>
        /// <param name="dsSerials">Dataset containing ther serials</param>
        public void TechSerials(int iItemID, int iTechnicianID, out DataSet dsSerials)
        {
            var ssql = new SQLString();
            // Only the technician's assigned warehouse and bin are searched, unlike the wider bin
            // set used by FindItemByFilter.
            ssql.Append(
                " SELECT " +
                "  inv.LookupID, " +
                "  inv.ItemID, " +
                "  i.Item, " +
                "  i.Description, " +
                "  inv.SerialNumber, " +
                "  inv.WarehouseID, " +
                "  w.Warehouse, " +
                "  inv.BinID, " +
                "  b.Bin " +
                " FROM SCTechnicians tech " +
                "  INNER JOIN ICInventory inv ON tech.WarehouseID = inv.WarehouseID AND tech.BinID = inv.BinID " +
                "  INNER JOIN ICItems i ON i.ItemID = inv.ItemID " +
                "  INNER JOIN ICWarehouses w ON w.WarehouseID = inv.WarehouseID " +
                "  INNER JOIN ICBins b ON b.BinID = inv.BinID" +
                "  INNER JOIN ICSerialNumbers ser ON inv.ItemID = ser.ItemID AND inv.SerialNumber = ser.SerialNumber AND ISNULL(ser.Substatus,'') <> 'A' " +
                " WHERE i.Serialized=1 " +
                " AND tech.TechnicianID = [@TechnicianID] " +
                " AND  inv.ItemID = [@ItemID]");
            ssql.addInt("@TechnicianID", iTechnicianID);
            ssql.addInt("@ItemID", iItemID);

            Results results;
            Connection.ExecuteSQLStringWithRs(ssql, out results);
            dsSerials = results._InternalRs;
        }

        /// <summary>
        /// Returns a dataset of bins and warehouses that ahve a specific item
        /// </summary>
        /// <param name="iItemID">Item ID</param>
        /// <param name="dsLocations">Dataset containing the bins and warehouses</param>
        public void ItemLocations(int iItemID, out DataSet dsLocations)
        {
            var ssql = new SQLString();
            // Only warehouses with positive available quantity (standard minus allocated) for the
            // item are listed.
            ssql.Append("SELECT iw.WarehouseID, i.Item, w.Warehouse, w.Description, Available=iw.StandardQty-iw.Allocated ");
            ssql.Append("FROM ICItemWarehouses iw ");
            ssql.Append("INNER JOIN ICWarehouses w ON w.WarehouseID = iw.WarehouseID ");
            ssql.Append("INNER JOIN ICItems i ON i.ItemID = iw.ItemID ");
            ssql.Append("WHERE (iw.StandardQty-iw.Allocated)>0 AND iw.ItemID = [@ItemID]");
            ssql.addInt("@ItemID", iItemID);

            Results results;
            Connection.ExecuteSQLStringWithRs(ssql, out results);
            dsLocations = results._InternalRs;
        }

        /// <summary>
        /// Finds items based on a specified filter
        /// </summary>
        /// <param name="optiTechnicianID">Technician ID</param>
        /// <param name="optiCallID">Call ID</param>
        /// <param name="bRelatedOnly">Performs a related item</param>
        /// <param name="optbAllowedOnly">Checks only for allowed items</param>
        /// <param name="bServiceableItem">Checks for serviceable items</param>
        /// <param name="sRequestType">Doest inventory check for invreq</param>
        /// <param name="iSrcBinID">Source bin ID</param>
        /// <param name="sItem">Item name to find</param>
        /// <param name="dsItems">Dataset containing the items</param>
        /// <param name="PatternMatch">Patterm matching method to use</param>
        public void FindItemByFilter(int optiTechnicianID, int optiCallID, bool bRelatedOnly, bool optbAllowedOnly, bool bServiceableItem, string sRequestType, int iSrcBinID, string sItem, out DataSet dsItems, SQLSearcher.enPatternMatchType PatternMatch)
        {
            // This is fixed at 1, so the vendor manufacturer-number joins below are always added.
            int iFindItemType = 1;

            Results results;
            var ssql = new SQLSearcher();
            // DISTINCT collapses the duplicate rows produced by the inventory and vendor joins
            // added below.
            ssql.Append(
                   "SELECT DISTINCT " +
                   " i.ItemID, " +
                   " i.Item, " +
                   " i.Description, " +
                   " i.Serialized, " +
                   " i.IsReturnable, " +
                   " i.PrefMfgNumber, " +
                   " CASE WHEN i.InventoryCodeID IS NOT NULL THEN 1 " +
                   " WHEN i.ExpenseCodeID IS NOT NULL THEN 2 " +
                   " ELSE 3 END [ItemType]," +
                    "");


            // The "invreq" request type omits Available entirely, and the ORDER BY below changes
            // to match.
            if (sRequestType != "invreq")
            
            {
                // The Available column prefers the technician form. When both a technician and a
                // source bin are given, the joins below take the source-bin branch instead; that
                // branch also aliases ICItemWarehouses as w, so the column still resolves.
                if (optiTechnicianID > 0)
                {
                    ssql.Append(" (w.StandardQty-w.Allocated) [Available], ");
                } else if (iSrcBinID > 0)
                {
                    // The quantity column used follows the bin's stock type; any other stock type
                    // shows 0.
                    ssql.Append(" CASE WHEN st.StockType = 'Standard' THEN (w.StandardQty - w.Allocated) " +
                                " WHEN st.StockType = 'Defective' THEN w.DefectiveQty " +
                                " WHEN st.StockType = 'Unavailable' THEN w.UnavailableQty " +
                                " ELSE 0 END [Available], ");
                } else
                {
                    // Items without an inventory code show null rather than a quantity.
                    ssql.Append(" (CASE WHEN i.InventoryCodeID IS NOT NULL THEN (i.StandardQty-i.Allocated) ELSE NULL END) [Available], ");
                }
            }

            if (Globals.Configuration.GetOption(Constants.RTFeatures.ExtendedInventorySupport, "ShowItemCategory") == @"1")
                ssql.Append(
                "  cat.Category ");
            else
                ssql.Append(
                "  CASE WHEN sc.Category = 'P' THEN 'Part' WHEN sc.Category = 'S' THEN 'Supply' ELSE '' END [Category] ");

            ssql.Append(
                "FROM ICItems i " + 
                    "INNER JOIN ICCategories cat ON i.CategoryID = cat.CategoryID " +
                    "LEFT JOIN ICServiceCodes sc ON i.ServiceCodeID = sc.ServiceCodeID ");

            // Starting with (1 = 1) lets every later condition be appended with a leading AND.
            ssql.BaseWhere.Append("(1 = 1)");

            bool bInventoryConditionSet = false;

            ssql.AddSearchColumnString("i.Item");
            ssql.AddSearchColumnString("i.Description");
            ssql.AddSearchColumnString("i.PrefMfgNumber");
            ssql.AddSearchColumnString("i.BarCode");
            ssql.AddSearchColumnString("i.OEMNumber");
            // Every path defines the inv alias that this search column needs: an INNER JOIN in the
            // bin or technician branch, and a LEFT JOIN otherwise.
            ssql.AddSearchColumnString("inv.SerialNumber");
            if (iFindItemType != 0)
            {
                // These searches also match vendor manufacturer numbers and their history, which
                // can multiply rows per item.
                ssql.AddSearchColumnString("iv.MfgNumber");
                ssql.Append(" LEFT JOIN ICItemVendors iv ON iv.ItemID = i.ItemID ");
                ssql.AddSearchColumnString("h.MfgNumber");
                ssql.Append(" LEFT JOIN ICItemVendorMfgNumbers h ON h.ItemID = i.ItemID ");
            }

            if (iSrcBinID > 0)
            {
                // Bins are cross-joined and then narrowed to the one source bin by the BaseWhere
                // condition added further down.
                ssql.Append(" CROSS JOIN ICBins b");
                ssql.Append(" INNER JOIN ICInventory inv ON inv.ItemID = i.ItemID AND inv.BinID = b.BinID");
                ssql.Append(" INNER JOIN ICItemWarehouses w ON inv.WarehouseID = w.WarehouseID AND inv.ItemID = w.ItemID");
                ssql.Append(" INNER JOIN ICStockTypes st ON b.StockTypeID = st.StockTypeID");
                bInventoryConditionSet = true;
                // Only items with a positive quantity of the bin's stock type pass. For example,
                // in a Defective bin, an item with DefectiveQty 0 is excluded.
                ssql.BaseWhere.Append(" AND (CASE WHEN st.StockType = 'Standard' THEN (w.StandardQty - w.Allocated) " +
                                            " WHEN st.StockType = 'Defective' THEN w.DefectiveQty " +
                                            " WHEN st.StockType = 'Unavailable' THEN w.UnavailableQty " +
                                            " ELSE 0 END > 0)");
            } else
            {
                if (optiTechnicianID > 0)
                {
                    // For a technician, only items with positive available warehouse stock in one
                    // of the bins from fnRT_GetTechBins are returned.
                    ssql.Append(" INNER JOIN ICInventory inv ON inv.ItemID = i.ItemID " +
                "  INNER JOIN [dbo].[fnRT_GetTechBins]([@TechnicianID], [@CallID]) tb ON inv.BinID = tb.BinID " +
                "  INNER JOIN ICItemWarehouses w ON inv.WarehouseID = w.WarehouseID AND inv.ItemID = w.ItemID AND (w.StandardQty-w.Allocated) > 0 ");
                    ssql.addInt("@TechnicianID", optiTechnicianID);
                    ssql.addInt("@CallID", optiCallID);
                    bInventoryConditionSet = true;
                }
                //old related only filter
                if (bRelatedOnly)
                {
                    // The call ID is concatenated into the SQL as an integer. An EquipmentID of 0
                    // or no row leaves the item list unfiltered.
                    int iEquipmentID = Connection.GetSingleDBValueNZInt(
                        "SELECT EquipmentID " +
                        "FROM SCCalls " +
                        "WHERE CallID=" + optiCallID.ToString());
                    if (iEquipmentID > 0)
                    {//Only items associated to a specific customer equipment item
                        // Only items listed as related to the call equipment's own item are kept.
                        ssql.Append(" INNER JOIN ICItemRelatedItems rel ON rel.RelatedItemID = i.ItemID " +
                    " INNER JOIN SCEquipments e ON e.ItemID = rel.ItemID AND e.EquipmentID = [@EquipmentID] ");
                        ssql.addInt("@EquipmentID", iEquipmentID);
                    }
                }  
            }
            if (!bInventoryConditionSet)
            {
                // Without an inventory join, a LEFT JOIN still supplies inv for the serial-number
                // search column, and items with no inventory remain.
                ssql.Append(" LEFT JOIN ICInventory inv ON i.ItemID = inv.ItemID ");
            }

            if (optbAllowedOnly)
            {
                // The parts and supply coverage codes come from the call's bill code. Each is 0
                // when the call has no bill code.
                int iPartsCoverageCodeID = Connection.GetSingleDBValueNZInt(
                    "SELECT bc.PartsCoverageCodeID" +
                    " FROM SCBillCodes bc" +
                    " INNER JOIN SCCalls c ON bc.BillCodeID = c.BillCodeID" +
                    " WHERE c.CallID = " + optiCallID.ToString());
                int iSupplyCoverageCodeID = Connection.GetSingleDBValueNZInt(
                    "SELECT bc.SupplyCoverageCodeID" +
                    " FROM SCBillCodes bc" +
                    " INNER JOIN SCCalls c ON bc.BillCodeID = c.BillCodeID" +
                    " WHERE c.CallID = " + optiCallID.ToString());

                // Each LEFT JOIN applies only to its own category, so parts are judged only by
                // parts coverage and supplies only by supply coverage.
                ssql.Append(
                    " LEFT JOIN SCBillingPartsCoverageCodeItemExceptions pce " +
                       " ON sc.Category = 'P' AND pce.ItemID = i.ItemID " +
                       " AND pce.PartsCoverageCodeID = [@PartsCoverageCodeID] " +
                    " LEFT JOIN SCBillingPartsCoverageCodeServiceCodeOptions pco " +
                       " ON sc.Category = 'P' AND pco.ServiceCodeID = i.ServiceCodeID " +
                       " AND pco.PartsCoverageCodeID = [@PartsCoverageCodeID] " +
                       " LEFT JOIN SCBillingSupplyCoverageCodeItemExceptions sce " +
                       " ON sc.Category = 'S' AND sce.ItemID = i.ItemID " +
                       " AND sce.SupplyCoverageCodeID = [@SupplyCoverageCodeID] " +
                    " LEFT JOIN SCBillingSupplyCoverageCodeServiceCodeOptions sco " +
                       " ON sc.Category = 'S' AND sco.ServiceCodeID = i.ServiceCodeID " +
                       " AND sco.SupplyCoverageCodeID = [@SupplyCoverageCodeID] ");

                ssql.addInt("@PartsCoverageCodeID", iPartsCoverageCodeID);
                ssql.addInt("@SupplyCoverageCodeID", iSupplyCoverageCodeID);
            }

            // Always do this because no reason to show inactive items.
            ssql.BaseWhere.Append(" AND (i.Active=1 AND i.ServiceCodeID IS NOT NULL)");

            if (iSrcBinID > 0)
            {
                // This narrows the cross-joined bins to the source bin.
                ssql.BaseWhere.Append("AND b.BinID = [@BinID]");
                ssql.BaseWhere.addInt("@BinID", iSrcBinID);
            }
            if (optbAllowedOnly)
            {
                // An item-level exception overrides the service-code option. For example,
                // pce.IsAllowed 0 excludes a part even if pco allows it, while a null pce with
                // pco.IsAllowed 1 includes it.
                ssql.BaseWhere.Append(
                    "AND ((pce.IsAllowed = 1 OR (pce.IsAllowed IS NULL AND pco.IsAllowed = 1)) " +
                     "OR (sce.IsAllowed =  1 OR (sce.IsAllowed IS NULL AND sco.IsAllowed = 1)))");
            }
            if (bServiceableItem)
            {
                // ServiceableAsItem is also added as a search column.
                ssql.BaseWhere.Append("AND i.ServiceableAsItem = 1");
                ssql.AddSearchColumnString("i.ServiceableAsItem");
            }

            // The order must not name [Available] when the "invreq" branch left that column out.
            if (sRequestType != "invreq")
                ssql.OrderBy.Append("i.Item ASC, [Available] DESC");
            else
                ssql.OrderBy.Append("i.Item ASC");

            // The item text is matched against all the search columns above using the chosen
            // pattern.
            Connection.GetResults(ssql.getSearchQuery(sItem, PatternMatch), out results);
            dsItems = results._InternalRs;
        }

        /// <summary>
        /// Finds a model based on a string
        /// </summary>
        /// <param name="sSearchString">String to match</param>
        /// <param name="ds">Dataset returned</param>
        /// <param name="PatternMatch">pattern matching method</param>
        public void FindModel(string sSearchString, out DataSet ds, SQLSearcher.enPatternMatchType PatternMatch)
        {
            // ds stays null when the search returns no result set.
            ds = null;

            var ssql = new SQLSearcher();

            // The host, accessory and metered flags are rendered as "Yes" or an empty string for
            // display.
            ssql.Append(@"
SELECT mo.ModelID,
	mo.Model,
	mo.Description [ModelDescription],
	ma.Make,
	ma.Description [MakeDescription],
	mc.ModelCategory,
	CASE WHEN mo.IsHost = 1 THEN 'Yes' ELSE '' END [Host],
	CASE WHEN mo.IsAccessory = 1 THEN 'Yes' ELSE '' END [Accessory],
	CASE WHEN mo.IsMetered = 1 THEN 'Yes' ELSE '' END [Metered]
FROM ICModels mo
	INNER JOIN ICMakes ma ON mo.MakeID = ma.MakeID
	INNER JOIN ICModelCategories mc ON mo.ModelCategoryID = mc.ModelCategoryID");

            ssql.AddSearchColumnString("mo.Model");
            ssql.AddSearchColumnString("mo.Description");
            ssql.AddSearchColumnString("ma.Make");
            ssql.AddSearchColumnString("ma.Description");
            ssql.AddSearchColumnString("mc.ModelCategory");

            // Only models whose model, make and category are all active are returned.
            ssql.BaseWhere.Append("mo.Active = 1 AND ma.Active = 1 AND mc.Active = 1");

            Results results;
            if (Connection.GetResults(ssql.getSearchQuery(sSearchString, PatternMatch), out results))
            {
                ds = results._InternalRs;
            }
        }
    }
}
