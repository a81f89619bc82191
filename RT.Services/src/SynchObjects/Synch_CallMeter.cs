/*
 * Saves, deletes and validates one meter reading attached to a call, using SQL and stored
 * procedures on the DG.DB connection. ValidateAndSave is the main path: it checks the digit count,
 * then either saves non-sequential meters as not valid or runs Validate, which saves only on
 * success or on an allowed "force" override. Validate calls EnsurePrerequisites and pLoadExtras,
 * which fill MeterData from the meter tables, then maps the validation procedure's output
 * parameters to a failure type and message. Callers must set MeterData, CallID and UserID first,
 * since the public methods shown that do database work start with EnsurePrerequisites.
 */
using System;
using RT.Localization;
using Globals;

namespace prirorel.SynchObjects
{
	/// <summary>
	/// Synch for a CallMeter.
	/// </summary>
	public class Synch_CallMeter : RemoteTechObj.DataAccess
	{
		public RemoteTechObj.CallMeter MeterData;		// Packet filled with meter data
		/// <summary>
		/// Must be zero or more; EnsurePrerequisites copies it into MeterData.CallID.
		/// </summary>
		public int				CallID;         // Call ID serves as a foreign key for this packet
		/// <summary>
		/// Only checked for being non-empty in this class.
		/// </summary>
		public string			UserID;

		public override void Save()
		{
			// Make sure the bare essentials are not missing
			EnsurePrerequisites();

			// Delete is taken when the Delete flag is set or the display is negative or NaN, since
			// NaN >= 0 is false; for example, a display of -1 removes the row instead of saving
			// it.
			if(MeterData.Delete || !(MeterData.MeterDisplay >= 0))
			{
				DG.DB.SQLString qry = new DG.DB.SQLString();
				qry.Append("DELETE FROM SCQReportMeterReadings WHERE CallID = [@CallID] AND SCQMeterReadingID = [@CallMeterReadingID]");
				qry.addInt("@CallID", CallID);
				// CallMeterID is filled by pLoadExtras during Validate; if Save runs without a
				// prior Validate, it uses whatever value the caller set.
				qry.addInt("@CallMeterReadingID", MeterData.CallMeterID);
				DG.DB.Connection.ExecuteSQLString(qry);
			}
			else
			{
				DG.DB.Command cmd = new DG.DB.Command();
				// The insert path sends the reading's fields together with the Valid flag, which
				// ValidateAndSave may have set to false.
				cmd.SetProcedure("RT_CallMeterInsert");

				cmd.AddID("@CallID", CallID);
				cmd.AddID("@MeterID", MeterData.MeterID);
				cmd.AddDouble("@Display", MeterData.MeterDisplay);
				cmd.AddZNDouble("@Credits", MeterData.MeterCredits);
				cmd.AddString("@Remarks", MeterData.Remarks);
				cmd.AddBool("@vb_IsValid", MeterData.Valid);

				DG.DB.Connection.ExecuteCommand(cmd);
			}
		}

		public override void Load(int ID)
		{
			throw new NotImplementedException();
		}

		public override void LoadList(out System.Collections.ArrayList List)
		{
			List = null;
			throw new NotImplementedException();
		}

		public void CalcReportMeters()
		{
			// Still requires a positive MeterID even though only the call ID is sent.
			EnsurePrerequisites();

			DG.DB.Command cmd = new DG.DB.Command();
			cmd.SetProcedure("RT_SCCallCalcReportMeters");
			cmd.AddInt("@vi_CallID", CallID);
			DG.DB.Connection.ExecuteCommand(cmd);
		}

		/// <summary>
		/// Make sure everything there is all good
		/// </summary>
		private void EnsurePrerequisites()
		{
			// A MeterID of zero or less is rejected before any database work.
			if(MeterData.MeterID <= 0)
			{
				throw new ApplicationException(Strings.REQUIRED_FIELD_METERID_WAS_NOT_SUPPLIED);
			}
			// Call ID is a must
			if(CallID < 0)
			{
				throw new ApplicationException(Strings.NO_CALL_ID_WAS_SPECIFIED_THE_SYSTEM_CANNOT_DETERMINE_WHICH_CALL_THE_METER_RECORD_REFERENCES);
			}
			else
			{
				// Keeps the packet's CallID in step with the field so later code sees the same
				// call.
				MeterData.CallID = CallID;
			}
			if(UserID.Length == 0)
			{
				throw new ApplicationException(Strings.NO_USER_ID_WAS_SPECIFIED);
			}
		}

		/// <summary>
		/// Load all last recorded information about the meter
		/// </summary>
		private void pLoadExtras()
		{
			DG.DB.SQLString qry = new DG.DB.SQLString();
			// The left join on the call's report readings gives a CallMeterID of 0 when this call
			// has no reading for the meter yet; the second left join brings in the meter's most
			// recent reading.
			qry.Append(
				" SELECT"+
				" COALESCE( cm.SCQMeterReadingID, 0) [CallMeterID], "+
				" COALESCE(cm.CallID,0) [CallID], "+
				" m.MeterID, "+
				" m.Description [MeterDescription], "+
				" mt.MeterType, "+
				" COALESCE(cm.Display,0.0) [Display], "+
				" m.MeterDigits, "+
				" COALESCE(mr.Display,0.0) [LastMeterDisplay], "+
				" COALESCE(mr.Actual, 0,0) [LastMeterActual] "+
				" FROM MTMeters m "+
				" INNER JOIN MTMeterTypes mt ON mt.MeterTypeID = m.MeterTypeID "+
				" LEFT JOIN SCQReportMeterReadings cm ON cm.MeterID = m.MeterID AND cm.CallID = [@CallID] "+
				" LEFT JOIN MTMeterReadings mr ON mr.MeterReadingID = m.MostRecentMeterReadingID "+
				" WHERE m.MeterID = [@MeterID] ");
			qry.addInt("@CallID", CallID);
			qry.addInt("@MeterID", MeterData.MeterID);
			DG.DB.Results rs;
			// MeterData is updated only when the query succeeds; otherwise it keeps its earlier
			// values, and the results are closed in both cases.
			if(DG.DB.Connection.ExecuteSQLStringWithRs(qry, out rs))
			{
				MeterData.CallMeterID = rs.NZFieldValueInt("CallMeterID");
				MeterData.LastReadingActual = rs.NZFieldValueDouble("LastMeterActual");
				MeterData.LastReadingDisplay = rs.NZFieldValueDouble("LastMeterDisplay");
				MeterData.MeterDescription = rs.NZFieldValueString("MeterDescription");
				MeterData.MeterDigits = rs.FieldValueInt("MeterDigits");
				MeterData.MeterType = rs.FieldValueString("MeterType");
			}
			DG.DB.Connection.CloseResults(rs);
		}



		public void ValidateAndSave()
		{
			MeterValidationFailureTypes type;
			int Severity;
			bool IsWithinSanityCheck, IsValid;
			string Message;
			bool DoSave = false;

			// Counts digits of the whole part, including a minus sign; for example, 12345678901.5
			// truncates to "12345678901", which is 11 characters long and is rejected.
			if(Math.Truncate(MeterData.MeterDisplay).ToString().Length > 10)
			{
				throw new ApplicationException(string.Format(Strings.THE_METER_READING_PROVIDED_FOR_METERTYPE_HAS_TOO_MANY_DIGITS, MeterData.MeterType));
			}
			// First check if the meter is sequential
			if(!MeterData.SequentialMeter)
			{
				// Non-sequential meters skip validation entirely and are stored as not valid.
				MeterData.Valid = false;
				DoSave = true;
			}
			// Validate Meter
			else if(!Validate(out type, out Severity, out IsWithinSanityCheck, out IsValid, out Message))
			{
				// Trim the remarks and then check if they start with the word Force
				// If yes then save it as not valid.
				MeterData.Remarks = MeterData.Remarks.Trim();
				// The override needs the option value to be exactly "1" and remarks that start
				// with "force" in any case. INVALID and IMPROBABLE failures are then saved as not
				// valid, while IMPOSSIBLE still reaches the throw.
				if(Globals.Configuration.GetOption(Globals.Constants.RTFeatures.AllowLiveMeterForce,
					"Enabled") == "1" && 
					MeterData.Remarks.StartsWith("force",StringComparison.CurrentCultureIgnoreCase))
				{

					if(type == MeterValidationFailureTypes.INVALID)
					{
						MeterData.Valid = false;
						DoSave = true;
					}
					else if(type == MeterValidationFailureTypes.IMPROBABLE)
					{
						MeterData.Valid = false;
						DoSave = true;
					}
					if(DoSave)
					{
						Save();
						return;
					}
				}
				// Here we know that the problem is else of validation and we are to throw an exception
				throw new ApplicationException(Message);
			}
			else
			{
				// On success Valid is not changed here, so the reading is saved with whatever
				// value MeterData.Valid already held.
				DoSave = true;
			}
			
			if(DoSave)
				Save();
		}



		/// <summary>
		/// Throws on failure but never saves. The force bypass here applies only to IMPROBABLE
		/// results, unlike ValidateAndSave.
		/// </summary>
		public void Validate()
		{
			MeterValidationFailureTypes type;
			int Severity;
			bool IsWithinSanityCheck, IsValid;
			string Message;

			if(!Validate(out type, out Severity, out IsWithinSanityCheck, out IsValid, out Message))
			{
				// if we get an improbable record then we may be able to ignore it if the force flag is there
				if(type == MeterValidationFailureTypes.IMPROBABLE)
				{
					bool forceEnabled = Globals.Configuration.GetOption(Globals.Constants.RTFeatures.AllowLiveMeterForce,
						"Enabled") == "1";

					// Compares the first five characters after uppercasing; for example, " force
					// ok" becomes "FORCE OK", and "FORCE" matches.
					string remarks = MeterData.Remarks.Trim().ToUpper();
					// Allow this meter to pass only if the force meter configuration option is enabled
					if(forceEnabled && remarks.Substring(0,Math.Min(5,remarks.Length)) == "FORCE")
					{
						return;
					}
				}
				throw new ApplicationException(Message);
			}
		}

		/// <returns>True if validation succeeds</returns>
		public bool Validate(out MeterValidationFailureTypes failuretype, out int iSeverityType, out bool bIsWithinSanityCheck, out bool bIsValid, out string sMessage)
		{
			// Make sure the bare essentials are not missing
			EnsurePrerequisites();

			// Defaults reported when the method returns early, such as for a reading marked for
			// deletion.
			failuretype = MeterValidationFailureTypes.NONE;
			iSeverityType = 0;
			bIsWithinSanityCheck = false;
			bIsValid = false;
			sMessage = "";

			// Load all the extra information about the meter
			pLoadExtras();

			// A reading being deleted passes without calling the validation procedure.
			if(MeterData.Delete)
				return true;

			DG.DB.Command cmd = new DG.DB.Command();
			cmd.SetProcedure("MT_MeterReadings_Validate_Ex");

			cmd.AddID("@vi_MeterID", MeterData.MeterID);
			// Validates as a new, non-estimated reading dated today, without rollover calculation.
			cmd.AddID("@vi_MeterReadingID", 0);
			cmd.AddDouble("@vd_Display", MeterData.MeterDisplay);
			cmd.AddBool("@vb_CalcRollover", false);
			cmd.AddDateTime("@vd_Date", DateTime.Today);
			cmd.AddBool("@vb_IsEstimate", false);
			
			cmd.AddBool("@rb_IsValid", false, DG.DB.Command.ParameterDirection.Output);
			cmd.AddInt("@ri_Severity", 1, DG.DB.Command.ParameterDirection.Output);
			cmd.AddBool("@rb_WithinSanityCheck", false, DG.DB.Command.ParameterDirection.Output);
			cmd.AddBool("@rb_IsRollOver", false, DG.DB.Command.ParameterDirection.Output);
			cmd.AddInt("@ri_SeverityType", 1, DG.DB.Command.ParameterDirection.Output);

			DG.DB.Connection.ExecuteCommand(cmd);

			// Parameters available here
			bIsWithinSanityCheck =	cmd.ParameterBool("@rb_WithinSanityCheck");
			bIsValid =				cmd.ParameterBool("@rb_IsValid");
			cmd.ParameterBool("@rb_IsRollOver");
			cmd.ParameterInt("@ri_Severity");
			iSeverityType = cmd.ParameterInt("@ri_SeverityType");

			// Any positive severity type is a hard failure and is checked before the sanity and
			// valid flags. Codes 1 and 4 share one message, and 2 and 3 share another. Only code 6
			// is marked IMPOSSIBLE.
			if(iSeverityType > 0)
			{
				failuretype = MeterValidationFailureTypes.INVALID;
				switch(iSeverityType)
				{
					case 1:
						sMessage = string.Format(Strings.THE_METER_READING_METERTYPE_METERDISPLAY_IS_GREATER_THAN_ONE_ALREADY_IN_SYSTEM_FOR_FUTURE_DATE,
							MeterData.MeterType, MeterData.MeterDisplay);
						break;
					case 2:
						sMessage = string.Format(Strings.THE_METER_READING_METERTYPE_METERDISPLAY_IS_LESS_THAN_THE_PREVIOUS_METER,
							MeterData.MeterType, MeterData.MeterDisplay);
						break;
					case 3:
						sMessage = string.Format(Strings.THE_METER_READING_METERTYPE_METERDISPLAY_IS_LESS_THAN_THE_PREVIOUS_METER,
							MeterData.MeterType, MeterData.MeterDisplay);
						break;
					case 4:
						sMessage = string.Format(Strings.THE_METER_READING_METERTYPE_METERDISPLAY_IS_GREATER_THAN_ONE_ALREADY_IN_SYSTEM_FOR_FUTURE_DATE,
							MeterData.MeterType, MeterData.MeterDisplay);
						break;
					case 5:
						sMessage = string.Format(Strings.THE_METER_READING_DATE_PROVIDED_FOR_METERTYPE_IS_IN_FUTURE_AND_CANT_BE_ACCEPTED,
							MeterData.MeterType);
						break;
					case 6:
						sMessage = string.Format(Strings.THE_METER_READING_PROVIDED_FOR_METERTYPE_HAS_TOO_MANY_DIGITS,
							MeterData.MeterType);
						failuretype = MeterValidationFailureTypes.IMPOSSIBLE;
						break;
					default:
						sMessage = string.Format(Strings.THERE_IS_A_PROBLEM_WITH_THE_METERTYPE_METER_READING_YOU_ENTERED_CONTACT_YOUR_DEALER_FOR_MORE_INFO,
							MeterData.MeterType);
						break;
				}
				return false;
			}

			// The sanity check outranks the valid flag; with severity 0, a reading outside the
			// sanity range is IMPROBABLE even if the procedure marked it valid.
			if(!bIsWithinSanityCheck)
			{
				failuretype = MeterValidationFailureTypes.IMPROBABLE;
				sMessage = string.Format(Strings.THE_METER_READING_METERTYPE_METERDISPLAY_IS_UNREASONABLY_HIGH,
					MeterData.MeterType, MeterData.MeterDisplay);
				return false;
			}
			if(!bIsValid)
			{
				failuretype = MeterValidationFailureTypes.INVALID;
				sMessage = string.Format(Strings.THE_METER_READING_METERTYPE_METERDISPLAY_IS_NOT_VALID,
					MeterData.MeterType, MeterData.MeterDisplay);
				return false;
			}
			return true;
		}




		#region Enumerated Types
		/// <summary>
		/// Type of validation failure
		/// </summary>
		public enum MeterValidationFailureTypes
		{
			/// <summary>
			/// NONE is returned with success and for readings being deleted.
			/// </summary>
			NONE		= 0,
			IMPROBABLE	= 1,
			INVALID		= 2,
			IMPOSSIBLE	= 3
		}
		#endregion

	}
}
