/*
 * Handles the parts used on service calls during synchronization. Resolve looks up a part number,
 * plus the serial number for serialized parts, with the technician's ID and fills PartData from
 * the first result row. LoadList returns the technician's inventory as Material objects. Save adds
 * one call material line, or cleans up a deleted one, through stored procedures, passing any
 * overrides set in extra. CalcReportMaterials asks the database to recompute materials for the
 * whole call.
 */
namespace prirorel.SynchObjects
{
    using System;
    using System.Collections;
    using DG.DB;
    using DG.DB.Utils;
    using RT.Localization;
    using prirorel.SynchObjects;
    using prirorel.RemoteTechObj;

    /// <summary>
    /// Optional overrides for the material insert. A field left at -1 or an empty string is not
    /// sent; CreateDate is sent only when IsDateNull reports it as set.
    /// </summary>
    public class MaterialServerFields
    {
        public int CallID = -1;
        public int PartRecordID = -1;
        public string SerialNumber = "";
        public int UMID = -1;
        public string UM = "";
        public double ConvFactor = -1;
        public double Price = -1;
        public double Discount = -1;
        public int Bill = -1;
        public int Stocked = -1;
        public int DeptID = -1;
        public double Amount = -1;
        public int TaxFlag = -1;
        public string CreatorID = "";
        public DateTime CreateDate = DateTime.MinValue;
        public int CallMaterialBinID = -1;
        public int WarehouseID = -1;
        public int BinID = -1;
    }

    public class Synch_Material : DataAccess
    {
        #region public fields
        /// <summary>
        /// The part being resolved or saved; Resolve overwrites several of its fields with server
        /// values.
        /// </summary>
        public Material PartData;
        public int CallID;
        public string UserID;
        /// <summary>
        /// Passed as the line's DetailID to the insert procedure.
        /// </summary>
        public int DetailID;
        public MaterialServerFields extra;
        #endregion

        
        /// <summary>
        /// "Resolves" the serial number to a given part, and assigns all relevant item properties
        /// to PartData.
        /// </summary>
        public void Resolve()
        {
            // Resolve needs a TechnicianID of at least 1 because the lookup procedure takes it as
            // a parameter.
            if (TechnicianID < 1)
            {
                throw new ApplicationException(Strings.NO_TECHNICIAN_ID_SET);
            }

            Command cmd = new Command();
            cmd.SetProcedure("RT_Synch_SCResolvePartNumber");
            cmd.AddID("@TechnicianID", TechnicianID);
            cmd.AddString("@PartNumber", PartData.Item);
            // The serial number is sent only for parts whose Serialized flag is set before the
            // call.
            if (PartData.Serialized)
                cmd.AddString("@SerialNumber", PartData.SerialNumber);
            try
            {
                Results rs;
                if (Connection.ExecuteCommandWithRs(cmd, out rs))
                {
                    //-- Get Item.
                    PartData.Item = rs.FieldValueString("Item");
                    PartData.ItemID = rs.FieldValueInt("ItemID");
                    PartData.WarehouseID = rs.FieldValueInt("WarehouseID");
                    PartData.BinID = rs.FieldValueInt("BinID");
                    // Serialized is replaced by the server's value, and that value decides the
                    // check below.
                    PartData.Serialized = rs.FieldValueBool("Serialized");

                    // A serialized part with usage status USED is Known only if the server found
                    // its serial. Any other part is Known as soon as a row comes back. A serial
                    // that is not found leaves Known as it was.
                    if (PartData.Serialized && PartData.UsageStatusID == (int)Globals.Constants.UsageStatusCodes.USED)
                    {
                        if (rs.FieldValueBool("SerialFound"))
                        {
                            PartData.Known = true;
                        }
                    }
                    else
                    {
                        PartData.Known = true;
                    }
                }
                Connection.CloseResults(rs);
            }
            catch (Exception)
            {
                // Any failure in the lookup or in reading the row is swallowed and shows only as
                // Known being false.
                PartData.Known = false;
            }
        }


        public override void LoadList(out ArrayList List)
        {
            List = new ArrayList();

            if (TechnicianID < 1)
            {
                throw new ApplicationException(Strings.NO_TECHNICIAN_ID_SET);
            }

            // Uses the same procedure as Synch_Inventory.LoadList, but reads rows from the
            // underlying DataSet and sets LinkedPurchaseOrderExists instead of a returnable flag.
            Command cmd = new Command();
            cmd.SetProcedure("RT_InventoryForTechnicianSelect");
            cmd.AddID("@TechnicianID", TechnicianID);

            Results rs;
            if (Connection.ExecuteCommandWithRs(cmd, out rs))
            {
                foreach (System.Data.DataRow r in rs._InternalRs.Tables[0].Rows)
                {
                    Material item = new Material();
                    item.BinID = (int)r["BinID"];
                    item.ItemID = (int)r["ItemID"];
                    // The NZ helpers turn database nulls into an empty string or 0, and
                    // DBNull.ToString gives an empty serial number; the other columns are cast
                    // directly.
                    item.Description = Utils.NZString(r["Description"]);
                    item.Item = Utils.NZString(r["PartNumber"]);
                    item.Quantity = Utils.NZDouble(r["Quantity"]);
                    item.WarehouseID = (int)r["WarehouseID"];
                    item.Serialized = (bool)r["Serialized"];
                    item.SerialNumber = r["SerialNumber"].ToString();
                    item.LinkedPurchaseOrderExists = (bool)r["LinkedPurchaseOrderExists"];
                    List.Add(item);
                }
            }
            Connection.CloseResults(rs);
        }


        public override void Load(int ID)
        {
            throw new NotImplementedException();
        }


        public override void Save()
        {
            // The parameterless save passes delivery method 0 and the current time as the required
            // date.
            Save(0, DateTime.Now);
        }


        /// <summary>
        /// Only a negative CallID fails, so an unset 0 passes; UserID must be non-empty, and
        /// TechnicianID is not checked here.
        /// </summary>
        private void EnsurePrerequisites()
        {
            if (CallID < 0)
            {
                throw new ApplicationException(Strings.NO_CALL_ID_WAS_SPECIFIED_THE_SYSTEM_CANNOT_DETERMINE_WHICH_CALL_THE_ITEM_RECORD_REFERENCES);
            }
            if (UserID.Length == 0)
            {
                throw new ApplicationException(Strings.NO_USER_ID_WAS_SPECIFIED);
            }
        }


        public void Save(int IncompleteDeliveryMethodID, DateTime IncompleteRequiredDate)
        {
            EnsurePrerequisites();
            Command cmd = null;
            cmd = new Command();

            // A deleted part is cleaned up through the CallMaterialBinID in extra; without extra,
            // nothing is sent to the database.
            if (PartData.Deleted)
            {
                if (extra != null)
                {
                    cmd.SetProcedure("RT_CallMaterialDeleteCleanup");
                    cmd.AddInt("@vi_CallMaterialBinID", extra.CallMaterialBinID);
                    Connection.ExecuteCommand(cmd);
                    cmd.ClearParameters();
                }
            }
            else
            {
                // Every part that is not deleted goes through the insert procedure; there is no
                // separate update path here.
                cmd.SetProcedure("RT_CallMaterialInsert");
                cmd.AddID("@CallID", CallID);
                cmd.AddID("@DetailID", DetailID);
                cmd.AddID("@ItemID", PartData.ItemID);
                cmd.AddDouble("@Quantity", PartData.Quantity);
                cmd.AddID("@BinID", PartData.BinID);
                cmd.AddString("@UserID", UserID);
                cmd.AddString("@SerialNumber", PartData.SerialNumber);
                cmd.AddID("@DeliveryMethodID", IncompleteDeliveryMethodID);
                cmd.AddID("@UsageStatusID", PartData.UsageStatusID);
                // The required date is sent only when it is later than the environment minimum,
                // with its seconds truncated.
                if (IncompleteRequiredDate > Globals.Environment.MinDateTime)
                    cmd.AddDateTime("@ReqDate", TA.Core.Utils.Time.TruncateSeconds(IncompleteRequiredDate));

                //-- Add all the overrides if they exist.
                if (extra != null)
                {
                    // Each override is sent only if it differs from its sentinel: a Price of 12.5
                    // is sent, a Discount left at -1 is omitted, and a real value of -1 cannot be
                    // passed.
                    if (extra.UMID != -1)
                        cmd.AddID("@UMID", extra.UMID);

                    if (extra.UM.Length != 0)
                        cmd.AddString("@UM", extra.UM);

                    if (extra.ConvFactor != -1)
                        cmd.AddDouble("@ConvFactor", extra.ConvFactor);

                    if (extra.Price != -1)
                        cmd.AddDouble("@Price", extra.Price);

                    if (extra.Discount != -1)
                        cmd.AddDouble("@Discount", extra.Discount);

                    if (extra.Bill != -1)
                        cmd.AddInt("@Bill", extra.Bill);

                    if (extra.Stocked != -1)
                        cmd.AddInt("@Stocked", extra.Stocked);

                    if (extra.DeptID != -1)
                        cmd.AddZNID("@DeptID", extra.DeptID);

                    if (extra.Amount != -1)
                        cmd.AddDouble("@Amount", extra.Amount);

                    if (extra.CreatorID.Length != 0)
                        cmd.AddString("@CreatorID", extra.CreatorID);

                    if (!DG.DB.Utils.Basic.IsDateNull(extra.CreateDate))
                        cmd.AddDateTime("@CreateDate", extra.CreateDate);

                    if (extra.CallMaterialBinID != -1)
                    {
                        cmd.AddID("@CallMaterialBinID", extra.CallMaterialBinID);
                    }
                }
                Connection.ExecuteCommand(cmd);
            }
        }


        public void CalcReportMaterials()
        {
            // The recalculation covers the whole call by CallID; PartData is not read.
            EnsurePrerequisites();
            Command cmd = new Command();
            cmd.SetProcedure("RT_SCCallCalcReportMaterials");
            cmd.AddInt("@vi_CallID", CallID);
            Connection.ExecuteCommand(cmd);
        }
    }
}
