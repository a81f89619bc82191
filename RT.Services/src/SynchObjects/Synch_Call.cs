/*
 * Synchronises service calls between a remote technician and the server database: it loads calls,
 * with their labor, interruption, meter, problem code, repair code and material rows, into
 * RemoteTechObj.Call objects, and it writes edited calls back. Save runs inside a transaction
 * named after its nesting level. It writes the header through SaveHeader, brings dispatch state in
 * line through FixDispatch, and then clears and rewrites each child set. It may end by
 * rescheduling, which re-enters Save one level deeper. Most operations read CallData, UserID and
 * the inherited TechnicianID, and the Ensure methods throw when these are missing. The time
 * helpers convert work-hour arithmetic between server and customer time zones using bias values
 * read from the database.
 */
using System;
using System.Collections;
using System.Data;

using DG.DB;
using DG.DB.Utils;

using RT.Localization;
using RemoteTechObj = prirorel.RemoteTechObj;
using ServerBLObjects = prirorel.ServerBLObjects;
using TA.Core.Utils;
using static TA.Core.Utils.Time;

namespace prirorel.SynchObjects
{
	/// <summary>
	/// Holds one call in CallData, plus the user, technician and sync timestamp that the stored
	/// procedure calls below pass along.
	/// </summary>
	public class Synch_Call : RemoteTechObj.DataAccess
	{	

		/// <summary>
		/// The call being loaded or saved. Load replaces it, and Save, FixDispatch, SaveHeader and
		/// the Ensure checks all read from it.
		/// </summary>
		public RemoteTechObj.Call CallData = new RemoteTechObj.Call();
		/// <summary>
		/// Written to the releaser, updator and user parameters and columns. EnsureTechAndUser
		/// throws when it is empty.
		/// </summary>
		public string UserID = "admin";
		/// <summary>
		/// Sent to RT_ServiceCallsSelect and then overwritten with the server time after each
		/// LoadCalls query, so every query uses the value set by the previous one.
		/// </summary>
		public DateTime LastSyncDate;
		/// <summary>
		/// Depth of nested Save calls. It names each transaction level, and a value above 1 tells
		/// SaveHeader and the material saves that this is the reschedule pass rather than a
		/// top-level save.
		/// </summary>
		private int SaveNestLevel = 0;

		/// <summary>
		/// Reads the database server's local clock. Any failure returns
		/// Globals.Environment.MinDateTime instead of throwing, so that minimum is the only sign of
		/// a failed read.
		/// </summary>
		public DateTime GetServerTime()
		{
			try
			{
                return DG.DB.Connection.GetSingleDBValueDateTime("SELECT GetDate()");					
			}
			catch (System.Exception)
			{
				return Globals.Environment.MinDateTime;
			}

		}


		/// <summary>
		/// Returns the server's offset in minutes from UTC to local time. For example, a server
		/// five hours behind UTC yields -300. Any failure returns 9999.
		/// </summary>
		public int GetServerBias()
		{
			try
			{
                return DG.DB.Connection.GetSingleDBValueInt("SELECT Expr=DateDiff(n, GetUTCDate(),GetDate())");
			}
			catch (System.Exception)
			{
				return 9999;
			}
			
		}

		/// <summary>
		/// Asks Sh_AddWorkHours to add dblHours of working time to dtStart under the given
		/// service-hour code. It returns the end time that the procedure writes to its output
		/// parameter.
		/// </summary>
		public DateTime WorkDateAdd(int iServiceHourCodeID, DateTime dtStart, double dblHours)
		{
			Command cmd = new Command();

			cmd.SetProcedure("Sh_AddWorkHours");

			cmd.AddInt("@vi_ServiceHourCodeID", iServiceHourCodeID);
			cmd.AddDateTime("@vd_StartTime", dtStart);
			cmd.AddDouble("@vd_Labor", dblHours);

			// Now only seeds the output parameter. The returned value is whatever the procedure
			// writes back.
			cmd.AddDateTime("@vd_EndTime", System.DateTime.Now, Command.ParameterDirection.Output);

            DG.DB.Connection.ExecuteCommand(cmd);

			return cmd.ParameterDateTime("@vd_EndTime");

		}

		/// <summary>
		/// Runs WorkDateAdd in the customer's zone. It shifts the start by (customer offset -
		/// server bias) minutes, adds the work hours, then shifts the end back by the same amount.
		/// Example: offset -360 and bias -300 give -60, so a 9:00 start is sent as 8:00, and 60
		/// minutes are added back to the end the procedure returns.
		/// </summary>
		public DateTime WorkDateAddCustomer(int iServiceHourCodeID, DateTime dtStart, double dblHours, int iCustomerTimeZoneID)
		{
			int iServerBias = GetServerBias();
			int iCurrentTZOffset = GetCurrentTZOffset(iCustomerTimeZoneID);

			System.DateTime _dtStart = dtStart.AddMinutes(iCurrentTZOffset - iServerBias);
			System.DateTime _dtEnd = WorkDateAdd(iServiceHourCodeID, _dtStart, dblHours);
			return _dtEnd.AddMinutes(iServerBias - iCurrentTZOffset);
		}

		/// <summary>
		/// Returns the bias stored for the zone as it applies now: DaylightBias while daylight
		/// saving is judged active, otherwise StandardBias. An IDNull zone returns the server bias,
		/// which makes the two shifts in WorkDateAddCustomer cancel out. If no row comes back, or
		/// any step throws, isDaylightSavingsTime stays false and the method returns the standard
		/// bias read so far, or 0 if none was read.
		/// </summary>
		private int GetCurrentTZOffset(int iTimeZoneID)
		{
			if (iTimeZoneID == DG.DB.Utils.Basic.IDNull)
				return GetServerBias();

			//Defaults
			bool useDST = false;
			int standardBias = 0;
			int daylightBias = 0;
			
			//TimeZone Transitions
			int standardMonth = 0;
			int standardDayOfWeek = 0;
			int standardDay = 0;
			int standardHour = 0;
			int standardMinute = 0;
			int daylightMonth = 0;
			int daylightDayOfWeek = 0;
			int daylightDay = 0;
			int daylightHour = 0;
			int daylightMinute = 0;
			
			bool isDaylightSavingsTime = false;

			//Doit
			SQLString sql = new SQLString();
			Results dsTimeZone = null;
			try
			{
				// The LEFT JOIN keeps zones that have no transition row. Their transition columns
				// come back null and are read through the NZ accessors, unlike the two bias
				// columns and UsesDST.
				sql.Append(
					"\nSELECT tz.StandardBias,\n    tz.DaylightBias,\n    tz.UsesDST,\n    tzt.StandardMonth,\n    tzt.StandardDayOfWeek,\n    tzt.StandardDay,\n    tzt.StandardHour,\n    tzt.StandardMinute,\n    tzt.DaylightMonth,\n    tzt.DaylightDayOfWeek,\n    tzt.DaylightDay,\n    tzt.DaylightHour,\n    tzt.DaylightMinute\nFROM SHTimeZoneCodes tz\n    LEFT JOIN SHTimeZoneTransitions tzt ON tz.TimeZoneTransitionID = tzt.TimeZoneTransitionID\nWHERE tz.TimeZoneCodeID = [@TimeZoneCodeID]");
				sql.addInt("@TimeZoneCodeID", iTimeZoneID);
				if (Connection.ExecuteSQLStringWithRs(sql, out dsTimeZone))
				{
					standardBias = dsTimeZone.FieldValueInt("StandardBias");
					daylightBias = dsTimeZone.FieldValueInt("DaylightBias");
					useDST = dsTimeZone.FieldValueBool("UsesDST");
					standardMonth = dsTimeZone.NZFieldValueInt("StandardMonth");
					standardDayOfWeek = dsTimeZone.NZFieldValueInt("StandardDayOfWeek");
					standardDay = dsTimeZone.NZFieldValueInt("StandardDay");
					standardHour = dsTimeZone.NZFieldValueInt("StandardHour");
					standardMinute = dsTimeZone.NZFieldValueInt("StandardMinute");
					daylightMonth = dsTimeZone.NZFieldValueInt("DaylightMonth");
					daylightDayOfWeek = dsTimeZone.NZFieldValueInt("DaylightDayOfWeek");
					daylightDay = dsTimeZone.NZFieldValueInt("DaylightDay");
					daylightHour = dsTimeZone.NZFieldValueInt("DaylightHour");
					daylightMinute = dsTimeZone.NZFieldValueInt("DaylightMinute");

					//Get Bias
					if (useDST)
					{
						// Two layouts are handled. When the standard month comes before the
						// daylight month, daylight saving spans the year end: months strictly
						// between the two are standard, and months before standardMonth or after
						// daylightMonth are daylight. The two transition months are then settled
						// by day and time.
						if (standardMonth < daylightMonth)
						{
							if ((standardMonth < System.DateTime.Now.Month 
								&& System.DateTime.Now.Month < daylightMonth))
							{
								isDaylightSavingsTime = false;
							}
							else if (standardMonth > System.DateTime.Now.Month 
								|| daylightMonth < System.DateTime.Now.Month)
							{
								isDaylightSavingsTime = true;
							}
							else if (standardMonth == System.DateTime.Now.Month)
							{
								//This month is this months transistion
								System.DateTime dtTransition = GetTransitionDate(System.DateTime.Now.Year, standardMonth, standardDayOfWeek, standardDay);
								// In the standard transition month, days after the transition day
								// are standard time and days before it are daylight. On the day
								// itself, daylight saving holds until standardHour:standardMinute
								// has been reached.
								if (dtTransition.Day < System.DateTime.Now.Day)
								{
									isDaylightSavingsTime = false;
								}
								else if (dtTransition.Day > System.DateTime.Now.Day)
								{
									isDaylightSavingsTime = true;
								}
								else
								{
									//		Determine if we are past the standard time transition
									isDaylightSavingsTime = (standardHour > System.DateTime.Now.Hour) 
										|| (standardHour == System.DateTime.Now.Hour 
											&& standardMinute > System.DateTime.Now.Minute);
								}
							}
							else
							{
								//This month is this months transition
								System.DateTime dtTransition = GetTransitionDate(System.DateTime.Now.Year, daylightMonth, daylightDayOfWeek, daylightDay);
								// This branch is reached only when the month equals daylightMonth.
								// Days after the transition are daylight and days before are
								// standard. On the day itself, daylight starts once the current
								// hour and minute are strictly past daylightHour:daylightMinute.
								if (dtTransition.Day < System.DateTime.Now.Day)
								{
									isDaylightSavingsTime = true;
								}
								else if (dtTransition.Day > System.DateTime.Now.Day)
								{
									isDaylightSavingsTime = false;
								}
								else
								{
									//      Determine if we have hit the daylight transition
									isDaylightSavingsTime = (daylightHour < System.DateTime.Now.Hour) 
										|| (daylightHour == System.DateTime.Now.Hour 
											&& daylightMinute < System.DateTime.Now.Minute);
								}
							}
						}
						else
						{
							// Mirror of the branch above for zones whose daylight month comes
							// first. Months strictly between the two are daylight, and months
							// before daylightMonth or after standardMonth are standard. The
							// transition months are resolved by day, hour and minute in the same
							// way.
							if ((daylightMonth < System.DateTime.Now.Month 
								&& System.DateTime.Now.Month < standardMonth))
							{
								isDaylightSavingsTime = true;
							}
							else if (daylightMonth > System.DateTime.Now.Month 
								|| standardMonth < System.DateTime.Now.Month)
							{
								isDaylightSavingsTime = false;
							}
							else if (daylightMonth == System.DateTime.Now.Month)
							{
								//This month is this months transistion
								System.DateTime dtTransition = GetTransitionDate(System.DateTime.Now.Year, daylightMonth, daylightDayOfWeek, daylightDay);
								if (dtTransition.Day < System.DateTime.Now.Day)
								{
									isDaylightSavingsTime = true;
								}
								else if (dtTransition.Day > System.DateTime.Now.Day)
								{
									isDaylightSavingsTime = false;
								}
								else
								{
									//      Determine if we have hit the daylight transition
									isDaylightSavingsTime = (daylightHour < System.DateTime.Now.Hour)
										|| (daylightHour == System.DateTime.Now.Hour 
											&& daylightMinute < System.DateTime.Now.Minute);
								}
							}
							else
							{
								//This month is this months transition
								System.DateTime dtTransition = GetTransitionDate(System.DateTime.Now.Year, standardMonth, standardDayOfWeek, standardDay);
								if (dtTransition.Day < System.DateTime.Now.Day)
								{
									isDaylightSavingsTime = false;
								}
								else if (dtTransition.Day > System.DateTime.Now.Day)
								{
									isDaylightSavingsTime = true;
								}
								else
								{
									//      Determine if we have hit the standard time transition
									isDaylightSavingsTime = (standardHour > System.DateTime.Now.Hour) 
										|| (standardHour == System.DateTime.Now.Hour 
											&& standardMinute > System.DateTime.Now.Minute);
								}
							}
						}
					}
				}
			}
			catch { }
			finally
			{
				// Runs whether or not the query or the parsing threw, so the result set is closed
				// on both paths.
				Connection.CloseResults(dsTimeZone);
			}
			
			// With UsesDST false, isDaylightSavingsTime is never changed, so StandardBias is
			// returned at any time of year.
			return isDaylightSavingsTime? daylightBias : standardBias;
		}

		/// <summary>
		/// Finds a weekday occurrence in a month. It starts from the 1st, moves forward to the
		/// first iDayOfWeek (a System.DayOfWeek value, 0 = Sunday), then adds iDay whole weeks.
		/// Callers compare only the Day of the result with today's day.
		/// </summary>
		private System.DateTime GetTransitionDate(int iYear, int iMonth, int iDayOfWeek, int iDay)
		{
			//Determine the month this will occur
			System.DayOfWeek dowDayOfWeek = (System.DayOfWeek)iDayOfWeek;
			System.DateTime dtMonth = new System.DateTime(iYear, iMonth, 1);
			// Example: the 1st is a Wednesday (3) and the target is Sunday (0). Because 0 < 3, the
			// step is 7 + 0 - 3 = 4 days, landing on the 5th, and iDay 1 then moves to the 12th.
			// When the 1st already matches, the step is 0.
			dtMonth = dtMonth.AddDays((dowDayOfWeek < dtMonth.DayOfWeek? 7 : 0) + (int)dowDayOfWeek - (int)dtMonth.DayOfWeek);
			dtMonth = dtMonth.AddDays(iDay * 7);
			return dtMonth;
		}

		/// <summary>
		/// Moves the current call from on hold to pending after checking that it is still assigned
		/// to this technician and still held. When its on-hold code sets
		/// UseReleaseTimeForResponseCalc, it also restarts the response clock at the release time
		/// and recomputes the due date in the customer's time zone. The update and the
		/// response-time procedure run in one transaction.
		/// </summary>
		public void ReleaseCallFromOnHold()
		{
			EnsurePrerequisites();
			bool bStatusOK = true;
			bool bUseReleaseTimeForResponseCalc = false;
			string sCurrentStatus = "P";
			double dblDesiredResponseTime = 0;
			int iServiceHourCodeID = 0;
			int iCustomerTimeZoneID = DG.DB.Utils.Basic.IDNull;
            
			//determine the technician id for the call
			SQLString sql = new SQLString();
            
			// The assignment check comes first. A missing call, or one whose TechnicianID differs
			// from this object's, throws before anything is read or written.
			sql.Append("SELECT c.TechnicianID FROM SCCalls c WHERE c.CallID = [@CallID]");
			sql.addInt("@CallID", CallData.CallID);
			Results ds;
			if (DG.DB.Connection.ExecuteSQLStringWithRs(sql, out ds))
			{
				if (this.TechnicianID != ds.FieldValueInt("TechnicianID"))
					throw new System.ApplicationException(Strings.CALL_IS_NO_LONGER_ASSIGNED_TO_THIS_TECHNICIAN);
			}
			else
				throw new System.ApplicationException(Strings.CALL_SPECIFIED_DOES_NOT_APPEAR_TO_EXIST);
			DG.DB.Connection.CloseResults(ds);
			sql.Reset();
			// Because of the INNER JOIN, a call with no matching on-hold code returns no row. The
			// defaults then stand: bStatusOK stays true, no response recalculation happens, and
			// the update's WHERE clause alone limits the change to held calls.
			sql.Append(
				"SELECT c.Status, c.DesiredResponseTime, c.ServiceHourCodeID, c.CustomerTimeZoneCodeID, hc.UseReleaseTimeForResponseCalc FROM SCCalls c INNER JOIN SHOnHoldCodes hc ON c.OnHoldCodeID = hc.OnHoldCodeID WHERE CallID = [@CallID] ");
			sql.addInt("@CallID", CallData.CallID);
			if (DG.DB.Connection.ExecuteSQLStringWithRs(sql, out ds))
			{
				sCurrentStatus = ds.FieldValueString("Status").Trim().ToUpper();
				dblDesiredResponseTime = ds.NZFieldValueDouble("DesiredResponseTime");				
				iServiceHourCodeID = ds.FieldValueInt("ServiceHourCodeID");
				if (ds.FieldValue("CustomerTimeZoneCodeID") != System.DBNull.Value)
					iCustomerTimeZoneID = ds.FieldValueInt("CustomerTimeZoneCodeID");
                
				// Only a status equal to CALLSTATUSCODE_H passes. The stored value is trimmed and
				// upper-cased before the comparison.
				bStatusOK = sCurrentStatus == ServerBLObjects.Job.CALLSTATUSCODE_H;
				bUseReleaseTimeForResponseCalc = ds.FieldValueBool("UseReleaseTimeForResponseCalc");

			}
			DG.DB.Connection.CloseResults(ds);
			if (!bStatusOK )
				throw new System.ApplicationException(
					string.Format(Strings.THIS_CALL_HAS_STATUS_OF_STATUS_ONLY_ON_HOLD_CALLS_CAN_BE_RELEASED_FROM_ON_HOLD, sCurrentStatus));

			// This single TruncateSeconds value is both the stored release date and the start of
			// the response calculation.
			DateTime _dtReleaseDate = TruncateSeconds(GetServerTime());
			
			//Set the status to pending
			SQLStatement upd = new SQLStatement("SCCalls");
			upd.addString("Status", ServerBLObjects.Job.CALLSTATUSCODE_P);
			upd.addDateTime("OnHoldReleaseDate",_dtReleaseDate);
			upd.addString("OnHoldReleaserID", this.UserID);
			upd.addString("UpdatorID",this.UserID);
			upd.addPreparedString("LastUpdate","GETDATE()");
			// Places the released call after the technician's highest CallOrder below 2147483637,
			// or at -1 when no such call exists. Example: existing orders 1, 2 and 5 give 6.
			upd.addPreparedString("CallOrder","(SELECT COALESCE(MAX(CallOrder)+1, -1) FROM SCCalls WHERE TechnicianID = " + this.TechnicianID + " AND CallOrder < " + 2147483637 + ")");

			// With the flag set, ReqDate becomes the release time plus DesiredResponseTime work
			// hours. PriorityID falls back to StartPriorityID when that is not null, and
			// ResponseCalcOverrideDate records the release time.
			if (bUseReleaseTimeForResponseCalc)
			{
				// Example: a 14:00 release with 4 desired hours, in a customer zone whose bias
				// equals the server's, asks Sh_AddWorkHours to add 4 work hours from 14:00
				// unshifted.
				DateTime _dtResponse = TruncateSeconds(this.WorkDateAddCustomer(iServiceHourCodeID, _dtReleaseDate, dblDesiredResponseTime, iCustomerTimeZoneID));

				upd.addPreparedString("UntilDueLastCalcDate", "NULL");
				upd.addDateTime("ResponseCalcOverrideDate", _dtReleaseDate);
				upd.addPreparedString("PriorityID", "ISNULL(StartPriorityID,PriorityID)");
				upd.addDateTime("ReqDate", _dtResponse);
			}

			// Repeating the held-status test in the WHERE clause means the update matches no row
			// if the call left hold after the read above.
			upd.Where.Append("CallID = [@CallID] AND Status IN ('" + ServerBLObjects.Job.CALLSTATUSCODE_H + "')");
			upd.Where.addInt("@CallID", CallData.CallID);

			// The status update and SC_CallUpdateResponseTime share one named transaction. Any
			// exception rolls both back and is rethrown.
			DG.DB.Connection.BeginTrans("SC_OnHoldReleaseCall");
			try
			{
				DG.DB.Connection.ExecuteStatement(upd, SQLStatement.StatementType.Update);
				if (bUseReleaseTimeForResponseCalc)
					DG.DB.Connection.Execute("EXEC SC_CallUpdateResponseTime " + CallData.CallID.ToString());
                
                
				DG.DB.Connection.CommitTrans("SC_OnHoldReleaseCall");
			}
			catch (Exception ex)
			{
				DG.DB.Connection.RollbackTrans("SC_OnHoldReleaseCall");
				throw ex;
			}
		}

		/// <summary>
		/// Sends the schedule time, passed through TruncateSeconds, to RT_ScheduleCall. No
		/// prerequisite checks run, and the CallID argument alone picks the call.
		/// </summary>
		public void Schedule(int CallID, System.DateTime ScheduledTime)
		{
			Command cmd = new Command();

			cmd.SetProcedure("RT_ScheduleCall");
			cmd.AddID("@CallID", CallID);
			cmd.AddDateTime("@ScheduleTime", TruncateSeconds(ScheduledTime));

            DG.DB.Connection.ExecuteCommand(cmd);
		}

		/// <summary>
		/// Convenience overload that always passes bCheckout as true.
		/// </summary>
		public void Dispatch(int iCallID, System.DateTime DispatchTime, out int DispatchedLaborID, out int PrevDispatchCallID)
		{
			this.Dispatch(iCallID, DispatchTime, out DispatchedLaborID, out PrevDispatchCallID, true);
		}

		/// <summary>
		/// Records a dispatch of the call to this technician through RT_DispatchCallSynch. It
		/// returns the new dispatched labor ID and the previously dispatched call ID from the
		/// procedure's output parameters.
		/// </summary>
		public void Dispatch(int iCallID, System.DateTime DispatchTime, out int DispatchedLaborID, out int PrevDispatchCallID, bool bCheckout)
		{		
			// Must come before EnsurePrerequisites, which validates CallData.CallID rather than
			// the argument.
			this.CallData.CallID = iCallID;
			this.EnsurePrerequisites();

			DispatchedLaborID = 0;
			PrevDispatchCallID = 0;

			Command cmd = new Command();
			cmd.SetProcedure("RT_DispatchCallSynch");
			cmd.AddID("@vi_CallID", iCallID);
			cmd.AddID("@vi_TechnicianID", this.TechnicianID);
			cmd.AddString("@vs_UserID", this.UserID);
			cmd.AddDateTime("@vd_DispatchDate", TruncateSeconds(DispatchTime));
			cmd.AddID("@ri_NewDispatchedLaborID", 0, Command.ParameterDirection.Output);
			cmd.AddID("@ri_PrevDispatchCallID", 0, Command.ParameterDirection.Output);
			cmd.AddBool("@vb_Checkout", bCheckout);

            DG.DB.Connection.ExecuteCommand(cmd);	

			DispatchedLaborID = cmd.ParameterInt("@ri_NewDispatchedLaborID");
			PrevDispatchCallID = cmd.ParameterInt("@ri_PrevDispatchCallID");
		}

		/// <summary>
		/// Records arrival against the dispatched labor ID that Dispatch returned. CallData.CallID
		/// is set first for the same reason as in Dispatch.
		/// </summary>
		public void Arrive(int iCallID, System.DateTime ArrivalTime, int DispatchedLaborID)
		{
			this.CallData.CallID = iCallID;
			this.EnsurePrerequisites();

			Command cmd = new Command();
			cmd.SetProcedure("RT_ArriveCallSynch");
			cmd.AddID("@vi_TechnicianID", TechnicianID);
			cmd.AddID("@vi_CallID", iCallID);
			cmd.AddDateTime("@vd_ArrivalDate", TruncateSeconds(ArrivalTime));
			cmd.AddID("@vi_DispatchedLaborID", DispatchedLaborID);

            DG.DB.Connection.ExecuteCommand(cmd);					
		}

		/// <summary>
		/// Unlike Dispatch and Arrive, this runs no prerequisite checks and passes CheckOutTime
		/// without TruncateSeconds.
		/// </summary>
		public void CheckOut(int iCallID, System.DateTime CheckOutTime)
		{
			Command cmd = new Command();
			cmd.SetProcedure("RT_CheckOutCall");
			cmd.AddID("@CallID", iCallID);
			cmd.AddDateTime("@CheckOutDate", CheckOutTime);

            DG.DB.Connection.ExecuteCommand(cmd);					
		}

		/// <summary>
		/// Validates only UserID and TechnicianID, not CallData, and passes just the technician ID
		/// to the procedure.
		/// </summary>
		public void CheckInCallsForTechnician()
		{
			this.EnsureTechAndUser();
			Command cmd = new Command();
			cmd.SetProcedure("RT_CheckInCallsForTechnician");
			cmd.AddID("@vi_TechnicianID", this.TechnicianID);
			
            DG.DB.Connection.ExecuteCommand(cmd);					
		}

		/// <summary>
		/// Returns the technician's calls with status P, S, D or H as a comma-separated ID list.
		/// Example: calls 12 and 15 give "12,15", because the Substring removes the comma the loop
		/// leaves after the last ID.
		/// </summary>
		public void getCallList(out string sCallIDs)
		{
			sCallIDs = "";
			Results rs;
            if (Connection.GetResults("SELECT CallID FROM SCCalls WHERE TechnicianID=" + this.TechnicianID + " AND Status IN ('P', 'S', 'D', 'H')", out rs))
			{
				while (rs.HasMoreRecords())
				{
					sCallIDs += rs.FieldValue("CallID").ToString()+",";
					rs.MoveNext();
				}
				sCallIDs = sCallIDs.Substring(0, sCallIDs.Length - 1);
			}
			DG.DB.Connection.CloseResults(rs);
		}

		/// <summary>
		/// Loads through LoadCalls with CallID -1, an empty exclude list and checkout on. It throws
		/// SynchNotFoundExeption when LoadCalls returns false.
		/// </summary>
		public override void LoadList(out ArrayList List)
		{
			List = new ArrayList();
			if (!this.LoadCalls("", out List, -1, true))
				throw new RemoteTechObj.SynchNotFoundExeption(Strings.NO_CALLS_FOUND);
		}

		/// <summary>
		/// Runs RT_ServiceCallsSelect for this technician with the CallID, LastSyncDate, exclude
		/// string and checkout flag, then builds calls from the returned tables. It returns false
		/// when the procedure yields no results. On both paths LastSyncDate is then replaced with
		/// the server time.
		/// </summary>
		public bool LoadCalls(string ExcludeList, out ArrayList List, int CallID, bool bCheckout)
		{
			List = new ArrayList();
			if (this.TechnicianID < 1)
				throw new System.ApplicationException(Strings.NO_TECHNICIAN_ID_SET);
			Results ds = null;

			Command cmd = new Command();
			cmd.SetProcedure("RT_ServiceCallsSelect");

			// Parameters :
			cmd.AddInt("@TechnicianID",this.TechnicianID);
			cmd.AddInt("@CallID",CallID);
			// The previous sync date is sent here, before either path below overwrites it.
			cmd.AddDateTime("@LastSyncDate", this.LastSyncDate);
			cmd.AddString("@Calls",ExcludeList);
			cmd.AddBool("@vb_Checkout", bCheckout);

            if (!DG.DB.Connection.ExecuteCommandWithRs(cmd, out ds))
			{
				this.LastSyncDate = this.GetServerTime();
				return false;
			}

			this.LastSyncDate = this.GetServerTime();

			//write in the list on the remote
			this.LoadCallsFromRS(ds._InternalRs, ref List);
            DG.DB.Connection.CloseResults(ds);
			return true;			
		}

		/// <summary>
		/// Joins the strings with commas and no spaces. Example: {"3","7"} gives "3,7". An empty
		/// array gives "", because the trailing-comma trim is skipped when nothing was appended.
		/// </summary>
		private string GetCommaSepFromArray(string[] ar)
		{
			string strVal = "";
			for(int i=0;i<ar.Length;i++)
				strVal += ar[i] + ",";
			if(strVal.Length>0)
				strVal = strVal.Substring(0,strVal.Length-1);
			return strVal;
		}

		/// <summary>
		/// Like LoadCalls, but for an explicit set of call IDs sent as one comma-separated string.
		/// An empty result throws SynchNotFoundExeption instead of returning false, and
		/// LastSyncDate is not touched.
		/// </summary>
		public void LoadSpecificCalls(string[] sList, out ArrayList List, bool bCheckout)
		{
			List = new ArrayList();
			if (this.TechnicianID < 1)
				throw new System.ApplicationException(Strings.NO_TECHNICIAN_ID_SET);
			Results ds = null;

			string strList = this.GetCommaSepFromArray(sList);
			Command cmd = new Command();
			cmd.SetProcedure("RT_ServiceCallsSelectSpecific");
			cmd.AddInt("@TechnicianID",this.TechnicianID);
			cmd.AddString("@Calls",strList);
			cmd.AddBool("@vb_Checkout", bCheckout);

			if (!DG.DB.Connection.ExecuteCommandWithRs(cmd, out ds))
			{
				throw new RemoteTechObj.SynchNotFoundExeption(Strings.NO_CALLS_FOUND);
			}

			//write in the list on the remote
			this.LoadCallsFromRS(ds._InternalRs, ref List);
			DG.DB.Connection.CloseResults(ds);
		}

		/// <summary>
		/// Expects the tables in a fixed order: 0 calls, 1 labor, 2 interruptions, 3 meters, 4
		/// problem codes, 5 repair codes, 6 materials. It links them by CallID, or by ReportLaborID
		/// for interruptions under labor. It then appends one Call per row of table 0, with its
		/// children attached as typed arrays.
		/// </summary>
		private void LoadCallsFromRS(DataSet ds, ref ArrayList List)
		{							
			// Relations.Add with default settings also creates key constraints. Duplicate CallIDs
			// in table 0, or a child row whose key has no parent row, make these calls throw.
			DataRelation oCallRelation = ds.Relations.Add(ds.Tables[0].Columns["CallID"],ds.Tables[1].Columns["CallID"]);
			DataRelation oLaborRelation = ds.Relations.Add(ds.Tables[1].Columns["ReportLaborID"],ds.Tables[2].Columns["ReportLaborID"]);
			DataRelation oMeterRelation = ds.Relations.Add(ds.Tables[0].Columns["CallID"],ds.Tables[3].Columns["CallID"]);
			DataRelation oProblemCodesRelation = ds.Relations.Add(ds.Tables[0].Columns["CallID"],ds.Tables[4].Columns["CallID"]);
			DataRelation oRepairCodesRelation = ds.Relations.Add(ds.Tables[0].Columns["CallID"],ds.Tables[5].Columns["CallID"]);        
			DataRelation oMaterialRelation = ds.Relations.Add(ds.Tables[0].Columns["CallID"],ds.Tables[6].Columns["CallID"]);

			int iEID;
			foreach (DataRow drCall in ds.Tables[0].Rows)
			{
				ArrayList LaborRecords = new ArrayList();
				ArrayList MeterReadings = new ArrayList();
				ArrayList ProblemCodes = new ArrayList();
				ArrayList RepairCodes = new ArrayList();
				ArrayList MaterialsUsed = new ArrayList();

				RemoteTechObj.Call oCall = new RemoteTechObj.Call();
				// -1 marks a call with no remote-side ID yet. The server ID goes to ServerCallID,
				// which Save copies back into CallID.
				oCall.CallID = -1; //remote unique call id
				oCall.ServerCallID = (int)drCall["CallID"];


				iEID = Utils.NZInt(drCall["EquipmentID"]);
				// A null or 0 EquipmentID becomes -1. SaveHeader turns -1 back into AddZNID with
				// 0.
				oCall.EquipmentID		 = iEID == 0 ? -1 : iEID;
				
				oCall.CallNumber = drCall["CallNumber"].ToString();
				oCall.WorkOrderID = (int)drCall["WorkOrderID"];
				oCall.WorkOrderNumber = drCall["WorkOrderNumber"].ToString();
				//for if the server was smart enough to move the call, this will likely or it wouldnt be part of the sync
				oCall.TechnicianID = this.TechnicianID;
				oCall.Caller = drCall["Caller"].ToString();
				oCall.CallDate = (DateTime)drCall["CallTime"];
				oCall.EstStartDate = (DateTime)drCall["EstStartDate"];
				oCall.DueDate = (DateTime)drCall["DueTime"];
				oCall.ItemDescription = drCall["ItemDescription"].ToString();
				oCall.CustomerName = drCall["CustomerName"].ToString();
				oCall.Territory = drCall["Territory"].ToString();
				oCall.CallTypeID = (int)drCall["CallTypeID"];
				oCall.DefaultActivityCodeID = (int)drCall["DefaultActivityCodeID"];
				oCall.DefaultDeliveryMethodID = (int)drCall["DefaultDeliveryMethodID"];
				oCall.CallType = drCall["CallType"].ToString();
				oCall.IncompleteDescription = drCall["IncompleteRemarks"].ToString();
				oCall.Notes = Utils.NZString(drCall["Notes"]);
				oCall.IncompleteCodeID = (int)drCall["IncompleteCodeID"];
				oCall.Description = drCall["Description"].ToString();
				oCall.Zip = drCall["PostalCode"].ToString();
				oCall.CustomerID = (int)drCall["CustomerID"];
				oCall.PriorityID = (int)drCall["PriorityID"];
				oCall.PriorityCode = drCall["Priority"].ToString();
				oCall.Rank = (int)drCall["Rank"];
				oCall.Status = drCall["Status"].ToString().Trim();
				oCall.Address = drCall["Address"].ToString();
				oCall.City = drCall["City"].ToString();
				oCall.State = drCall["State"].ToString();        				
				oCall.LastUpdate = (System.DateTime)drCall["LastUpdate"];
				oCall.ContractNumber = drCall["ContractNumber"].ToString();
				oCall.BillCode = drCall["BillCode"].ToString();
				oCall.CloseDate = Utils.NZDateTime(drCall["CloseDate"]);
				oCall.MiscDescription = drCall["MiscDescription"].ToString();				
				oCall.MiscAmount.HomeAmount = Convert.ToDecimal(drCall["MiscAmount"]);
                oCall.PreventativeMaintenance = (bool)drCall["PreventativeMaintenance"];
				oCall.WarrantyDate = Utils.NZDateTime(drCall["WarrantyDate"]);
				oCall.IPAddress = Utils.NZString(drCall["IPAddress"]);
				oCall.MACAddress = Utils.NZString(drCall["MACAddress"]);
				// Marks the call as loaded from the server, so Save runs the collision check and
				// SaveHeader updates instead of inserting.
				oCall.ExistsOnServer = true;
				oCall.TermID = Utils.NZInt(drCall["TermID"]);
				oCall.CheckOutTime = Utils.NZDateTime(drCall["CheckOutTime"]);
				oCall.DelayCodeID = (int)drCall["DelayCodeID"];
				oCall.DelayCode = (string)drCall["DelayCode"];
				oCall.OnHoldCodeID = Utils.NZInt(drCall["OnHoldCodeID"]);
				oCall.CallOrder = (int)drCall["CallOrder"];

				List.Add(oCall);

				bool bHasDispatchRecord = false;
				foreach (DataRow drLabor in drCall.GetChildRows(oCallRelation))
				{
					RemoteTechObj.Labor oLabor = new RemoteTechObj.Labor();
					oLabor.ExistsOnServer = true;
					oLabor.RTReportLaborID = 0;
					oLabor.ServerReportLaborID = Utils.NZInt(drLabor["ReportLaborID"]);
					oLabor.Arrival = Utils.NZDateTime(drLabor["Arrival"]);
					oLabor.Departure = Utils.NZDateTime(drLabor["Departure"]);						
					oLabor.Dispatch = Utils.NZDateTime(drLabor["Dispatch"]);
					oLabor.OdometerEnd = Utils.NZDouble(drLabor["OdometerEnd"]);
					oLabor.OdometerStart = Utils.NZDouble(drLabor["OdometerStart"]);
					oLabor.TravelHours = Utils.NZDouble(drLabor["TravelHours"]);
					oLabor.ActivityCodeID = (int)drLabor["ActivityCodeID"];
					// Only the first labor row with a positive DispatchHistoryID is flagged as the
					// dispatch record. Later rows stay plain labor even if they have a dispatch
					// history, and FixDispatch takes the first flagged record it finds.
					oLabor.IsDispatchRecord = (Utils.NZInt(drLabor["DispatchHistoryID"]) > 0) && (!bHasDispatchRecord);
					if (oLabor.IsDispatchRecord)
						bHasDispatchRecord = true;
					foreach (DataRow drInterrupt in drLabor.GetChildRows(oLaborRelation))
					{
						RemoteTechObj.Interruption oInterrupt = new RemoteTechObj.Interruption();
						oInterrupt.Hours = Utils.NZDouble(drInterrupt["Hours"]);
						oInterrupt.ID = (int)drInterrupt["InterruptCodeID"];
						oInterrupt.RTReportLaborID = 0;
						oInterrupt.Name = drInterrupt["Name"].ToString();
						oInterrupt.Description = drInterrupt["Description"].ToString();
						oInterrupt.DetailID = (int)drInterrupt["DetailID"];
						oInterrupt.LastUpdate = (DateTime)drInterrupt["LastUpdate"];
						oLabor.Interruptions.Add(oInterrupt);
					}

					LaborRecords.Add(oLabor);	
				}

				//assemble the labor records into a nice easy to access structure
                oCall.LaborRecords = (RemoteTechObj.Labor[])LaborRecords.ToArray(typeof(RemoteTechObj.Labor));

				foreach (DataRow drCallMeter in drCall.GetChildRows(oMeterRelation))
				{
					RemoteTechObj.CallMeter oMeter = new RemoteTechObj.CallMeter();
					oMeter.CallID = (int)drCallMeter["CallID"];
					oMeter.MeterID = (int)drCallMeter["MeterID"];
					oMeter.MeterDisplay = Utils.NZDouble(drCallMeter["Display"]);
					oMeter.MeterCredits = Utils.NZDouble(drCallMeter["Credits"]);
					oMeter.Remarks = drCallMeter["Remarks"].ToString();
					oMeter.RequireMeterOnServiceCalls = (bool)drCallMeter["RequireMeterOnServiceCalls"];
					MeterReadings.Add(oMeter);
				}
				//assemble the records into a nice easy to access structure
                oCall.MeterReadings = (RemoteTechObj.CallMeter[])MeterReadings.ToArray(typeof(RemoteTechObj.CallMeter));

				foreach (DataRow drCallProblemCode in drCall.GetChildRows(oProblemCodesRelation))
				{
					RemoteTechObj.eaCodeType problemCode = new RemoteTechObj.eaCodeType();
					problemCode.ID = (int)drCallProblemCode["ProblemCodeID"];					
					ProblemCodes.Add(problemCode);
				}
				oCall.ProblemCodes = (RemoteTechObj.eaCodeType[])ProblemCodes.ToArray(typeof(RemoteTechObj.eaCodeType));

				foreach (DataRow drCallRepairCode in drCall.GetChildRows(oRepairCodesRelation))
				{
					RemoteTechObj.eaCodeType repairCode = new RemoteTechObj.eaCodeType();
					repairCode.ID = (int)drCallRepairCode["RepairCodeID"];					
					RepairCodes.Add(repairCode);
				}
                oCall.RepairCodes = (RemoteTechObj.eaCodeType[])RepairCodes.ToArray(typeof(RemoteTechObj.eaCodeType));

				foreach (DataRow drCallMaterial in drCall.GetChildRows(oMaterialRelation))
				{
					RemoteTechObj.Material oMaterial = new RemoteTechObj.Material();
					oMaterial.CallMaterialBinID = (int)drCallMaterial["CallMaterialBinID"];
					oMaterial.LinkedPurchaseOrderExists = (bool)drCallMaterial["LinkedPurchaseOrderExists"];
					oMaterial.BinID = (int)drCallMaterial["BinID"];
					oMaterial.ItemID = (int)drCallMaterial["ItemID"];
					oMaterial.Description = Utils.NZString(drCallMaterial["Description"]);
					oMaterial.Item = Utils.NZString(drCallMaterial["PartNumber"]);
					oMaterial.ServerDetailID = (int)drCallMaterial["DetailID"];
					oMaterial.Quantity =  Utils.NZDouble(drCallMaterial["Quantity"]);
					oMaterial.WarehouseID = (int)drCallMaterial["WarehouseID"];
					oMaterial.Serialized = (bool)drCallMaterial["Serialized"];
					oMaterial.SerialNumber = drCallMaterial["SerialNumber"].ToString();
					oMaterial.UsageStatusID = (int)drCallMaterial["UsageStatusID"];
					oMaterial.Deleted = false; //this is a fresh load
					MaterialsUsed.Add(oMaterial);
				}
                oCall.MaterialsUsed = (RemoteTechObj.Material[])MaterialsUsed.ToArray(typeof(RemoteTechObj.Material));
			}
		}

		/// <summary>
		/// Loads one call by ID. LastSyncDate is first set from Globals.Environment.MinDateString.
		/// CallData takes the first returned call only when LoadCalls succeeds; otherwise it keeps
		/// its previous contents.
		/// </summary>
		public override void Load(int CallID)
		{
			ArrayList List = new ArrayList();
			this.LastSyncDate = System.DateTime.Parse(Globals.Environment.MinDateString);
			if (LoadCalls("", out List, CallID, true))
				CallData = (RemoteTechObj.Call)List[0];
		}

		/// <summary>
		/// Same as Save(out DateTime), for callers that do not need the returned date.
		/// </summary>
		public override void Save()
		{
			DateTime dtCallDate;
			Save(out dtCallDate);
		}

		/// <summary>
		/// Writes CallData to the server in one transaction named after SaveNestLevel, such as
		/// "Synch_Call.Save1" at top level and "Synch_Call.Save2" when RescheduleThisCall
		/// re-enters. CallDate is first the server time, then the call's LastUpdate once the header
		/// is written. Any exception rolls back this level and is rethrown, and the finally lowers
		/// the level on every path.
		/// </summary>
		public void Save(out DateTime CallDate)
		{
			System.DateTime dt = System.DateTime.MinValue;
			CallDate = dt;

			try
			{
				// Incrementing before BeginTrans makes begin, commit and rollback all build the
				// same name for this level.
				SaveNestLevel++;
				Connection.BeginTrans("Synch_Call.Save" + SaveNestLevel.ToString());
				CallDate = this.GetServerTime();
								
				bool bReschedule = false;
				Command cmd = null;

				//There are two special conditions. OKB must have labor records and any submitted call must have the techid and userid. OKB will be StatusSentToServer.
				string sCurrentStatusSentToServer = CallData.Status;

				if ((sCurrentStatusSentToServer == ServerBLObjects.Job.CALLSTATUSCODE_OKB) && (CallData.LaborRecords.Length == 0))
					throw new System.ApplicationException(Strings.SERVER_CALL_MARKED_OK_TO_INVOICE_AND_SENT_TO_SERVER_HAS_NO_LABOR_RECORDS_ENSURE_THE_CALL_HAS_LABOR_SPECIFIED_AND_TRY_TO_SYNCH_AGAIN);

				
				cmd = new Command();
				// From here on CallID holds the server ID. On the reschedule pass this same value
				// becomes the new call's parent in SaveHeader.
				CallData.CallID = CallData.ServerCallID;
				if (CallData.ExistsOnServer)
				{					
					// Collision check for calls already on the server. A call no longer checked
					// out (CheckOutTime null) is rejected unless ForceSave is set. A checked-out
					// call must still belong to this technician and must not have status
					// CALLSTATUSCODE_I or CALLSTATUSCODE_X. When the call row is missing, nothing
					// is checked.
					SQLString sqlChk = new SQLString();
					sqlChk.Append(
						" SELECT " +
						"CASE WHEN c.CheckOutTime IS NULL THEN 0 ELSE 1 END [Checkedout], " +
						" c.Status, " + 
						" c.TechnicianID " +
						" FROM SCCalls c " + 
						" WHERE c.CallID = [@CallID]");
					sqlChk.addInt("@CallID",CallData.CallID);
					Results dsChk;
					if (Connection.ExecuteSQLStringWithRs(sqlChk, out dsChk))
					{
						int iCheckedout = dsChk.FieldValueInt("Checkedout");
						int iTechnicianID = dsChk.FieldValueInt("TechnicianID");
						string sCurrentStatus = dsChk.FieldValueString("Status");
						//Check in state, techID, status
						if (iCheckedout == 0)
						{
							if (!CallData.ForceSave)
								throw new RemoteTechObj.SynchChangeCollisionException(Strings.COLLISION_HAS_OCCURRED);
						}
						else
						{
							if (iTechnicianID != this.TechnicianID)
								throw new System.ApplicationException(Strings.THIS_CALL_HAS_BEEN_REASSIGNED_TO_A_DIFFERENT_TECHNICIAN_YOU_CAN_NO_LONGER_SYNCH_THIS_CALL);
							if ((sCurrentStatus.Trim() == ServerBLObjects.Job.CALLSTATUSCODE_I) || (sCurrentStatus.Trim() == ServerBLObjects.Job.CALLSTATUSCODE_X))
								throw new System.ApplicationException(Strings.CALL_HAS_BEEN_CANCELED_OR_INVOICED_ON_THE_SERVER_REMOTE_CALL_IS_NO_LONGER_VALID);
						}
					}
					Connection.CloseResults(dsChk);
				}
								
				//If the call was marked for cancel then cancel it
				if ((CallData.IsActive == false) && (CallData.ExistsOnServer))
				{
					cmd.ClearParameters();
					cmd.SetProcedure("RT_CheckInCall");
					cmd.AddID("@CallID", CallData.CallID);

                    DG.DB.Connection.ExecuteCommand(cmd);					

					cmd.ClearParameters();
					cmd.SetProcedure("SC_PostCancel");
					cmd.AddString("@vs_UserID", this.UserID);
					cmd.AddID("@vi_CallID",CallData.CallID);
					cmd.AddID("@vi_CancelCodeID",CallData.CancelCodeID);
					cmd.AddDateTime("@vd_CancelDate",TruncateSeconds(CallData.CloseDate));
					cmd.AddString("@vs_Comments",CallData.CancelDescription);

                    DG.DB.Connection.ExecuteCommand(cmd);					

				}
				else//NOT A CANCEL
				{
					// An incomplete code on a call sent as CMP or OKB triggers a follow-up call
					// after everything else in this save; see RescheduleThisCall.
					if (CallData.IncompleteCodeID > 0)
					{
						if (sCurrentStatusSentToServer == ServerBLObjects.Job.CALLSTATUSCODE_CMP)
                            bReschedule = true;
						else if (sCurrentStatusSentToServer == ServerBLObjects.Job.CALLSTATUSCODE_OKB)
							bReschedule = true;
					}										
                    						
					// On the reschedule pass SaveNestLevel is above 1, so a new header is inserted
					// with the current CallID as its parent.
					this.SaveHeader(SaveNestLevel > 1);

					CallDate = Connection.GetSingleDBValueDateTime("SELECT LastUpdate FROM SCCalls WHERE CallID = " + CallData.CallID);

	        
					// Runs after the header so the call exists and CallID is final. It may append
					// a dispatch labor record that the labor loop below then passes to
					// Synch_Labor.
					this.FixDispatch();
					
					// The server-side pricing and stock fields for materials are read before
					// RT_CallMaterialsClear runs below. Each material save can then be given its
					// own row through the CallMaterialBinID key.
					cmd.ClearParameters();
					cmd.SetProcedure("RT_GetServerValues");													
					cmd.AddID("@CallID",CallData.CallID);
					Results ds;
                    Hashtable htMaterialUsed = new Hashtable();
					if (DG.DB.Connection.ExecuteCommandWithRs(cmd, out ds))
					{
						while (ds.HasMoreRecords())
						{
                            MaterialServerFields oMaterialServerData = new MaterialServerFields();
                            oMaterialServerData.CallID = ds.NZFieldValueInt("CallID");
                            oMaterialServerData.Amount = ds.NZFieldValueDouble("Amount");
                            // Nullable bit columns become -1 for null and 0 or 1 otherwise, so
                            // three states fit in an int.
                            oMaterialServerData.Bill = (ds.FieldValue("Bill") == System.DBNull.Value)? -1 : System.Convert.ToInt32(ds.FieldValueBool("Bill"));
                            oMaterialServerData.ConvFactor = ds.NZFieldValueDouble("ConvFactor");
                            oMaterialServerData.CreateDate = ds.NZFieldValueDateTime("CreateDate");
                            oMaterialServerData.CreatorID = ds.NZFieldValueString("CreatorID");
                            oMaterialServerData.DeptID = ds.NZFieldValueInt("DeptID");
                            oMaterialServerData.Discount = ds.NZFieldValueDouble("Discount");
                            oMaterialServerData.PartRecordID = ds.NZFieldValueInt("DetailID");
                            oMaterialServerData.Price = ds.NZFieldValueDouble("Price");
                            oMaterialServerData.SerialNumber = ds.NZFieldValueString("SerialNumber");
                            oMaterialServerData.Stocked = (ds.FieldValue("Stocked") == System.DBNull.Value)? -1 : System.Convert.ToInt32(ds.FieldValueBool("Stocked"));
                            oMaterialServerData.TaxFlag = ds.NZFieldValueInt("TaxFlag");
                            oMaterialServerData.UM = ds.NZFieldValueString("UM");
                            oMaterialServerData.UMID = ds.NZFieldValueInt("UMID");
							oMaterialServerData.CallMaterialBinID = ds.NZFieldValueInt("CallMaterialBinID");
							oMaterialServerData.WarehouseID = ds.NZFieldValueInt("WarehouseID");
							oMaterialServerData.BinID = ds.NZFieldValueInt("BinID");

	                        // Hashtable.Add throws on a duplicate key, so two rows with the same
	                        // CallMaterialBinID abort and roll back the whole save.
	                        htMaterialUsed.Add(oMaterialServerData.CallMaterialBinID.ToString(), oMaterialServerData);
							ds.MoveNext();
						}
					}
					DG.DB.Connection.CloseResults(ds);

					// Each labor record is saved through its own Synch_Labor with the call's
					// TechnicianID. For checked-out calls, the collision check has already matched
					// that technician to this one.
					if (CallData.LaborRecords != null)
					{
						Synch_Labor oLaborData;
						foreach (RemoteTechObj.Labor currLabor in CallData.LaborRecords)
						{
							oLaborData = new Synch_Labor();
							oLaborData.CallID = CallData.CallID;
							oLaborData.UserID = this.UserID;
							oLaborData.LaborData = currLabor;
							oLaborData.TechnicianID = this.CallData.TechnicianID;
							oLaborData.Save();
						}
					}

					//Save the meters
                    cmd.ClearParameters();
					// Meters, problem codes, repair codes and materials each follow one pattern: a
					// Clear procedure for the call, then one save or insert per item in CallData.
					// A null array skips the inserts but not the clear.
					cmd.SetProcedure("RT_CallMetersClear");
					cmd.AddID("@CallID",CallData.CallID);

					DG.DB.Connection.ExecuteCommand(cmd);
					if (CallData.MeterReadings != null)
					{
						Synch_CallMeter cm;						
						foreach (RemoteTechObj.CallMeter currCallMeter in CallData.MeterReadings)
						{
							cm = new Synch_CallMeter();
							cm.MeterData = currCallMeter;
							cm.CallID = CallData.CallID;
							cm.UserID = this.UserID;
							cm.Save();
						}
					}

					//ProblemCodes
					cmd.ClearParameters();
					cmd.SetProcedure("RT_CallProblemCodesClear");
					cmd.AddID("@CallID",CallData.CallID);					
					DG.DB.Connection.ExecuteCommand(cmd);
					if (CallData.ProblemCodes != null)
					{
	
						foreach (RemoteTechObj.eaCodeType codeType in CallData.ProblemCodes)
						{
							cmd.ClearParameters();
							cmd.SetProcedure("RT_CallProblemCodesInsert");
							cmd.AddID("@CallID",CallData.CallID);
							cmd.AddID("@ProblemCodeID",codeType.ID);
							cmd.AddString("@UserID",this.UserID);
							DG.DB.Connection.ExecuteCommand(cmd);
						}
					}
					//RepairCodes
					cmd.ClearParameters();
					cmd.SetProcedure("RT_CallRepairCodesClear");
					cmd.AddID("@CallID",CallData.CallID);					
					DG.DB.Connection.ExecuteCommand(cmd);
					if (CallData.RepairCodes != null)
					{
						foreach (RemoteTechObj.eaCodeType codeType in CallData.RepairCodes)
						{
							cmd.ClearParameters();
							cmd.SetProcedure("RT_CallRepairCodesInsert");
							cmd.AddID("@CallID",CallData.CallID);
							cmd.AddID("@RepairCodeID",codeType.ID);
							cmd.AddString("@UserID",this.UserID);
							DG.DB.Connection.ExecuteCommand(cmd);
						}
					}

					//MaterialsUsed
					cmd.ClearParameters();
					cmd.SetProcedure("RT_CallMaterialsClear");
					cmd.AddID("@CallID",CallData.CallID);					
					DG.DB.Connection.ExecuteCommand(cmd);
					// A material's DetailID is one more than the number of saved, non-deleted
					// materials before it. Example: three saved materials with the second marked
					// Deleted get 1, 2 and 2.
					int iDetailID = 0; //create a "fake" detail id so dups wont happen
					string strBadMaterialsUsed = "";
					
					if (CallData.MaterialsUsed != null)
					{
						foreach (RemoteTechObj.Material oCurrMaterial in CallData.MaterialsUsed)
						{							
							bool bMaterialSaved = false;
							Synch_Material oMaterialData = new Synch_Material();
							oMaterialData.CallID = CallData.CallID;
							oMaterialData.UserID = this.UserID;							
							oMaterialData.DetailID = iDetailID + 1;
							oMaterialData.PartData = oCurrMaterial;
							oMaterialData.TechnicianID = CallData.TechnicianID;
                            oMaterialData.extra = (MaterialServerFields) htMaterialUsed[oCurrMaterial.CallMaterialBinID.ToString()];
							// An unknown material is first passed to Resolve. If it is still
							// unknown afterwards, it is not saved and is listed in
							// strBadMaterialsUsed instead.
							if (oCurrMaterial.Known == false)
							{
								oMaterialData.Resolve();
								bMaterialSaved = oCurrMaterial.Known;
							}
							else
								bMaterialSaved = true;

							if (bMaterialSaved == true)
							{
								// On the reschedule pass, the material save also gets the
								// incomplete delivery method and required date.
								if (SaveNestLevel > 1)
									oMaterialData.Save(CallData.IncompleteDeliveryMethodID,  CallData.IncompleteRequiredDate);
								else
									oMaterialData.Save();

								if (oCurrMaterial.Deleted == false)
									iDetailID++; //bump the new detail id for the next record. this only matters for unsaved records.
							}
							else
							{
								// Each bad item appends ", (serial number or quantity) item". The
								// leading ", " is removed before the text is sent.
								if (oCurrMaterial.Serialized)
									strBadMaterialsUsed += ", (" + oCurrMaterial.SerialNumber + ") " + oCurrMaterial.Item;
								else
									strBadMaterialsUsed += ", (" + oCurrMaterial.Quantity + ") " + oCurrMaterial.Item;
							}
						}
					}

					//doing this down here after the labor, meter, and material record saved, this way calcreport doesnt get re-called from each individual subrecord save
					bool bNotPending = (sCurrentStatusSentToServer != ServerBLObjects.Job.CALLSTATUSCODE_P);
                    if (bNotPending)
					{
						if (
							(CallData.LaborRecords != null) && (CallData.LaborRecords.Length > 0)
							|| (CallData.ProblemCodes != null) && (CallData.ProblemCodes.Length > 0)
							|| (CallData.RepairCodes != null) && (CallData.RepairCodes.Length > 0)
							|| (CallData.MaterialsUsed != null) && (CallData.MaterialsUsed.Length > 0)
							|| ((CallData.MeterReadings != null) && (CallData.MeterReadings.Length > 0))
							)
						{
							//currentstatus <> pending and there is a child record were sending, then call the calcreport
                            this.CalcReport();
						} 
					}
					
					// Example: ", (2) A, (5) B" becomes "(2) A, (5) B", and UpdateBadSync sends it
					// with the BADSYNCH hold code.
					if (strBadMaterialsUsed.Length > 0)
					{
						strBadMaterialsUsed = strBadMaterialsUsed.Remove(0, 2);
						UpdateBadSync(CallData.CallID, string.Format(Strings.ITEMS_BADSYNCDATA, strBadMaterialsUsed));
					}

					// Calls sent with status P, S or D are not checked in here. Any other status,
					// including a cancel that was not on the server, is checked in at the end.
					if ((sCurrentStatusSentToServer != ServerBLObjects.Job.CALLSTATUSCODE_P) 
						&& (sCurrentStatusSentToServer != ServerBLObjects.Job.CALLSTATUSCODE_S)
						&& (sCurrentStatusSentToServer != ServerBLObjects.Job.CALLSTATUSCODE_D)
						)
					{
						cmd.ClearParameters();
						cmd.SetProcedure("RT_CheckInCall");
						cmd.AddID("@CallID",CallData.CallID);

						DG.DB.Connection.ExecuteCommand(cmd);
					}
				}
				// Rescheduling runs before this level commits, so an exception from the nested
				// Save also rolls this level back.
				if (bReschedule)
				{
					RescheduleThisCall(ref CallData);
				}

				Connection.CommitTrans("Synch_Call.Save" + SaveNestLevel.ToString());
			}
			catch
			{
				Connection.RollbackTrans("Synch_Call.Save" + SaveNestLevel.ToString());
				throw;
			}
			finally
			{
				SaveNestLevel--;
			}
				
		}
		/// <summary>
		/// Sends the current call, technician and user to RT_FixDispatch after the prerequisite
		/// checks.
		/// </summary>
		public void EnsureUndispatched()
		{			
			EnsurePrerequisites();						
			Command cmd = new Command();
			cmd.SetProcedure("RT_FixDispatch");
			cmd.AddString("@UserID",this.UserID);
			cmd.AddID("@CallID",CallData.CallID);
			cmd.AddID("@TechnicianID",TechnicianID);
                        					
			Connection.ExecuteCommand(cmd);
		}

		/// <summary>
		/// Brings the server's dispatch state in line with CallData.Status. Any status other than D
		/// goes through EnsureUndispatched, and statuses other than P are then written straight to
		/// SCCalls. For D with no SCDispatches row, it dispatches using the first labor record
		/// flagged IsDispatchRecord. If none is flagged, it dispatches now and appends a labor
		/// record marked Deleted that carries the new ID.
		/// </summary>
		public void FixDispatch()
		{		
			this.EnsurePrerequisites();
			this.EnsureStatus();
			
			string strStatus = CallData.Status;
			if (strStatus != ServerBLObjects.Job.CALLSTATUSCODE_D)
			{			
				this.EnsureUndispatched();
				if (strStatus != ServerBLObjects.Job.CALLSTATUSCODE_P)//pending (not dispatched)
				{
					SQLStatement upd = new SQLStatement("SCCalls");
					upd.addString("Status", strStatus);
					upd.Where.Append("CallID=[@CallID]");
					upd.Where.addInt("@CallID",CallData.CallID);
					
					Connection.ExecuteStatement(upd,SQLStatement.StatementType.Update);
				}
			}
			else//is dispatched
			{
				SQLString sqlChk = new SQLString();

				sqlChk.Append("SELECT d.DispatchID FROM SCDispatches d WHERE d.CallID = [@CallID]");
				sqlChk.addInt("@CallID",CallData.CallID);
				Results ds;
				// A dispatch is created only when the query finds no SCDispatches row for the
				// call; an existing dispatch is left as it is.
				if (!Connection.ExecuteSQLStringWithRs(sqlChk,out ds))
				{
					int iCtr = 0;
					int iRecIndex = -1;
					foreach (RemoteTechObj.Labor oLabor in CallData.LaborRecords)
					{
						if (oLabor.IsDispatchRecord)
						{
							iRecIndex = iCtr;
							break;
						}
						iCtr++;
					}
		
					if (iRecIndex > -1)
					{
						int iDispatchID = 0;
                        int iPrevDispatchCallID = 0;
						// The returned dispatched labor ID goes into that record's
						// ServerReportLaborID before Save hands the labor records to Synch_Labor.
						this.Dispatch(CallData.CallID, CallData.LaborRecords[iRecIndex].Dispatch, out iDispatchID, out iPrevDispatchCallID);
                        CallData.LaborRecords[iRecIndex].ServerReportLaborID = iDispatchID;
					}
					else
					{
						int iDispatchID = 0;
						int iPrevDispatchCallID = 0;
						// With no flagged labor record, the dispatch time is the local clock at
						// this moment.
						this.Dispatch(CallData.CallID, System.DateTime.Now, out iDispatchID, out iPrevDispatchCallID);
						
						RemoteTechObj.Labor newLabor = new RemoteTechObj.Labor();
						newLabor.ActivityCodeID = CallData.DefaultActivityCodeID;
						newLabor.Dispatch = System.DateTime.Now;
						newLabor.Arrival = Globals.Environment.Format.ParseDateTime(Globals.Environment.MinDateString);
						newLabor.Departure = Globals.Environment.Format.ParseDateTime(Globals.Environment.MinDateString);
						newLabor.ServerReportLaborID = iDispatchID;
						newLabor.IsDispatchRecord = true;
						newLabor.Deleted = true; //dont send this puppy back to the server
						// The array is copied into a list so the new record can be appended, then
						// written back as a new array.
						System.Collections.Generic.List<RemoteTechObj.Labor> messages = new System.Collections.Generic.List<RemoteTechObj.Labor>(CallData.LaborRecords);

						messages.Add(newLabor);
						CallData.LaborRecords = messages.ToArray();
					}


				}
				Connection.CloseResults(ds);
			}
		}

		/// <summary>
		/// Inserts the call through RT_ServiceCallInsert when it does not exist on the server,
		/// otherwise updates it through RT_ServiceCallUpdate. It then stores column 0 of the
		/// returned row in CallData.CallID. Calls not in status P also get EnsureReport.
		/// </summary>
		public void SaveHeader(bool bUseIDForParent)
		{
			Command cmd = new Command();
			DateTime _dtNewCallDate;
			
			if (!CallData.ExistsOnServer)
			{
				cmd.SetProcedure("RT_ServiceCallInsert");
				// On an insert, ParentCallID is the current CallID when bUseIDForParent is set, as
				// on the reschedule pass, and 0 otherwise.
				if (bUseIDForParent)
					cmd.AddID("@ParentCallID",CallData.CallID);
				else
					cmd.AddID("@ParentCallID",0);					
				
				// A new call's estimated start is its truncated due date. Updates send no
				// EstStartDate.
				_dtNewCallDate = TruncateSeconds(CallData.DueDate);
				cmd.AddDateTime("@EstStartDate",_dtNewCallDate);
			}
			else
			{
				this.EnsureCallID();
				cmd.SetProcedure("RT_ServiceCallUpdate");					
				cmd.AddID("@CallID",CallData.CallID);
				//the dates wont be changed
			}
			this.EnsureTechAndUser();
			//common
			cmd.AddID("@WorkOrderID",CallData.WorkOrderID);					

			// -1 means no equipment or no item and is sent as AddZNID with 0. Any other value is
			// sent as an ID.
			if (CallData.EquipmentID == -1)
				cmd.AddZNID("@EquipmentID",0);
			else
				cmd.AddID("@EquipmentID",CallData.EquipmentID);
				
			if (CallData.ItemID == -1)
				cmd.AddZNID("@ItemID",0);
			else
				cmd.AddID("@ItemID",CallData.ItemID);					
				
			cmd.AddID("@CustomerID",CallData.CustomerID);					
			cmd.AddID("@LocationID",CallData.LocationID);					
			cmd.AddString("@Caller",CallData.Caller);					
			cmd.AddDateTime("@Date",TruncateSeconds(CallData.CallDate));					
			cmd.AddDateTime("@ReqDate",TruncateSeconds(CallData.DueDate));					
			cmd.AddID("@TechnicianID",CallData.TechnicianID);		
					
			cmd.AddString("@Description",CallData.Description);
			cmd.AddID("@CallTypeID",CallData.CallTypeID);					
			cmd.AddInt("@EstDuration",CallData.EstimatedDuration);					
			cmd.AddID("@PriorityID",CallData.PriorityID);					
			cmd.AddString("@Notes",CallData.Notes);					
			cmd.AddString("@Status",CallData.Status);

			// An on-hold code is sent only when it is non-zero.
			if (CallData.OnHoldCodeID != 0)
				cmd.AddID("@OnHoldCode",CallData.OnHoldCodeID);
                                    
			cmd.AddString("@AddressStreet",CallData.Address);					
			cmd.AddString("@AddressCity",CallData.City);					
			cmd.AddString("@AddressState",CallData.State);					
			cmd.AddString("@AddressZip",CallData.Zip);					
			cmd.AddString("@AddressCountry",CallData.Country);					
			cmd.AddString("@UserID",this.UserID);		
		
			// CloseDate is sent only when it is later than the environment minimum, so an unset
			// close date is left off the command.
			if (CallData.CloseDate > Globals.Environment.MinDateTime)
				cmd.AddDateTime("@CloseDate",TruncateSeconds(CallData.CloseDate));
			// CallOrder is passed as-is when it is 0 or at least 2147483637; any other value is
			// sent as -1. Example: 3 is sent as -1, and 0 is sent as 0.
			if ((CallData.CallOrder == 0) || (CallData.CallOrder >= 2147483637))
				cmd.AddInt("@CallOrder", CallData.CallOrder);
			else
				cmd.AddInt("@CallOrder", -1);
										
			Results ds;
			Connection.ExecuteCommandWithRs(cmd,out ds);      		          
			// Column 0 of the first returned row becomes the CallID that every later step of Save
			// uses.
			CallData.CallID = (int)ds.FieldValue(0); //the identity
			Connection.CloseResults(ds);

			// Status is compared trimmed and upper-cased here, while FixDispatch compares the raw
			// value.
			if (CallData.Status.Trim().ToUpper() != ServerBLObjects.Job.CALLSTATUSCODE_P)
				this.EnsureReport();
		}

		/// <summary>
		/// Turns an incomplete call into a fresh follow-up and saves it through a nested Save. Save
		/// passes ref CallData, so every change lands on the field. The incomplete code maps to an
		/// on-hold code, and labor, meters, codes and misc data are cleared. With ExistsOnServer
		/// false, the nested Save inserts a new call whose parent is the old one. IncompleteCodeID
		/// -1 stops the nested pass from rescheduling again.
		/// </summary>
		private void RescheduleThisCall(ref RemoteTechObj.Call CallData)
		{
                        CallData.OnHoldCodeID = ServerBLObjects.SBL_Utils.getHoldCodeFromIncompleteCode(CallData.IncompleteCodeID);
                        CallData.IncompleteCodeID = -1;
                        CallData.IncompleteDescription = "";
                        
                        CallData.MeterReadings = null;
                        CallData.LaborRecords = null;
                        CallData.MaterialsUsed = null;

                        // CallDate becomes the close date when that is later than the original
                        // call date, and the current time otherwise. DueDate then copies CallDate.
                        if (CallData.CloseDate > CallData.CallDate)
                            CallData.CallDate = CallData.CloseDate;
                        else
                            CallData.CallDate = System.DateTime.Now;

                        CallData.CloseDate = Globals.Environment.MinDateTime;
                        CallData.ExistsOnServer = false;
                        CallData.DueDate = CallData.CallDate;
                        
                        CallData.ProblemCodes = null;
                        CallData.RepairCodes = null;

                        // Status becomes H when the mapping returned a positive hold code, and P
                        // otherwise.
                        if (CallData.OnHoldCodeID > 0)
                            CallData.Status = ServerBLObjects.Job.CALLSTATUSCODE_H;
                        else
                            CallData.Status = ServerBLObjects.Job.CALLSTATUSCODE_P;

						CallData.MiscAmount = new RemoteTechObj.CurrencyAmount();
                        CallData.MiscDescription = "";
                        CallData.CallNumber = "";
                        CallData.Notes = "";
                        CallData.PreventativeMaintenance = false;

                        // Needed materials become unknown used materials, with Known false and the
                        // UNKNOWN_PART description. The nested Save then resolves each one or
                        // reports it as bad sync data.
                        if (CallData.MaterialsNeeded != null)
                        {
							CallData.MaterialsUsed = new RemoteTechObj.Material[CallData.MaterialsNeeded.Length];
                            int iCtr = 0;
                            foreach (RemoteTechObj.NeededMaterial oTempPart in CallData.MaterialsNeeded)
                            {
                                CallData.MaterialsUsed[iCtr] = new RemoteTechObj.Material();
                                CallData.MaterialsUsed[iCtr].Known = false;
                                CallData.MaterialsUsed[iCtr].Item = oTempPart.Item;
                                CallData.MaterialsUsed[iCtr].Quantity = oTempPart.Quantity;
                                CallData.MaterialsUsed[iCtr].Description = Strings.UNKNOWN_PART;
                                CallData.MaterialsUsed[iCtr].UsageStatusID = oTempPart.UsageStatusID;
                                iCtr++;
                            }
                        }
                        CallData.MaterialsNeeded = null;
                        
                        DateTime _dtNewDueDate;						
						// The nested Save runs one SaveNestLevel deeper; its returned date is not
						// used.
						this.Save(out _dtNewDueDate);
		}

		/// <summary>
		/// Sends the call ID, the BADSYNCH hold code and the message text to RT_BadSyncData.
		/// </summary>
		private void UpdateBadSync(int CallID, string BadSynchData)
		{
			Command cmd = new Command();
			cmd.SetProcedure("RT_BadSyncData");
			cmd.AddID("@CallID", CallID);
			cmd.AddID("@OnHoldCodeID", (int)Globals.Constants.HoldCodes.BADSYNCH);
			cmd.AddString("@BadSynchData", BadSynchData);

            DG.DB.Connection.ExecuteCommand(cmd);
		}

		/// <summary>
		/// Looks up a bill code ID with LIKE, matching the quoted input against either BillCode or
		/// the description. Any failure returns 0.
		/// </summary>
		private int getBillCodeIDFromCode(string BillCode)
		{
			try
			{
                return DG.DB.Connection.GetSingleDBValueInt("SELECT BillCodeID FROM SCBillCodes WHERE BillCode LIKE " + DG.DB.Utils.Basic.SQLQuotedString(BillCode) + " OR DESCRIPTION LIKE " + DG.DB.Utils.Basic.SQLQuotedString(BillCode));					
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Requires a positive CallData.CallID, then a non-empty UserID and a positive
		/// TechnicianID. Each failed check throws ApplicationException with its own message.
		/// </summary>
		private void EnsurePrerequisites()
		{
			this.EnsureCallID();
			this.EnsureTechAndUser();
		}

		/// <summary>
		/// An empty Status throws before FixDispatch compares it with the status codes.
		/// </summary>
		private void EnsureStatus()
		{
			if (CallData.Status.Length <= 0)
				throw new System.ApplicationException(Strings.STATUS_IS_REQUIRED_AND_WAS_NOT_SUPPLIED);
		}

		private void EnsureTechAndUser()
		{			
			if (this.UserID.Length <= 0)
				throw new System.ApplicationException(Strings.USERIDS_IS_REQUIRED_AND_WAS_NOT_SUPPLIED);
			if (this.TechnicianID <= 0)
				throw new System.ApplicationException(Strings.TECHNICIANID_IS_REQUIRED_AND_WAS_NOT_SUPPLIED);
		}

		private void EnsureCallID()
		{
			if (CallData.CallID <= 0)
				throw new System.ApplicationException(Strings.CALLID_IS_REQUIRED_AND_WAS_NOT_SUPPLIED);
		}

		
		/// <summary>
		/// Runs RT_CallCalcReport for the current call. Save calls it once, after all child records
		/// are written, and only for non-pending calls that sent child data.
		/// </summary>
		public void CalcReport()
		{
			this.EnsureCallID();
			
			Command cmd = new Command();
			cmd.SetProcedure("RT_CallCalcReport");					
			
			cmd.AddID("@CallID",CallData.CallID);					
			                   					
			DG.DB.Connection.ExecuteCommand(cmd);
		}


		/// <summary>
		/// Sends the call's completion fields to RT_CallEnsureReport. Optional values (incomplete
		/// code, close date, delay code) are added only when set, and a null IncompleteDescription
		/// is sent as an empty string.
		/// </summary>
		public void EnsureReport()
		{
			this.EnsurePrerequisites();

			Command cmd = new Command();
			cmd.SetProcedure("RT_CallEnsureReport");															
			cmd.AddID("@CallID",CallData.CallID);

			if (CallData.IncompleteDescription != null)
				cmd.AddString("@IncompleteDescription",CallData.IncompleteDescription);					
			else
				cmd.AddString("@IncompleteDescription","");					

			if (CallData.IncompleteCodeID > 0)
				cmd.AddID("@IncompleteCodeID", CallData.IncompleteCodeID);

			if (CallData.CloseDate > Globals.Environment.MinDateTime)
				cmd.AddDateTime("@CloseDate",TruncateSeconds(CallData.CloseDate));
			
			cmd.AddString("@MiscDescription", CallData.MiscDescription);					
			cmd.AddDouble("@MiscAmount",Convert.ToDouble(CallData.MiscAmount.HomeAmount));					
			cmd.AddBool("@PreventativeMaintenance",CallData.PreventativeMaintenance);

			cmd.AddBool("@UseStandardAdjustment",CallData.UseStandardAdjustment);					
			if (CallData.DelayCodeID > 0)
				cmd.AddID("@DelayCodeID", CallData.DelayCodeID);
			
			cmd.AddString("@UserID",this.UserID);								                   					
			DG.DB.Connection.ExecuteCommand(cmd);
		}
	}
}
