/*
 * Edits, reprices, removes and adds materials on a service call. A material is a header row in
 * SCQReportMaterials keyed by CallID and DetailID, with bin rows in SCQReportMaterialBins keyed by
 * CallMaterialBinID. A negative CallMaterialBinID stands for a header with no bin row, whose
 * DetailID is the negated value. UpdateItem is the public entry for edits: it restores fields the
 * agent may not change, then sends serialized items to UpdateItemSerial and other items to
 * UpdateItemPriceInfo followed by UpdateItemQuantity. Writes run in named transactions on the
 * shared Connection and are rolled back and rethrown on any exception. The quantity, price,
 * removal and add paths finish by recalculating report materials through
 * Synch_Material.CalcReportMaterials.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Security.Principal;	// for Logged in user
using System.Collections.Generic; //For HomeAmounts
using System.Xml.XPath;
using prirorel.RemoteTechObj;
using DG.DB;
using Globals;
using prirorel.SynchObjects;
using Localization = RT.Localization;

namespace prirorel.ServerBLObjects
{
	/// <summary>
	/// Business Logic methods that Peform updates to the database, these should be called from in webmethods or sdl_TabletDBAccess methods
	/// </summary>
	public partial class SBL_Call
	{
        #region Material CRUD Opertaions

        /// <summary>
        /// This method is used to edit and move materials.
        /// SCQ are material that have been requested or planned to use on call
        /// SCM are material that have been used on the call
        /// </summary>
        /// <param name="iCallID"></param>
        public void UpdateItemSerial(int iCallID, int iCallMaterialBinID, string sSerialNumber,string sDescription, string sNotes, int iUsageStatusID, int iDeliveryMethodID, DateTime dtReqDate)
        {
            // Pre-ordering counts as on only when the option value is exactly "1"; the flag
            // matters only when the requested status is NEEDED.
            bool bPreOrderingEnabled = Globals.Configuration.GetOption(Globals.Constants.RTFeatures.ExtendedInventorySupport, "AllowPreOrder") == "1";
            
            //Pull the material before updating to log 
            string sSQL = @"
SELECT rm.DetailID, rm.ItemID, rm.SerialNumber, rm.UsageStatusID, i.Serialized, c.CallNumber
FROM SCQReportMaterialBins rmb
	INNER JOIN SCQReportMaterials rm ON rmb.CallID = rm.CallID AND rmb.DetailID = rm.DetailID
	INNER JOIN ICItems i ON i.ItemID = rmb.ItemID
	INNER JOIN SCCalls c ON rm.CallID = c.CallID
WHERE rmb.CallID = [@CallID]
	AND rmb.CallMaterialBinID = [@CallMaterialBinID]";
            // Reaches the material header through the bin row's DetailID, and also fetches the
            // item's Serialized flag and the call number that later serial allocation calls need.
            SQLString sqlCommand = new SQLString();
            sqlCommand.Append(sSQL);
            sqlCommand.addInt("@CallID", iCallID);
            sqlCommand.addInt("@CallMaterialBinID", iCallMaterialBinID);
            
            //Initialize variables
            int iDetailID = 0;
            // These defaults stand if no bin row matches; bPrevSerialized then stays false, so
            // once the checks below pass the method ends in the not-serialized exception inside
            // the transaction.
            int iItemID = 0; 
            string sPrevSerialNumber = "";
            int iPrevUsageStatusID = 0;
            bool bPrevSerialized = false;
            string sCallNumber = "";

            Results rs;
            //if the query executes pull each variable and place it into the defined varibles
            if (Connection.ExecuteSQLStringWithRs(sqlCommand, out rs))
            {
                iDetailID = rs.FieldValueInt("DetailID");
                iItemID = rs.FieldValueInt("ItemID");
                sPrevSerialNumber = rs.FieldValueString("SerialNumber");
                iPrevUsageStatusID = rs.FieldValueInt("UsageStatusID");
                bPrevSerialized = rs.FieldValueBool("Serialized");
                sCallNumber = rs.FieldValueString("CallNumber");
            }

            // The result set is closed before any validation or write, whether or not a row was
            // found.
            Connection.CloseResults(rs);

            //If there is no serial number
            if (sSerialNumber == "" && iUsageStatusID == (int)Constants.UsageStatusCodes.USED)
            {
                // A USED serialized material must carry the unit that was used, so an empty serial
                // is rejected before anything is written.
                throw new ApplicationException(Localization.Strings.SERIAL_NUMBER_MUST_BE_PROVIDED_IF_MATERIAL_IS_MARKED_AS_USED);
            }

            // Every status except NEEDED requires the technician to hold this serial; a return of
            // 0 from the inventory check is treated as not in stock, and the current bin id is
            // passed along with the serial.
            if (iUsageStatusID != (int)Constants.UsageStatusCodes.NEEDED)
            {
                if (SBL_Inventory.CheckTechSerializedInventory(iCallID, iItemID, sSerialNumber, Globals.Environment.AgentID, iCallMaterialBinID) == 0)
                {
                    // The serial and item id travel in the exception's Data dictionary so a caller
                    // can report which unit was missing.
                    throw new DGItemNotInStockException(Localization.Strings.ITEM_IS_NOT_IN_YOUR_STOCK)
                    {
                        Data = {
                        {"SerialNumber",sSerialNumber},
                        {"ItemID", iItemID}
                    }
                    };
                }
            }
            else
            {
                //Did they pass in a serial number while trying to mark the material as needed
                if (!bPreOrderingEnabled && iPrevUsageStatusID != (int)Constants.UsageStatusCodes.NEEDED)
                {
                    // With pre-ordering off, only the move into NEEDED is blocked; a material that
                    // was already NEEDED may still be saved as NEEDED.
                    throw new ApplicationException(string.Format(Localization.Strings.PRODUCT_IS_NOT_CURRENTLY_CONFIGURED_TO_ALLOW_PRE_ORDERING_MATERIALS, "RemoteTech"));
                }

                if (sSerialNumber != "")
                {
                    // A NEEDED material has not been picked yet, so it cannot have a serial
                    // allocated.
                    throw new ApplicationException(Localization.Strings.MATERIAL_CANNOT_BE_MARKED_AS_NEEDED_IF_A_SERIAL_NUMBER_IS_ALLOCATED);
                }
            }

            //begin db transaction for the commands that follow
            //and validates that everything pass before doing the commit
            Connection.BeginTrans("SBL_Call.UpdateItemSerial");

            // Everything from releasing the old serial to allocating the new one shares the
            // transaction, so a failure anywhere, including the not-serialized exception, leaves
            // both the material and the serial allocation as they were.
            try
            {
                //If the item is serializable
                if (bPrevSerialized)
                {
                    //unallocate the previous value in the SN allocation
                    if (sPrevSerialNumber != "")
                        DeAllocateItemSerial(iItemID, sPrevSerialNumber, iCallID, sCallNumber);

                    // The old serial, if any, was released just before this update, so passing the
                    // same serial again releases it and then re-allocates it at the end.
                    sqlCommand.Reset();
                    sqlCommand.Append(@"
UPDATE m
SET UsageStatusID = [@UsageStatusID],
SerialNumber = [@SerialNumber],
DeliveryMethodID = [@DeliveryMethodID],
ReqDate = [@ReqDate],
BackOrdered = [@BackOrdered],
Description = [@Description]
FROM SCQReportMaterials m
WHERE m.CallID = [@CallID] AND m.DetailID = [@DetailID]");
                    sqlCommand.addInt("@CallID", iCallID);
                    sqlCommand.addInt("@DetailID", iDetailID);
                    sqlCommand.addString("@SerialNumber", sSerialNumber);
                    sqlCommand.addInt("@UsageStatusID", iUsageStatusID);
                    // Delivery method and request date are written only for NEEDED materials.
                    if(iUsageStatusID == (int)Constants.UsageStatusCodes.NEEDED)
                    {
                        sqlCommand.addInt("@DeliveryMethodID", iDeliveryMethodID);
                        sqlCommand.addZNDate("@ReqDate", dtReqDate);
                    }
                    else
                    {
                        // For other statuses the placeholders are filled with the column names
                        // DeliveryMethodID and ReqDate as prepared text instead of the passed
                        // arguments, so the arguments are not written.
                        sqlCommand.addPreparedString("@DeliveryMethodID", "DeliveryMethodID");
                        sqlCommand.addPreparedString("@ReqDate", "ReqDate");
                    }
                    // A serialized material is one unit, so BackOrdered is 1 when it is NEEDED and
                    // 0 otherwise.
                    sqlCommand.addDouble("@BackOrdered", iUsageStatusID == (int)Constants.UsageStatusCodes.NEEDED ? 1 : 0);
                    sqlCommand.addString("@Description", sDescription);
                    Connection.ExecuteSQLString(sqlCommand);

					// This must follow the header update because it joins on m.SerialNumber, which
					// now holds the new serial; the bin takes the warehouse and bin of that
					// serial's ICInventory row. With an empty serial or no inventory row the join
					// matches nothing, and neither location nor notes change.
					sqlCommand.Reset();
					sqlCommand.Append(@"
UPDATE mb
SET WarehouseID = inv.WarehouseID,
BinID = inv.BinID,
Notes = [@Notes]
FROM SCQReportMaterialBins mb
INNER JOIN SCQReportMaterials m ON mb.CallID = m.CallID AND mb.DetailID = m.DetailID
INNER JOIN ICInventory inv ON m.ItemID = inv.ItemID AND m.SerialNumber = inv.SerialNumber
WHERE mb.CallID = [@CallID] AND mb.DetailID = [@DetailID]");
					sqlCommand.addInt("@CallID", iCallID);
					sqlCommand.addInt("@DetailID", iDetailID);
					sqlCommand.addString("@Notes", sNotes);
					Connection.ExecuteSQLString(sqlCommand);

					//then reassign
					if (sSerialNumber != "")
						AllocateItemSerial(iItemID, sSerialNumber, iCallID, sCallNumber);
				}
                else
                    throw new ApplicationException(Localization.Strings.ITEM_IS_NOT_SERIALIZED_CANT_CHANGE_SERIAL_NUMBER);
                    
                // Commit is reached only for serialized items, after the new serial has been
                // allocated.
                Connection.CommitTrans("SBL_Call.UpdateItemSerial");
            }
            catch
            {
                // Rolls back the header, bin and allocation changes, then rethrows the original
                // exception unchanged.
                Connection.RollbackTrans("SBL_Call.UpdateItemSerial");
                throw;
            }
        }

        /// <summary>
        /// only works with non serialized items
        /// </summary>
        /// <param name="iCallID"></param>
        public void UpdateItemQuantity(int iCallID, int iCallMaterialBinID, double dblQuantity, int iBinID, string sDescription, string sNotes, int iUsageStatusID, int iDeliveryMethodID, DateTime dtReqDate)
        {
            // Same "1" test as in UpdateItemSerial; it matters only for statuses other than USED
            // and PENDING.
            bool bPreOrderingEnabled = Globals.Configuration.GetOption(Globals.Constants.RTFeatures.ExtendedInventorySupport, "AllowPreOrder") == "1";
            //Get the previous quantity
            bool bOverallocate = false;
            // With iCallMaterialBinID of zero or less these stay at their defaults, and neither
            // the stock check nor the pre-order check runs.
            int iDetailID = 0;
            double dblPrevQuantity = 0;
            int iItemID = 0;
            int iPrevUsageStatusID = 0;
            int iBinIDOriginal = 0;
            int iWarehouseIDOriginal = 0;

            // A positive id is a bin row; zero or negative ids skip the lookup and all validation.
            if(iCallMaterialBinID > 0)
            {
                string sGetPart = @"
SELECT mb.DetailID, mb.ItemID, mb.Quantity, m.UsageStatusID, mb.BinID, mb.WarehouseID
FROM SCQReportMaterialBins mb
	INNER JOIN SCQReportMaterials m ON mb.CallID = m.CallID AND mb.DetailID = m.DetailID
WHERE mb.CallID = [@CallID]
	AND mb.CallMaterialBinID = [@CallMaterialBinID]";

                //Select the part based on the callid and callmaterialbinID
                SQLString sqlCommand = new SQLString();
                sqlCommand.Append(sGetPart);
                sqlCommand.addInt("@CallID", iCallID);
                sqlCommand.addInt("@CallMaterialBinID", iCallMaterialBinID);
                
                //Results value
                Results rs;
                //If sql command executes, grab data
                if(Connection.ExecuteSQLStringWithRs(sqlCommand, out rs))
                {
                    iDetailID = rs.FieldValueInt("DetailID");
                    iItemID = rs.FieldValueInt("ItemID");
                    dblPrevQuantity = rs.FieldValueDouble("Quantity");
                    iPrevUsageStatusID = rs.FieldValueInt("UsageStatusID");
                    iWarehouseIDOriginal = rs.FieldValueInt("WarehouseID");
                    iBinIDOriginal = rs.FieldValueInt("BinID");
                }
                
                Connection.CloseResults(rs);

                // USED and PENDING both draw on the technician's stock, so only these statuses
                // trigger the quantity check.
                if (iUsageStatusID == (int)Constants.UsageStatusCodes.USED || iUsageStatusID == (int)Constants.UsageStatusCodes.PENDING)
                {
                    //determine if the tech has the right quantity of the item
                    double dblAmtAskedFor = dblQuantity;

                    // Stock already counted for this material is not asked for twice. Example: 3
                    // previously USED, now 5, so 5 - 3 = 2 more are checked; had the previous
                    // status been NEEDED, all 5 are checked. Lowering the quantity gives a
                    // negative request, which never fails the check.
                    if (iPrevUsageStatusID != (int)Constants.UsageStatusCodes.NEEDED) //If we already have claimed the inventory for the materials then we dont need to up AmtAskedFor, just check that they have the items already claimed
                        dblAmtAskedFor = dblAmtAskedFor - dblPrevQuantity;

                    // A shortfall exists when the technician's available quantity in the chosen
                    // bin is below the amount asked for, for example 1 on hand against 2 asked.
                    if (SBL_Inventory.CheckTechInventory(iCallID, iItemID, iBinID, Globals.Environment.AgentID) < dblAmtAskedFor)
                    {
                        // Option "2" or the Prevent setting stops the update before any write; "1"
                        // or Warn lets it proceed and warns afterwards; any other combination
                        // proceeds with no warning.
                        string sOverAllocationWarning = Globals.Configuration.GetOption(Constants.RTFeatures.ExtendedInventorySupport, "OverAllocationWarning");
                        if (sOverAllocationWarning == "2" || Globals.Configuration.EaOverAllocationSetting == Globals.Configuration.OverAllocationSettings.Prevent)
                        {
                            throw new DGItemNotInStockException(Localization.Strings.THE_QUANTITY_REQUESTED_OF_THIS_ITEM_IS_NOT_IN_YOUR_STOCK);
                        }
                        else if (sOverAllocationWarning == "1" || Globals.Configuration.EaOverAllocationSetting == Globals.Configuration.OverAllocationSettings.Warn)
                        {
                            bOverallocate = true;
                        }
                    }
                }
                else
                {
                    // Reached for NEEDED and any other status outside USED and PENDING; as in
                    // UpdateItemSerial, only a move into NEEDED needs pre-ordering on.
                    if (!bPreOrderingEnabled && iPrevUsageStatusID != (int)Constants.UsageStatusCodes.NEEDED)
                    {
                        throw new ApplicationException(string.Format(Localization.Strings.PRODUCT_IS_NOT_CURRENTLY_CONFIGURED_TO_ALLOW_PRE_ORDERING_MATERIALS, "RemoteTech"));
                    }
                }
            }

            //No exception thrown, so proceed
            //begin db transaction for the commands that follow
            //and validates that everything pass before doing the commit
            Connection.BeginTrans("SBL_Call.UpdatePartQuantity");
          
            try
            {
                if(iCallMaterialBinID > 0)
                {
                    //Only update bin info if there is a change, otherwise we can save a lookup by doing it this way
                    int iNewWhID = iWarehouseIDOriginal;
                    int iNewBinId = iBinIDOriginal;

                    // The warehouse is looked up only when the bin changed; otherwise the stored
                    // bin and warehouse pair is written back as is.
                    if (iBinIDOriginal != iBinID)
                    {
                        BinInfo NewBinInfo = SBL_Inventory.LoadBinInfo(iBinID);
                        iNewBinId = NewBinInfo.BinID;
                        iNewWhID = NewBinInfo.WarehouseID;
                    }

                    //Update the quantity of the selected part bin quantity
                    SQLStatement sqlStatement = new SQLStatement("SCQReportMaterialBins");
                    // Writes the new quantity, location and notes to the single bin row identified
                    // by the call and bin id.
                    sqlStatement.Where.Append("CallID=[@CallID] AND CallMaterialBinID=[@CallMaterialBinID]");
                    sqlStatement.Where.addInt("@CallID", iCallID);
                    sqlStatement.Where.addInt("@CallMaterialBinID", iCallMaterialBinID);
                    sqlStatement.addInt("BinID", iNewBinId);
                    sqlStatement.addInt("WarehouseID", iNewWhID);
                    sqlStatement.addDouble("Quantity", dblQuantity);
                    // Unlike the serialized path, BackOrdered here holds the whole quantity when
                    // NEEDED, for example 4 needed gives 4, and 0 for any other status.
                    sqlStatement.addDouble("BackOrdered", iUsageStatusID == (int)Constants.UsageStatusCodes.NEEDED ? dblQuantity : 0);
                    sqlStatement.addString("Notes", sNotes);
                    Connection.ExecuteStatement(sqlStatement, SQLStatement.StatementType.Update);

                    //Update the values for the specific material header
                    sqlStatement.Reset("SCQReportMaterials");
                    // When the status is not NEEDED, DeliveryMethodID and ReqDate are not added,
                    // so the header keeps its stored values.
                    sqlStatement.addInt("UsageStatusID", iUsageStatusID);
                    
                    if (iUsageStatusID == (int)Constants.UsageStatusCodes.NEEDED)
                    {
                        sqlStatement.addZNInt("DeliveryMethodID", iDeliveryMethodID);
                        sqlStatement.addZNDate("ReqDate", dtReqDate);
                    }

                    sqlStatement.addString("Description", sDescription);
                    sqlStatement.Where.Append("DetailID=[@DetailID] AND CallID=[@CallID]");
                    sqlStatement.Where.addInt("@DetailID", iDetailID);
                    sqlStatement.Where.addInt("@CallID", iCallID);
                    // Once the header is written, CorrelateBinToDetailQuantities resets its
                    // Quantity to the sum of its bins, so a header with several bins reflects all
                    // of them and not only the edited one.
                    Connection.ExecuteStatement(sqlStatement, SQLStatement.StatementType.Update);
                    
                    //Update material header quantity to match the total of its bin quantities.
                    CorrelateBinToDetailQuantities(iCallID, iDetailID);
                }
                else
                {
                    #region Updating Copy Dispatch Invoice Materials
                    //Update the copy dispatch invoice materials
                    SQLStatement sqlStatement = new SQLStatement("SCQReportMaterials");
                    // A header-only material has no bins to sum, so its quantity is written
                    // straight to the header row.
                    sqlStatement.addInt("UsageStatusID", iUsageStatusID);
                    sqlStatement.addDouble("Quantity", dblQuantity);
                    sqlStatement.addString("Description", sDescription);
                    //Where Condition
                    sqlStatement.Where.Append("DetailID = [@DetailID] AND CallID = [@CallID]");
                    // The negative bin id carries the DetailID, for example -42 selects DetailID
                    // 42.
                    sqlStatement.Where.addInt("@DetailID", (iCallMaterialBinID * -1));
                    sqlStatement.Where.addInt("@CallID", iCallID);
                    //Execute on the database
                    Connection.ExecuteStatement(sqlStatement, SQLStatement.StatementType.Update);
                    #endregion
                }
                
                //Recalculate report materials values
                (new prirorel.SynchObjects.Synch_Material()
                {
                    CallID = iCallID,
                    UserID = Globals.Environment.User
                }).CalcReportMaterials();

                //Commit the changes in the database
                Connection.CommitTrans("SBL_Call.UpdatePartQuantity");
            }
            catch
            {
                //Something went wrong and rollback the changes in the database.
                Connection.RollbackTrans("SBL_Call.UpdatePartQuantity");
                throw;
            }

            // Raised only after the commit, so the over-allocating update is already saved when
            // the caller receives RTItemQuantityWarning.
            if (bOverallocate)
                throw new RTItemQuantityWarning(Localization.Strings.WARNING_THE_QUANTITY_REQUESTED_OF_ITEM_NOT_IN_YOUR_STOCK_THIS_WILL_OVER_ALLOCATE_INVENTORY);
        }

        /// <summary>
        /// This method will validate and governance the update actions on the call materials
        /// </summary>
        /// <param name="iCallID"></param>
        /// <param name="material"></param>
        public void UpdateItem(int iCallID, Material material)
        {
            // Stays null unless a material on the call has the same CallMaterialBinID; its stored
            // values are used to undo edits the agent is not allowed to make.
            Material previousMaterialInfo = null;
            //Load Call Materials
            RemoteTechObj.Call tempCall = new RemoteTechObj.Call();
            tempCall.CallID = iCallID;
            LoadMaterials(ref tempCall);

            //Check the materials on the call
            for (int i = 0; i < tempCall.MaterialsUsed.Length; i++)
            {
                // Matching uses CallMaterialBinID alone, including the negative ids of header-only
                // materials.
                if (tempCall.MaterialsUsed[i].CallMaterialBinID == material.CallMaterialBinID)
                {
                    previousMaterialInfo = tempCall.MaterialsUsed[i];
                    break;
                }
            }

            if (previousMaterialInfo == null)
            {
                throw new ApplicationException(Localization.Strings.MATERIAL_DOES_NOT_EXIST_ON_CALL);
            }

            //Validate to see if the editing was enabled
            bool bFeatureEnabled = Globals.Configuration.GetOption(Globals.Constants.RTFeatures.ShowItemPrices, "Enabled") == "1";
            //Select if there is materail rule enbaled for this agent
            Dictionary<string, string> materialRuleOptions; bool bMaterialOptionFound;
            // Loads the ShowItemPrices options for the current agent; bMaterialOptionFound is not
            // consulted afterwards.
            Globals.Configuration.LoadFeatureOptions(
                Globals.Constants.RTFeatures.ShowItemPrices,
                Globals.Environment.AgentID,
                out materialRuleOptions,
                out bMaterialOptionFound);

            //Validate Bill
            if (!bFeatureEnabled || materialRuleOptions["EditBill"] != "1") 
            {
                // The || short-circuits, so the option dictionary is read only when the feature is
                // enabled; without EditBill "1" the stored Bill flag is kept.
                material.Bill = previousMaterialInfo.Bill;
            }

            //Validate Price
            if (!bFeatureEnabled || materialRuleOptions["EditPrice"] != "1")
            {
                // When price editing is not allowed, a changed quantity or serial gets a fresh
                // price from the inventory price lookup, and otherwise the stored price is kept.
                // When it is allowed, the client's amount is kept and its home amount is set from
                // the call's exchange rate, because UpdateItemPriceInfo stores HomeAmount.
                if (material.Quantity != previousMaterialInfo.Quantity
                    || material.SerialNumber != previousMaterialInfo.SerialNumber)
                {
                    material.Price = SBL_Inventory.GetPrice(material.ItemID, material.Quantity, material.SerialNumber, iCallID);
                }
                else
                {
                    material.Price = previousMaterialInfo.Price;
                }
            }
            else
            {
                //Set the Home Amount to be the same as the amount if we are editing the price
                material.Price.SetHomeAmount(material.Price.Amount, tempCall.ExchangeRate);
            }

            //Validate Discount
            if (!bFeatureEnabled || materialRuleOptions["EditDiscount"] != "1")
            {
                // Without EditDiscount "1" the stored discount is kept whatever the client sent.
                material.Discount = previousMaterialInfo.Discount;
            }
            else
            {
                // If MaxDiscount is missing from the text or cannot be parsed, TryParse leaves 0
                // and every discount is capped to 0.
                double maxDiscount = 0;
                double.TryParse(materialRuleOptions["MaxDiscount"], out maxDiscount);
                // Only an upper cap is applied. Example: MaxDiscount "0.15" and requested 0.2
                // gives 0.15, while a requested 0.1 stays 0.1.
                material.Discount = Math.Min(material.Discount, maxDiscount);
            }

            //Serialized
            if(material.Serialized)
            {
                // The serialized path passes only status, serial, description, notes, delivery
                // method and date; the price, discount and bill values settled above are not
                // passed to it.
                UpdateItemSerial(iCallID, material.CallMaterialBinID, material.SerialNumber, material.Description, material.Notes, material.UsageStatusID, material.DeliveryMethodID, material.DateNeeded);
            }
            else
            {
                // Price runs before quantity, each in its own named transaction, and the stored
                // Amount is computed from the new quantity passed here.
                UpdateItemPriceInfo(iCallID, material.CallMaterialBinID, material.Quantity, material.Price, material.Discount, material.Bill);
                UpdateItemQuantity(iCallID, material.CallMaterialBinID, material.Quantity, material.BinID, material.Description, material.Notes, material.UsageStatusID, material.DeliveryMethodID, material.DateNeeded);
            }
        }

        #endregion

        #region Side methods for material crud operations

        /// <summary>
        /// Update task on materials that are not serialized
        /// </summary>
        /// <param name="iCallID"></param>
        /// <param name="price"></param>
        /// <param name="dblDiscount"></param>
        public void UpdateItemPriceInfo(int iCallID, int iCallMaterialBinID, double Quantity, RemoteTechObj.CurrencyAmount price, double dblDiscount, bool bBill)
        {
            // The DetailID lookup, the header update and the recalculation are committed or rolled
            // back together.
            Connection.BeginTrans("UpdateItemPriceInfo");

            try
            {
                int iDetailID;

                if (iCallMaterialBinID > 0)
                {
                    SQLString sqlCommand = new SQLString("SELECT DetailID FROM SCQReportMaterialBins WHERE CallID = [@CallID] AND CallMaterialBinID = [@CallMaterialBinID]");
                    sqlCommand.addInt("@CallID", iCallID);
                    sqlCommand.addInt("@CallMaterialBinID", iCallMaterialBinID);
                    // A positive id is resolved to its header through the bin row.
                    iDetailID = Connection.GetSingleDBValueInt(sqlCommand.getSQLString());
                }
                else
                {
                    // Header-only materials carry the negated DetailID, for example -7 gives 7.
                    iDetailID = (iCallMaterialBinID * -1);
                }

                //Update the price and discount for each bin of the material
				SQLStatement sqlStatement = new SQLStatement("SCQReportMaterials");
				// Convert price to system currency as SDL does not handle multiple currencies just yet.
				double dblPriceConverted = price != null ? Convert.ToDouble(price.HomeAmount) : 0;
                // The stored price is the home-currency amount; a null price is stored as 0.
                sqlStatement.addDouble("Price", dblPriceConverted);
                sqlStatement.addDouble("Discount", dblDiscount);
                sqlStatement.addBool("Bill", bBill);
                // The discount is a fraction. Example: Quantity 2, price 50, discount 0.1 gives 2
                // * 50 * 0.9 = 90; when Bill is false Amount is 0.
                sqlStatement.addDouble("Amount", bBill ? (Quantity * (dblPriceConverted * (1 - dblDiscount))) : 0);
                sqlStatement.Where.Append("DetailID = [@DetailID] AND CallID = [@CallID]");
                sqlStatement.Where.addInt("@DetailID", iDetailID);
                sqlStatement.Where.addInt("@CallID", iCallID);
                Connection.ExecuteStatement(sqlStatement, SQLStatement.StatementType.Update);

                //Recalculate the report materials values
                (new prirorel.SynchObjects.Synch_Material()
                {
                    CallID = iCallID,
                    UserID = Globals.Environment.User
                }).CalcReportMaterials();

                // Commit happens only after CalcReportMaterials has run inside the same
                // transaction.
                Connection.CommitTrans("UpdateItemPriceInfo");
            }
            catch (Exception)
            {
                Connection.RollbackTrans("UpdateItemPriceInfo");
                throw;
            }
        }

        /// <summary>
        /// Release the allocation of a serial number from the call
        /// </summary>
        private void DeAllocateItemSerial(int iItemID, string sSerialNumber, int iCallID, string sCallNumber)
        {
            // Calls the same procedure as AllocateItemSerial with Allocate false, linking the
            // change to the call id and call number; the SOID and group reservation are passed as
            // 0 through AddZNInt.
            Command db_cmd = new Command();
            db_cmd.SetProcedure("IC_SerialNumberSetAllocated");
            db_cmd.AddInt("@vi_ItemID", iItemID);
            db_cmd.AddString("@vs_SerialNumber", sSerialNumber);
            db_cmd.AddBool("@vb_Allocate", false);
            db_cmd.AddBool("@vb_AllocateForReturn", false);
            db_cmd.AddString("@vs_UserID", Globals.Environment.User);
            db_cmd.AddString("@vs_LinkedTransactionNumber", sCallNumber);
            db_cmd.AddZNInt("@vi_SOID", 0);
            db_cmd.AddInt("@vi_CallID", iCallID);
            db_cmd.AddZNInt("@vi_GroupReservationID", 0);
            Connection.ExecuteCommand(db_cmd);
        }

        /// <summary>
        /// Allocate a serial number to the call
        /// </summary>
        private void AllocateItemSerial(int iItemID, string sSerialNumber, int iCallID, string sCallNumber)
        {
            // Mirror of DeAllocateItemSerial with Allocate true; UpdateItemSerial calls it last,
            // after the old serial was released and the header rewritten.
            Command db_cmd = new Command();
            db_cmd.SetProcedure("IC_SerialNumberSetAllocated");
            db_cmd.AddInt("@vi_ItemID", iItemID);
            db_cmd.AddString("@vs_SerialNumber", sSerialNumber);
            db_cmd.AddBool("@vb_Allocate", true);
            db_cmd.AddBool("@vb_AllocateForReturn", false);
            db_cmd.AddString("@vs_UserID", Globals.Environment.User);
            db_cmd.AddString("@vs_LinkedTransactionNumber", sCallNumber);
            db_cmd.AddZNInt("@vi_SOID", 0);
            db_cmd.AddInt("@vi_CallID", iCallID);
            db_cmd.AddZNInt("@vi_GroupReservationID", 0);
            Connection.ExecuteCommand(db_cmd);
        }

        /// <summary>
        /// Set the material header quantity to the sum of its bin quantities
        /// </summary>
        private void CorrelateBinToDetailQuantities(int iCallID, int iDetailID)
        {
            // Sets the header Quantity to the sum of its bins for this call. Example: bins of 2
            // and 3.5 give 5.5. With no bins left the inner join matches nothing and the header is
            // unchanged, which is why RemoveItem deletes the header in that case.
            SQLString sqlCommand = new SQLString();
            sqlCommand.Append(" UPDATE SCQReportMaterials SET ");
            sqlCommand.Append(" Quantity = der.QuantitySum ");
            sqlCommand.Append(" FROM SCQReportMaterials m ");
            sqlCommand.Append(" INNER JOIN (SELECT DetailID, SUM(Quantity) [QuantitySum] FROM SCQReportMaterialBins WHERE CallID=[@CallID] AND DetailID=[@DetailID] GROUP BY DetailID) der ON der.DetailID = m.DetailID ");
            sqlCommand.Append(" WHERE m.CallID = [@CallID] AND m.DetailID= [@DetailID] ");
            sqlCommand.addInt("@CallID", iCallID);
            sqlCommand.addInt("@DetailID", iDetailID);
            Connection.ExecuteSQLString(sqlCommand);
        }

        /// <summary>
        /// Remove an item from the call
        /// </summary>
        /// <param name="iCallID"></param>
        public void RemoveItem(int iCallID, int iCallMaterialBinID, bool bLinkedToPO, bool bLinkedToTO)
        {
            try
            {
                // A positive id removes one bin row; zero or negative ids delete a header-only
                // material directly.
                if (iCallMaterialBinID > 0)
                {
                    //Select the Details and validate before beginning and deallocating value
                    SQLString sqlCommand = new SQLString();
                    // Looks up the bin's DetailID and the item's Serialized flag before the
                    // transaction begins.
                    sqlCommand.Append(@"
SELECT b.DetailID, i.Serialized FROM SCQReportMaterialBins b 
 INNER JOIN ICItems i ON i.ItemID = b.ItemID 
 WHERE b.CallID=[@CallID] AND b.CallMaterialBinID=[@CallMaterialBinID]");
                    sqlCommand.addInt("@CallID", iCallID);
                    sqlCommand.addInt("@CallMaterialBinID", iCallMaterialBinID);
                    // If no bin row matches, DetailID stays 0 and the item is treated as not
                    // serialized.
                    int iDetailID = 0;
                    bool bSerialized = false;
                    Results rs;
                    
                    if (Connection.ExecuteSQLStringWithRs(sqlCommand, out rs))
                    {
                        iDetailID = rs.FieldValueInt("DetailID");
                        bSerialized = rs.FieldValueBool("Serialized");
                    }
                    Connection.CloseResults(rs);

                    // The transaction covers serial release, PO and TO unlinking, the delete and
                    // the header follow-up.
                    Connection.BeginTrans("SBL_Call.RemoveItem()");

                    //Check if the serialized was yes ... unallocat SN if one set
                    if (bSerialized)
                    {
                        sqlCommand.Reset();
                        // Only a non-empty serial on the header is fetched, so a material with no
                        // serial allocated skips the release.
                        sqlCommand.Append(@"
SELECT mat.SerialNumber, mat.ItemID, call.CallNumber 
 FROM SCQReportMaterials mat 
 INNER JOIN SCCalls call ON call.CallID = mat.CallID 
 WHERE mat.DetailID = [@DetailID] AND mat.CallID = [@CallID] AND mat.SerialNumber IS NOT NULL AND mat.SerialNumber <> '' ");
                        sqlCommand.addInt("@CallID", iCallID);
                        sqlCommand.addInt("@DetailID", iDetailID);

                        if (Connection.ExecuteSQLStringWithRs(sqlCommand, out rs))
                        {
                            string sSerialNumber = rs.FieldValueString("SerialNumber");
                            int iItemID = rs.FieldValueInt("ItemID");
                            string sCallNumber = rs.FieldValueString("CallNumber");

                            if (sSerialNumber != "")
                                DeAllocateItemSerial(iItemID, sSerialNumber, iCallID, sCallNumber);
                        }
                        Connection.CloseResults(rs);
                    }

                    //UnLink Material if associated with PO
                    if (bLinkedToPO)
                    {
                        // Both PO tables are updated in one batch that shares the bin id
                        // parameter: the linked transaction number gets a '[Del]-' prefix and the
                        // link to the bin row is cleared before the bin row is deleted.
                        sqlCommand.Reset();
                        sqlCommand.Append("UPDATE POOrderDetailBins ");
                        sqlCommand.Append("SET LinkedTransactionNumber='[Del]-'+LinkedTransactionNumber,CallMaterialBinID=NULL ");
                        sqlCommand.Append("WHERE CallMaterialBinID=[@CallMaterialBinID] ");
                        sqlCommand.Append("UPDATE POReceiptDetailBins ");
                        sqlCommand.Append("SET LinkedTransactionNumber='[Del]-'+LinkedTransactionNumber,CallMaterialBinID=NULL ");
                        sqlCommand.Append("WHERE CallMaterialBinID=[@CallMaterialBinID] ");
                        sqlCommand.addInt("@CallMaterialBinID", iCallMaterialBinID);
                        Connection.ExecuteSQLString(sqlCommand);
                    }
                    //UnLink Material if associated with TO
                    if (bLinkedToTO)
                    {
                        // Same unlinking for transfer order lines: the '[Del]-' prefix and a
                        // cleared CallMaterialBinID.
                        sqlCommand.Reset();
                        sqlCommand.Append("UPDATE ICTransferOrderDetails ");
                        sqlCommand.Append("SET LinkedTransactionNumber='[Del]-'+LinkedTransactionNumber,CallMaterialBinID=NULL ");
                        sqlCommand.Append("WHERE CallMaterialBinID=[@CallMaterialBinID] ");
                        sqlCommand.addInt("@CallMaterialBinID", iCallMaterialBinID);
                        Connection.ExecuteSQLString(sqlCommand);
                    }

                    //Delete the specific material bin record
                    SQLStatement sqlStatement = new SQLStatement("SCQReportMaterialBins");
                    // Deletes only the chosen bin row; other bins of the same material stay.
                    sqlStatement.Where.Append("CallID=[@CallID] AND CallMaterialBinID=[@CallMaterialBinID]");
                    sqlStatement.Where.addInt("@CallID", iCallID);
                    sqlStatement.Where.addInt("@CallMaterialBinID", iCallMaterialBinID);
                    Connection.ExecuteStatement(sqlStatement, SQLStatement.StatementType.Delete);
                
                    //Check for remaining Bin values
                    sqlCommand.Reset();
                    // Counts the bins still left under the same header to decide whether the
                    // header survives.
                    sqlCommand.Append("SELECT COUNT(*) FROM SCQReportMaterialBins WHERE CallID=[@CallID] AND DetailID =[@DetailID]");
                    sqlCommand.addInt("@CallID", iCallID);
                    sqlCommand.addInt("@DetailID", iDetailID);

                    // With no bins left the header is deleted, since it would otherwise keep an
                    // outdated quantity; otherwise its quantity is reset to the sum of the
                    // remaining bins.
                    if (Connection.GetSingleDBValueInt(sqlCommand.getSQLString()) == 0)
                    {
                        //No other bin quantities for the selected material so delete the report material record
                        sqlStatement.Reset("SCQReportMaterials");
                        sqlStatement.Where.Append("CallID=[@CallID] AND DetailID=[@DetailID]");
                        sqlStatement.Where.addInt("@CallID", iCallID);
                        sqlStatement.Where.addInt("@DetailID", iDetailID);
                        Connection.ExecuteStatement(sqlStatement, SQLStatement.StatementType.Delete);
                    }
                    else
                    {
                        //Update material header quantity to match the total of its bin quantities.
                        CorrelateBinToDetailQuantities(iCallID, iDetailID);
                    }
                   
                }
                else
                {
                    Connection.BeginTrans("SBL_Call.RemoveItem()");

                    #region CopyDispatchInvoice Materials Remove item code
                    //Remove the item from the cdi materials
                    SQLStatement sqlStatement = new SQLStatement("SCQReportMaterials");
                    sqlStatement.Where.Append("CallID = [@CallID] AND DetailID = [@DetailID]");
                    sqlStatement.Where.addInt("@CallID", iCallID);
                    // The negated id is the DetailID of the header to delete, for example -12
                    // deletes DetailID 12.
                    sqlStatement.Where.addInt("@DetailID", (iCallMaterialBinID * -1));
                    Connection.ExecuteStatement(sqlStatement, SQLStatement.StatementType.Delete);
                    #endregion
                }

                //Recalculate report materials values
                (new prirorel.SynchObjects.Synch_Material()
                {
                    CallID = iCallID,
                    UserID = Globals.Environment.User
                }).CalcReportMaterials();

                // Commits only after the report materials are recalculated within the same
                // transaction.
                Connection.CommitTrans("SBL_Call.RemoveItem()");
            }
            catch
            {
                //Always rollback on an exception.
                Connection.RollbackTrans("SBL_Call.RemoveItem()");
                // Rethrows after rollback so the caller still sees the original exception.
                throw;
            }
        }
        #endregion

        #region Original Functions from SBL_Poc

        /// <summary>
        /// Add Serialized item to a call
        /// </summary>
        private void AddSerializedItem(int iCallID, int iItemID, string sSerialNumber, string sDescription, string sBinNotes, int iUsageStatusID, int iDeliveryMethodID, DateTime dtReqDate, double dblPrice, double dblDiscount, bool bBill)
        {
            // Unlike the update paths there is no previous status, so adding a NEEDED material
            // always requires pre-ordering to be on.
            bool bPreOrderingEnabled = Globals.Configuration.GetOption(Globals.Constants.RTFeatures.ExtendedInventorySupport, "AllowPreOrder") == "1";

            //If the material is marked used, then we need a serial number for it.
            if(sSerialNumber == "" && iUsageStatusID == (int)Constants.UsageStatusCodes.USED)
            {
                throw new ApplicationException(Localization.Strings.SERIAL_NUMBER_MUST_BE_PROVIDED_IF_MATERIAL_IS_MARKED_AS_USED);
            }

            // Stays 0 unless a bin is found for the technician, which triggers the not-in-stock
            // exception below.
            int iBinID = 0;

            //All statuses but pre-order need serial allocated to tech
            if (iUsageStatusID != (int)Constants.UsageStatusCodes.NEEDED)
            {
                // For any status other than NEEDED the bin holding this serial comes from the
                // inventory check with no current bin id, and the request date is cleared because
                // only NEEDED materials keep one.
                iBinID = SBL_Inventory.CheckTechSerializedInventory(iCallID, iItemID, sSerialNumber, Globals.Environment.AgentID, 0);
                dtReqDate = TA.Core.Consts.DateNull;
            }
            else
            {
                if (!bPreOrderingEnabled)
                {
                    throw new ApplicationException(string.Format(Localization.Strings.PRODUCT_IS_NOT_CURRENTLY_CONFIGURED_TO_ALLOW_PRE_ORDERING_MATERIALS, "RemoteTech"));
                }

                if (sSerialNumber != "")
                {
                    throw new ApplicationException(Localization.Strings.MATERIAL_CANNOT_BE_MARKED_AS_NEEDED_IF_A_SERIAL_NUMBER_IS_ALLOCATED);
                }

                //Check Tech Bin
                int iWarehouseID;
                // A NEEDED material is placed in the technician's own bin, since no stock is taken
                // yet; the warehouse id is not used afterwards.
                SBL_Inventory.GetTechBin(Globals.Environment.AgentID, out iWarehouseID, out iBinID);
                // An unset date is accepted; a date before today, such as yesterday, is rejected.
                if(dtReqDate != TA.Core.Consts.DateNull && dtReqDate < DateTime.Today)
                {
                    throw new ApplicationException(Localization.Strings.DATE_NEEDED_MUST_BE_TODAY_OR_LATER);
                }
            }

            // Covers both paths: a serial the technician does not hold, or a technician with no
            // bin.
            if (iBinID == 0)
            {
                throw new DGItemNotInStockException(Localization.Strings.ITEM_IS_NOT_IN_YOUR_STOCK)
                {
                    Data = {
                        {"SerialNumber",sSerialNumber},
                        {"ItemID", iItemID}
                    }
                };
            }

            Command db_cmd = new Command();
            db_cmd.ClearParameters();
            // The insert procedure creates the material with DetailID 0, the resolved bin, the
            // serial and the pricing values passed in.
            db_cmd.SetProcedure("RT_CallMaterialInsert");
            db_cmd.AddID("@CallID", iCallID);
            db_cmd.AddID("@DetailID", 0);
            db_cmd.AddID("@ItemID", iItemID);
            // A serialized material is always one unit, whatever status it has.
            db_cmd.AddInt("@Quantity", 1);        //serialized so qty must be 1
            db_cmd.AddZNInt("@BinID", iBinID);    
            db_cmd.AddString("@UserID", Globals.Environment.User);
            db_cmd.AddID("@DeliveryMethodID", iDeliveryMethodID);
            db_cmd.AddID("@UsageStatusID", iUsageStatusID);
            db_cmd.AddZNDate("@ReqDate", dtReqDate);
            db_cmd.AddZNString("@Description", sDescription);
            db_cmd.AddString("@Notes", sBinNotes);
            db_cmd.AddString("@SerialNumber", sSerialNumber);
            db_cmd.AddZNInt("@UMID", 0);
            db_cmd.AddZNString("@UM", "");
            db_cmd.AddZNDouble("@ConvFactor", 0);
            //New parameters
            db_cmd.AddDouble("@Price", dblPrice);
            db_cmd.AddDouble("@Discount", dblDiscount);
            db_cmd.AddBool("@Bill", bBill);
            //Execute the statement 
            Connection.ExecuteCommand(db_cmd);
                
            //Recalculate calls

            (new Synch_Material()
            {
                CallID = iCallID,
                UserID = Globals.Environment.User
            }).CalcReportMaterials();
        }

        #endregion
    }
}
