/*
 * Lets an admin page configure four RemoteTech feature options, each through a Localize_,
 * LoadOption_ and SaveOption_ method, plus the postback handlers of its controls. Warehouse
 * transfers are stored as rows in RTFeatureOptions_AllowWHTransfers. Each row holds a whole
 * WarehouseID or a single BinID, for either a technician or, with Basic.IDNull, the global
 * default. The warehouse list, the bin list and the All Bins checkbox read and write those rows
 * directly, and each change reloads the affected list. Barcoding options go through a string
 * dictionary that Globals.Configuration loads, saves or clears for the current technician.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Reflection;
using System.Drawing;
using DG.DB;
using DG.DB.Utils;
using Globals;
using RT.Localization;

namespace prirorel.RemoteTechWS
{
    public partial class FeatureConfig : DGPage
    {
        #region Methods

        #region Feature 47: Allow Unknown Materials

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void Localize_AllowUnknownMaterials()
        {
            // The menu title is passed as the format argument, so the description text can name
            // the feature it describes.
            lblDescription.Text = string.Format(AdminStrings.DESC_ALLOWUNKNOWNMATERIALS, AdminStrings.MENU_ALLOWUNKNOWNMATERIALS);
        }

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void LoadOption_AllowUnknownMaterials()
        {
        }

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void SaveOption_AllowUnknownMaterials()
        {
        }
		#endregion

        #region Feature 48: Allow Warehouse Transfers

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void Localize_AllowWHTransfers()
        {
            // Besides the description, the warehouse list's Add button, the bin view's Back button
            // and the All Bins checkbox are localized here.
            lblDescription.Text = string.Format(AdminStrings.DESC_ALLOWWHTRANSFERS, AdminStrings.MENU_ALLOWWHTRANSFERS);
            LocalizeControl(btnBackWH, "BACK");
            LocalizeControl(btnAddWarehouse, "ADD");
            LocalizeControl(chkAllBins, "ENABLE_ALL_BINS");
        }

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void LoadOption_AllowWHTransfers()
        {
            pnlAdvancedOptions.Visible = true;
            // The advanced options stay visible but are editable only while the feature itself is
            // checked as enabled.
            pnlAdvancedOptions.Enabled = chkEnabled.Checked;

            pnlAllowWHTransfers.Visible = true;
            pnlAllowWHTransfers_Warehouses.Visible = true;
            // The page opens on the warehouse list; the bin panel appears only after Edit or Add
            // Warehouse.
            pnlAllowWHTransfers_Bins.Visible = false;

            // The technician's own rows are tried first; an empty result for a technician falls
            // back to the global rows below.
            List<WarehouseInfo> Warehouses = LoadWarehouseInfo(iCurrentTechID);

            //Determine if this Technician has specific Warehouses setup
            if (iCurrentTechID != Basic.IDNull)
            {
                // For a technician, having any warehouse rows of their own is what marks the
                // override checkbox as checked.
                chkOverrideGlobalSettings.Enabled = true;

                if (Warehouses.Count == 0)
                {
                    chkOverrideGlobalSettings.Checked = false;
                    // The technician has no rows, so the global list is shown instead, with the
                    // override left unchecked.
                    Warehouses = LoadWarehouseInfo(Basic.IDNull);
                }
                else
                {
                    chkOverrideGlobalSettings.Checked = true;
                }
            }
            else
            {
                // The global setup has nothing to override, so the checkbox is cleared and locked.
                chkOverrideGlobalSettings.Checked = false;
                chkOverrideGlobalSettings.Enabled = false;
            }

            //Check if any additional warehouses can be added
            
            SQLString sqlStr = new SQLString();
            // Counts the active warehouses other than the one set on the technician's own active
            // SCTechnicians row; this is the most that could ever be listed.
            sqlStr.Append(@"
SELECT COUNT(w.WarehouseID)
FROM ICWarehouses w
    LEFT JOIN (SELECT t.WarehouseID FROM SCTechnicians t WHERE t.Active = 1 AND t.TechnicianID = [@TechnicianID]) tmp ON w.WarehouseID = tmp.WarehouseID
WHERE w.Active = 1
    AND tmp.WarehouseID IS NULL");
            sqlStr.addZNInt("@TechnicianID", iCurrentTechID);
            int icount = Connection.GetSingleDBValueInt(sqlStr.getSQLString());
            
            // Example: with 5 eligible warehouses and 5 already listed, 5 < 5 is false and Add is
            // disabled; with 4 listed it stays enabled.
            btnAddWarehouse.Enabled = Warehouses.Count < icount;

            lstWarehouses.DataSource = Warehouses;
            lstWarehouses.DataBind();
            // The list can be edited only when showing the technician's own rows or the global
            // rows, not a technician's inherited view.
            pnlAllowWHTransfers.Enabled = OverrideGlobalSettings || iCurrentTechID == Basic.IDNull;
        }

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void SaveOption_AllowWHTransfers()
        {
            //If settings aren't overriden and this is a technician, remove any existing Warehouses that might exist for the technician
            if (!chkOverrideGlobalSettings.Checked && iCurrentTechID != Basic.IDNull)
            {
                // Deletes every row for this technician, warehouse-level and bin-level alike, so
                // the technician falls back to the global rows on the next load.
                SQLStatement sqlStmt = new SQLStatement("RTFeatureOptions_AllowWHTransfers");
                sqlStmt.Where.Append("TechnicianID = [@TechnicianID]");
                sqlStmt.Where.addInt("@TechnicianID", iCurrentTechID);
                Connection.ExecuteStatement(sqlStmt, SQLStatement.StatementType.Delete);
            }
        }
           
        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void lstWarehouses_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            // Only data rows carry Edit and Remove buttons; the header row has labels instead.
            if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
            {
                LocalizeControl((Button)e.Item.FindControl("btnEdit"), "EDIT");
                LocalizeControl((Button)e.Item.FindControl("btnRemove"), "DELETE");
            }
            
            if (e.Item.ItemType == ListItemType.Header)
            {
                LocalizeControl((Label)e.Item.FindControl("lblWarehouse"), "WAREHOUSE");
                LocalizeControl((Label)e.Item.FindControl("lblBinCount"), "BINCOUNT");
                LocalizeControl((Label)e.Item.FindControl("lblEdit"), "EDIT");
                LocalizeControl((Label)e.Item.FindControl("lblRemove"), "REMOVE");
            }
        }

        private void RefreshWarehouseList()
        {
            // Same source choice as LoadOption_AllowWHTransfers, but made through
            // OverrideGlobalSettings instead of by probing for technician rows.
            List<WarehouseInfo> Warehouses = LoadWarehouseInfo(OverrideGlobalSettings ? iCurrentTechID : Basic.IDNull);
            
            SQLString sqlStr = new SQLString();
            // Unlike the count in LoadOption_AllowWHTransfers, this count also leaves out
            // warehouses of type Fixed Asset.
            sqlStr.Append(@"
SELECT COUNT(w.WarehouseID)
FROM ICWarehouses w
    INNER JOIN ICWarehouseTypes wt ON w.WarehouseTypeID = wt.WarehouseTypeID
    LEFT JOIN (SELECT t.WarehouseID FROM SCTechnicians t WHERE t.Active = 1 AND t.TechnicianID = [@TechnicianID]) tmp ON w.WarehouseID = tmp.WarehouseID
WHERE w.Active = 1
    AND wt.WarehouseType <> 'Fixed Asset'
    AND tmp.WarehouseID IS NULL");
            sqlStr.addZNInt("@TechnicianID", iCurrentTechID);
            int iCount = Connection.GetSingleDBValueInt(sqlStr.getSQLString());
            // Recomputed after each list change, so the Add button follows removals and additions.
            btnAddWarehouse.Enabled = Warehouses.Count < iCount;

            lstWarehouses.DataSource = Warehouses;
            lstWarehouses.DataBind();
        }

        private List<WarehouseInfo> LoadWarehouseInfo(int iTechnicianID)
        {
            // Returns one entry per warehouse that is either enabled whole or has some enabled
            // bins, for the given technician or for the global rows.
            List<WarehouseInfo> Warehouses = new List<WarehouseInfo>();
            Results dbResults = null;
            try
            {
                string techIDFilter;

                // The global case uses IS rather than =, since in SQL an = comparison never
                // matches NULL.
                if (iTechnicianID == Basic.IDNull)
                {
                    techIDFilter = "TechnicianID IS ";
                }
                else
                {
                    techIDFilter = "TechnicianID = ";
                }

                var sqlStr = new SQLString();
                // The first half returns whole-warehouse rows tagged 'All'; the second counts bin
                // rows per warehouse, e.g. three enabled bins in one warehouse give '3'.
                sqlStr.Append(@"
SELECT w.WarehouseID, w.Warehouse, 'All' [BinCount]
FROM RTFeatureOptions_AllowWHTransfers fo
    INNER JOIN ICWarehouses w ON fo.WarehouseID = w.WarehouseID
WHERE fo." + techIDFilter + @"[@TechnicianID]
    AND w.Active = 1
UNION
SELECT w.WarehouseID, w.Warehouse, CAST(COUNT(fo.BinID) AS VARCHAR)
FROM RTFeatureOptions_AllowWHTransfers fo
    INNER JOIN ICBins b ON fo.BinID = b.BinID
    INNER JOIN ICWarehouses w ON b.WarehouseID = w.WarehouseID
WHERE fo." + techIDFilter + @"[@TechnicianID]
    AND w.Active = 1
GROUP BY w.WarehouseID, w.Warehouse
ORDER BY Warehouse");
                sqlStr.addZNInt("@TechnicianID", iTechnicianID);
                
                if (Connection.ExecuteSQLStringWithRs(sqlStr, out dbResults))
                {
                    while (dbResults.HasMoreRecords())
                    {
                        string strBinCount = dbResults.FieldValueString("BinCount");
                        // The 'All' tag is matched case-insensitively and swapped for the
                        // localized text, while bin counts pass through unchanged.
                        Warehouses.Add(new WarehouseInfo(dbResults.FieldValueInt("WarehouseID"), dbResults.FieldValueString("Warehouse"), string.Equals("ALL", strBinCount, StringComparison.InvariantCultureIgnoreCase) ? AdminStrings.ALL : strBinCount));
                        dbResults.MoveNext();
                    }
                }
            }
            finally
            {
                // Runs even when the query or reading throws, so the result set is always closed.
                Connection.CloseResults(dbResults);
            }

            return Warehouses;
        }

        protected void lstWarehouses_ItemCommand(object sender, DataListCommandEventArgs args)
        {
            try
            {
                // CommandArgument carries the warehouse ID bound into each row; any other command
                // name just falls through to the refresh.
                switch (args.CommandName)
                {
                    case "Edit":
                        Edit(int.Parse(args.CommandArgument.ToString()));
                        break;
                    case "Remove":
                        Remove(int.Parse(args.CommandArgument.ToString()));
                        break;
                }

                // Rebinding after either command keeps the list and the Add button's state in step
                // with the table.
                RefreshWarehouseList();
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
        }

        private void Edit(int iWarehouseID)
        {
            // Swaps the page to the bin view for an already listed warehouse.
            pnlAllowWHTransfers_Warehouses.Visible = false;
            pnlAllowWHTransfers_Bins.Visible = true;

            // Editing is tied to one warehouse, so the dropdown is locked to a single item built
            // below.
            ddlWarehouse.Enabled = false;
            ddlWarehouse.Items.Clear();

            Results dbResults = null;
            try
            {
                SQLString sqlstr = new SQLString();
                sqlstr.Append(@"
SELECT w.Warehouse, w.Description
FROM ICWarehouses w
WHERE w.WarehouseID = [@WarehouseID]
    AND w.Active = 1");
                sqlstr.addInt("@WarehouseID", iWarehouseID);

                // Only the first row is read, since the query filters on one WarehouseID.
                if (Connection.ExecuteSQLStringWithRs(sqlstr, out dbResults))
                {
                    ddlWarehouse.Items.Add(new ListItem(dbResults.FieldValueString("Warehouse") + " - " + dbResults.FieldValueString("Description"), iWarehouseID.ToString()));
                }
                ddlWarehouse.SelectedIndex = 0;

                // LoadBins reads the dropdown's SelectedValue, so the item must be added and
                // selected first.
                LoadBins();
            }
            finally
            {
                Connection.CloseResults(dbResults);
            }
        }

        private void Remove(int iWarehouseID)
        {
            //Remove any bins related to this warehouse first, unless the warehouse is included in its entirety
            SQLString sqlStr = new SQLString();
            // The LEFT JOIN keeps whole-warehouse rows, whose BinID finds no bin, so they match on
            // fo.WarehouseID while bin rows match through their bin's warehouse.
            sqlStr.Append(@"
DELETE fo
FROM RTFeatureOptions_AllowWHTransfers fo
LEFT JOIN ICBins b ON fo.BinID = b.BinID
WHERE (fo.WarehouseID = [@WarehouseID] OR b.WarehouseID = [@WarehouseID])
AND " + TechnicianString + @"[@TechnicianID]");
            sqlStr.addInt("@WarehouseID", iWarehouseID);
            sqlStr.addZNInt("@TechnicianID", iCurrentTechID);
            Connection.ExecuteSQLString(sqlStr);
        }

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void btnAddWarehouse_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the bin view so that a new warehouse can be chosen from the dropdown.
                pnlAllowWHTransfers_Warehouses.Visible = false;
                pnlAllowWHTransfers_Bins.Visible = true;

                // Unlike Edit, the dropdown stays enabled so any eligible warehouse can be picked.
                ddlWarehouse.Enabled = true;
                ddlWarehouse.Items.Clear();

                Results dbResults = null;
                try
                {
                    SQLString sqlstr = new SQLString();
                    // Offers active Company Site warehouses with active bins that have no
                    // warehouse-level row (fow) and no bin-level row (tmp) for this technician.
                    sqlstr.Append(@"
SELECT DISTINCT w.WarehouseID, w.Warehouse, w.Description 
FROM ICWarehouses w
    INNER JOIN ICWarehouseTypes wt ON w.WarehouseTypeID = wt.WarehouseTypeID
    INNER JOIN ICBins b ON w.WarehouseID = b.WarehouseID AND b.Active = 1
    LEFT JOIN (SELECT t.WarehouseID FROM SCTechnicians t WHERE t.TechnicianID = [@TechnicianID]) tech ON w.WarehouseID = tech.WarehouseID
    LEFT JOIN RTFeatureOptions_AllowWHTransfers fow ON w.WarehouseID = fow.WarehouseID AND fow." + TechnicianString + @"[@TechnicianID]
    LEFT JOIN ( SELECT b.WarehouseID
                FROM ICBins b
                    INNER JOIN RTFeatureOptions_AllowWHTransfers fob ON b.BinID = fob.BinID
                WHERE fob." + TechnicianString + @"[@TechnicianID]
              ) AS tmp ON w.WarehouseID = tmp.WarehouseID
WHERE w.Active = 1
    AND wt.WarehouseType = 'Company Site'
    AND fow.WarehouseID IS NULL
    AND tmp.WarehouseID IS NULL");

                    // Only a technician's list also leaves out the warehouse set on their
                    // SCTechnicians row; the global list has no such row to exclude.
                    if (iCurrentTechID != Basic.IDNull)
                    {
                        sqlstr.Append(@"
    AND tech.WarehouseID IS NULL");
                    }
                    sqlstr.Append(@"
GROUP BY w.WarehouseID, w.Warehouse, w.Description
HAVING COUNT(b.BinID) > 0
ORDER BY w.Warehouse, w.Description ASC");
                    sqlstr.addZNInt("@TechnicianID", iCurrentTechID);

                    if (Connection.ExecuteSQLStringWithRs(sqlstr, out dbResults))
                    {
                        while (dbResults.HasMoreRecords())
                        {
                            ddlWarehouse.Items.Add(new ListItem(dbResults.FieldValueString("Warehouse") + " - " + dbResults.FieldValueString("Description"), dbResults.FieldValueInt("WarehouseID").ToString()));
                            dbResults.MoveNext();
                        }
                    }

                    // With no eligible warehouse the dropdown is empty and LoadBins is skipped,
                    // since its int.Parse of SelectedValue needs a selection.
                    if (ddlWarehouse.Items.Count > 0)
                    {
                        ddlWarehouse.SelectedIndex = 0;

                        LoadBins();
                    }
                }
                finally
                {
                    Connection.CloseResults(dbResults);
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
        }

        private void LoadBins()
        {
            // While this flag is true, chkAllBins_CheckedChanged skips its table writes; it is
            // cleared only after the bins are bound.
            _bLoadingBins = true;

            List<BinInfo> Bins = new List<BinInfo>();

            Results dbResults = null;
            try
            {
                SQLString sqlstr = new SQLString();
                // WHEnabled is 1 when the whole warehouse has a row; Enabled is 1 for every bin
                // when it does, otherwise only for bins with their own row.
                sqlstr.Append(@"
SELECT b.BinID, b.Bin, st.StockType, 
    CAST(CASE WHEN fow.WarehouseID IS NOT NULL THEN (1) ELSE (0) END AS BIT) [WHEnabled],
    CAST(CASE WHEN fow.WarehouseID IS NOT NULL THEN (1) WHEN fob.BinID IS NOT NULL THEN (1) ELSE (0) END AS BIT) [Enabled]
FROM ICBins b
    INNER JOIN ICStockTypes st ON b.StockTypeID = st.StockTypeID
    LEFT JOIN RTFeatureOptions_AllowWHTransfers fow ON b.WarehouseID = fow.WarehouseID AND fow." + TechnicianString + @"[@TechnicianID]
    LEFT JOIN RTFeatureOptions_AllowWHTransfers fob ON b.BinID = fob.BinID AND fob." + TechnicianString + @"[@TechnicianID]
WHERE b.WarehouseID = [@WarehouseID]
    AND b.Active = 1");

                sqlstr.addInt("@WarehouseID", int.Parse(ddlWarehouse.SelectedValue));
                // Reads the technician's rows only under an override, otherwise the global rows.
                sqlstr.addZNInt("@TechnicianID", OverrideGlobalSettings ? iCurrentTechID : Basic.IDNull);

                if (Connection.ExecuteSQLStringWithRs(sqlstr, out dbResults))
                {
                    // Taken from the first row only; WHEnabled comes from the warehouse-level
                    // join, so every bin of the warehouse carries the same value.
                    chkAllBins.Checked = dbResults.FieldValueBool("WHEnabled");
                    // With the whole warehouse enabled, per-bin buttons are locked since each bin
                    // is already included.
                    lstBins.Enabled = !chkAllBins.Checked;

                    while (dbResults.HasMoreRecords())
                    {
                        // Enabled is read through NZFieldValueBool, while WHEnabled above uses
                        // FieldValueBool.
                        BinInfo b = new BinInfo(dbResults.FieldValueInt("BinID"), dbResults.FieldValueString("Bin"), dbResults.FieldValueString("StockType"), dbResults.NZFieldValueBool("Enabled"));
                        Bins.Add(b);
                        dbResults.MoveNext();
                    }
                }
            }
            finally
            {
                Connection.CloseResults(dbResults);
            }

            lstBins.DataSource = Bins;
            lstBins.DataBind();
            _bLoadingBins = false;
        }

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void ddlWarehouse_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Selecting another warehouse only reloads its bins; nothing is written until a
                // bin or All Bins is toggled.
                LoadBins();
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
        }

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void lstBins_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Header)
            {
                LocalizeControl((Label)e.Item.FindControl("lblBin"), "BIN");
                LocalizeControl((Label)e.Item.FindControl("lblStockType"), "STOCK_TYPE");
                LocalizeControl((Label)e.Item.FindControl("lblAction"), "ACTION");
            }
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Button btnAction = (Button)e.Item.FindControl("btnAction");
                // The button's own text, upper-cased, is used as the resource key, e.g. text
                // Enable looks up ENABLE.
                LocalizeControl(btnAction, btnAction.Text.ToUpper());
            }
        }

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void lstBins_ItemCommand(object sender, DataListCommandEventArgs args)
        {
            try
            {
                switch (args.CommandName)
                {
                    // After each add or remove the bins are reloaded so the list shows the new
                    // state.
                    case "Enable":
                        AddBin(int.Parse(args.CommandArgument.ToString()));
                        LoadBins();
                        break;
                    case "Disable":
                        RemoveBin(int.Parse(args.CommandArgument.ToString()));
                        LoadBins();
                        break;
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
        }

        private void AddBin(int iBinID)
        {
            // Inserts one bin-level row; the WarehouseID column is not set here.
            SQLStatement sqlStmt = new SQLStatement("RTFeatureOptions_AllowWHTransfers");
            sqlStmt.addZNInt("TechnicianID", iCurrentTechID);
            sqlStmt.addInt("BinID", iBinID);
            Connection.ExecuteStatement(sqlStmt, SQLStatement.StatementType.Insert, false);
        }

        private void RemoveBin(int iBinID)
        {
            SQLStatement sqlStmt = new SQLStatement("RTFeatureOptions_AllowWHTransfers");
            // Deletes only this bin's row for this technician; a whole-warehouse row is left in
            // place.
            sqlStmt.Where.Append("BinID = [@BinID] AND " + TechnicianString + "[@TechnicianID]");
            sqlStmt.Where.addInt("@BinID", iBinID);
            sqlStmt.Where.addZNInt("@TechnicianID", iCurrentTechID);
            Connection.ExecuteStatement(sqlStmt, SQLStatement.StatementType.Delete);
        }

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void chkAllBins_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Applied before the flag check, so the bin list's lock follows the checkbox even
                // while LoadBins runs.
                lstBins.Enabled = !chkAllBins.Checked;

                //Avoid event loop when loading bins into datalist
                if (!_bLoadingBins)
                {
                    if (chkAllBins.Checked)
                    {
                        //Remove any bins related to this warehouse first, since we are including the warehouse itself
                        SQLString sqlStr = new SQLString();
                        // Bin rows are deleted before the warehouse row is inserted, so the
                        // warehouse never ends up with both kinds of row.
                        sqlStr.Append(@"
DELETE fo
FROM RTFeatureOptions_AllowWHTransfers fo
    INNER JOIN ICBins b ON fo.BinID = b.BinID
WHERE b.WarehouseID = [@WarehouseID]
    AND " + TechnicianString + @"[@TechnicianID]");
                        sqlStr.addZNInt("@TechnicianID", OverrideGlobalSettings ? iCurrentTechID : Basic.IDNull);
                        sqlStr.addInt("@WarehouseID", int.Parse(ddlWarehouse.SelectedValue));
                        Connection.ExecuteSQLString(sqlStr);

                        //Add Warehouse
                        SQLStatement sqlStmt = new SQLStatement("RTFeatureOptions_AllowWHTransfers");
                        // The new row carries WarehouseID and no BinID, which is how
                        // LoadWarehouseInfo and LoadBins detect a whole warehouse.
                        sqlStmt.addZNInt("TechnicianID", iCurrentTechID);
                        sqlStmt.addInt("WarehouseID", int.Parse(ddlWarehouse.SelectedValue));
                        Connection.ExecuteStatement(sqlStmt, SQLStatement.StatementType.Insert, false);
                    }
                    else
                    {
                        //Remove Warehouse
                        SQLStatement sqlStmt = new SQLStatement("RTFeatureOptions_AllowWHTransfers");
                        // Only the warehouse row is deleted; the bin rows removed on checking are
                        // not restored, so after reload every bin of the warehouse shows as
                        // disabled.
                        sqlStmt.Where.Append("WarehouseID = [@WarehouseID] AND " + TechnicianString + "[@TechnicianID]");
                        sqlStmt.Where.addInt("@WarehouseID", int.Parse(ddlWarehouse.SelectedValue));
                        sqlStmt.Where.addZNInt("@TechnicianID", iCurrentTechID);
                        Connection.ExecuteStatement(sqlStmt, SQLStatement.StatementType.Delete);
                    }

                    // Reloading sets _bLoadingBins while it rebinds, so this handler does not
                    // write again while the bins are bound.
                    LoadBins();
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
        }

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void btnBackWH_Click(object sender, EventArgs e)
        {
            try
            {
                // Returns from the bin view to the warehouse list and rebinds it to pick up
                // changes made there.
                pnlAllowWHTransfers_Warehouses.Visible = true;
                pnlAllowWHTransfers_Bins.Visible = false;

                RefreshWarehouseList();
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
        }
        #endregion

        #region Feature 53: Barcoding Support

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void Localize_BarcodingSupport()
        {
            // The third format argument passes the product name into the description text.
            lblDescription.Text = string.Format(AdminStrings.DESC_BARCODINGSUPPORT, AdminStrings.MENU_BARCODINGSUPPORT, "RemoteTech");
            LocalizeControl(chkBarcodingSupport_ArrDepScan, "REQUIRE_SCANNING_TO_ARRIVE_OR_DEPART_CALL");
            LocalizeControl(chkBarcodingSupport_PartScan, "ALLOW_SCANNING_TO_ADD_MATERIALS_TO_CALL");
            LocalizeControl(lblBarcodeFormatColumn, "ALLOWED_FORMATS_FOR_BARCODE_SCANNING");
        }

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void LoadOption_BarcodingSupport()
        {
            // Cleared first because the items are rebuilt from the loaded options on every load.
            lstBarcodeFormatsSelect.Items.Clear();

            pnlAdvancedOptions.Visible = true;
            pnlAdvancedOptions.Enabled = chkEnabled.Checked;

            pnlBarcodingSupport.Visible = true;
            pnlBarcodingSupport_Settings.Visible = true;
            
            Dictionary<string, string> LoadedOptions;
            bool LoadedOverrideGlobalSettings;
            // Fills the options dictionary and reports whether this technician has their own
            // settings; the keys read below must exist, or the Dictionary indexer throws.
            Globals.Configuration.LoadFeatureOptions(Globals.Constants.RTFeatures.BarcodingSupport, iCurrentTechID, out LoadedOptions, out LoadedOverrideGlobalSettings);

            //Determine if this Technician has specific Barcoding Support settings
            if (iCurrentTechID != 0)
            {
                // For a technician, the settings panel is editable only when their own settings
                // are loaded.
                chkOverrideGlobalSettings.Enabled = true;
                chkOverrideGlobalSettings.Checked = LoadedOverrideGlobalSettings;
                pnlBarcodingSupport.Enabled = LoadedOverrideGlobalSettings;
            }
            else
            {
                // The global setup has nothing to override, so the checkbox is locked and the
                // panel is always editable.
                chkOverrideGlobalSettings.Checked = false;
                chkOverrideGlobalSettings.Enabled = false;
                pnlBarcodingSupport.Enabled = true;
            }

            //Load Override Options

            chkBarcodingSupport_ArrDepScan.Checked = LoadedOptions["ArrivalDepartureScan"] == "1";
            // Flags are stored as "1" or "0"; any other value shows as unchecked.
            chkBarcodingSupport_PartScan.Checked = LoadedOptions["AddMaterialScan"] == "1";

            //Build barcode format options
            LoadedOptions["BarcodeFormatOptions"].Split(',').ToList().ForEach(s =>
            {
                // Every entry of the comma-separated list of available formats becomes one list
                // item, in stored order.
                lstBarcodeFormatsSelect.Items.Add(s);
            });
            LoadedOptions["BarcodeFormats"].Split(',').ToList().ForEach(s =>
            {
                // Selected formats are matched by text, and a name missing from the options is
                // skipped. Example: options A,B,C and formats B,D select only B.
                ListItem formatItem = lstBarcodeFormatsSelect.Items.FindByText(s);
                if (formatItem != null)
                {
                    formatItem.Selected = true;
                }
            });
        }

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void SaveOption_BarcodingSupport()
        {
            // Options are written for the global setup or for a technician under an override;
            // otherwise the technician's own options are cleared.
            if (chkOverrideGlobalSettings.Checked || iCurrentTechID == 0)
            {
                Dictionary<string, string> SettingsToSave = new Dictionary<string, string>();

                SettingsToSave.Add("ArrivalDepartureScan", chkBarcodingSupport_ArrDepScan.Checked ? "1" : "0");
                SettingsToSave.Add("AddMaterialScan", chkBarcodingSupport_PartScan.Checked ? "1" : "0");

                List<string> availableBarcodeFormats = new List<string>();
                // Selected item texts are joined with commas in list order; with nothing selected
                // this gives an empty string.
                string barcodeFormats =
                    String
                    .Join(
                        ",",
                        lstBarcodeFormatsSelect
                            .Items.OfType<ListItem>()
                            .Where(x => x.Selected)
                            .Select(x => x.Text));
                SettingsToSave.Add("BarcodeFormats", barcodeFormats);
                foreach (ListItem li in lstBarcodeFormatsSelect.Items)
                {
                    // ListItem.ToString returns the item's Text, so all offered formats are saved
                    // back, which lets the next load rebuild the same list.
                    availableBarcodeFormats.Add(li.ToString());
                }
                SettingsToSave.Add("BarcodeFormatOptions", String.Join(",", availableBarcodeFormats));

                // All four keys read by LoadOption_BarcodingSupport are written together here.
                Globals.Configuration.SaveFeatureOptions(Globals.Constants.RTFeatures.BarcodingSupport, iCurrentTechID, SettingsToSave);
            }
            else
            {
                // With no override, the technician's own options are removed.
                Globals.Configuration.ClearFeatureOptions(Globals.Constants.RTFeatures.BarcodingSupport, iCurrentTechID);
            }

            // Called after both branches, whether the options were saved or cleared.
            Globals.Configuration.ResetBarcodeSettings();
            Globals.Configuration.ResetBarcodeFormats();
        }

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void lstBarcodingSupport_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Header)
            {
                LocalizeControl((Label)e.Item.FindControl("lblEnabled"), "ENABLED");
                LocalizeControl((Label)e.Item.FindControl("lblAppName"), "APP_NAME");
                LocalizeControl((Label)e.Item.FindControl("lblEdit"), "EDIT");
                LocalizeControl((Label)e.Item.FindControl("lblDelete"), "DELETE");
            }
            
            if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
            {
                LocalizeControl((Button)e.Item.FindControl("btnEdit"), "EDIT");
                LocalizeControl((Button)e.Item.FindControl("btnDelete"), "DELETE");

                Configuration.BarcodeSetting b = (Configuration.BarcodeSetting)e.Item.DataItem;
                ImageButton btnEnable = (ImageButton)e.Item.FindControl("btnEnable");

                // The command flips the current state: an enabled row offers Disable, a disabled
                // row offers Enable.
                btnEnable.CommandName = b.Enabled ? "Disable" : "Enable";
                btnEnable.ImageUrl = b.Enabled ? "img/checked16.png" : "img/unchecked16.png";

                // AppID is compared in lower case; rows for ios-bc and android-bcs get no Edit or
                // Delete buttons.
                if (b.AppID.ToLower() == "ios-bc" || b.AppID.ToLower() == "android-bcs")
                {
                    ((Button)e.Item.FindControl("btnEdit")).Visible = false;
                    ((Button)e.Item.FindControl("btnDelete")).Visible = false;
                }
                // The ios-bc row also gets its toggle locked and its name greyed out.
                if (b.AppID.ToLower() == "ios-bc")
                {
                    btnEnable.Enabled = false;
                    // The image gets a disabled variant, e.g. img/checked16.png becomes
                    // img/checked16-disabled.png.
                    btnEnable.ImageUrl = btnEnable.ImageUrl.Replace(".png", "-disabled.png");
                    btnEnable.Style.Add("cursor", "not-allowed");

                    ((Label)e.Item.FindControl("lblAppName")).ForeColor = Color.FromArgb(160, 160, 160);
                }
            }
        }

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void lstBarcodingSupport_ItemCommand(object sender, DataListCommandEventArgs args)
        {
            try
            {
                // The setting is looked up by the row's CommandArgument before the switch, for
                // every command.
                Configuration.BarcodeSetting thisBarcodeSetting = Globals.Configuration.GetBarcodeSetting(args.CommandArgument.ToString());
                switch (args.CommandName)
                {
                    case "Enable":
                        // Enable and Disable save the whole setting back with only its Enabled
                        // flag changed.
                        thisBarcodeSetting.Enabled = true;
                        Globals.Configuration.SaveBarcodeSetting(thisBarcodeSetting);
                        break;

                    case "Disable":
                        thisBarcodeSetting.Enabled = false;
                        Globals.Configuration.SaveBarcodeSetting(thisBarcodeSetting);
                        break;

                    case "Edit":
                        // Edit only hides the settings panel; the setting fetched above is not
                        // changed.
                        pnlBarcodingSupport_Settings.Visible = false;
                        break;

                    case "Delete":
                        // Delete goes through the CommandArgument key, not through the setting
                        // fetched above.
                        Globals.Configuration.DeleteBarcodeSetting(args.CommandArgument.ToString());
                        break;
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
        }
        
        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void btnBarcodingSupport_Create_Click(object sender, EventArgs e)
        {
            // Creating hides the settings panel, like the Edit command does.
            pnlBarcodingSupport_Settings.Visible = false;
        }

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void btnBarcodingSupport_Save_Click(object sender, EventArgs e)
        {
            // Saving makes the settings panel visible again.
            pnlBarcodingSupport_Settings.Visible = true;
        }
        #endregion

        #region Feature 55: Bypass Meter Reading

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void Localize_BypassMeterReadingRequirement()
        {
            // Uses the same description format as the other features, with the menu title as its
            // argument.
            lblDescription.Text = string.Format(AdminStrings.DESC_BYPASSMETERREADINGREQUIREMENT, AdminStrings.MENU_BYPASSMETERREADINGREQUIREMENT);
        }

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void LoadOption_BypassMeterReadingRequirement()
        {
        }

        [Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
        protected void SaveOption_BypassMeterReadingRequirement()
        {
        }
        #endregion

        #endregion
    }
}
