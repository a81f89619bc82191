/*
 * Lists the inventory held by one technician for synchronization. LoadList requires the inherited
 * TechnicianID, runs the technician inventory procedure and turns each returned row into an
 * Inventory object added to the output list.
 */
namespace prirorel.SynchObjects
{
    using System;
    using System.Collections;
    using DG.DB;
    using prirorel.SynchObjects;
    using prirorel.RemoteTechObj;
    using RT.Localization;

	public class Synch_Inventory : DataAccess
	{
		#region public fields
        public Inventory PartData;
		#endregion

		// -----------------------------------------------------------------
		public override void Save() 
		{
			throw new NotImplementedException();
		}

		// -----------------------------------------------------------------
		public override void LoadList(out ArrayList List) 
		{
			List = new ArrayList();

			// A TechnicianID below 1 throws before any query runs.
			if (TechnicianID < 1)
			{
                throw new ApplicationException(Strings.NO_TECHNICIAN_ID_SET);
			}

			Command cmd = new Command();
            cmd.SetProcedure("RT_InventoryForTechnicianSelect");
            cmd.AddID("@TechnicianID", TechnicianID);

			Results rs;
			if (Connection.ExecuteCommandWithRs(cmd, out rs))
			{
				while (rs.HasMoreRecords())
				{
                    Inventory part = new Inventory();

                    //-- Common Properties
                    part.BarCode = (string)rs.NZFieldValue("BarCode");
                    // BarCode, Description and PartNumber are read with NZFieldValue; the other
                    // columns are cast directly.
                    part.BinID = (int)rs.FieldValue("BinID");
                    part.ItemID = (int)rs.FieldValue("ItemID");
                    part.Description = (string)rs.NZFieldValue("Description");
                    part.Item = (string)rs.NZFieldValue("PartNumber");                  //** Use PartNumber for Item
                    part.Quantity = Convert.ToDouble(rs.FieldValue("Quantity"));
                    part.WarehouseID = (int)rs.FieldValue("WarehouseID");
                    part.Serialized = (bool)rs.FieldValue("Serialized");
                    part.SerialNumber = (string)rs.FieldValue("SerialNumber");
                    //-- Inventory Properties
                    part.IsReturnable = (bool)rs.FieldValue("IsReturnable");

                    List.Add(part);
					// MoveNext advances the loop; without it the same row would be read again
					// forever.
					rs.MoveNext();
				}
			}
			// The results are closed whether or not the command returned rows.
			Connection.CloseResults(rs);
		}

		public override void Load(int ID) 
		{
			throw new NotImplementedException();
		}
	}
}
