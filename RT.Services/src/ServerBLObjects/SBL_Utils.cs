/*
 * Reads and writes a field-service SQL database for server callers. It covers technician status
 * and bins, number/ID translation, pick lists, change orders with equipment-move details, entity
 * notes with history and per-user note types, email, PDF summaries and attachment records. Almost
 * every method builds SQL text or a stored-procedure Command, runs it through the static
 * Connection, reads the Results row by row and closes them; the shared state is the database, the
 * Globals.Configuration options and the Globals.Environment user and agent. LoadNoteTypes is the
 * visibility filter for the note detail methods, and GetEntityTable supplies the prefix they
 * append Notes, NoteDetails or s to. GetSummaryPdf turns a procedure result into a PDF stream
 * through XSLT and Fonet, which SendServiceCallSummary mails with SendEmailMessage.
 * GetLinkedAttachments, AddAttachment and GetAttachment derive file paths from the same
 * name-plus-DBFileID pattern.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data;
using System.Data.SqlTypes;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Xsl;
using RT.Localization;
using prirorel.RemoteTechObj;
using prirorel.SynchObjects;
using DG.Common.Utils.Encryption;
using DG.DB;
using DG.DB.Utils;
using DG.Exceptions;
using Fonet;
using Globals;

namespace prirorel.ServerBLObjects
{
	public class SBL_Utils
	{
		/// <summary>
		/// Loads a technician and their current dispatch state from RT_GetTechStatus. The dispatch
		/// fields are NZ reads, so they may be empty when the technician is not dispatched. Any
		/// failure is wrapped with a load-failure message.
		/// </summary>
		public static Technician getTechStatus(int iTechnicianID)
		{
			Technician newTechnician;
			Results results = null;
			try
			{
				Command cmd = new Command();
				cmd.SetProcedure("RT_GetTechStatus");
				
				cmd.AddInt("@TechnicianID", iTechnicianID);
				
				// The fields below are read from the first row the procedure returns. Any
				// exception there or from the procedure call becomes the load-failure
				// ApplicationException in the catch, with the original kept as its inner
				// exception.
				Connection.ExecuteCommandWithRs(cmd, out results);
				
				newTechnician = new Technician();
				newTechnician.ID = results.FieldValueInt("ID");
				newTechnician.Number = results.FieldValueString("Number");
				newTechnician.Name = results.FieldValueString("Name");
				newTechnician.Phone = results.FieldValueString("Phone");				

				newTechnician.DispatchedCallID = results.NZFieldValueInt("DispatchedCallID");				
				newTechnician.DispatchedLaborID = results.NZFieldValueInt("DispatchedLaborID");
				newTechnician.DispatchedCallNumber = results.NZFieldValueString("DispatchedCallNumber");
				newTechnician.Dispatched = results.NZFieldValueBool("Dispatched");
				newTechnician.Arrived = results.NZFieldValueBool("Arrived");
				newTechnician.Departed = results.NZFieldValueBool("Departed");
				newTechnician.DispatchDate = results.NZFieldValueDateTime("DispatchDate");
				newTechnician.ArrivalDate = results.NZFieldValueDateTime("ArrivalDate");
				newTechnician.DepartureDate = results.NZFieldValueDateTime("DepartureDate");
				
				return newTechnician;
			}
			catch (Exception eX)
			{
				throw new ApplicationException(Strings.COULD_NOT_LOAD_TECHNICIAN_INFORMATION, eX);
			}
			finally
			{
				// results starts as null so this finally block can still run when
				// ExecuteCommandWithRs throws before assigning it.
				Connection.CloseResults(results);
			}
		}


        /// <summary>
        /// Returns warehouse and bin pairs for a technician, each pair once because of DISTINCT.
        /// With iCallID 0 the function's rows are used unfiltered; with a call ID the extra LEFT
        /// JOIN below removes the bins the function gives for no call. For example, if the function
        /// gives bins 1 and 2 for no call and bins 1, 2 and 5 for call 40, getTechBins(t, 40)
        /// returns only bin 5. Exceptions are not caught; they reach the caller after the finally
        /// block closes the results.
        /// </summary>
        public static List<BinInfo> getTechBins(int iTechID, int iCallID = 0)
        {
            List<BinInfo> binList = new List<BinInfo>();
            Results binRs = null;

            try
            {
                SQLString binSql = new SQLString();
                binSql.Append(@"
SELECT DISTINCT w.WarehouseID, w.Warehouse, b.BinID, b.Bin
FROM ICWarehouses w
    INNER JOIN ICBins b ON w.WarehouseID = b.WarehouseID
    INNER JOIN fnRT_GetTechBins([@TechnicianID], [@CallID]) bins ON b.BinID = bins.BinID");

                // When a call is given, bins that the function also returns for no call are
                // excluded, leaving only the bins specific to that call.
                if (iCallID != 0)
                {
                    binSql.Append(@"
    LEFT JOIN fnRT_GetTechBins([@TechnicianID], [@IDNull]) defaultBins ON b.BinID = defaultBins.BinID
WHERE defaultBins.BinID IS NULL");
                    // @IDNull passes a literal 0 to the function for the "no call" set.
                    binSql.addInt("@IDNull", 0);
                }
                binSql.addZNInt("@TechnicianID", iTechID);
                binSql.addZNInt("@CallID", iCallID);

                // When ExecuteSQLStringWithRs returns false no rows are read and binList stays
                // empty; either way a list, never null, is returned.
                if (Connection.ExecuteSQLStringWithRs(binSql, out binRs))
                {
                    while (binRs.HasMoreRecords())
                    {
                        BinInfo bi = new BinInfo();
                        bi.WarehouseID = binRs.FieldValueInt("WarehouseID");
                        bi.Warehouse = binRs.FieldValueString("Warehouse");
                        bi.BinID = binRs.FieldValueInt("BinID");
                        bi.Bin = binRs.FieldValueString("Bin");
                        binList.Add(bi);
                        binRs.MoveNext();
                    }
                }
            }
            finally
            {
                Connection.CloseResults(binRs);
            }
            return binList;
        }

		/// <summary>
		/// Uses the technician ID as the AgentID in SHAgents and returns its IsManager flag through
		/// the NZ bool getter, so no result set is opened here.
		/// </summary>
		public static bool getTechManagerStatus(int iTechnicianID)
		{
			SQLString managerStatus = new SQLString();
			managerStatus.Append("SELECT IsManager FROM SHAgents WHERE AgentID=[@TechnicianID]");
			managerStatus.addInt("@TechnicianID", iTechnicianID);
			return Connection.GetSingleDBValueNZBool(managerStatus.getSQLString());
		}

		/// <summary>
		/// Uses the technician ID as the EmployeeID in PREmployees, the same ID that
		/// getTechManagerStatus treats as an AgentID, and returns that employee's DeptID through
		/// the NZ int getter.
		/// </summary>
		public static int getTechDept(int iTechnicianID)
		{
			SQLString Dept = new SQLString();
			Dept.Append("SELECT DeptID FROM PREmployees WHERE EmployeeID=[@TechnicianID]");
			Dept.addInt("@TechnicianID", iTechnicianID);	
			return Connection.GetSingleDBValueNZInt(Dept.getSQLString());
		}

		/// <summary>
		/// A technician with several dispatch rows gets whichever row the query returns first,
		/// since no ORDER BY is given. The LEFT JOIN keeps a dispatch row even when its CallID has
		/// no SCCalls row; the CallNumber column is then NULL.
		/// </summary>
		public static string getTechDispatchedCallNumber(int iTechnicianID)
		{
			string CallNumber = "";
			SQLString DisCall = new SQLString();
			// This instance is replaced through the out parameter of ExecuteSQLStringWithRs below.
			Results rs = new Results();
			DisCall.Append("SELECT c.CallNumber FROM SCDispatches d LEFT JOIN SCCalls c ON d.CallID = c.CallID WHERE d.TechnicianID=[@TechnicianID]");
			DisCall.addInt("@TechnicianID", iTechnicianID);
			
			Connection.ExecuteSQLStringWithRs(DisCall, out rs);
			// Only the first dispatch row's call number is returned, and an empty string when
			// there is none.
			if(rs.RecordCount() > 0 )
			{
				CallNumber = rs.FieldValueString(0);
			}

			return CallNumber;
		}

		/// <summary>
		/// Builds one SQL batch of three SELECT statements that differ only in the
		/// SendInvoiceToTech status, and hands back the DataSet behind the Results. RequestMethod
		/// maps InvoiceMethod 2 to 'Email', 3 to 'Fax' and every other value to an empty string; a
		/// NULL from the LEFT JOIN to SCWorkOrders also gives an empty string.
		/// </summary>
		public static void getTechInvoiceRequests (int iTechnicianID, out DataSet RequestList)
		{			
			SQLString sqlRequestList = new SQLString();
			Results results = new Results();			

            // sqlCondition ends with "SendInvoiceToTech = ", so each Append only supplies the
            // status placeholder. The three-day window is measured from the database server's
            // GETDATE(): run at noon, it keeps calls updated after noon three days earlier.
            string sqlCondition = "SELECT c.CallID, c.CallNumber, e.EquipmentNumber, cust.CustomerName, CASE WHEN wo.InvoiceMethod = 2 THEN 'Email' ELSE CASE WHEN wo.InvoiceMethod = 3 THEN 'Fax' ELSE '' END END [RequestMethod], wo.InvoiceTo "
                + " FROM SCCalls c "
                + " LEFT JOIN SCEquipments e ON c.EquipmentID = e.EquipmentID "
                + " LEFT JOIN ARCustomers cust ON c.CustomerID = cust.CustomerID "
                + " LEFT JOIN SCWorkOrders wo ON c.WorkOrderID = wo.WorkOrderID "
                + " WHERE c.LastUpdate > DATEADD(dd, -3, GETDATE()) AND c.TechnicianID = [@TechnicianID] AND c.SendInvoiceToTech = ";
            // The same query is appended three times, once per status, giving pending, failed and
            // success requests in that order. Each is limited to calls updated in the last three
            // days.
            sqlRequestList.Append(sqlCondition + " [@PendingCode] ");
            sqlRequestList.Append(sqlCondition + " [@FailedCode] ");
            sqlRequestList.Append(sqlCondition + " [@SuccessCode] ");

			// @TechnicianID appears in all three SELECT statements and is filled by this one call,
			// so every occurrence of a placeholder name takes the same value. The status codes are
			// the InvoiceRequestStatus enum values cast to int.
			sqlRequestList.addInt("@TechnicianID", iTechnicianID);
			sqlRequestList.addInt("@PendingCode", (int) Constants.InvoiceRequestStatus.Pending);
			sqlRequestList.addInt("@FailedCode", (int) Constants.InvoiceRequestStatus.Failed);
			sqlRequestList.addInt("@SuccessCode", (int) Constants.InvoiceRequestStatus.Successful);

			Connection.ExecuteSQLStringWithRs(sqlRequestList, out results);

			// The caller receives the underlying DataSet holding these results.
			RequestList = results._InternalRs;
		}

		/// <summary>
		/// Each public ID/number wrapper passes, in order, the entity label used in error text, the
		/// table, the ID column and the code column. Number-to-ID lookups go through the overload
		/// that keeps only Active rows, while ID-to-number lookups have no Active filter.
		/// </summary>
		public static int getEquipmentIDFromNumber(string sEquipmentNumber)
		{
			return getIDFromNumber("Equipment","SCEquipments","EquipmentID","EquipmentNumber",sEquipmentNumber);
		}

		public static string getEquipmentNumberFromID(int iEquipmentID) 
		{
			return getNumberFromID("Equipment","SCEquipments","EquipmentID","EquipmentNumber",iEquipmentID);
		}

		public static int getCustomerIDFromNumber(string sCustomerNumber)
		{
			return getIDFromNumber("Customer","ARCustomers","CustomerID","CustomerNumber",sCustomerNumber);
		}

		public static string getCustomerNumberFromID(int iCustomerID)
		{
			return getNumberFromID("Customer","ARCustomers","CustomerID","CustomerNumber",iCustomerID);
		}

		public static string getCallNumberFromID(int iCallID)
		{
			return getNumberFromID("Call","SCCalls","CallID","CallNumber",iCallID);
		}

		/// <summary>
		/// The Model column is both the looked-up column and the return value, so this returns the
		/// model's text from ICModels for the ID.
		/// </summary>
		public static string getModelFromID(int iModelID)
		{
			return getNumberFromID("Model","ICModels","ModelID","Model",iModelID);
		}

		/// <summary>
		/// Used by the public wrappers; it always asks for active rows only by passing true.
		/// </summary>
		private static int getIDFromNumber(string EntityName, string EntityTable, string EntityID, string EntityCode, string EntityCodeValue)
		{
			return getIDFromNumber(EntityName, EntityTable, EntityID, EntityCode, EntityCodeValue, true);
		}

		/// <summary>
		/// Builds SELECT &lt;ID column&gt; FROM &lt;table&gt; WHERE &lt;code column&gt; LIKE
		/// &lt;value&gt; and returns the single int it yields. For example,
		/// getCustomerIDFromNumber("C100") reads CustomerID from ARCustomers where CustomerNumber
		/// LIKE C100 and Active = 1. An inactive or missing customer gives 0 and then the "not
		/// identified" error naming Customer, C100 and CustomerNumber. A null code throws
		/// NullReferenceException at the Length check instead of the ApplicationException.
		/// </summary>
		private static int getIDFromNumber(string EntityName, string EntityTable, string EntityID, string EntityCode, string EntityCodeValue, bool bActiveOnly)
		{
			int iID = 0;

			// An empty code fails at once. The value is used with LIKE, so "%" and "_" inside it
			// act as wildcards.
			if (EntityCodeValue.Length <= 0)
			{
				throw new ApplicationException(string.Format(Strings.ENTITYNAME_NOT_SPECIFIED_IT_MUST_BE_SPECIFIED_BY_SUPPLYING_THE_CODE_VALUE,EntityName));
			}

			SQLString sqlEntity = new SQLString();
			sqlEntity.Append("SELECT [@EntityID] FROM [@EntityTable] WHERE [@EntityCode] LIKE [@EntityCodeValue]");
			// Only active rows match unless the caller passes false.
			if (bActiveOnly) 
			{
				sqlEntity.Append(" AND Active = 1 ");
			}
			// Table and column names use addPreparedString, which puts the text into the SQL as is
			// (the same helper carries GETDATE() elsewhere). The code value goes through addString
			// like other string data.
			sqlEntity.addPreparedString("@EntityID", EntityID);
			sqlEntity.addPreparedString("@EntityTable", EntityTable);
			sqlEntity.addPreparedString("@EntityCode", EntityCode);
			sqlEntity.addString("@EntityCodeValue", EntityCodeValue);

			// Any lookup error is folded into 0, which then raises the same "not identified" error
			// as a missing row.
			try
			{
				iID = Connection.GetSingleDBValueInt(sqlEntity.getSQLString());
			}
			catch
			{
				iID = 0;
			}

			if (iID <= 0)
			{
				throw new ApplicationException(string.Format(Strings.ENTITYNAME_NOT_IDENTIFIED_INVALID_CODE_ENTITYCODEVALUE_SPECIFIED_FOR_ENTITYCODE,EntityName,EntityCodeValue,EntityCode));
			}

			return iID;	
		}

		/// <summary>
		/// Mirrors getIDFromNumber: selects the code column for an exact ID match with no Active
		/// filter, so inactive rows still resolve. For example, getCallNumberFromID(55) reads
		/// CallNumber from SCCalls where CallID = 55. It throws the "not identified" error naming
		/// Call, 55 and CallID when no row or an empty number comes back.
		/// </summary>
		private static string getNumberFromID(string EntityName, string EntityTable, string EntityID, string EntityCode, int EntityIDValue)
		{
			string sCode = "";

			// IDs of zero or below are rejected before querying.
			if (EntityIDValue <= 0)
			{
				throw new ApplicationException(string.Format(Strings.ENTITYNAME_NOT_SPECIFIED_IT_MUST_BE_SPECIFIED_BY_SUPPLYING_THE_ID_VALUE,EntityName));
			}

			SQLString sqlEntity = new SQLString();
			sqlEntity.Append("SELECT [@EntityCode] FROM [@EntityTable] WHERE [@EntityID] = [@EntityIDValue]");
			sqlEntity.addPreparedString("@EntityCode", EntityCode);
			sqlEntity.addPreparedString("@EntityTable", EntityTable);
			sqlEntity.addPreparedString("@EntityID", EntityID);
			sqlEntity.addInt("@EntityIDValue", EntityIDValue);
    
			try
			{
				sCode = Connection.GetSingleDBValueString(sqlEntity.getSQLString());
			}
			catch
			{
				// Any query error is folded into an empty string, so a failing lookup and a
				// missing row end in the same error below.
				sCode = "";
			}

			// An empty code is treated the same as a missing row.
			if (sCode.Length <= 0)
			{
				throw new ApplicationException(string.Format(Strings.ENTITYNAME_NOT_IDENTIFIED_INVALID_ID_ENTITYIDVALUE_SPECIFIED_FOR_ENTITYID,EntityName,EntityIDValue, EntityID));
			}

			return sCode;
		}

        /// <summary>
        /// Runs RT_GetIncompleteHoldID for one incomplete code and returns the OnHoldCodeID of the
        /// first returned row. The unboxing cast needs that column to hold a non-null int.
        /// </summary>
        public static int getHoldCodeFromIncompleteCode(int IncompleteCodeID) 
		{
            const string RT_GetIncompleteHoldID = "RT_GetIncompleteHoldID";

            Command cmd = new Command();
            cmd.SetProcedure(RT_GetIncompleteHoldID);
			cmd.AddID("@IncompleteCodeID", IncompleteCodeID);

			Results rs;

			// 0 means no hold code was returned for this incomplete code.
			if (Connection.ExecuteCommandWithRs(cmd, out rs))
			{
                return (int)rs.FieldValue("OnHoldCodeID");
			}
			else 
			{
			    return 0;
			}
		}

		/// <summary>
		/// Fills Problems with the Rows list of a Synch_UtilityTable loaded from SCCallTypes or
		/// TechCallTypes. The Enabled option is read twice: "0" picks SCCallTypes, "1" picks
		/// TechCallTypes and trims it, and any other value picks TechCallTypes without trimming.
		/// The out parameter receives the table's own Rows ArrayList, whose entries are
		/// UtilityTableEntry objects.
		/// </summary>
		public static void LoadCallTypeList(out ArrayList Problems)
		{
            Synch_UtilityTable CallTypeTable = new Synch_UtilityTable();

            // With the software agent disabled the full call type table is used. When it is
            // enabled, TechCallTypes is loaded and then trimmed to the configured list.
            if (Globals.Configuration.GetOption(Globals.Constants.RTFeatures.LCOverrides_CallTypes, "Enabled") == "0")
            {
                CallTypeTable.TableName = "SCCallTypes";
            }
            else
            {
                CallTypeTable.TableName = "TechCallTypes";
            }

            // The minimum sync date makes Load return every row rather than only recent changes.
            CallTypeTable.LastSyncDate = SqlDateTime.MinValue.Value;
			CallTypeTable.Load(0);

            if (Globals.Configuration.GetOption(Globals.Constants.RTFeatures.LCOverrides_CallTypes, "Enabled") == "1")
            {
                List<string> availableTypes = new List<string>();
                // AvailableTypes is a comma-separated list of IDs, matched against each row's ID
                // as text.
                availableTypes.AddRange(Globals.Configuration.GetOption(Globals.Constants.RTFeatures.LCOverrides_CallTypes, "AvailableTypes")
                    .Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries));
                // Iterates backwards so that RemoveAt does not shift rows that have not yet been
                // checked.
                for (int idx = (CallTypeTable.Rows.Count - 1); idx >= 0; idx--)
                {
                    // Matching is exact string comparison without trimming. With AvailableTypes
                    // "3,7,12" rows 3, 7 and 12 stay, while "3, 7" keeps 3 but drops 7 because
                    // that entry is " 7". An empty AvailableTypes value leaves no entries, so
                    // every row is removed.
                    if (!availableTypes.Contains(((UtilityTableEntry)CallTypeTable.Rows[idx]).ID.ToString()))
                    {
                        CallTypeTable.Rows.RemoveAt(idx);
                    }
                }
            }
			
			Problems = CallTypeTable.Rows;

		}

		/// <summary>
		/// Loads every change order type from SHChangeOrderTypes with the same minimum-date full
		/// load as LoadCallTypeList but without any option filtering, and returns the table's Rows
		/// list.
		/// </summary>
		public static void LoadChangeOrderTypeList(out ArrayList ChangeOrderTypes)
		{
			Synch_UtilityTable ChangeOrderTypeTable = new Synch_UtilityTable();
			ChangeOrderTypeTable.TableName = "SHChangeOrderTypes";
			ChangeOrderTypeTable.LastSyncDate = SqlDateTime.MinValue.Value;
			ChangeOrderTypeTable.Load(0);

			ChangeOrderTypes = ChangeOrderTypeTable.Rows;
		}

		/// <summary>
		/// Same full load for SHChangeOrderStatuses; the caller receives the utility table's Rows
		/// list directly.
		/// </summary>
		public static void LoadChangeOrderStatusList(out ArrayList ChangeOrderStatuses)
		{
			Synch_UtilityTable ChangeOrderStatusTable = new Synch_UtilityTable();
			ChangeOrderStatusTable.TableName = "SHChangeOrderStatuses";
			ChangeOrderStatusTable.LastSyncDate = SqlDateTime.MinValue.Value;
			ChangeOrderStatusTable.Load(0);

			ChangeOrderStatuses = ChangeOrderStatusTable.Rows;
		}

		public static string getCallTypeFromID(int iCallTypeID)
		{
			// ID 0 has no row to look up and maps to the fixed call type constant.
			if (iCallTypeID == 0)
			{
				return Constants.RTCallType;
			}
			else
			{
				// Negative IDs fall through to getNumberFromID and raise its "not specified"
				// error.
				return getNumberFromID("CallType","SCCallTypes","CallTypeID","CallType",iCallTypeID);
			}
		}

		/// <summary>
		/// Creates one SHChangeOrders row and returns its ChangeOrderID. The change order number is
		/// chosen first, outside any transaction, by drawing counter values until one is unused.
		/// Then the ID counter and the insert run inside the SHChangeOrder_RT transaction.
		/// </summary>
		public static int CreateChangeOrder(int iCustomerID, int iChangeOrderTypeID, int iChangeOrderStatusID, string sDescription, string sRemarks, List<ChangeOrderBaseDetail> details = null)
		{
			try
			{
				SQLString sqlCheckDupCO = new SQLString();
				Results rs;

				string sChangeOrderNumber = "";
				int iChangeOrderID = Basic.IDNull;

				//Guarantee a unique identifier
				bool bTryAgain = true;
				// Counters are drawn until one is not already used as a ChangeOrderNumber. This
				// runs before the transaction starts.
				while (bTryAgain)
				{
					// GetRegCounterEZ with the CO key supplies the candidate number as a string.
					// ExecuteSQLStringWithRs returning true means SELECT 1 found a row, so the
					// number is taken and the loop draws again.
					sChangeOrderNumber = Core.GetRegCounterEZ(Core.REG_SUBKEY_ENUM.ROUTETECH_SUBKEY,"CO");

					// Reset lets the same SQLString be rebuilt on each pass of the loop.
					sqlCheckDupCO.Reset();
					sqlCheckDupCO.Append("SELECT 1 FROM SHChangeOrders WHERE ChangeOrderNumber = [@ChangeOrderNumber]"); 
					sqlCheckDupCO.addString("@ChangeOrderNumber", sChangeOrderNumber);

					if (!Connection.ExecuteSQLStringWithRs(sqlCheckDupCO, out rs))
					{
						bTryAgain = false;
					}

					// The results are closed on every pass, whether or not a row was found.
					Connection.CloseResults(rs);
				}

				// Only the ID counter and the insert share the transaction. The number chosen
				// above is not reserved by it.
				Connection.BeginTrans("SHChangeOrder_RT");

				// The numeric ID comes from GetCounter inside the transaction, separately from the
				// text number above. Because the ID is supplied here, the insert runs with false,
				// unlike the note inserts that take their new ID back from ExecuteStatement with
				// true.
				iChangeOrderID = Core.GetCounter("SHChangeOrders", "ChangeOrderID");

				SQLStatement sqlInsert = new SQLStatement("SHChangeOrders");
				
				sqlInsert.addInt("ChangeOrderID",iChangeOrderID);
				sqlInsert.addString("ChangeOrderNumber", sChangeOrderNumber);
				// Date, CreateDate and LastUpdate use addPreparedString with GETDATE(), so the
				// database server's clock stamps the row rather than this process's clock.
				sqlInsert.addPreparedString("Date","GETDATE()");
				sqlInsert.addInt("ChangeOrderTypeID", iChangeOrderTypeID);
				sqlInsert.addInt("ChangeOrderStatusID", iChangeOrderStatusID);
				sqlInsert.addInt("CustomerID", iCustomerID);
				sqlInsert.addString("Description", sDescription);
				sqlInsert.addString("Remarks", sRemarks);

				// At creation both the creator and the updator are the current environment user.
				sqlInsert.addString("CreatorID", Globals.Environment.User);
				sqlInsert.addPreparedString("CreateDate", "GETDATE()" );				
				sqlInsert.addString("UpdatorID", Globals.Environment.User);
				sqlInsert.addPreparedString("LastUpdate", "GETDATE()");

				Connection.ExecuteStatement(sqlInsert,SQLStatement.StatementType.Insert,false);

				Connection.CommitTrans("SHChangeOrder_RT");

				return iChangeOrderID;
			}
			catch (Exception eX)
			{
				// ReissueException rethrows, so the return after it only satisfies the compiler.
				Connection.RollbackTrans("SHChangeOrder_RT");
				// The rollback above also runs when the failure happened in the number loop,
				// before BeginTrans was called.
				Utils.ReissueException(eX);
				return 0;
			}
		}

		/// <summary>
		/// Appends to the caller's list. Nothing is loaded for IDs of zero or below.
		/// </summary>
		public static void LoadChangeOrderEquipmentMoveDetails(int iChangeOrderID,List<COEquipmentMoveDetail> details)
		{
			if (iChangeOrderID > 0)
			{
				Results rs = null;
				SQLString sqlDetails = new SQLString();
				// The INNER JOINs return a detail only when its equipment, that equipment's item
				// and both the source and destination customers exist. The self LEFT JOIN finds
				// the partner detail on the same change order whose DetailID equals this row's
				// ConjugateLinkedDetailID, and the second LEFT JOIN adds the partner's equipment
				// number. With no partner both linked columns are NULL, which is why the NZ
				// getters read them below.
				sqlDetails.Append(@"
SELECT emd.EquipmentMoveDetailID, emd.EquipmentID, e.EquipmentNumber, i.Item, e.SerialNumber, emd.Status, emd.SrcLocationID,
    src.CustomerNumber [SrcLocationNumber], emd.SrcLocationRemarks, emd.DestLocationID, dest.CustomerNumber [DestLocationNumber],
    emd.DestLocationRemarks, linked.EquipmentID [LinkedEquipmentID], linkedEQ.EquipmentNumber [LinkedEquipmentNumber]
FROM SHCOEquipmentMoveDetails emd
    INNER JOIN SCEquipments e ON e.EquipmentID = emd.EquipmentID
    INNER JOIN ICItems i ON i.ItemID = e.ItemID
    INNER JOIN ARCustomers src ON src.CustomerID = emd.SrcLocationID
    INNER JOIN ARCustomers dest ON dest.CustomerID = emd.DestLocationID
    LEFT JOIN SHCOEquipmentMoveDetails linked ON linked.ChangeOrderID = emd.ChangeOrderID AND linked.DetailID = emd.ConjugateLinkedDetailID
    LEFT JOIN SCEquipments linkedEQ ON linkedEQ.EquipmentID = linked.EquipmentID
WHERE emd.ChangeOrderID = [@ChangeOrderID]");
				sqlDetails.addID("@ChangeOrderID", iChangeOrderID);

				if (Connection.ExecuteSQLStringWithRs(sqlDetails, out rs))
				{
					while (rs.HasMoreRecords())
					{
						COEquipmentMoveDetail detail = new COEquipmentMoveDetail();
						detail.EquipmentMoveDetailID = rs.FieldValueID("EquipmentMoveDetailID");
						detail.EquipmentID = rs.FieldValueID("EquipmentID");
						detail.EquipmentNumber = rs.FieldValueString("EquipmentNumber");
						detail.Item = rs.FieldValueString("Item");
						detail.SerialNumber = rs.FieldValueString("SerialNumber");
						detail.Status = rs.FieldValueString("Status");
						detail.SrcLocationID = rs.FieldValueID("SrcLocationID");
						detail.SrcLocationNumber = rs.FieldValueString("SrcLocationNumber");
						detail.SrcLocationRemarks = rs.NZFieldValueString("SrcLocationRemarks");
						detail.DestLocationID = rs.FieldValueID("DestLocationID");
						detail.DestLocationNumber = rs.FieldValueString("DestLocationNumber");
						detail.DestLocationRemarks = rs.NZFieldValueString("DestLocationRemarks");
						detail.LinkedEquipmentID = rs.NZFieldValueID("LinkedEquipmentID");
						detail.LinkedEquipmentNumber = rs.NZFieldValueString("LinkedEquipmentNumber");
						details.Add(detail);
						rs.MoveNext();
					}
				}

				Connection.CloseResults(rs);
			}
		}

		/// <summary>
		/// Fills the detail from its equipment number. The source location is the equipment's
		/// current location, and the detail is left unchanged when no row matches.
		/// </summary>
		public static void GetChangeOrderDetailInfoFromEquipNumber(COEquipmentMoveDetail detail)
		{
			if (!String.IsNullOrEmpty(detail.EquipmentNumber))
			{
				SQLString sqlDetail = new SQLString();
				Results rs = null;
				sqlDetail.Append(@"
SELECT e.EquipmentID, e.EquipmentNumber, i.Item, e.SerialNumber, e.LocationID [SrcLocationID], src.CustomerNumber [SrcLocationNumber], e.Location [SrcLocationRemarks]
FROM SCEquipments e
    INNER JOIN ICItems i ON i.ItemID = e.ItemID
    INNER JOIN ARCustomers src ON src.CustomerID = e.LocationID
WHERE EquipmentNumber = [@EquipmentNumber]");
				sqlDetail.addString("@EquipmentNumber", detail.EquipmentNumber);

				// Only the first matching row is copied. Destination, status and link fields are
				// not touched and keep whatever the caller set.
				if (Connection.ExecuteSQLStringWithRs(sqlDetail, out rs))
				{
					detail.EquipmentID = rs.FieldValueID("EquipmentID");
					detail.EquipmentNumber = rs.FieldValueString("EquipmentNumber");
					detail.Item = rs.FieldValueString("Item");
					detail.SerialNumber = rs.FieldValueString("SerialNumber");
					detail.SrcLocationID = rs.FieldValueID("SrcLocationID");
					detail.SrcLocationNumber = rs.FieldValueString("SrcLocationNumber");
					detail.SrcLocationRemarks = rs.NZFieldValueString("SrcLocationRemarks");
				}

				Connection.CloseResults(rs);
			}
		}

		/// <summary>
		/// Appends a Pending move detail for one piece of equipment. DetailID numbers details
		/// within one change order and is what ConjugateLinkedDetailID points at;
		/// EquipmentMoveDetailID, which Update and Remove match on, is not set by this insert. The
		/// source location and remarks are copied from the equipment's current LocationID and
		/// Location at insertion, so later equipment moves do not change them.
		/// </summary>
		public static void AddCOEquipmentMoveDetail(int iEquipID, int iDestLocationID, string sDestLocationRemarks, int iLinkedEquipID, int iChangeOrderID)
		{
			// The next DetailID is one more than the highest on this change order, so the first
			// detail gets 1.
			int iDetailID = Connection.GetSingleDBValueInt("SELECT COALESCE(MAX(DetailID),0) + 1 FROM SHCOEquipmentMoveDetails WHERE ChangeOrderID = " + iChangeOrderID);
			int iSrcLocID = Connection.GetSingleDBValueInt("SELECT LocationID FROM SCEquipments WHERE EquipmentID = " + iEquipID);
			string sSrcLocationRemarks = Connection.GetSingleDBValueNZString("SELECT Location FROM SCEquipments WHERE EquipmentID = " + iEquipID);

			int iLinkedDetailID = Basic.IDNull;
			if (iLinkedEquipID > 0)
			{
				// Link targets are matched by equipment within the same change order, and the
				// stored link is that detail's DetailID.
				iLinkedDetailID = Connection.GetSingleDBValueInt("SELECT DetailID FROM SHCOEquipmentMoveDetails WHERE ChangeOrderID = " + iChangeOrderID + " AND EquipmentID = " + iLinkedEquipID);
			}

			SQLStatement sqlInsert = new SQLStatement();

			sqlInsert.Reset("SHCOEquipmentMoveDetails");
			sqlInsert.addInt("ChangeOrderID", iChangeOrderID);
			sqlInsert.addInt("DetailID", iDetailID);
			sqlInsert.addInt("EquipmentID", iEquipID);
			sqlInsert.addString("Status", "Pending");
			sqlInsert.addInt("SrcLocationID", iSrcLocID);
			// The remarks and the link go through the ZN add helpers, while the IDs and Status use
			// the plain ones. iLinkedDetailID stays Basic.IDNull when no linked equipment ID above
			// 0 was given.
			sqlInsert.addZNString("SrcLocationRemarks", sSrcLocationRemarks);
			sqlInsert.addInt("DestLocationID", iDestLocationID);
			sqlInsert.addZNString("DestLocationRemarks", sDestLocationRemarks);
			sqlInsert.addZNInt("ConjugateLinkedDetailID", iLinkedDetailID);
			// Creator and updator are the environment user, and both dates come from GETDATE() on
			// the server.
			sqlInsert.addString("CreatorID", Globals.Environment.User);
			sqlInsert.addString("UpdatorID", Globals.Environment.User);
			sqlInsert.addPreparedString("CreateDate", "GETDATE()");
			sqlInsert.addPreparedString("LastUpdate", "GETDATE()");

			Connection.ExecuteStatement(sqlInsert, SQLStatement.StatementType.Insert, false);
		}

		/// <summary>
		/// Changes only the destination, its remarks and the link of one detail; source, status and
		/// DetailID keep their values. The WHERE clause needs both the change order ID and the
		/// detail ID to match, so a detail ID from another change order updates nothing. A linked
		/// equipment ID of 0 or below writes Basic.IDNull through addZNInt, the same value Add uses
		/// for no link.
		/// </summary>
		public static void UpdateCOEquipmentMoveDetail(int iEquipmentMoveDetailID, int iDestLocationID, string sDestLocationRemarks, int iLinkedEquipID, int iChangeOrderID)
		{
			if (iEquipmentMoveDetailID > 0)
			{
				int iLinkedDetailID = Basic.IDNull;
				if (iLinkedEquipID > 0)
				{
					// The link is resolved as in AddCOEquipmentMoveDetail, to the DetailID of the
					// linked equipment's detail on this change order.
					iLinkedDetailID = Connection.GetSingleDBValueInt("SELECT DetailID FROM SHCOEquipmentMoveDetails WHERE ChangeOrderID = " + iChangeOrderID + " AND EquipmentID = " + iLinkedEquipID);
				}

				SQLStatement sqlUpdate = new SQLStatement();

				sqlUpdate.Reset("SHCOEquipmentMoveDetails");
				sqlUpdate.addInt("DestLocationID", iDestLocationID);
				sqlUpdate.addZNString("DestLocationRemarks", sDestLocationRemarks);
				sqlUpdate.addZNInt("ConjugateLinkedDetailID", iLinkedDetailID);
				sqlUpdate.addString("UpdatorID", Globals.Environment.User);
				sqlUpdate.addPreparedString("LastUpdate", "GETDATE()");
				sqlUpdate.Where.Append("ChangeOrderID = [@ChangeOrderID] AND EquipmentMoveDetailID = [@EquipmentMoveDetailID]");
				sqlUpdate.Where.addInt("@ChangeOrderID", iChangeOrderID);
				sqlUpdate.Where.addInt("@EquipmentMoveDetailID", iEquipmentMoveDetailID);

				Connection.ExecuteStatement(sqlUpdate, SQLStatement.StatementType.Update);
			}
		}

		/// <summary>
		/// Deletes one detail matched on both IDs and does nothing when either ID is 0 or below.
		/// Other details whose ConjugateLinkedDetailID pointed at the removed row are left as they
		/// are.
		/// </summary>
		public static void RemoveCOEquipmentMoveDetail(int iChangeOrderID, int iEquipmentMoveDetailID)
		{
			if (iChangeOrderID > 0 && iEquipmentMoveDetailID > 0)
			{
				SQLStatement sqlDelete = new SQLStatement();

				sqlDelete.Reset("SHCOEquipmentMoveDetails");
				sqlDelete.Where.Append("ChangeOrderID = [@ChangeOrderID] AND EquipmentMoveDetailID = [@EquipmentMoveDetailID]");
				sqlDelete.Where.addInt("@ChangeOrderID", iChangeOrderID);
				sqlDelete.Where.addInt("@EquipmentMoveDetailID", iEquipmentMoveDetailID);
				
				Connection.ExecuteStatement(sqlDelete, SQLStatement.StatementType.Delete);
			}
		}

		/// <summary>
		/// Returns the main note text from the entity's Notes table, not its NoteDetails, for the
		/// entity reached from one call. Every query starts at SCCalls for that CallID. Work order
		/// and technician use an INNER JOIN to the entity, so a call without one returns no row,
		/// while the LEFT JOIN paths give a NULL note when a link is missing.
		/// </summary>
		public static string GetNote(int iCallID, Constants.NoteEntities enmNoteEntity)
		{			
			string sNote = "";
			string sQuery = "";
			
			switch (enmNoteEntity)
			{
				case Constants.NoteEntities.Call:
					sQuery = "SELECT cn.Note FROM SCCalls c LEFT JOIN SCCallNotes cn ON c.NoteID = cn.NoteID WHERE c.CallID = [@CallID]";
					break;			
				case Constants.NoteEntities.WorkOrder:
					sQuery = "SELECT wn.Note FROM SCCalls c INNER JOIN SCWorkOrders wo ON c.WorkOrderID = wo.WorkOrderID LEFT JOIN SCWorkOrderNotes wn ON wo.NoteID = wn.NoteID WHERE c.CallID = [@CallID]";
					break;
				case Constants.NoteEntities.Equipment:
					sQuery = "SELECT en.Note FROM SCCalls c LEFT JOIN SCEquipments e ON c.EquipmentID = e.EquipmentID LEFT JOIN SCEquipmentNotes en ON e.NoteID = en.NoteID WHERE c.CallID = [@CallID]";
					break;
				case Constants.NoteEntities.Model:
					sQuery = "SELECT mn.Note FROM SCCalls c LEFT JOIN SCEquipments e ON c.EquipmentID = e.EquipmentID LEFT JOIN ICModels mo ON e.ModelID = mo.ModelID LEFT JOIN ICModelNotes mn ON mo.NoteID = mn.NoteID WHERE c.CallID = [@CallID]";
					break;
				case Constants.NoteEntities.Make:
					sQuery = "SELECT mn.Note FROM SCCalls c LEFT JOIN SCEquipments e ON c.EquipmentID = e.EquipmentID LEFT JOIN ICModels mo ON e.ModelID = mo.ModelID LEFT JOIN ICMakes ma ON mo.MakeID = ma.MakeID LEFT JOIN ICMakeNotes mn ON ma.NoteID = mn.NoteID WHERE c.CallID = [@CallID]";
					break;
				case Constants.NoteEntities.Customer:
					// The customer is the equipment's location first, then the equipment's
					// customer, then the call's own customer. For example, a call whose equipment
					// has LocationID 12 reads customer 12's note even when the call's CustomerID
					// is 7.
					sQuery = "SELECT cn.Note FROM SCCalls c LEFT JOIN SCEquipments e ON c.EquipmentID = e.EquipmentID INNER JOIN ARCustomers cu ON COALESCE(e.LocationID,e.CustomerID,c.CustomerID) = cu.CustomerID LEFT JOIN ARCustomerNotes cn ON cu.NoteID = cn.NoteID WHERE c.CallID = [@CallID]";
					break;
				case Constants.NoteEntities.CallerContact:
					sQuery = "SELECT cn.Note FROM SCCalls c LEFT JOIN CMContacts cc ON c.CallerContactID = cc.ContactID LEFT JOIN CMContactNotes cn ON cc.NoteID = cn.NoteID WHERE c.CallID = [@CallID]";
					break;
				case Constants.NoteEntities.Contract:
					sQuery = "SELECT cn.Note FROM SCCalls c LEFT JOIN SCContracts con ON c.ContractID = con.ContractID LEFT JOIN SCContractNotes cn ON con.NoteID = cn.NoteID WHERE c.CallID = [@CallID]";
					break;
				case Constants.NoteEntities.Technician:
					sQuery = "SELECT an.Note FROM SCCalls c INNER JOIN SHAgents a ON c.TechnicianID = a.AgentID LEFT JOIN SHAgentNotes an ON a.NoteID = an.NoteID WHERE c.CallID = [@CallID]";
					break;
			}

			SQLString sqlNote = new SQLString();
			sqlNote.Append(sQuery);
			sqlNote.addInt("@CallID", iCallID);
			// The NZ single-value getter is used, so no result set has to be opened or closed
			// here.
			sNote = Connection.GetSingleDBValueNZString(sqlNote.getSQLString());

			return sNote;
		}

		/// <summary>
		/// Returns up to iNoteCount visible note details for the entity reached from a call, newest
		/// LastUpdate first, and sets iTotalNotes. First the entity's NoteID is found; when it is
		/// Basic.IDNull an empty array comes back with iTotalNotes 0. Then the entity's NoteDetails
		/// rows whose TypeID is in LoadNoteTypes are read and decrypted when their type is
		/// encrypted. Any exception while reading is swallowed and the details collected so far are
		/// returned.
		/// </summary>
		public static NoteDetail[] LoadNoteDetails(int iCallID, int iNoteCount, Constants.NoteEntities enmNoteEntity, out int iTotalNotes)
		{
			iTotalNotes = 0;
			string sNoteEntityTable = "";
			string sNoteAlias = "";
			string sJoinToCall = "";

			// The three strings give the detail-table prefix, the alias that owns NoteID, and the
			// joins from SCCalls c to that alias. Unlike GetNote, most paths use INNER JOIN, so a
			// call without equipment has no Equipment, Model or Make note ID. CallerContact and
			// Contract share the alias con; only one path is chosen per call.
			switch (enmNoteEntity)
			{
				case Constants.NoteEntities.Call:
					sNoteEntityTable = "SCCall";
					sNoteAlias = "c";
					sJoinToCall = "";
					break;
				case Constants.NoteEntities.WorkOrder:
					sNoteEntityTable = "SCWorkOrder";
					sNoteAlias = "wo";
					sJoinToCall = "INNER JOIN SCWorkOrders wo ON c.WorkOrderID = wo.WorkOrderID";
					break;
				case Constants.NoteEntities.Equipment:
					sNoteEntityTable = "SCEquipment";
					sNoteAlias = "e";
					sJoinToCall = "INNER JOIN SCEquipments e ON c.EquipmentID = e.EquipmentID";
					break;
				case Constants.NoteEntities.Model:
					sNoteEntityTable = "ICModel";
					sNoteAlias = "mod";
					sJoinToCall = "INNER JOIN SCEquipments e ON c.EquipmentID = e.EquipmentID INNER JOIN ICModels mod ON e.ModelID = mod.ModelID";
					break;
				case Constants.NoteEntities.Make:
					sNoteEntityTable = "ICMake";
					sNoteAlias = "m";
					sJoinToCall = "INNER JOIN SCEquipments e ON c.EquipmentID = e.EquipmentID INNER JOIN ICModels mod ON e.ModelID = mod.ModelID INNER JOIN ICMakes m ON mod.MakeID = m.MakeID";
					break;
				case Constants.NoteEntities.Customer:
					sNoteEntityTable = "ARCustomer";
					sNoteAlias = "cust";
					sJoinToCall = "LEFT JOIN SCEquipments e ON c.EquipmentID = e.EquipmentID INNER JOIN ARCustomers cust ON COALESCE(e.LocationID, e.CustomerID, c.CustomerID) = cust.CustomerID";
					break;
				case Constants.NoteEntities.CallerContact:
					sNoteEntityTable = "CMContact";
					sNoteAlias = "con";
					sJoinToCall = "INNER JOIN CMContacts con ON c.CallerContactID = con.ContactID";
					break;
				case Constants.NoteEntities.Contract:
					sNoteEntityTable = "SCContract";
					sNoteAlias = "con";
					sJoinToCall = "INNER JOIN SCContracts con ON c.ContractID = con.ContractID";
					break;
				case Constants.NoteEntities.Technician:
					sNoteEntityTable = "SHAgent";
					sNoteAlias = "a";
					sJoinToCall = "INNER JOIN SHAgents a ON c.TechnicianID = a.AgentID";
					break;
			}

			List<NoteDetail> noteDetails = new List<NoteDetail>();
			int iNoteID = Basic.IDNull;

			SQLString sqlNoteID = new SQLString();
			// Each entity reaches its NoteID through the joins chosen above. Customer uses the
			// equipment location first, then the equipment customer, then the call customer.
			sqlNoteID.Append("SELECT " + sNoteAlias + ".NoteID FROM SCCalls c " + sJoinToCall + " WHERE CallID = [@CallID]");
			sqlNoteID.addInt("@CallID", iCallID);
			iNoteID = Connection.GetSingleDBValueNZInt(sqlNoteID.getSQLString());

			if (iNoteID != Basic.IDNull)
			{
				Dictionary<int, NoteType> noteTypes = LoadNoteTypes(enmNoteEntity);
				// The visible type IDs are inserted into the IN list as prepared text, so only
				// types from LoadNoteTypes can match.
				string sAllowableTypes = String.Join(",", noteTypes.Keys.Select(x => x.ToString()));

				// The same SQLString is reused after Reset. When LoadNoteTypes returned no types,
				// sAllowableTypes is empty and the IN list becomes "IN ()". That query fails, and
				// the catch below leaves the result empty with iTotalNotes 0.
				sqlNoteID.Reset();
				sqlNoteID.Append("SELECT nd.NoteDetailID, nd.Note, nd.TypeID, nt.NoteType, nd.CreatorID, nd.CreateDate, nd.UpdatorID, nd.LastUpdate, nt.IsEditable FROM " + sNoteEntityTable + "NoteDetails nd INNER JOIN SHNoteTypes nt ON nd.TypeID = nt.NoteTypeID " +
					"WHERE nd.NoteID = [@NoteID]" + "AND nd.TypeID IN ([@VisibleTypes])");
				sqlNoteID.addPreparedString("@VisibleTypes", sAllowableTypes);
				sqlNoteID.Append("ORDER BY nd.LastUpdate DESC");
				sqlNoteID.addInt("@NoteID", iNoteID);

				Results noteDetRs = null;
				try
				{
					if (Connection.ExecuteSQLStringWithRs(sqlNoteID, out noteDetRs))
					{
						// iTotalNotes is the number of rows the query returned, counted before the
						// row limit and the type check.
						iTotalNotes = noteDetRs.RecordCount();
						// For example, NoteEntities.Contract reads the "ContractEditNotes" value
						// under ShowCallNotes.
						bool bNoteEditable = Globals.Configuration.GetOption(Globals.Constants.RTFeatures.ShowCallNotes, enmNoteEntity.ToString() + "EditNotes") == "1";
                        RijndaelHelper r = new RijndaelHelper("");

						// Reads until iNoteCount rows have been consumed, or all rows when
						// iNoteCount is 0. Rows skipped by the type check below still count toward
						// the limit, so fewer than iNoteCount details can come back.
						for (int rowCount = 0; noteDetRs.HasMoreRecords() && (rowCount < iNoteCount || iNoteCount == 0); rowCount++)
						{
							// Example: with iNoteCount 3 and ten matching rows, the three newest
							// are returned and iTotalNotes is 10.
							int iNoteTypeID = noteDetRs.FieldValueInt("TypeID");
							if (noteTypes.ContainsKey(iNoteTypeID))
							{
								NoteDetail noteDetail = new NoteDetail();
								noteDetail.NoteTypeID = iNoteTypeID;
								noteDetail.NoteDetailID = noteDetRs.FieldValueInt("NoteDetailID");
								noteDetail.Note = noteDetRs.FieldValueString("Note");
								noteDetail.NoteType = noteDetRs.FieldValueString("NoteType");
								noteDetail.CreatorID = noteDetRs.FieldValueString("CreatorID");
								noteDetail.CreateDate = noteDetRs.FieldValueDateTime("CreateDate");
								noteDetail.UpdatorID = noteDetRs.FieldValueString("UpdatorID");
								noteDetail.LastUpdate = noteDetRs.FieldValueDateTime("LastUpdate");
								// A note is editable only when both its type allows it and the
								// tablet option for this entity ("<Entity>EditNotes") is "1".
								noteDetail.IsEditable = noteDetRs.FieldValueBool("IsEditable") && bNoteEditable;
								if (noteTypes[iNoteTypeID].IsEncrypted)
								{
									// Decrypt runs only for types LoadNoteTypes marks as
									// encrypted; other notes are returned as stored.
									noteDetail.Decrypt();
								}
								noteDetails.Add(noteDetail); 
							}
							// MoveNext also runs for rows the type check skips, so the loop always
							// advances.
							noteDetRs.MoveNext();
						}
					}
				}
				catch (Exception)
				{					
				}
				finally
				{
					Connection.CloseResults(noteDetRs);
				}
			}

			return noteDetails.ToArray();
		}

		public static Dictionary<int, NoteType> LoadNoteTypes(Constants.NoteEntities enmNoteEntity)
		{
			Dictionary<int, NoteType> dNoteTypes = new Dictionary<int, NoteType>();

			SQLString sqlNoteTypes = new SQLString();
			sqlNoteTypes.Append("EXEC RT_LoadNoteTypes @TechnicianID = [@TechnicianID], @EntityTypeID = [@EntityTypeID]");
			sqlNoteTypes.addInt("@TechnicianID", Globals.Environment.AgentID);
			sqlNoteTypes.addInt("@EntityTypeID", (int)enmNoteEntity);
			Results ntRs = null;

			try
			{
				if (Connection.ExecuteSQLStringWithRs(sqlNoteTypes, out ntRs))
				{
					bool includeAllTypes = false;
					while (ntRs.HasMoreRecords())
					{
						// Once a non-encrypted row that has a TechnicianID has been read, the
						// first later row without a TechnicianID ends the loop. This depends on
						// the row order RT_LoadNoteTypes returns.
						includeAllTypes = includeAllTypes || (((ntRs.FieldValueBool("IsEncrypted") == false) && (ntRs.NZFieldValueInt("TechnicianID") != Basic.IDNull)));

						// Trace: rows A (TechnicianID reads as Basic.IDNull), B (TechnicianID 5,
						// not encrypted) and C (TechnicianID reads as Basic.IDNull) give A and B.
						// At C the flag is already true and TechnicianID is IDNull, so the loop
						// stops before C is added. If no row sets the flag, every row is
						// processed.
						if (includeAllTypes && ntRs.NZFieldValueInt("TechnicianID") == Basic.IDNull)
						{
							break;
						}

						NoteType nType = new NoteType();
						nType.ID = ntRs.FieldValueInt("NoteTypeID");
						nType.Type = ntRs.FieldValueString("NoteType");
						nType.Description = ntRs.FieldValueString("Description");
						nType.IsEditable = ntRs.FieldValueBool("IsEditable");
						nType.IsSelectable = ntRs.FieldValueBool("IsSelectable");
						nType.Active = ntRs.FieldValueBool("Active");
						nType.IsEncrypted = ntRs.FieldValueBool("IsEncrypted");
						nType.PermitAllUsers = ntRs.FieldValueBool("PermitAllUsers");
						// The PermittedUsers text sets the list that the encrypted-type check
						// below searches for the current user.
						nType.SetPermittedUsers(ntRs.NZFieldValueString("PermittedUsers"));

						// Encrypted types are kept only if they are open to all users or the
						// current user is in PermittedUsers, compared case-insensitively. Callers
						// use this dictionary as the visibility filter.
						if (!nType.IsEncrypted || nType.PermitAllUsers || nType.PermittedUsers.Contains(Globals.Environment.User, StringComparer.CurrentCultureIgnoreCase))
						{
							dNoteTypes.Add(nType.ID, nType);
						}
						ntRs.MoveNext();
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				Connection.CloseResults(ntRs);
			}

			return dNoteTypes;
		}

		/// <summary>
		/// Loads one detail by NoteDetailID from the entity's NoteDetails table and decrypts it
		/// when its type is encrypted. IsEditable is the type's own flag only, while
		/// LoadNoteDetails also requires the &lt;Entity&gt;EditNotes option. The detail is checked
		/// against the visible types, not against any call or note.
		/// </summary>
		public static NoteDetail LoadNoteDetail(Constants.NoteEntities enmNoteEntity, int iNoteDetailID)
		{
			Dictionary<int, NoteType> noteTypes = LoadNoteTypes(enmNoteEntity);
			// For example, Equipment gives the prefix SCEquipment, so the query reads
			// SCEquipmentNoteDetails.
			string sNoteEntityTable = GetEntityTable(enmNoteEntity);

			NoteDetail nd = null;

			SQLString sqlNote = new SQLString();
			sqlNote.Append(@"
SELECT nd.Note,
    nd.TypeID,
    nd.CreatorID,
    nd.CreateDate,
    nd.UpdatorID,
    nd.LastUpdate,
    nt.NoteType,
    nt.IsEditable
FROM " + sNoteEntityTable + @"NoteDetails nd
    INNER JOIN SHNoteTypes nt ON nd.TypeID = nt.NoteTypeID
WHERE nd.NoteDetailID = [@NoteDetailID]");
			sqlNote.addInt("@NoteDetailID", iNoteDetailID);
			Results rs = null;

			try
			{
				if (Connection.ExecuteSQLStringWithRs(sqlNote, out rs))
				{
					int iNoteTypeID = rs.FieldValueInt("TypeID");
					// A detail whose type is not visible to the current user comes back as null,
					// as does a missing row or any read error.
					if (noteTypes.ContainsKey(iNoteTypeID))
					{
						nd = new NoteDetail();
						nd.NoteTypeID = iNoteTypeID;
						nd.NoteDetailID = iNoteDetailID;
						nd.Note = rs.FieldValueString("Note");
						nd.NoteType = rs.FieldValueString("NoteType");
						nd.CreatorID = rs.FieldValueString("CreatorID");
						nd.CreateDate = rs.FieldValueDateTime("CreateDate");
						nd.UpdatorID = rs.FieldValueString("UpdatorID");
						nd.LastUpdate = rs.FieldValueDateTime("LastUpdate");
						nd.IsEditable = rs.FieldValueBool("IsEditable");
						if (noteTypes[iNoteTypeID].IsEncrypted)
						{
							nd.Decrypt();
						}
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				Connection.CloseResults(rs);
			}

			return nd;
		}

		/// <summary>
		/// Sets the main note text of the entity reached from a call. With no existing note it
		/// inserts a Notes row and links it. With an existing note and different text it copies the
		/// old text into NoteDetails, overwrites the note and refreshes NoteFlag and the remarks
		/// copy. Identical text writes nothing, and a call whose entity cannot be found writes
		/// nothing and raises no error.
		/// </summary>
		public static void AddUpdateNote(int iCallID, Constants.NoteEntities enmNoteEntity, string sNote)
		{
			Results rs = null;

			try
			{
				string sNoteEntityTable = GetEntityTable(enmNoteEntity);
				string sReadQuery = "";
				string sFilter = "";
				string sTable = "";
				// sReadQuery returns the entity ID, its NoteID and the current note for the call,
				// and sFilter is the WHERE clause for the entity table. sTable holds the remarks
				// column that receives a copy of the note: Call and WorkOrder have none, Contract
				// uses RemarksInternal and the others use Remarks.
				switch (enmNoteEntity)
				{
					case Constants.NoteEntities.Call:
						sReadQuery = "SELECT c.CallID [EntityID], c.NoteID, cn.Note FROM SCCalls c LEFT JOIN SCCallNotes cn ON c.NoteID = cn.NoteID WHERE c.CallID = [@CallID]";
						sFilter = "CallID = [@EntityID]";
						sTable = "";
						break;
					case Constants.NoteEntities.WorkOrder:
						sReadQuery = "SELECT wo.WorkOrderID [EntityID], wo.NoteID, wn.Note FROM SCCalls c INNER JOIN SCWorkOrders wo ON c.WorkOrderID = wo.WorkOrderID LEFT JOIN SCWorkOrderNotes wn ON wo.NoteID = wn.NoteID WHERE c.CallID = [@CallID]";
						sFilter = "WorkOrderID = [@EntityID]";
						sTable = "";
						break;
					case Constants.NoteEntities.Equipment:
						sReadQuery = "SELECT e.EquipmentID [EntityID], e.NoteID, en.Note FROM SCCalls c LEFT JOIN SCEquipments e ON c.EquipmentID = e.EquipmentID LEFT JOIN SCEquipmentNotes en ON e.NoteID = en.NoteID WHERE c.CallID = [@CallID]";
						sFilter = "EquipmentID = [@EntityID]";
						sTable = "Remarks";
						break;
					case Constants.NoteEntities.Model:
						sReadQuery = "SELECT mo.ModelID [EntityID], mo.NoteID, mn.Note FROM SCCalls c LEFT JOIN SCEquipments e ON c.EquipmentID = e.EquipmentID LEFT JOIN ICModels mo ON e.ModelID = mo.ModelID LEFT JOIN ICModelNotes mn ON mo.NoteID = mn.NoteID WHERE c.CallID = [@CallID]";
						sFilter = "ModelID = [@EntityID]";
						sTable = "Remarks";
						break;
					case Constants.NoteEntities.Make:
						sReadQuery = "SELECT ma.MakeID [EntityID], ma.NoteID, mn.Note FROM SCCalls c LEFT JOIN SCEquipments e ON c.EquipmentID = e.EquipmentID LEFT JOIN ICModels mo ON e.ModelID = mo.ModelID LEFT JOIN ICMakes ma ON mo.MakeID = ma.MakeID LEFT JOIN ICMakeNotes mn ON ma.NoteID = mn.NoteID WHERE c.CallID = [@CallID]";
						sFilter = "MakeID = [@EntityID]";
						sTable = "Remarks";
						break;
					case Constants.NoteEntities.Customer:
						sReadQuery = "SELECT cu.CustomerID [EntityID], cu.NoteID, cn.Note FROM SCCalls c LEFT JOIN SCEquipments e ON c.EquipmentID = e.EquipmentID INNER JOIN ARCustomers cu ON COALESCE(e.LocationID,e.CustomerID,c.CustomerID) = cu.CustomerID LEFT JOIN ARCustomerNotes cn ON cu.NoteID = cn.NoteID WHERE c.CallID = [@CallID]";
						sFilter = "CustomerID = [@EntityID]";
						sTable = "Remarks";
						break;
					case Constants.NoteEntities.CallerContact:
						sReadQuery = "SELECT cc.ContactID [EntityID], cc.NoteID, cn.Note FROM SCCalls c LEFT JOIN CMContacts cc ON c.CallerContactID = cc.ContactID LEFT JOIN CMContactNotes cn ON cc.NoteID = cn.NoteID WHERE c.CallID = [@CallID]";
						sFilter = "ContactID = [@EntityID]";
						sTable = "Remarks";
						break;
					case Constants.NoteEntities.Contract:
						sReadQuery = "SELECT con.ContractID [EntityID], con.NoteID, cn.Note FROM SCCalls c LEFT JOIN SCContracts con ON c.ContractID = con.ContractID LEFT JOIN SCContractNotes cn ON con.NoteID = cn.NoteID WHERE c.CallID = [@CallID]";
						sFilter = "ContractID = [@EntityID]";
						sTable = "RemarksInternal";
						break;
					case Constants.NoteEntities.Technician:
						sReadQuery = "SELECT a.AgentID [EntityID], a.NoteID, an.Note FROM SCCalls c INNER JOIN SHAgents a ON c.TechnicianID = a.AgentID LEFT JOIN SHAgentNotes an ON a.NoteID = an.NoteID WHERE c.CallID = [@CallID]";
						sFilter = "AgentID = [@EntityID]";
						sTable = "Remarks";
						break;
				}

				int iRemarksColumnLimit = 0;
				if (sTable != "")
				{
					// Reads the stored length of the remarks column on the entity table (entity
					// name plus "s"). Remarks copies are cut to this length before writing.
					iRemarksColumnLimit = Connection.GetSingleDBValueInt("SELECT Length FROM SysColumns WHERE OBJECT_NAME(ID) = '" + sNoteEntityTable + "s' AND Name = '" + sTable + "'");
				}

				int iNoteID = Basic.IDNull;
				int iEntityID = Basic.IDNull;
				string sCurrentNote = "";

				SQLString sqlRead = new SQLString();
				sqlRead.Append(sReadQuery);
				sqlRead.addInt("@CallID", iCallID);

				// Only the first row is read. When no row comes back the IDs keep Basic.IDNull and
				// nothing is written below.
				if (Connection.ExecuteSQLStringWithRs(sqlRead, out rs))
				{
					iEntityID = rs.NZFieldValueInt("EntityID");
					iNoteID = rs.NZFieldValueInt("NoteID");
					sCurrentNote = rs.NZFieldValueString("Note");
					Connection.CloseResults(rs);
				}

				if (iEntityID != Basic.IDNull)
				{
					SQLStatement sqlWrite = new SQLStatement();
					// When the entity has no note, a note row is inserted first and its new ID is
					// then linked to the entity. Both steps share one transaction.
					if (iNoteID == Basic.IDNull)
					{
						// No note row is created for empty text when the entity has no note yet.
						if (!string.IsNullOrEmpty(sNote))
						{
							try
							{
								Connection.BeginTrans("AddNote");

								sqlWrite.Reset(sNoteEntityTable + "Notes");
								sqlWrite.addString("Note", sNote);
								sqlWrite.addString("CreatorID", Globals.Environment.User);
								sqlWrite.addPreparedString("CreateDate", "GETDATE()");
								sqlWrite.addString("UpdatorID", Globals.Environment.User);
								sqlWrite.addPreparedString("LastUpdate", "GETDATE()");
								// ExecuteStatement with true returns the new note row's ID, which
								// the update that follows stores as the entity's NoteID.
								iNoteID = Connection.ExecuteStatement(sqlWrite, SQLStatement.StatementType.Insert, true);

								sqlWrite.Reset(sNoteEntityTable + "s");
								sqlWrite.addInt("NoteID", iNoteID);
								// NoteFlag is 1 here because this path only runs for non-empty
								// text.
								sqlWrite.addInt("NoteFlag", 1);
								if (iRemarksColumnLimit > 0)
								{
									// Remarks gets a copy truncated to the column length, e.g. a
									// 300-character note into a 255 column keeps the first 255.
									sqlWrite.addString(sTable, sNote.Length > iRemarksColumnLimit ? sNote.Substring(0, iRemarksColumnLimit) : sNote);
								}
								sqlWrite.Where.Append(sFilter);
								sqlWrite.Where.addInt("@EntityID", iEntityID);
								Connection.ExecuteStatement(sqlWrite, SQLStatement.StatementType.Update);

								Connection.CommitTrans("AddNote");
							}
							catch
							{
								Connection.RollbackTrans("AddNote");
								throw;
							}
						}
					}
					else if (sNote != sCurrentNote)
					{
						// Example: changing note "A" to "B" stores "A" as a type 1 detail with its
						// original creator and dates, sets the note to "B", NoteFlag to 1 and
						// Remarks to "B" cut to the column length. Changing "A" to "" still stores
						// "A" and sets NoteFlag to 0.
						try
						{
							Connection.BeginTrans("AddNote");

							// Before the main note is overwritten, its previous text is copied
							// into NoteDetails as type 1 with its original stamps, so history is
							// kept. Nothing is copied when the old note was empty.
							if (!string.IsNullOrEmpty(sCurrentNote))
							{
								sqlRead.Reset();
								sqlRead.Append("INSERT INTO " + sNoteEntityTable + "NoteDetails (NoteID, Note, TypeID, CreatorID, CreateDate, UpdatorID, LastUpdate) " +
									"SELECT NoteID, Note, 1, CreatorID, CreateDate, UpdatorID, LastUpdate FROM " + sNoteEntityTable + "Notes WHERE NoteID = [@NoteID]");
								sqlRead.addInt("@NoteID", iNoteID);
								// The copy is a server-side INSERT ... SELECT, so the old text and
								// stamps are copied by the database without being read into this
								// process.
								Connection.ExecuteSQLString(sqlRead);
							}

							sqlWrite.Reset(sNoteEntityTable + "Notes");
							sqlWrite.addString("Note", sNote);
							sqlWrite.addString("UpdatorID", Globals.Environment.User);
							sqlWrite.addPreparedString("LastUpdate", "GETDATE()");
							sqlWrite.Where.Append("NoteID = [@NoteID]");
							sqlWrite.Where.addInt("@NoteID", iNoteID);
							Connection.ExecuteStatement(sqlWrite, SQLStatement.StatementType.Update);

							sqlWrite.Reset(sNoteEntityTable + "s");
							// Clearing the note text drops NoteFlag to 0 but keeps the note row.
							sqlWrite.addInt("NoteFlag", sNote == "" ? 0 : 1);
							if (iRemarksColumnLimit > 0)
							{
								sqlWrite.addString(sTable, sNote.Length > iRemarksColumnLimit ? sNote.Substring(0, iRemarksColumnLimit) : sNote);
							}
							sqlWrite.Where.Append(sFilter);
							sqlWrite.Where.addInt("@EntityID", iEntityID);
							Connection.ExecuteStatement(sqlWrite, SQLStatement.StatementType.Update);

							Connection.CommitTrans("AddNote");
						}
						catch
						{
							Connection.RollbackTrans("AddNote");
							throw;
						}
					}
				}
			}
			catch (Exception)
			{
				// Any failure, including a rollback, reaches callers as the same generic message,
				// and the inner exception is not attached.
				throw new ApplicationException(Strings.THE_NOTE_COULD_NOT_BE_SAVED);
			}
			finally
			{
				Connection.CloseResults(rs);
			}
		}

		/// <summary>
		/// Adds or changes one note detail for the entity reached from a call. A NoteDetailID of
		/// Basic.IDNull means a new detail: the entity is found as in AddUpdateNote, an empty
		/// parent note is created when there is none, and the detail is inserted, all in the
		/// AddNoteDetail transaction. Otherwise the stored detail is compared and updated in place.
		/// Every failure, including a missing entity, reaches the caller as
		/// THE_NOTE_COULD_NOT_BE_SAVED without the inner exception.
		/// </summary>
		public static void AddUpdateNoteDetail(int iCallID, Constants.NoteEntities enmNoteEntity, NoteDetail nd)
		{
			try
			{
				string sNoteEntityTable = GetEntityTable(enmNoteEntity);
				Dictionary<int, NoteType> noteTypes = LoadNoteTypes(enmNoteEntity);
				// Types hidden from this user by LoadNoteTypes are ignored without an error.
				if (!noteTypes.ContainsKey(nd.NoteTypeID))
				{
					return;
				}

				SQLStatement sqlWrite = new SQLStatement();
				if (nd.NoteDetailID == Basic.IDNull)
				{
					// These are the same read queries and filters as in AddUpdateNote, without the
					// remarks columns, since this method never writes remarks.
					string sReadQuery = "";
					string sFilter = "";
					switch (enmNoteEntity)
					{
						case Constants.NoteEntities.Call:
							sReadQuery = "SELECT c.CallID [EntityID], c.NoteID, cn.Note FROM SCCalls c LEFT JOIN SCCallNotes cn ON c.NoteID = cn.NoteID WHERE c.CallID = [@CallID]";
							sFilter = "CallID = [@EntityID]";
							break;
						case Constants.NoteEntities.WorkOrder:
							sReadQuery = "SELECT wo.WorkOrderID [EntityID], wo.NoteID, wn.Note FROM SCCalls c INNER JOIN SCWorkOrders wo ON c.WorkOrderID = wo.WorkOrderID LEFT JOIN SCWorkOrderNotes wn ON wo.NoteID = wn.NoteID WHERE c.CallID = [@CallID]";
							sFilter = "WorkOrderID = [@EntityID]";
							break;
						case Constants.NoteEntities.Equipment:
							sReadQuery = "SELECT e.EquipmentID [EntityID], e.NoteID, en.Note FROM SCCalls c LEFT JOIN SCEquipments e ON c.EquipmentID = e.EquipmentID LEFT JOIN SCEquipmentNotes en ON e.NoteID = en.NoteID WHERE c.CallID = [@CallID]";
							sFilter = "EquipmentID = [@EntityID]";
							break;
						case Constants.NoteEntities.Model:
							sReadQuery = "SELECT mo.ModelID [EntityID], mo.NoteID, mn.Note FROM SCCalls c LEFT JOIN SCEquipments e ON c.EquipmentID = e.EquipmentID LEFT JOIN ICModels mo ON e.ModelID = mo.ModelID LEFT JOIN ICModelNotes mn ON mo.NoteID = mn.NoteID WHERE c.CallID = [@CallID]";
							sFilter = "ModelID = [@EntityID]";
							break;
						case Constants.NoteEntities.Make:
							sReadQuery = "SELECT ma.MakeID [EntityID], ma.NoteID, mn.Note FROM SCCalls c LEFT JOIN SCEquipments e ON c.EquipmentID = e.EquipmentID LEFT JOIN ICModels mo ON e.ModelID = mo.ModelID LEFT JOIN ICMakes ma ON mo.MakeID = ma.MakeID LEFT JOIN ICMakeNotes mn ON ma.NoteID = mn.NoteID WHERE c.CallID = [@CallID]";
							sFilter = "MakeID = [@EntityID]";
							break;
						case Constants.NoteEntities.Customer:
							sReadQuery = "SELECT cu.CustomerID [EntityID], cu.NoteID, cn.Note FROM SCCalls c LEFT JOIN SCEquipments e ON c.EquipmentID = e.EquipmentID INNER JOIN ARCustomers cu ON COALESCE(e.LocationID,e.CustomerID,c.CustomerID) = cu.CustomerID LEFT JOIN ARCustomerNotes cn ON cu.NoteID = cn.NoteID WHERE c.CallID = [@CallID]";
							sFilter = "CustomerID = [@EntityID]";
							break;
						case Constants.NoteEntities.CallerContact:
							sReadQuery = "SELECT cc.ContactID [EntityID], cc.NoteID, cn.Note FROM SCCalls c LEFT JOIN CMContacts cc ON c.CallerContactID = cc.ContactID LEFT JOIN CMContactNotes cn ON cc.NoteID = cn.NoteID WHERE c.CallID = [@CallID]";
							sFilter = "ContactID = [@EntityID]";
							break;
						case Constants.NoteEntities.Contract:
							sReadQuery = "SELECT con.ContractID [EntityID], con.NoteID, cn.Note FROM SCCalls c LEFT JOIN SCContracts con ON c.ContractID = con.ContractID LEFT JOIN SCContractNotes cn ON con.NoteID = cn.NoteID WHERE c.CallID = [@CallID]";
							sFilter = "ContractID = [@EntityID]";
							break;
						case Constants.NoteEntities.Technician:
							sReadQuery = "SELECT a.AgentID [EntityID], a.NoteID, an.Note FROM SCCalls c INNER JOIN SHAgents a ON c.TechnicianID = a.AgentID LEFT JOIN SHAgentNotes an ON a.NoteID = an.NoteID WHERE c.CallID = [@CallID]";
							sFilter = "AgentID = [@EntityID]";
							break;
					}

					int iEntityID = Basic.IDNull;
					int iNoteID = Basic.IDNull;

					Results rs = null;
					try
					{
						SQLString sqlRead = new SQLString();
						sqlRead.Append(sReadQuery);
						sqlRead.addInt("@CallID", iCallID);
						if (Connection.ExecuteSQLStringWithRs(sqlRead, out rs))
						{
							iEntityID = rs.NZFieldValueInt("EntityID");
							iNoteID = rs.NZFieldValueInt("NoteID");
							Connection.CloseResults(rs);
						}
					}
					finally
					{
						Connection.CloseResults(rs);
					}

					// The outer catch replaces this exception with one carrying the same message.
					if (iEntityID == Basic.IDNull)
					{
						throw new ApplicationException(Strings.THE_NOTE_COULD_NOT_BE_SAVED);
					}

					try
					{
						Connection.BeginTrans("AddNoteDetail");

						// A note detail needs a parent note, so an empty parent note is created
						// and linked inside the same transaction.
						if (iNoteID == Basic.IDNull)
						{
							// The parent note is created with empty text. Unlike AddUpdateNote,
							// only NoteID is set on the entity; NoteFlag and the remarks column
							// are left unchanged.
							sqlWrite.Reset(sNoteEntityTable + "Notes");
							sqlWrite.addString("Note", "");
							sqlWrite.addString("CreatorID", Globals.Environment.User);
							sqlWrite.addPreparedString("CreateDate", "GETDATE()");
							sqlWrite.addString("UpdatorID", Globals.Environment.User);
							sqlWrite.addPreparedString("LastUpdate", "GETDATE()");
							iNoteID = Connection.ExecuteStatement(sqlWrite, SQLStatement.StatementType.Insert, true);

							sqlWrite.Reset(sNoteEntityTable + "s");
							sqlWrite.addInt("NoteID", iNoteID);
							sqlWrite.Where.Append(sFilter);
							sqlWrite.Where.addInt("@EntityID", iEntityID);
							Connection.ExecuteStatement(sqlWrite, SQLStatement.StatementType.Update);
						}

						// renew "who and when" for the note
						nd.CreatorID = Globals.Environment.User;
						nd.UpdatorID = Globals.Environment.User;

						// Encryption happens after the stamps are set and just before the insert,
						// so nd holds encrypted text when this method returns.
						if (noteTypes[nd.NoteTypeID].IsEncrypted)
						{
							nd.Encrypt();
						}

						// CreateDate and LastUpdate come from GETDATE(), while the creator and
						// updator come from nd, which now holds the current user.
						sqlWrite.Reset(sNoteEntityTable + "NoteDetails");
						sqlWrite.addInt("NoteID", iNoteID);
						sqlWrite.addString("Note", nd.Note);
						sqlWrite.addInt("TypeID", nd.NoteTypeID);
						sqlWrite.addString("CreatorID", nd.CreatorID);
						sqlWrite.addPreparedString("CreateDate", "GETDATE()");
						sqlWrite.addString("UpdatorID", nd.UpdatorID);
						sqlWrite.addPreparedString("LastUpdate", "GETDATE()");
						Connection.ExecuteStatement(sqlWrite, SQLStatement.StatementType.Insert, false);

						Connection.CommitTrans("AddNoteDetail");
					}
					catch
					{
						Connection.RollbackTrans("AddNoteDetail");
						throw;
					}
				}
				else
				{
					// The stored detail is loaded decrypted, so the comparison is made on plain
					// text. The row is written only when the type or the text changed.
					NoteDetail currentNote = LoadNoteDetail(enmNoteEntity, nd.NoteDetailID);
					// When LoadNoteDetail returns null, because the row is missing or its type is
					// hidden, this property access throws and the outer catch turns it into the
					// save error. The update is a single statement and runs outside a transaction.
					if ((nd.NoteTypeID != currentNote.NoteTypeID) || (nd.Note != currentNote.Note))
					{
						if (noteTypes[nd.NoteTypeID].IsEncrypted)
						{
							// Encrypt changes nd in place, as in the insert path, so after a
							// changed encrypted detail is saved the caller's object holds
							// encrypted text.
							nd.Encrypt();
						}

						sqlWrite.Reset(sNoteEntityTable + "NoteDetails");
						sqlWrite.addString("Note", nd.Note);
						sqlWrite.addInt("TypeID", nd.NoteTypeID);
						sqlWrite.addString("UpdatorID", Globals.Environment.User);
						sqlWrite.addPreparedString("LastUpdate", "GETDATE()");
						sqlWrite.Where.Append("NoteDetailID = [@NoteDetailID]");
						sqlWrite.Where.addInt("@NoteDetailID", nd.NoteDetailID);
						Connection.ExecuteStatement(sqlWrite, SQLStatement.StatementType.Update);
					}
				}
			}
			catch (Exception)
			{
				throw new ApplicationException(Strings.THE_NOTE_COULD_NOT_BE_SAVED);
			}
		}

		/// <summary>
		/// Removes one detail row by ID from the entity's NoteDetails table and ignores IDs of 0 or
		/// below. Unlike the load and save methods it does not consult LoadNoteTypes, so a detail
		/// is removed whether its type is visible or hidden.
		/// </summary>
		public static void DeleteNoteDetail(Constants.NoteEntities enmNoteEntity, int iNoteDetailID)
		{
			if (iNoteDetailID > 0)
			{
				SQLStatement sqlDelete = new SQLStatement();

				sqlDelete.Reset(GetEntityTable(enmNoteEntity) + "NoteDetails");
				sqlDelete.Where.Append("NoteDetailID = [@NoteDetailID]");
				sqlDelete.Where.addInt("@NoteDetailID", iNoteDetailID);

				Connection.ExecuteStatement(sqlDelete, SQLStatement.StatementType.Delete);
			}
		}

		/// <summary>
		/// Returns the table name prefix for an entity; "Notes", "NoteDetails" or "s" is appended
		/// to it. An entity not listed yields an empty string.
		/// </summary>
		private static string GetEntityTable(Constants.NoteEntities enmNoteEntity)
		{
			// For example, Technician gives SHAgent, which the callers turn into SHAgentNotes,
			// SHAgentNoteDetails and SHAgents.
			string sNoteEntityTable = "";
			switch (enmNoteEntity)
			{
				case Constants.NoteEntities.Call:
					sNoteEntityTable = "SCCall";
					break;
				case Constants.NoteEntities.WorkOrder:
					sNoteEntityTable = "SCWorkOrder";
					break;
				case Constants.NoteEntities.Equipment:
					sNoteEntityTable = "SCEquipment";
					break;
				case Constants.NoteEntities.Model:
					sNoteEntityTable = "ICModel";
					break;
				case Constants.NoteEntities.Make:
					sNoteEntityTable = "ICMake";
					break;
				case Constants.NoteEntities.Customer:
					sNoteEntityTable = "ARCustomer";
					break;
				case Constants.NoteEntities.CallerContact:
					sNoteEntityTable = "CMContact";
					break;
				case Constants.NoteEntities.Contract:
					sNoteEntityTable = "SCContract";
					break;
				case Constants.NoteEntities.Technician:
					sNoteEntityTable = "SHAgent";
					break;
			}

			return sNoteEntityTable;
		}
		
		/// <summary>
		/// Wraps the single addresses in one-element arrays and calls the list overload. The To
		/// address is always wrapped, so a blank one is skipped there like any other blank entry.
		/// </summary>
		public static void SendEmailMessage(string toAddress, string subject, string body, IEnumerable<System.Net.Mail.Attachment> attachments = null, string ccAddress = null, string bccAddress = null)
		{
			// A blank cc or bcc becomes null, which the overload below treats as an empty list.
			SendEmailMessage(new string[] { toAddress },
				subject,
				body,
				attachments,
				string.IsNullOrWhiteSpace(ccAddress) ? null : new string[] { ccAddress },
				string.IsNullOrWhiteSpace(bccAddress) ? null : new string[] { bccAddress });
		}

		/// <summary>
		/// Builds a MailMessage from the non-blank addresses, the subject, the body and the
		/// non-null attachments, then sends it synchronously. The SmtpClient is configured either
		/// from the application config file or from EmailSettings. Null argument lists become empty
		/// arrays first, so the loops below need no null checks. Sending errors are not caught and
		/// reach the caller.
		/// </summary>
		public static void SendEmailMessage(IEnumerable<string> toAddresses, string subject, string body, 
			IEnumerable<System.Net.Mail.Attachment> attachments = null, IEnumerable<string> ccAddresses = null, IEnumerable<string> bccAddresses = null)
		{
			if (attachments == null)
			{
				attachments = new System.Net.Mail.Attachment[] { };
			}
			if (ccAddresses == null)
			{
				ccAddresses = new string[] { };
			}
			if (bccAddresses == null)
			{
				bccAddresses = new string[] { };
			}

			MailMessage msg = new MailMessage();

			// The From address is set here only for settings kept outside web.config. Otherwise
			// SmtpClient and the From address come from the application config.
			if (!Globals.Configuration.EmailSettings.FromWebConfig && !string.IsNullOrWhiteSpace(Globals.Configuration.EmailSettings.FromAddress))
			{
				msg.From = new MailAddress(Globals.Configuration.EmailSettings.FromAddress);
			}
			foreach (string toAddress in toAddresses)
			{
				// Blank addresses are skipped. A malformed non-blank one makes MailAddress throw
				// before anything is sent.
				if (!string.IsNullOrWhiteSpace(toAddress))
				{
					MailAddress toMailAddress = new MailAddress(toAddress);
					msg.To.Add(toMailAddress);
				}
			}
			foreach (string ccAddress in ccAddresses)
			{
				if (!string.IsNullOrWhiteSpace(ccAddress))
				{
					MailAddress ccMailAddress = new MailAddress(ccAddress);
					msg.CC.Add(ccMailAddress);
				}
			}
			foreach (string bccAddress in bccAddresses)
			{
				if (!string.IsNullOrWhiteSpace(bccAddress))
				{
					MailAddress bccMailAddress = new MailAddress(bccAddress);
					msg.Bcc.Add(bccMailAddress);
				}
			}
			// IsBodyHtml is left at its default, so the body is sent as plain text.
			msg.Subject = subject;
			msg.Body = body;
			// Null entries in the attachment list are skipped.
			foreach (System.Net.Mail.Attachment a in attachments)
			{
				if (a != null)
				{
					// The Attachment objects themselves are added, so their streams must still be
					// readable when Send runs below.
					msg.Attachments.Add(a);
				}
			}

			SmtpClient smtpClient = null;
			// A parameterless SmtpClient reads host and credentials from the application
			// configuration file.
			if (Globals.Configuration.EmailSettings.FromWebConfig) 
			{
				smtpClient = new SmtpClient();
			} else
			{
				// Here host, port, credentials and SSL all come from EmailSettings.
				// UseDefaultCredentials is turned off before the explicit NetworkCredential, built
				// from user, password and domain, is assigned.
				smtpClient = new SmtpClient(Globals.Configuration.EmailSettings.SmtpServer, Globals.Configuration.EmailSettings.SmtpPort);
				smtpClient.UseDefaultCredentials = false;
				smtpClient.Credentials =
					new NetworkCredential(Globals.Configuration.EmailSettings.SmtpUser, Globals.Configuration.EmailSettings.SmtpPassword, Globals.Configuration.EmailSettings.SmtpDomain);
				smtpClient.EnableSsl = Globals.Configuration.EmailSettings.EnableSSL;
			}
			// Send blocks until the server accepts the message, or throws, typically an
			// SmtpException.
			smtpClient.Send(msg);
		}

		public static void SendServiceCallSummary(string sSQLProcedure, int iCallID, string sToAddress, string sSitePath)
		{
			try
			{
				MemoryStream msSummary;
				string sCallNumber = GetSummaryPdf(sSQLProcedure, iCallID, sSitePath, out msSummary);

				// When the procedure returned no row, GetSummaryPdf leaves msSummary null, and
				// this constructor throws ArgumentNullException, which ends in the wrapped error.
				System.Net.Mail.Attachment summaryAttachment = new System.Net.Mail.Attachment(msSummary, sCallNumber + ".pdf", "application/pdf");

				SendEmailMessage(sToAddress,
					Globals.Configuration.GetOption(Globals.Constants.RTFeatures.CompletionOptions, "Subject").Replace("[@CallNumber]", sCallNumber),
					Globals.Configuration.GetOption(Globals.Constants.RTFeatures.CompletionOptions, "Body").Replace("[@CallNumber]", sCallNumber),
					new System.Net.Mail.Attachment[] { summaryAttachment });

				// The stream is closed only after SendEmailMessage returns, because the attachment
				// reads from it while sending.
				msSummary.Flush();
				msSummary.Close();
			}
			catch (Exception ex)
			{
				throw new ApplicationException(Strings.FAILED_TO_EMAIL_SERVICE_SUMMARY, ex);
			}
		}

		/// <summary>
		/// Produces a PDF for one call. The procedure sSQLProcedure runs with CallID, its whole
		/// result set is serialized as DataSet XML, the configured XSLT turns that into XSL-FO, and
		/// FonetDriver renders it into a new MemoryStream left at position 0. It returns the call
		/// number from the first row; when the procedure returns nothing, msOutput stays null and
		/// the call number is an empty string. Errors from the query, template or renderer are not
		/// caught.
		/// </summary>
		public static string GetSummaryPdf(string sSQLProcedure, int iCallID, string sSitePath, out MemoryStream msOutput, string signatureImage = "", string signatureName = "", string signatureTime = "")
		{
			string sCallNumber = "";
			msOutput = null;

			Command cmdSummary = new Command();
			cmdSummary.SetProcedure(sSQLProcedure);
			cmdSummary.AddInt("CallID", iCallID);

			Results rsSummary;
			XslUtils xslUtils = new XslUtils();

			XsltArgumentList args = new XsltArgumentList();
			// The template calls currency helpers through the "urn:xslUtils" namespace. Their
			// currency fields are filled from the first summary row below.
			args.AddExtensionObject("urn:xslUtils", xslUtils);
			// Each AddParam uses the empty namespace, so the template reads these as top-level
			// xsl:param values; the flags are passed as booleans.
			args.AddParam("ShowMeterCredits", "", Globals.Configuration.GetOption(Globals.Constants.RTFeatures.ShowMeterCredits, "Enabled") == "1");
			args.AddParam("EnableHelpDesk", "", Globals.Configuration.EnableHelpDesk);
			// ShowRemarks reads the ShowCallRemarksOnServiceInvoice value from CoRegValues
			// directly; any value other than "1" passes false.
			args.AddParam("ShowRemarks", "",
				Connection.GetSingleDBValueNZString("SELECT Value FROM CoRegValues WHERE Name = 'ShowCallRemarksOnServiceInvoice'") == "1");
			args.AddParam("IncludePriceInformation", "", Globals.Configuration.GetOption(Globals.Constants.RTFeatures.CompletionOptions, "IncludePriceInformation") == "1");
			// A signature is treated as present only when the string is non-empty. The three
			// signature parameters are passed only in that case.
			args.AddParam("HasSignature", "", signatureImage != null && signatureImage != "");
			if (signatureImage != null && signatureImage != "")
			{
				args.AddParam("SignatureImage", "", signatureImage);
				args.AddParam("SignatureName", "", signatureName);
				args.AddParam("SignatureTime", "", signatureTime);
			}

			if (Connection.ExecuteCommandWithRs(cmdSummary, out rsSummary))
			{
				sCallNumber = rsSummary.FieldValueString("CallNumber");
				// These currency fields are set before Transform runs, because the template's
				// extension calls read them from this same xslUtils instance.
				xslUtils.CurrencyID = rsSummary.FieldValueInt("CurrencyID");
				xslUtils.Currency = rsSummary.FieldValueString("Currency");
				xslUtils.Symbol = rsSummary.FieldValueString("Symbol");
				xslUtils.MinorUnits = rsSummary.FieldValueInt("MinorUnits");
				// ExchangeRate is read as a double and converted to decimal for XslUtils.
				xslUtils.ExchangeRate = Convert.ToDecimal(rsSummary.FieldValueDouble("ExchangeRate"));

				// The whole result set is serialized as DataSet XML and becomes the input of the
				// XSLT template.
				XmlReader xmlData = new XmlTextReader(new StringReader(rsSummary._InternalRs.GetXml()));

				XslCompiledTransform xslt = new XslCompiledTransform();
				// The template file name comes from configuration and is resolved under the site's
				// config\xsl folder.
				string sXslPath = sSitePath + "\\config\\xsl\\" + Globals.Configuration.GetOption(Globals.Constants.RTFeatures.CompletionOptions, "AttachmentTemplate");
				// For example, sSitePath C:\Site with template summary.xsl loads
				// C:\Site\config\xsl\summary.xsl.
				xslt.Load(sXslPath);

				StringBuilder sXslResult = new StringBuilder();
				// The transform writes its text output into sXslResult, which Fonet reads below as
				// XSL-FO.
				xslt.Transform(xmlData, args, new StringWriter(sXslResult));


				msOutput = new MemoryStream();
				var driver = new Fonet.FonetDriver();
				// Images in the FO output that arrive as data URLs are turned into bytes by
				// GetJpgBytesFromDataUrl.
				driver.ImageHandler = GetJpgBytesFromDataUrl;
                // Keeps msOutput open after rendering so the caller can read it.
                driver.CloseOnExit = false;
				// Render reads the FO text and writes the PDF bytes into msOutput.
				driver.Render(new StringReader(sXslResult.ToString()), msOutput);

				// Rewinds the stream so readers and mail attachments start at the first byte.
				msOutput.Position = 0;
			}

			return sCallNumber;
		}

		/// <summary>
		/// Returns fileName when no attachment linked to this record and link type uses it;
		/// otherwise it returns the first free "name(n).ext". Example: with "report.pdf" and
		/// "report(1).pdf" already linked, the first check fails, n=1 fails and n=2 gives
		/// "report(2).pdf". The comparison is exact and case-sensitive, so "Report.pdf" does not
		/// clash with "report.pdf". A name without an extension, such as "notes", becomes
		/// "notes(1)".
		/// </summary>
		public static string GetUniqueAttachmentName(int callid, string fileName, LinkTypes linkType)
		{
			string sName = fileName;
			string sExt = Path.GetExtension(fileName);
			bool isUnique = true; 
			int iCounter = 0;
			// The check only compares against attachments already linked to this record and link
			// type.
			var atts = GetLinkedAttachments(callid, linkType);

			foreach (RemoteTechObj.Attachment a in atts)
			{
				if (a.FileName == fileName)
				{
					isUnique = false;
					break;
				}
			}

			while (!isUnique)
			{
				isUnique = true;
				sName = Path.GetFileNameWithoutExtension(fileName);
				// The suffix is always built from the original name, so names go "report(1).pdf",
				// then "report(2).pdf", and never "report(1)(2).pdf".
				sName = string.Format("{0}({1}){2}", sName, ++iCounter, sExt);

				foreach (RemoteTechObj.Attachment a in atts)
				{
					if (a.FileName ==  sName)
					{
						isUnique = false;
						break;
					}
				}
			}

			return sName;
		}
		/// <summary>
		/// Image handler for FonetDriver in GetSummaryPdf. It turns a data URL string into image
		/// bytes, converting PNG to JPEG and passing other types through decoded. For example,
		/// "data:image/png;base64,..." takes the PNG path, while "data:image/jpeg;base64,..." is
		/// simply decoded.
		/// </summary>
		private static byte[] GetJpgBytesFromDataUrl(string dataUrl)
		{
			byte[] imageBytes = null;
			try
			{
				// Expects "data:image/<type>;base64,<data>". A string that does not match leaves
				// data empty and returns null.
				GroupCollection groups = Regex.Match(dataUrl, "data:image/(?<type>.+?);base64,(?<data>.+)").Groups;
				// The lazy type group stops at the first ";base64,", so
				// "data:image/svg+xml;base64,..." yields the type "svg+xml" and takes the
				// pass-through path.
				string sImageType = groups["type"].Value;
				string sBase64 = groups["data"].Value;

				if (string.IsNullOrWhiteSpace(sBase64))
				{
					return imageBytes;
				}

				// PNG is redrawn onto a white background and saved as JPEG, since JPEG has no
				// transparency. Other types are passed through as decoded bytes.
				if (sImageType.Equals("png", StringComparison.InvariantCultureIgnoreCase))
				{
					// The source stream stays open for the whole nested block, because a Bitmap
					// built from a stream needs that stream for its lifetime.
					using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(sBase64)))
					{
						using (var pngImage = new System.Drawing.Bitmap(ms))
						{
							using (var jpgStream = new MemoryStream())
							{
								using (var bitmap = new System.Drawing.Bitmap(pngImage.Width, pngImage.Height))
								{
									// Copying the resolution keeps the rendered size in the PDF
									// the same as the source image.
									bitmap.SetResolution(pngImage.HorizontalResolution, pngImage.VerticalResolution);
									using (var g = System.Drawing.Graphics.FromImage(bitmap))
									{
										g.Clear(System.Drawing.Color.White);
										// DrawImageUnscaled at 0,0 onto a bitmap of the same pixel
										// size copies the PNG without resizing, with the white
										// background showing through transparent areas.
										g.DrawImageUnscaled(pngImage, 0, 0);
										bitmap.Save(jpgStream, System.Drawing.Imaging.ImageFormat.Jpeg);
										// The bytes are copied out before the using blocks dispose
										// the streams and bitmaps.
										imageBytes = jpgStream.ToArray();
									}
								}
							}
						}
					}
				}
				else
				{
					imageBytes = Convert.FromBase64String(sBase64);
				}
			}
			catch (Exception)
			{ }
			// Any decode or image failure yields null rather than an exception.
			return imageBytes;
		}

		/// <summary>
		/// Builds a time card PDF in the same way as GetSummaryPdf, but from XML the procedure
		/// returns in a single column. Column1 of the first row is the XSLT input; it is
		/// transformed with the PrintActivitiesTimesheet AttachmentTemplate and rendered by Fonet
		/// into msOutput. The XslUtils extension object is registered under urn:taTime, and no
		/// currency fields or image handler are set. msOutput stays null when the procedure returns
		/// no row.
		/// </summary>
		public static string GetTimeSummaryPdf(string sSQLProcedure, int iTCID, string sSitePath, out MemoryStream msOutput)
		{
			string sTechName = "";
			msOutput = null;

			Command cmdTimeSheet = new Command();
			cmdTimeSheet.SetProcedure(sSQLProcedure);
			cmdTimeSheet.AddInt("@TimeCardID", iTCID);

			Results rsTimeSheet;

			XsltArgumentList args = new XsltArgumentList();
			args.AddExtensionObject("urn:taTime", new XslUtils());

			if (Connection.ExecuteCommandWithRs(cmdTimeSheet, out rsTimeSheet))
			{
				// The returned string is this fixed text when a row is found, and empty otherwise.
				sTechName = "TechName";
				// Column1 is read as one string that holds the whole XML document.
				XmlReader xmlData = new XmlTextReader(new StringReader(rsTimeSheet.FieldValueString("Column1")));

				XslCompiledTransform xslt = new XslCompiledTransform();
				string sXslPath = sSitePath + "\\config\\xsl\\" + Globals.Configuration.GetOption(Globals.Constants.RTFeatures.PrintActivitiesTimesheet, "AttachmentTemplate");
				xslt.Load(sXslPath);

				StringBuilder sXslResult = new StringBuilder();
				xslt.Transform(xmlData, args, new StringWriter(sXslResult));

				msOutput = new MemoryStream();
				var driver = new Fonet.FonetDriver();
				driver.CloseOnExit = false;
				driver.Render(new StringReader(sXslResult.ToString()), msOutput);

				// Rewound so the caller reads from the first byte, as in GetSummaryPdf.
				msOutput.Position = 0;
			}

			return sTechName;
		}

		public static List<InterruptCode> GetInterruptCodes()
		{
			// With 0 as the report labor ID, inactive codes are added only when they are recorded
			// under ReportLaborID 0.
			return GetInterruptCodes(0);
		}

		/// <summary>
		/// Returns the active interrupt codes plus any inactive code already recorded for the given
		/// report labor, so a report's deactivated codes are still listed for it. DISTINCT
		/// collapses the extra rows the LEFT JOIN produces when a code is used on several reports.
		/// Example: inactive code 9 used on report labor 15 is listed for GetInterruptCodes(15) but
		/// not for GetInterruptCodes(16).
		/// </summary>
		public static List<InterruptCode> GetInterruptCodes(int iReportLaborID)
		{
			List<InterruptCode> interruptCodes = new List<InterruptCode>();
			SQLString sqlInterruptCodes = new SQLString();

			Results rsInterruptCodes = null;

			try
			{
				sqlInterruptCodes.Append("SELECT DISTINCT ic.InterruptCodeID, ic.InterruptCode, ic.Description FROM SCInterruptCodes ic " +
					"LEFT JOIN SCQReportInterrupts ri ON ic.InterruptCodeID = ri.InterruptCodeID " + 
					"WHERE ic.Active = 1 OR ri.ReportLaborID = [@ReportLaborID]");
				sqlInterruptCodes.addInt("@ReportLaborID", iReportLaborID);

				if (Connection.ExecuteSQLStringWithRs(sqlInterruptCodes, out rsInterruptCodes))
				{
					while (rsInterruptCodes.HasMoreRecords())
					{
						InterruptCode interruptCode = new InterruptCode();
						interruptCode.ID = rsInterruptCodes.FieldValueInt("InterruptCodeID");
						interruptCode.Name = rsInterruptCodes.FieldValueString("InterruptCode");
						interruptCode.Description = rsInterruptCodes.FieldValueString("Description");
						interruptCodes.Add(interruptCode);
						rsInterruptCodes.MoveNext();
					}
				}
			}
			finally
			{
				Connection.CloseResults(rsInterruptCodes);
			}

			return interruptCodes;
		}

		/// <summary>
		/// Reads the attachment size limit and the storage folder from
		/// WebApp_Attachment_GetFileSettings. When the procedure returns no row, the new settings
		/// object is returned with its default values.
		/// </summary>
		public static AttachmentFileSettings GetAttachmentFileSettings()
		{
			Results attFileSettRs = null;
			AttachmentFileSettings fileSettings = new AttachmentFileSettings();

			Command cmdFileAttSettings = new Command();
			cmdFileAttSettings.SetProcedure("WebApp_Attachment_GetFileSettings");

			if (Connection.ExecuteCommandWithRs(cmdFileAttSettings, out attFileSettRs))
			{
				// The setting is in megabytes and is stored here as bytes, e.g. 2.5 becomes
				// 2,621,440.
				fileSettings.MaxSize = attFileSettRs.FieldValueDouble("MaxSize") * (1024 * 1024);  // return byte size
				fileSettings.Path = attFileSettRs.FieldValueString("LocationPath"); 
			}

			return fileSettings;
		}

		/// <summary>
		/// Lists every attachment linked to one record of the given link type, in the order the
		/// procedure returns them, and fills both the stored file name and the full path for each.
		/// </summary>
		public static IEnumerable<RemoteTechObj.Attachment> GetLinkedAttachments(int linkID, LinkTypes linkType)
		{
			List<RemoteTechObj.Attachment> atts = new List<RemoteTechObj.Attachment>();
			Results rsAtts = null;

			try
			{
				Command cmdAtt = new Command();
				cmdAtt.SetProcedure("WebApp_Attachment_GetAllLinked");
				cmdAtt.AddInt("@LinkID", linkID);
				cmdAtt.AddInt("@DBFileLinkTypeID", (int)linkType);

				if (Connection.ExecuteCommandWithRs(cmdAtt, out rsAtts))
				{
					while (rsAtts.HasMoreRecords())
					{
						RemoteTechObj.Attachment att = new RemoteTechObj.Attachment();
						att.LinkID = rsAtts.FieldValueInt("LinkID");
						att.LinkTypeID = rsAtts.FieldValueInt("LinkTypeID");
						att.DBFileID = rsAtts.FieldValueInt("DBFileID");
						att.FileName = rsAtts.FieldValueString("FileName");
						att.Description = rsAtts.FieldValueString("Description");
						att.DirectoryPath = rsAtts.FieldValueString("NetworkFilePath");
						att.MimeType = rsAtts.FieldValueString("MimeHeader");
						att.CreateDate = rsAtts.FieldValueDateTime("CreateDate");
						att.LastModifiedDate = rsAtts.FieldValueDateTime("LastUpdate");
						// The stored file name is the original name plus "_{DBFileID}_0", e.g.
						// "report.pdf" with DBFileID 42 becomes "report_42_0.pdf". AddAttachment
						// and GetAttachment build the same pattern and must stay in step with
						// this.
						att.PathFileName = string.Format("{0}_{1}_0{2}", Path.GetFileNameWithoutExtension(att.FileName), att.DBFileID.ToString(), Path.GetExtension(att.FileName));
						// Example: DirectoryPath D:\Files with PathFileName report_42_0.pdf gives
						// FullPath D:\Files\report_42_0.pdf. The backslash join is the same one
						// AddAttachment and GetAttachment use.
						att.FullPath = att.DirectoryPath + "\\" + att.PathFileName;

						atts.Add(att);
						rsAtts.MoveNext();
					}
				}
			}
			catch
			{
				throw;
			}

			return atts;
		}

		/// <summary>
		/// Registers the attachment through WebApp_Attachment_Add, then fills DBFileID from the
		/// output parameter and FullPath from the stored-name pattern. The DBFileID parameter is
		/// sent as 0 and read back after ExecuteCommand; the file type is always FileTypes.REPORT
		/// and the user ID is a fixed string. No file is written here and PathFileName is not set;
		/// FullPath is where the pattern places the file.
		/// </summary>
		public static void AddAttachment(RemoteTechObj.Attachment attachment)
		{
			Command cmdAtt = new Command();
			cmdAtt.SetProcedure("WebApp_Attachment_Add");
			cmdAtt.AddInt("@DBFileID", 0, Command.ParameterDirection.OUTPUT);
			cmdAtt.AddInt("@LinkID", attachment.LinkID);
			cmdAtt.AddInt("@DBFileLinkTypeID", attachment.LinkTypeID);
			cmdAtt.AddString("@UserID", "admin");
			cmdAtt.AddInt("@DBFileTypeID", (int)FileTypes.REPORT);
			cmdAtt.AddString("@Filename", attachment.FileName);
			cmdAtt.AddString("@ContentType", attachment.MimeType);
			// FileSize is passed in its string form.
			cmdAtt.AddString("@FileSize", attachment.FileSize.ToString());
			cmdAtt.AddString("@NetworkFilePath", attachment.DirectoryPath);

			Connection.ExecuteCommand(cmdAtt);
			attachment.DBFileID = cmdAtt.ParameterInt("@DBFileID");
			attachment.FullPath = string.Format("{0}\\{1}_{2}_0{3}", attachment.DirectoryPath,
				Path.GetFileNameWithoutExtension(attachment.FileName), attachment.DBFileID.ToString(), Path.GetExtension(attachment.FileName));
		}

		/// <summary>
		/// Returns the attachment with that DBFileID, or null when the procedure returns no row.
		/// FullPath uses the same _{DBFileID}_0 pattern as GetLinkedAttachments, but PathFileName
		/// is left unset here.
		/// </summary>
		public static RemoteTechObj.Attachment GetAttachment(int id)
		{
			RemoteTechObj.Attachment att = null;
			Command cmdAtt = new Command();
			Results rsAtt = null;

			cmdAtt.SetProcedure("WebApp_Attachment_Get");
			cmdAtt.AddInt("@DBFileID", id);

			if (Connection.ExecuteCommandWithRs(cmdAtt, out rsAtt))
			{
				att = new RemoteTechObj.Attachment();
				att.LinkID = rsAtt.FieldValueInt("LinkID");
				att.LinkTypeID = rsAtt.FieldValueInt("LinkTypeID");
				att.DBFileID = rsAtt.FieldValueInt("DBFileID");
				att.FileName = rsAtt.FieldValueString("FileName");
				att.Description = rsAtt.FieldValueString("Description");
				att.DirectoryPath = rsAtt.FieldValueString("NetworkFilePath");
				att.MimeType = rsAtt.FieldValueString("MimeHeader");
				att.CreateDate = rsAtt.FieldValueDateTime("CreateDate"); 
				att.LastModifiedDate = rsAtt.FieldValueDateTime("LastUpdate");								
				att.FullPath = string.Format("{0}\\{1}_{2}_0{3}", att.DirectoryPath,
					Path.GetFileNameWithoutExtension(att.FileName), att.DBFileID.ToString(), Path.GetExtension(att.FileName));
			}

			return att;
		}
	}
}
