/*
 * Adds a material line to a call, after checking stock, pre-order permission and serial-number
 * rules, then recalculates the call's material report. The Material overload first replaces bill
 * flag, price and discount with server-derived values unless the agent's ShowItemPrices options
 * allow editing them, then hands off to the long overload. That overload validates and normalises
 * its inputs, inserts through a stored procedure and recalculates inside one transaction, and only
 * after commit may throw RTItemQuantityWarning for returnable or over-allocated items. A caller
 * catching that warning must treat the line as already saved.
 */
namespace prirorel.ServerBLObjects
{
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

    /// <summary>
    /// Business rules for call materials.
    /// </summary>
    public partial class SBL_Call
    {
        #region Material

        #region Non-interface Methods

        #region AddItem

        /// <summary>
        /// Add an item to the materials used on a call.
        /// </summary>
        /// <param name="iCallID">CallID for the call</param>
        /// <param name="iItemID">ItemID of the item being added</param>
        /// <param name="dtReqDate">Date needed</param>
        /// <param name="dblQuantity">Quantity to add</param>
        /// <param name="sSerialNumber">Serial number of the item to add.</param>
        /// <param name="iBinID">BinID to use for the item</param>
        /// <param name="sDescription">Description for the item.</param>
        /// <param name="sBinNotes">Bin-level notes for the item, usually pulled from inventory audit</param>
        /// <param name="usageStatus">Usage status of the new item</param>
        /// <param name="deliveryMethod">Delivery method of this item</param>
        /// <param name="price">The price of the item, in the technician's currency</param>
        /// <param name="dblDiscount">The Discount of the item</param>
        /// <param name="bBill">Whether or not to bill for the materials</param>
        public void AddItem(
            int iCallID,
            int iItemID,
            DateTime dtReqDate,
            double dblQuantity,
            string sSerialNumber,
            int iBinID,
            string sDescription,
            string sBinNotes,
            int usageStatus,
            int deliveryMethod,
            RemoteTechObj.CurrencyAmount price,
            double dblDiscount,
            bool bBill,
            bool bForcePreOrder = false)
        {
            // Item info is looked up for the requested quantity; its Serialized, Type and
            // Description values drive every later branch.
            ItemInfo iInfo;
            SBL_Inventory.ItemInfo(iItemID, dblQuantity, out iInfo);
            // A caller passing bForcePreOrder gets pre-order behaviour even when the configured
            // AllowPreOrder option is not Yes.
            bool bPreOrderSettingEnabled = bForcePreOrder || Globals.Configuration.GetOption(RTFeatures.ExtendedInventorySupport, RTOptions.AllowPreOrder) == RTOptionValues.Yes;

            // Set only when stock is short and the over-allocation setting chooses pre-order; it
            // adds a message to the warning thrown at the end.
            bool bUsedPreOrder = false;

            // Usage status 2 = needed
            if (!bPreOrderSettingEnabled && usageStatus == 2)
            {
                // Any "needed" line is refused here, before stock or serial checks, when pre-order
                // is not allowed.
                throw new RTInsufficientRightsException(RTFeatures.ExtendedInventorySupport, RTOptions.AllowPreOrder, RTOptionValues.Yes, RTOptionValues.No, Strings.EXTENDED_INVENTORY_SUPPORT_BIGGER_THAN_ALLOW_PRE_ORDER_IS_NOT_ENABLED);
            }

            if (!iInfo.Serialized)
            {
                // The usage status is either "used" or "common"
                if (usageStatus != 2)
                {
                    // We want to check the inventory on tech trucks to ensure that we don't over allow and break the ""total count"".
                    if (iInfo.Type == ItemType.INVENTORY && SBL_Inventory.CheckTechInventory(iCallID, iItemID, iBinID, Globals.Environment.AgentID) < dblQuantity)
                    {
                        // Option "2" or a Cancel setting rejects the shortfall and option "1" or
                        // UsePreOrder accepts it with a warning; any other value lets it through
                        // silently. Example: 3 on the truck, 5 requested, option "1" gives a saved
                        // line plus a warning.
                        string overAllocationWarningOption = Globals.Configuration.GetOption(RTFeatures.ExtendedInventorySupport, RTOptions.OverAllocationWarning);
                        if (overAllocationWarningOption == "2" || (Configuration.EaOverAllocationSetting == Configuration.OverAllocationSettings.Cancel))
                        {
                            throw new DGItemNotInStockException(Strings.THE_QUANTITY_REQUESTED_OF_THIS_ITEM_IS_NOT_IN_YOUR_STOCK);
                        }
                        else if (overAllocationWarningOption == "1" || (Configuration.EaOverAllocationSetting == Configuration.OverAllocationSettings.UsePreOrder))
                        {
                            bUsedPreOrder = true;
                        }
                    }
                    // A date needed only applies to "needed" lines, so it is cleared for used or
                    // common ones.
                    dtReqDate = TA.Core.Consts.DateNull;
                }
                else
                {
                    // Only a supplied date is checked; DateNull means no date and passes.
                    if (dtReqDate != TA.Core.Consts.DateNull && dtReqDate < DateTime.Today)
                        throw new ApplicationException(Strings.DATE_NEEDED_MUST_BE_TODAY_OR_LATER);
                }
            }
            else
            {
                // Force the non-serialized BinID to zero
                iBinID = 0;

                // For a non-needed serialized item the bin comes from where that serial sits in
                // the technician's stock; a result of zero means it was not found and is rejected
                // below.
                if (usageStatus != 2)
                {
                    iBinID = SBL_Inventory.CheckTechSerializedInventory(iCallID, iItemID, sSerialNumber, Globals.Environment.AgentID);
                    dtReqDate = TA.Core.Consts.DateNull;
                }
                else
                {
                    if (!bPreOrderSettingEnabled)
                    {
                        throw new RTInsufficientRightsException(RTFeatures.ExtendedInventorySupport, RTOptions.AllowPreOrder, RTOptionValues.Yes, RTOptionValues.No, Strings.EXTENDED_INVENTORY_SUPPORT_BIGGER_THAN_ALLOW_PRE_ORDER_IS_NOT_ENABLED);
                    }

                    // A needed serialized line is still waiting for a unit, so it cannot already
                    // carry a serial number.
                    if (!string.IsNullOrWhiteSpace(sSerialNumber))
                    {
                        throw new ApplicationException(Strings.MATERIAL_CANNOT_BE_MARKED_AS_NEEDED_IF_A_SERIAL_NUMBER_IS_ALLOCATED);
                    }

                    // Needed serialized lines go into the technician's own bin; the warehouse ID
                    // is not used.
                    SBL_Inventory.GetTechBin(Globals.Environment.AgentID, out int warehouseID, out iBinID);

                    if (dtReqDate != TA.Core.Consts.DateNull && dtReqDate < DateTime.Today)
                        throw new ApplicationException(Strings.DATE_NEEDED_MUST_BE_TODAY_OR_LATER);
                }

                // The serial number and item ID are attached to the exception's Data so the caller
                // can report which unit is missing.
                if (iBinID == 0)
                {
                    var itemNotInStockException = new DGItemNotInStockException(Strings.ITEM_IS_NOT_IN_YOUR_STOCK);
                    itemNotInStockException.Data["SerialNumber"] = sSerialNumber;
                    itemNotInStockException.Data["ItemID"] = iItemID;
                    throw itemNotInStockException;
                }
            }

            // The item's own description replaces the supplied one when none is given or
            // description editing is off; notes are blanked under the same rule.
            if (sDescription == null || Globals.Configuration.GetOption(RTFeatures.LineDescriptionEdit, RTOptions.Enabled) != RTOptionValues.Yes)
                sDescription = iInfo.Description;
            if (sBinNotes == null || Globals.Configuration.GetOption(RTFeatures.LineNotesEdit, RTOptions.Enabled) != RTOptionValues.Yes)
                sBinNotes = "";

            // IsReturnable from the server.
            var bIsReturnable = false;

            try
            {
                Connection.BeginTrans("AddItem");
                Command cmd = new Command();

                cmd.ClearParameters();
                cmd.SetProcedure("RT_CallMaterialInsert");
                cmd.AddID("@CallID", iCallID);
                cmd.AddID("@DetailID", 0);
                cmd.AddID("@ItemID", iItemID);
                cmd.AddDouble("@Quantity", dblQuantity);
                cmd.AddZNInt("@BinID", iBinID);
                cmd.AddString("@UserID", Globals.Environment.User);
                cmd.AddID("@DeliveryMethodID", deliveryMethod);
                cmd.AddID("@UsageStatusID", usageStatus);
                cmd.AddZNDate("@ReqDate", dtReqDate);
                cmd.AddZNString("@Description", sDescription);
                cmd.AddString("@Notes", sBinNotes);

                // Non-serialized items never send a serial number, even if one was passed in.
                if (iInfo.Serialized)
                    cmd.AddString("@SerialNumber", sSerialNumber);
                else
                    cmd.AddZNString("@SerialNumber", "");

                cmd.AddZNInt("@UMID", 0);
                cmd.AddZNString("@UM", "");
                cmd.AddZNDouble("@ConvFactor", 0);

                // Price, discount and bill flag are sent together and left out entirely when no
                // price is supplied.
                if (price != null)
                {
                    // Only the home-currency amount is sent to the procedure.
                    cmd.AddDouble("@Price", Convert.ToDouble(price.HomeAmount));
                    cmd.AddDouble("@Discount", dblDiscount);
                    cmd.AddBool("@Bill", bBill);
                }
                // The procedure reports through this output parameter whether the item is
                // returnable, and its value is read back after execution.
                cmd.AddBool("@IsReturnable", bIsReturnable, Command.ParameterDirection.Output);

                Connection.ExecuteCommand(cmd);

                bIsReturnable = cmd.ParameterBool("@IsReturnable");

                var synchMaterial = new Synch_Material()
                {
                    CallID = iCallID,
                    UserID = Globals.Environment.User
                };

                // Recalculating in the same transaction means the report totals are rolled back
                // with the insert if either step fails.
                synchMaterial.CalcReportMaterials();
                Connection.CommitTrans("AddItem");
            }
            catch (Exception)
            {
                Connection.RollbackTrans("AddItem");
                throw;
            }

            // Both messages can be concatenated into a single warning.
            var message = "";
            if (bIsReturnable)
            {
                message += Strings.THIS_ITEM_IS_RETURNABLE;
            }
            if (bUsedPreOrder)
            {
                message += Strings.THE_QUANTITY_REQUESTED_OF_THIS_ITEM_NOT_IN_STOCK_THIS_WILL_OVER_ALLOCATE_INVENTORY;
            }
            if (!string.IsNullOrEmpty(message))
            {
                // Thrown after commit, so the insert is not undone; this reports a warning, not a
                // failure.
                throw new RTItemQuantityWarning(RT.Localization.Strings.WARNING_NEWLINE_NEWLINE + message);
            }
        }

        /// <summary>
        /// Add an item to the materials used on a call.
        /// </summary>
        /// <param name="iCallID">CallID for the call</param>
        /// <param name="material">Material object that contains all data to add.</param>
        public void AddItem(int iCallID, Material material)
        {
            Dictionary<string, string> optionsDict;
            bool bOverridden;
            // Both the feature switch and the agent-level option values are needed, since each
            // Edit option only counts when the feature itself is enabled.
            bool bShowItemPricesEnabled = Globals.Configuration.GetOption(RTFeatures.ShowItemPrices, RTOptions.Enabled) == RTOptionValues.Yes;

            Globals.Configuration.LoadFeatureOptions(RTFeatures.ShowItemPrices, Globals.Environment.AgentID, out optionsDict, out bOverridden);

            // Unless bill editing is allowed, the bill flag is derived from the item and the
            // call's bill code, overriding the caller's value.
            if (!bShowItemPricesEnabled || optionsDict["EditBill"] != RTOptionValues.Yes)
            {
                var sqlSB = new SQLString();
                sqlSB.Append("SELECT BillCodeID FROM SCCalls WHERE CallID = [@CallID]");
                sqlSB.addInt("@CallID", iCallID);

                int billCodeID = Connection.GetSingleDBValueNZInt(sqlSB.getSQLString());
                material.Bill = SBL_Inventory.BillForItem(material.ItemID, billCodeID);
            }

            // Unless price editing is allowed, the price is recomputed from item, quantity, serial
            // and call.
            if (!bShowItemPricesEnabled || optionsDict["EditPrice"] != RTOptionValues.Yes)
            {
                material.Price = SBL_Inventory.GetPrice(material.ItemID, material.Quantity, material.SerialNumber, iCallID);
            }

            // Unless discount editing is allowed, any discount is dropped.
            if (!bShowItemPricesEnabled || optionsDict["EditDiscount"] != RTOptionValues.Yes)
            {
                material.Discount = 0;
            }
            else
            {
                double maxDiscount;
                // An unparsable MaxDiscount leaves 0, which caps every discount at zero; a
                // requested 15 with MaxDiscount "10" becomes 10.
                double.TryParse(optionsDict["MaxDiscount"], out maxDiscount);
                material.Discount = Math.Min(material.Discount, maxDiscount);
            }

            // bForcePreOrder is left at false, so this path follows the configured pre-order
            // option.
            AddItem(iCallID, material.ItemID, material.DateNeeded, material.Quantity,
                material.SerialNumber, material.BinID, material.Description, material.Notes,
                material.UsageStatusID, material.DeliveryMethodID, material.Price, material.Discount, material.Bill);
        }

        #endregion AddItem

        #endregion Non-interface Methods

        #endregion Material
    }
}
