/*
 * Runs one of five stored procedures and maps each row of the first result table to an
 * EquipmentMeter, appending it to an out ArrayList. Each loader builds a Command, executes it
 * through Connection, reads only Tables[0] and then calls Connection.CloseResults. The mapping
 * code is the same in all five, so a column change has to be made in each. None of these loaders
 * check an ID before the call.
 */
using System;
using System.Collections;
using System.Data;

using DG.DB;
using prirorel.RemoteTechObj;

namespace prirorel.SynchObjects
{
	/// <summary>
	/// Loads meter definitions and last readings as flat EquipmentMeter rows, taken only from the
	/// first result table. The loaders differ only in the procedure called and its parameters.
	/// </summary>
	public class Synch_EquipmentMeter : DataAccess
	{
		public EquipmentMeter MeterData;
		public int EquipmentID;
		public string UserID;

		public void LoadCallCustomerMeters(string sCalls, out ArrayList List)
		{
			List = new ArrayList();
			Command cmd = new Command();
			cmd.SetProcedure("RT_CallsCustomerMeterListSelect");
			// sCalls is passed as one string and is not split or checked here.
			cmd.AddString("@Calls", sCalls);
			Results rsData;
			if(Connection.ExecuteCommandWithRs(cmd, out rsData))
			{
				// Only Tables[0] is read and further tables are ignored. A result with no tables
				// makes the indexer throw IndexOutOfRangeException.
				foreach(DataRow dr in rsData._InternalRs.Tables[0].Rows)
				{
					EquipmentMeter meter = new EquipmentMeter();
					// Each direct cast needs the exact column type and a non-NULL value; a NULL in
					// any of these columns throws and ends the load.
					meter.EquipmentID = (int) dr["EquipmentID"];
					meter.MeterID = (int) dr["MeterID"];
					// MeterDescription uses a string cast rather than ToString, so unlike the
					// equipment text fields, a NULL description throws instead of becoming empty.
					meter.MeterDescription = (string) dr["MeterDescription"];
					meter.MeterTypeID = (int) dr["MeterTypeID"];
					// LastMeterActual and LastMeterDisplay are kept as separate values. Any
					// relation between them is left to the procedure and to MeterDigits.
					meter.LastMeterActual = Convert.ToDouble(dr["LastMeterActual"]);
					meter.LastMeterDisplay = Convert.ToDouble(dr["LastMeterDisplay"]);
					meter.LastMeterDate = (DateTime) dr["LastMeterDate"];
					meter.SanityActual = Convert.ToDouble(dr["SanityActual"]);
					meter.SequentialMeter = (bool) dr["SequentialMeter"];
					meter.MeterDigits = (int) dr["MeterDigits"];
					meter.RequireMeterOnServiceCalls = (bool)dr["RequireMeterOnServiceCalls"];
					List.Add(meter);
				}
			}
			// The result set is closed here even when the command reports failure, but not when a
			// cast in the loop above throws.
			Connection.CloseResults(rsData);
		}
		public void LoadList(string sCalls, out ArrayList List)
		{
			List = new ArrayList();
			Command cmd = new Command();
			// The mapping here is the same as in LoadCallCustomerMeters; only the procedure name
			// differs.
			cmd.SetProcedure("RT_CallsMeterListSelect");
			cmd.AddString("@Calls", sCalls);
			Results rsData;
			if(Connection.ExecuteCommandWithRs(cmd, out rsData))
			{
				foreach(DataRow dr in rsData._InternalRs.Tables[0].Rows)
				{
					EquipmentMeter meter = new EquipmentMeter();
					meter.EquipmentID = (int) dr["EquipmentID"];
					meter.MeterID = (int) dr["MeterID"];
					meter.MeterDescription = (string) dr["MeterDescription"];
					meter.MeterTypeID = (int) dr["MeterTypeID"];
					meter.LastMeterActual = Convert.ToDouble(dr["LastMeterActual"]);
					meter.LastMeterDisplay = Convert.ToDouble(dr["LastMeterDisplay"]);
					meter.LastMeterDate = (DateTime) dr["LastMeterDate"];
					meter.SanityActual = Convert.ToDouble(dr["SanityActual"]);
					meter.SequentialMeter = (bool) dr["SequentialMeter"];
					meter.MeterDigits = (int) dr["MeterDigits"];
					meter.RequireMeterOnServiceCalls = (bool)dr["RequireMeterOnServiceCalls"];
					List.Add(meter);
				}
			}
			Connection.CloseResults(rsData);
		}
		public void LoadList(int CustomerID, out ArrayList List)
		{
			List = new ArrayList();
			Command cmd = new Command();
			cmd.SetProcedure("RT_CustomerMeterListSelect");
			// CustomerID is sent without the below-1 check that the customer load in
			// Synch_Equipment makes, so 0 or a negative ID reaches the procedure.
			cmd.AddID("@CustomerID", CustomerID);
			Results rsData;
			if(Connection.ExecuteCommandWithRs(cmd, out rsData))
			{
				foreach(DataRow dr in rsData._InternalRs.Tables[0].Rows)
				{
					EquipmentMeter meter = new EquipmentMeter();
					meter.EquipmentID = (int) dr["EquipmentID"];
					meter.MeterID = (int) dr["MeterID"];
					meter.MeterDescription = (string) dr["MeterDescription"];
					meter.MeterTypeID = (int) dr["MeterTypeID"];
					meter.LastMeterActual = Convert.ToDouble(dr["LastMeterActual"]);
					meter.LastMeterDisplay = Convert.ToDouble(dr["LastMeterDisplay"]);
					meter.LastMeterDate = (DateTime) dr["LastMeterDate"];
					meter.SanityActual = Convert.ToDouble(dr["SanityActual"]);
					meter.SequentialMeter = (bool) dr["SequentialMeter"];
					meter.MeterDigits = (int) dr["MeterDigits"];
					meter.RequireMeterOnServiceCalls = (bool)dr["RequireMeterOnServiceCalls"];
					List.Add(meter);
				}
			}
			Connection.CloseResults(rsData);
		}
		/// <summary>
		/// Unlike the equipment sync, this method does not check TechnicianID, so a value of 0 or
		/// less is sent to the procedure as is.
		/// </summary>
		public void LoadList(DateTime dtLastCallSync, string sCustomerIDs, out ArrayList List)
		{
			List = new ArrayList();

			Command cmd = new Command();
			cmd.SetProcedure("RT_NewEquipmentMeterListSelect");
			cmd.AddID("@vi_TechnicianID", TechnicianID);
			cmd.AddDateTime("@vd_LastSync", dtLastCallSync);
			// The three parameters use the same names as the equipment sync, so the two procedures
			// are called with matching arguments when a caller passes the same values.
			cmd.AddString("@vs_CustomerIDs", sCustomerIDs);

			Results rsData;
			if(Connection.ExecuteCommandWithRs(cmd, out rsData))
			{
				foreach(DataRow dr in rsData._InternalRs.Tables[0].Rows)
				{
					EquipmentMeter meter = new EquipmentMeter();
					meter.EquipmentID = (int) dr["EquipmentID"];
					meter.MeterID = (int) dr["MeterID"];
					meter.MeterDescription = (string) dr["MeterDescription"];
					meter.MeterTypeID = (int) dr["MeterTypeID"];
					meter.LastMeterActual = Convert.ToDouble(dr["LastMeterActual"]);
					meter.LastMeterDisplay = Convert.ToDouble(dr["LastMeterDisplay"]);
					meter.LastMeterDate = (DateTime) dr["LastMeterDate"];
					meter.SanityActual = Convert.ToDouble(dr["SanityActual"]);
					meter.SequentialMeter = (bool) dr["SequentialMeter"];
					meter.MeterDigits = (int) dr["MeterDigits"];
					meter.RequireMeterOnServiceCalls = (bool)dr["RequireMeterOnServiceCalls"];
					List.Add(meter);
				}
			}
			Connection.CloseResults(rsData);
		}
		/// <summary>
		/// Loads meters for the current technician. TechnicianID is not validated here either.
		/// </summary>
		public override void LoadList(out ArrayList List)
		{
			List = new ArrayList();
			Command cmd = new Command();
			cmd.SetProcedure("RT_EquipmentMeterListSelect");
			cmd.AddID("@TechnicianID", TechnicianID);
			Results rsData;
			if(Connection.ExecuteCommandWithRs(cmd, out rsData))
			{
				foreach(DataRow dr in rsData._InternalRs.Tables[0].Rows)
				{
					EquipmentMeter meter = new EquipmentMeter();
					meter.EquipmentID = (int) dr["EquipmentID"];
					meter.MeterID = (int) dr["MeterID"];
					meter.MeterDescription = (string) dr["MeterDescription"];
					meter.MeterTypeID = (int) dr["MeterTypeID"];
					meter.LastMeterActual = Convert.ToDouble(dr["LastMeterActual"]);
					meter.LastMeterDisplay = Convert.ToDouble(dr["LastMeterDisplay"]);
					meter.LastMeterDate = (DateTime) dr["LastMeterDate"];
					meter.SanityActual = Convert.ToDouble(dr["SanityActual"]);
					meter.SequentialMeter = (bool) dr["SequentialMeter"];
					meter.MeterDigits = (int) dr["MeterDigits"];
					meter.RequireMeterOnServiceCalls = (bool)dr["RequireMeterOnServiceCalls"];
					List.Add(meter);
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
