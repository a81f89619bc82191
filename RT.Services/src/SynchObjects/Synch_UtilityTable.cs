/*
 * Loads one lookup table into Rows as UtilityTableEntry objects during synchronization. Load picks
 * a stored procedure by TableName: bins and warehouses are filtered by TechnicianID, and all other
 * tables are loaded by name and LastSyncDate. It then maps each row's columns by position, using a
 * layout for bins, one for ShOnHold and a generic one for everything else.
 */
namespace prirorel.SynchObjects
{
    using System;
    using System.Collections;
    using prirorel.SynchObjects;
    using prirorel.RemoteTechObj;
    using RT.Localization;

    //========================================================================
    public class Synch_UtilityTable : DataAccess
    {
        /// <summary>
        /// Sent only with the generic table procedure; bin and warehouse loads ignore it.
        /// </summary>
        public DateTime LastSyncDate;
        public string TableName;

        /// <summary>
        /// Load appends to this list without clearing it, so loading twice keeps both result sets.
        /// </summary>
        public ArrayList Rows = new ArrayList();


        public override void LoadList(out ArrayList List)
        {
            List = null;
            throw new NotImplementedException();
        }


        public override void Load(int ID)
        {
            // A null or empty TableName throws before any database call.
            if (null == TableName || TableName.Length == 0)
            {
                throw new ApplicationException(Strings.NO_TABLE_NAME_WAS_SUPPLIED);
            }

            DG.DB.Command cmd = new DG.DB.Command();
            // Name comparisons are exact and case-sensitive, so "icbins" goes to the generic
            // procedure.
            if (TableName == "ICBins")
            {
                cmd.SetProcedure("RT_BinListForTechnicianSelect");
                cmd.AddInt("@TechnicianID", TechnicianID);
            }
            else if (TableName == "ICWarehouses")
            {
                cmd.SetProcedure("RT_WarehouseListForTechnicianSelect");
                cmd.AddInt("@TechnicianID", TechnicianID);
            }
            else
            {
                cmd.SetProcedure("RT_UtilityTableLoad");
                cmd.AddString("@TableName", TableName);
                cmd.AddDateTime("@LastSyncDate", LastSyncDate);
            }

            DG.DB.Results rs;
            if (DG.DB.Connection.ExecuteCommandWithRs(cmd, out rs))
            {
                while (rs.HasMoreRecords())
                {
                    UtilityTableEntry entry = new UtilityTableEntry();

                    if (TableName == "ICBins")
                    {
                        // Bin rows read the first five columns by position and TechBin by name.
                        entry.ID = rs.FieldValueInt(0); //BinID
                        entry.Name = rs.FieldValueString(1);    //Name
                        entry.Description = rs.FieldValueString(2);    //Description
                        entry.Active = rs.FieldValueBool(3);  //Active
                        entry.SortOrder = rs.FieldValueInt(4);  //SortOrder
                        entry.TechBin = rs.FieldValueBool("TechBin");    //TechBin
                    }
                    else if (TableName == "ShOnHold")
                    {
                        // ShOnHold is loaded by the generic procedure but has no sort column, so
                        // SortOrder is set to -1; columns 4 and 5 hold the technician permission
                        // flags.
                        entry.ID = rs.FieldValueInt(0); //OnHoldID
                        entry.Name = rs.FieldValueString(1);    //Name
                        entry.Description = rs.FieldValueString(2);    //Description
                        entry.Active = rs.FieldValueBool(3);  //Active                        
                        entry.SortOrder = -1;
                        entry.AllowTechAssign = rs.FieldValueBool(4);    //AllowTechAssign
                        entry.AllowTechRelease = rs.FieldValueBool(5);    //AllowTechRelease
                    }
                    else
                    {
                        // In the generic layout, a fifth column is taken as SortOrder: four
                        // columns give -1, five give column 4's value. Warehouses are read through
                        // this layout too.
                        int sort = rs.ColumnCount() == 5 ? 4 : -1; //Use the SortOrder column if it's there.

                        entry.ID = rs.FieldValueInt(0); //LaborCodeID, TravelCodeID, ActivityCodeID, etc.
                        entry.Name = rs.FieldValueString(1);    //Name
                        entry.Description = rs.FieldValueString(2);    //Description
                        entry.Active = rs.FieldValueBool(3);  //Active
                        entry.SortOrder = sort > -1 ? rs.FieldValueInt(sort) : -1;  //SortOrder
                    }

                    Rows.Add(entry);
                    rs.MoveNext();
                }
            }
            DG.DB.Connection.CloseResults(rs);
        }


        public override void Save()
        {
            throw new NotImplementedException();
        }
    }
}
