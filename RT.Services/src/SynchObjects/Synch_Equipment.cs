/*
 * Runs one of several stored procedures and turns its five-table result into a list of Equipment
 * objects, each holding CallHistory entries with problem codes, repair codes and materials. Every
 * loader follows the same path: check an ID, build a Command, execute it through Connection, link
 * the tables with DataRelations, then walk each equipment row, its call rows and each call's child
 * rows. The loaders differ in the procedure, its parameters, and whether History and call Remarks
 * are mapped. Results come back through an out ArrayList that is created first, and the result set
 * is handed to Connection.CloseResults after the mapping.
 */
using System;
using System.Data;
using System.Collections;

using RT.Localization;
using DG.DB;
using prirorel.RemoteTechObj;

namespace prirorel.SynchObjects
{
	/// <summary>
	/// Builds Equipment objects, each with its call history, from a multi-table result set. Every
	/// loader expects the tables in the order given by the Table enum: equipment, calls, problem
	/// codes, repair codes, materials. A procedure that returns them in a different order or leaves
	/// one out breaks the relation setup.
	/// </summary>
	public class Synch_Equipment : DataAccess
	{
		public Equipment EquipmentData = new Equipment();

		#region Enumerated Types
		/// <summary>
		/// Index of each table in the result set of the equipment procedures, in the order they
		/// return them.
		/// </summary>
		public enum Table
		{
			/// <summary>
			/// The numbers are positions in DataSet.Tables, not IDs. For example,
			/// (int)Table.Material is 4, so the fifth returned table is read as materials;
			/// renumbering a member changes which table every loader reads.
			/// </summary>
			Equipment	= 0,
			Call		= 1,
			ProblemCode	= 2,
			RepairCode	= 3,
			Material	= 4
		}
		#endregion

		/// <summary>
		/// Loads all equipment for the current technician. TechnicianID must be 1 or more, or an
		/// ApplicationException is thrown before any database call.
		/// </summary>
		public override void LoadList(out ArrayList List)
		{
			// List is created before the ID check, so the out parameter is set on every normal
			// return and callers get a new empty list rather than null when nothing loads.
			List = new ArrayList();
			// TechnicianID is not declared in this class, so it must be set on the instance before
			// any technician-based loader runs; 0 or a negative value stops the call here.
			if(TechnicianID < 1)
				throw new ApplicationException(Strings.NO_TECHNICIAN_ID_SET);

			Command cmd = new Command();
			cmd.SetProcedure("RT_EquipmentForTechnicianSelect");
			cmd.AddID("@TechnicianID", TechnicianID);
			Results rsData;
			// When the command fails, List stays empty instead of an error being raised.
			// CloseResults is still reached below, but an exception thrown inside this block skips
			// it, because there is no finally.
			if(Connection.ExecuteCommandWithRs(cmd, out rsData))
			{
				// Child rows are found through relations added to this DataSet, which matches key
				// columns in memory. A column name missing from a table makes Columns[...] return
				// null, and Relations.Add then throws.
				DataSet dsData = rsData._InternalRs;

				// Relations.Add creates constraints by default, so the parent columns must hold
				// unique values. A call row whose EquipmentID has no equipment row, or a code row
				// whose CallID has no call, makes this throw before any object is built.
				DataRelation relEquipCalls = dsData.Relations.Add(
					dsData.Tables[(int)Table.Equipment].Columns["EquipmentID"],
					dsData.Tables[(int)Table.Call].Columns["EquipmentID"]);
				// The three call relations share Call.CallID as parent, so one call row links to
				// its rows in all three child tables. For example, call 42 collects every problem
				// code, repair code and material row whose CallID is 42.
				DataRelation relCallCodes = dsData.Relations.Add(
					dsData.Tables[(int)Table.Call].Columns["CallID"],
					dsData.Tables[(int)Table.ProblemCode].Columns["CallID"]);
				DataRelation relCallRepairs = dsData.Relations.Add(
					dsData.Tables[(int)Table.Call].Columns["CallID"],
					dsData.Tables[(int)Table.RepairCode].Columns["CallID"]);
				DataRelation relCallMaterials = dsData.Relations.Add(
					dsData.Tables[(int)Table.Call].Columns["CallID"],
					dsData.Tables[(int)Table.Material].Columns["CallID"]);

				// Equipment objects are appended in the row order of the first table, so List
				// keeps whatever order the procedure returns.
				foreach(DataRow drEquip in dsData.Tables[(int)Table.Equipment].Rows)
				{
					// A new calls list per equipment row keeps each Equipment limited to its own
					// call history.
					ArrayList calls = new ArrayList();
					Equipment equipment = new Equipment();
					// The (int) cast unboxes and needs the column to hold exactly Int32. A
					// smallint or bigint value throws InvalidCastException even when it fits, and
					// so does DBNull.
					equipment.EquipmentID = (int)drEquip["EquipmentID"];
					equipment.EquipmentNumber = drEquip["EquipmentNumber"].ToString();
					equipment.CustomerID = (int)drEquip["CustomerID"];
					equipment.Location = drEquip["Location"].ToString();
					// The office hours go through Utils.NZDateTime rather than a direct cast,
					// unlike CallDate below, so these two columns are handled differently from the
					// call date.
					equipment.OfficeOpen = Utils.NZDateTime(drEquip["OfficeOpen"]);
					equipment.OfficeClose = Utils.NZDateTime(drEquip["OfficeClose"]);
					equipment.Make = drEquip["Make"].ToString();
					equipment.Model = drEquip["Model"].ToString();
					equipment.Remarks = drEquip["Remarks"].ToString();
					equipment.SerialNumber = drEquip["SerialNumber"].ToString();
					equipment.Description = drEquip["Description"].ToString();
					// A direct cast throws on DBNull, so the procedure must always return History
					// as a non-null bit.
					equipment.History = (bool)drEquip["History"];

					// GetChildRows returns an empty array when a piece of equipment has no calls,
					// so CallHistoryList becomes a zero-length array and never null.
					foreach(DataRow drCall in drEquip.GetChildRows(relEquipCalls))
					{
						// The three lists are created fresh for each call, so codes and materials
						// from one call never carry into the next.
						ArrayList codeIDs = new ArrayList();
						ArrayList repairIDs = new ArrayList();
						ArrayList materials = new ArrayList();
						CallHistory call = new CallHistory();
						// CallDate is unboxed directly, so a NULL date in the call table throws
						// and stops the whole load, not just that call.
						call.CallDate = (DateTime)drCall["CallDate"];
						call.CallID = (int)drCall["CallID"];
						call.CallTypeID = (int)drCall["CallTypeID"];
						call.Description = drCall["Description"].ToString();
						// The call's EquipmentID comes from the call row. Through the relation it
						// equals the parent's: equipment row 7 only receives call rows whose
						// EquipmentID is 7.
						call.EquipmentID = (int)drCall["EquipmentID"];
						call.Technician = drCall["Technician"].ToString();
						// Like the other text columns, Remarks uses ToString, so a NULL remark
						// gives an empty string.
						call.Remarks = drCall["Remarks"].ToString();

						foreach(DataRow drCode in drCall.GetChildRows(relCallCodes))
						{
							// For call 42 with problem code rows (42, 5) and (42, 9), ProblemCodes
							// becomes {5, 9}. A call with no code rows gets an empty array.
							codeIDs.Add((int)drCode["ProblemCodeID"]);
						}
						// ToArray(typeof(int)) needs every element boxed as int. Codes appear in
						// the order returned by GetChildRows, and duplicates are kept.
						call.ProblemCodes = (int[])codeIDs.ToArray(typeof(int));

						foreach(DataRow drRepair in drCall.GetChildRows(relCallRepairs))
						{
							// Repair codes follow the same pattern as problem codes but come from
							// the RepairCode table through their own relation.
							repairIDs.Add((int)drRepair["RepairCodeID"]);
						}
						call.RepairCodes = (int[])repairIDs.ToArray(typeof(int));

						foreach(DataRow drMaterial in drCall.GetChildRows(relCallMaterials))
						{
							MaterialUsed used = new MaterialUsed();
							// PartID and PartNumber map to ItemID and Item. The string cast throws
							// on a NULL part number, while SerialNumber goes through ToString and
							// becomes an empty string.
							used.ItemID = (int)drMaterial["PartID"];
							used.Item = (string)drMaterial["PartNumber"];
							used.Quantity = Convert.ToDouble(drMaterial["Quantity"]);
							used.SerialNumber = drMaterial["SerialNumber"].ToString();
							materials.Add(used);
						}
						call.Materials = (MaterialUsed[])materials.ToArray(typeof(MaterialUsed));

						calls.Add(call);
					}

					// Calls are collected first and turned into a typed array once per equipment,
					// so CallHistoryList follows the order of GetChildRows.
					equipment.CallHistoryList = (CallHistory[])calls.ToArray(typeof(CallHistory));

					List.Add(equipment);
				}
			}
			Connection.CloseResults(rsData);
		}

		/// <summary>
		/// Incremental sync. The procedure receives the last sync time and a customer ID string,
		/// passed through unchanged, so their format is whatever the procedure expects. The
		/// relation and mapping rules match the technician load above.
		/// </summary>
		public void LoadList(DateTime dtLastCallSync, string sCustomerIDs, out ArrayList List)
		{
			List = new ArrayList();
			if(TechnicianID < 1)
				throw new ApplicationException(Strings.NO_TECHNICIAN_ID_SET);

			Command cmd = new Command();
			cmd.SetProcedure("RT_NewEquipmentForTechnicianSelect");
			// Parameter names differ from the technician load (@vi_TechnicianID rather than
			// @TechnicianID); each name has to match the parameter its own procedure declares.
			cmd.AddID("@vi_TechnicianID", TechnicianID);
			// dtLastCallSync is a non-nullable DateTime, so a value is always sent; a caller with
			// no earlier sync has to choose one itself.
			cmd.AddDateTime("@vd_LastSync", dtLastCallSync);
			cmd.AddString("@vs_CustomerIDs", sCustomerIDs);
			Results rsData;
			if(Connection.ExecuteCommandWithRs(cmd, out rsData))
			{
				DataSet dsData = rsData._InternalRs;

				// The relations and mapping that follow repeat the technician load line for line,
				// so a column or table change has to be made in every loader of this class.
				DataRelation relEquipCalls = dsData.Relations.Add(
					dsData.Tables[(int)Table.Equipment].Columns["EquipmentID"],
					dsData.Tables[(int)Table.Call].Columns["EquipmentID"]);
				DataRelation relCallCodes = dsData.Relations.Add(
					dsData.Tables[(int)Table.Call].Columns["CallID"],
					dsData.Tables[(int)Table.ProblemCode].Columns["CallID"]);
				DataRelation relCallRepairs = dsData.Relations.Add(
					dsData.Tables[(int)Table.Call].Columns["CallID"],
					dsData.Tables[(int)Table.RepairCode].Columns["CallID"]);
				DataRelation relCallMaterials = dsData.Relations.Add(
					dsData.Tables[(int)Table.Call].Columns["CallID"],
					dsData.Tables[(int)Table.Material].Columns["CallID"]);

				foreach(DataRow drEquip in dsData.Tables[(int)Table.Equipment].Rows)
				{
					ArrayList calls = new ArrayList();
					Equipment equipment = new Equipment();
					equipment.EquipmentID = (int)drEquip["EquipmentID"];
					equipment.EquipmentNumber = drEquip["EquipmentNumber"].ToString();
					equipment.CustomerID = (int)drEquip["CustomerID"];
					equipment.Location = drEquip["Location"].ToString();
					equipment.OfficeOpen = Utils.NZDateTime(drEquip["OfficeOpen"]);
					equipment.OfficeClose = Utils.NZDateTime(drEquip["OfficeClose"]);
					equipment.Make = drEquip["Make"].ToString();
					equipment.Model = drEquip["Model"].ToString();
					equipment.Remarks = drEquip["Remarks"].ToString();
					equipment.SerialNumber = drEquip["SerialNumber"].ToString();
					equipment.Description = drEquip["Description"].ToString();
					equipment.History = (bool)drEquip["History"];

					foreach(DataRow drCall in drEquip.GetChildRows(relEquipCalls))
					{
						ArrayList codeIDs = new ArrayList();
						ArrayList repairIDs = new ArrayList();
						ArrayList materials = new ArrayList();
						CallHistory call = new CallHistory();
						call.CallDate = (DateTime)drCall["CallDate"];
						call.CallID = (int)drCall["CallID"];
						call.CallTypeID = (int)drCall["CallTypeID"];
						call.Description = drCall["Description"].ToString();
						call.EquipmentID = (int)drCall["EquipmentID"];
						call.Technician = drCall["Technician"].ToString();
						call.Remarks = drCall["Remarks"].ToString();

						foreach(DataRow drCode in drCall.GetChildRows(relCallCodes))
						{
							codeIDs.Add((int)drCode["ProblemCodeID"]);
						}
						call.ProblemCodes = (int[])codeIDs.ToArray(typeof(int));

						foreach(DataRow drRepair in drCall.GetChildRows(relCallRepairs))
						{
							repairIDs.Add((int)drRepair["RepairCodeID"]);
						}
						call.RepairCodes = (int[])repairIDs.ToArray(typeof(int));

						foreach(DataRow drMaterial in drCall.GetChildRows(relCallMaterials))
						{
							MaterialUsed used = new MaterialUsed();
							used.ItemID = (int)drMaterial["PartID"];
							used.Item = (string)drMaterial["PartNumber"];
							used.Quantity = Convert.ToDouble(drMaterial["Quantity"]);
							used.SerialNumber = drMaterial["SerialNumber"].ToString();
							materials.Add(used);
						}
						call.Materials = (MaterialUsed[])materials.ToArray(typeof(MaterialUsed));

						calls.Add(call);
					}

					equipment.CallHistoryList = (CallHistory[])calls.ToArray(typeof(CallHistory));

					List.Add(equipment);
				}
			}
			Connection.CloseResults(rsData);
		}


		/// <summary>
		/// Loads the customer equipment for a list of calls. The technician check applies even
		/// though TechnicianID is not sent to the procedure. History and call Remarks are not read
		/// here, so they keep their default values.
		/// </summary>
		public void LoadCallCustomerEquipment(string sCalls, out ArrayList List)
		{
			List = new ArrayList();
			if(TechnicianID < 1)
				throw new ApplicationException(Strings.NO_TECHNICIAN_ID_SET);

			Command cmd = new Command();
			cmd.SetProcedure("RT_CustomerEquipmentForCallsSelect");
			// sCalls goes to the procedure as one string; it is not split or checked here, and its
			// format is left to the procedure.
			cmd.AddString("@Calls", sCalls);
			Results rsData;
			if(Connection.ExecuteCommandWithRs(cmd, out rsData))
			{
				DataSet dsData = rsData._InternalRs;

				DataRelation relEquipCalls = dsData.Relations.Add(
					dsData.Tables[(int)Table.Equipment].Columns["EquipmentID"],
					dsData.Tables[(int)Table.Call].Columns["EquipmentID"]);
				DataRelation relCallCodes = dsData.Relations.Add(
					dsData.Tables[(int)Table.Call].Columns["CallID"],
					dsData.Tables[(int)Table.ProblemCode].Columns["CallID"]);
				DataRelation relCallRepairs = dsData.Relations.Add(
					dsData.Tables[(int)Table.Call].Columns["CallID"],
					dsData.Tables[(int)Table.RepairCode].Columns["CallID"]);
				DataRelation relCallMaterials = dsData.Relations.Add(
					dsData.Tables[(int)Table.Call].Columns["CallID"],
					dsData.Tables[(int)Table.Material].Columns["CallID"]);

				foreach(DataRow drEquip in dsData.Tables[(int) Table.Equipment].Rows)
				{
					ArrayList calls = new ArrayList();
					Equipment equipment = new Equipment();
					equipment.EquipmentID = (int)drEquip["EquipmentID"];
					equipment.EquipmentNumber = drEquip["EquipmentNumber"].ToString();
					equipment.CustomerID = (int)drEquip["CustomerID"];
					equipment.Location = drEquip["Location"].ToString();
					equipment.OfficeOpen = Utils.NZDateTime(drEquip["OfficeOpen"]);
					equipment.OfficeClose = Utils.NZDateTime(drEquip["OfficeClose"]);
					equipment.Make = drEquip["Make"].ToString();
					equipment.Model = drEquip["Model"].ToString();
					equipment.Remarks = drEquip["Remarks"].ToString();
					equipment.SerialNumber = drEquip["SerialNumber"].ToString();
					equipment.Description = drEquip["Description"].ToString();

					foreach(DataRow drCall in drEquip.GetChildRows(relEquipCalls))
					{
						ArrayList codeIDs = new ArrayList();
						ArrayList repairIDs = new ArrayList();
						ArrayList materials = new ArrayList();
						CallHistory call = new CallHistory();
						call.CallDate = (DateTime)drCall["CallDate"];
						call.CallID = (int)drCall["CallID"];
						call.CallTypeID = (int)drCall["CallTypeID"];
						call.Description = drCall["Description"].ToString();
						call.EquipmentID = (int)drCall["EquipmentID"];
						// Remarks is not read, so call.Remarks keeps whatever default CallHistory
						// gives it rather than the empty string ToString would produce for a NULL.
						call.Technician = drCall["Technician"].ToString();

						foreach(DataRow drCode in drCall.GetChildRows(relCallCodes))
						{
							codeIDs.Add((int)drCode["ProblemCodeID"]);
						}
						call.ProblemCodes = (int[])codeIDs.ToArray(typeof(int));

						foreach(DataRow drRepair in drCall.GetChildRows(relCallRepairs))
						{
							repairIDs.Add((int)drRepair["RepairCodeID"]);
						}
						call.RepairCodes = (int[])repairIDs.ToArray(typeof(int));

						foreach(DataRow drMaterial in drCall.GetChildRows(relCallMaterials))
						{
							MaterialUsed used = new MaterialUsed();
							used.ItemID = (int)drMaterial["PartID"];
							used.Item = (string)drMaterial["PartNumber"];
							used.Quantity = Convert.ToDouble(drMaterial["Quantity"]);
							used.SerialNumber = drMaterial["SerialNumber"].ToString();
							materials.Add(used);
						}
						call.Materials = (MaterialUsed[])materials.ToArray(typeof(MaterialUsed));

						calls.Add(call);
					}

					equipment.CallHistoryList = (CallHistory[])calls.ToArray(typeof(CallHistory));

					List.Add(equipment);
				}
			}
			Connection.CloseResults(rsData);
		}

		/// <summary>
		/// Loads equipment for the calls listed in sCalls, which is passed as one string. As with
		/// the customer-equipment load, History and Remarks are left unset.
		/// </summary>
		public void LoadList(string sCalls, out ArrayList List)
		{
			List = new ArrayList();
			if(TechnicianID < 1)
				throw new ApplicationException(Strings.NO_TECHNICIAN_ID_SET);

			Command cmd = new Command();
			// This method takes the same @Calls string as LoadCallCustomerEquipment but calls
			// RT_EquipmentForCallsSelect; the relations and mapping below match that method.
			cmd.SetProcedure("RT_EquipmentForCallsSelect");
			cmd.AddString("@Calls", sCalls);
			Results rsData;
			if(Connection.ExecuteCommandWithRs(cmd, out rsData))
			{
				DataSet dsData = rsData._InternalRs;

				DataRelation relEquipCalls = dsData.Relations.Add(
					dsData.Tables[(int)Table.Equipment].Columns["EquipmentID"],
					dsData.Tables[(int)Table.Call].Columns["EquipmentID"]);
				DataRelation relCallCodes = dsData.Relations.Add(
					dsData.Tables[(int)Table.Call].Columns["CallID"],
					dsData.Tables[(int)Table.ProblemCode].Columns["CallID"]);
				DataRelation relCallRepairs = dsData.Relations.Add(
					dsData.Tables[(int)Table.Call].Columns["CallID"],
					dsData.Tables[(int)Table.RepairCode].Columns["CallID"]);
				DataRelation relCallMaterials = dsData.Relations.Add(
					dsData.Tables[(int)Table.Call].Columns["CallID"],
					dsData.Tables[(int)Table.Material].Columns["CallID"]);

				foreach(DataRow drEquip in dsData.Tables[(int)Table.Equipment].Rows)
				{
					ArrayList calls = new ArrayList();
					Equipment equipment = new Equipment();
					equipment.EquipmentID = (int)drEquip["EquipmentID"];
					equipment.EquipmentNumber = drEquip["EquipmentNumber"].ToString();
					equipment.CustomerID = (int)drEquip["CustomerID"];
					equipment.Location = drEquip["Location"].ToString();
					equipment.OfficeOpen = Utils.NZDateTime(drEquip["OfficeOpen"]);
					equipment.OfficeClose = Utils.NZDateTime(drEquip["OfficeClose"]);
					equipment.Make = drEquip["Make"].ToString();
					equipment.Model = drEquip["Model"].ToString();
					equipment.Remarks = drEquip["Remarks"].ToString();
					equipment.SerialNumber = drEquip["SerialNumber"].ToString();
					equipment.Description = drEquip["Description"].ToString();

					foreach(DataRow drCall in drEquip.GetChildRows(relEquipCalls))
					{
						ArrayList codeIDs = new ArrayList();
						ArrayList repairIDs = new ArrayList();
						ArrayList materials = new ArrayList();
						CallHistory call = new CallHistory();
						call.CallDate = (DateTime)drCall["CallDate"];
						call.CallID = (int)drCall["CallID"];
						call.CallTypeID = (int)drCall["CallTypeID"];
						call.Description = drCall["Description"].ToString();
						call.EquipmentID = (int)drCall["EquipmentID"];
						call.Technician = drCall["Technician"].ToString();

						foreach(DataRow drCode in drCall.GetChildRows(relCallCodes))
						{
							codeIDs.Add((int)drCode["ProblemCodeID"]);
						}
						call.ProblemCodes = (int[])codeIDs.ToArray(typeof(int));

						foreach(DataRow drRepair in drCall.GetChildRows(relCallRepairs))
						{
							repairIDs.Add((int)drRepair["RepairCodeID"]);
						}
						// Problem and repair code arrays are built per call here exactly as in the
						// other loaders, so a call with no matching rows still gets empty arrays.
						call.RepairCodes = (int[])repairIDs.ToArray(typeof(int));

						foreach(DataRow drMaterial in drCall.GetChildRows(relCallMaterials))
						{
							MaterialUsed used = new MaterialUsed();
							used.ItemID = (int)drMaterial["PartID"];
							used.Item = (string)drMaterial["PartNumber"];
							used.Quantity = Convert.ToDouble(drMaterial["Quantity"]);
							used.SerialNumber = drMaterial["SerialNumber"].ToString();
							materials.Add(used);
						}
						call.Materials = (MaterialUsed[])materials.ToArray(typeof(MaterialUsed));

						calls.Add(call);
					}

					equipment.CallHistoryList = (CallHistory[])calls.ToArray(typeof(CallHistory));

					List.Add(equipment);
				}
			}
			Connection.CloseResults(rsData);
		}
		/// <summary>
		/// This load checks CustomerID instead of TechnicianID. A value below 1 throws before the
		/// procedure runs.
		/// </summary>
		public void LoadList(int CustomerID, out ArrayList List)
		{
			List = new ArrayList();
			if(CustomerID < 1)
				throw new ApplicationException(Strings.NO_CUSTOMER_ID_SET);

			Command cmd = new Command();
			cmd.SetProcedure("RT_EquipmentForCustomerSelect");
			// equipment.CustomerID below is read from each returned row, not copied from this
			// argument, so it reflects what the procedure returns.
			cmd.AddID("@CustomerID", CustomerID);
			Results rsData;
			if(Connection.ExecuteCommandWithRs(cmd, out rsData))
			{
				DataSet dsData = rsData._InternalRs;

				// These lines are laid out differently but add the same four relations, in the
				// same order, as the other loaders.
				DataRelation relEquipCalls = dsData.Relations.Add(dsData.Tables[(int)Table.Equipment].Columns["EquipmentID"], 
					dsData.Tables[(int)Table.Call].Columns["EquipmentID"]);
				DataRelation relCallCodes = dsData.Relations.Add(dsData.Tables[(int)Table.Call].Columns["CallID"], 
					dsData.Tables[(int)Table.ProblemCode].Columns["CallID"]);
				DataRelation relCallRepairs = dsData.Relations.Add(dsData.Tables[(int)Table.Call].Columns["CallID"], 
					dsData.Tables[(int)Table.RepairCode].Columns["CallID"]);
				DataRelation relCallMaterials = dsData.Relations.Add(dsData.Tables[(int)Table.Call].Columns["CallID"], 
					dsData.Tables[(int)Table.Material].Columns["CallID"]);

				foreach(DataRow drEquip in dsData.Tables[(int)Table.Equipment].Rows)
				{
					ArrayList calls = new ArrayList();
					Equipment equipment = new Equipment();
					equipment.EquipmentID = (int)drEquip["EquipmentID"];
					equipment.EquipmentNumber = drEquip["EquipmentNumber"].ToString();
					equipment.CustomerID = (int)drEquip["CustomerID"];
					equipment.Location = drEquip["Location"].ToString();
					equipment.OfficeOpen = Utils.NZDateTime(drEquip["OfficeOpen"]);
					equipment.OfficeClose = Utils.NZDateTime(drEquip["OfficeClose"]);
					equipment.Make = drEquip["Make"].ToString();
					equipment.Model = drEquip["Model"].ToString();
					equipment.Remarks = drEquip["Remarks"].ToString();
					equipment.SerialNumber = drEquip["SerialNumber"].ToString();
					equipment.Description = drEquip["Description"].ToString();

					foreach(DataRow drCall in drEquip.GetChildRows(relEquipCalls))
					{
						ArrayList codeIDs = new ArrayList();
						ArrayList repairIDs = new ArrayList();
						ArrayList materials = new ArrayList();
						CallHistory call = new CallHistory();
						call.CallDate = (DateTime)drCall["CallDate"];
						call.CallID = (int)drCall["CallID"];
						call.CallTypeID = (int)drCall["CallTypeID"];
						call.Description = drCall["Description"].ToString();
						call.EquipmentID = (int)drCall["EquipmentID"];
						call.Technician = drCall["Technician"].ToString();

						foreach(DataRow drCode in drCall.GetChildRows(relCallCodes))
						{
							codeIDs.Add((int)drCode["ProblemCodeID"]);
						}
						call.ProblemCodes = (int[])codeIDs.ToArray(typeof(int));

						foreach(DataRow drRepair in drCall.GetChildRows(relCallRepairs))
						{
							repairIDs.Add((int)drRepair["RepairCodeID"]);
						}
						call.RepairCodes = (int[])repairIDs.ToArray(typeof(int));

						foreach(DataRow drMaterial in drCall.GetChildRows(relCallMaterials))
						{
							MaterialUsed used = new MaterialUsed();
							used.ItemID = (int)drMaterial["PartID"];
							used.Item = (string)drMaterial["PartNumber"];
							used.Quantity = Convert.ToDouble(drMaterial["Quantity"]);
							used.SerialNumber = drMaterial["SerialNumber"].ToString();
							materials.Add(used);
						}
						call.Materials = (MaterialUsed[])materials.ToArray(typeof(MaterialUsed));

						calls.Add(call);
					}

					equipment.CallHistoryList = (CallHistory[])calls.ToArray(typeof(CallHistory));

					List.Add(equipment);
				}
			}
			Connection.CloseResults(rsData);
		}

		public override void Load(int ID)
		{
			throw new NotImplementedException();
		}

		public override void Save()
		{
			throw new NotImplementedException();
		}
	}
}
