/*
 * Provides server-side call operations for technicians: deciding whether the current agent may
 * edit a call under the call-order limits, recording call events and arrival or departure, setting
 * invoice delivery, listing and changing assistants, checking calls out and in, and e-mailing
 * text-message notifications. Most methods build either a stored-procedure command or a
 * parameterised SQL string and run it through DG.DB.Connection. No state is shared between calls
 * beyond the configuration options and the Environment agent and user. Methods that read a result
 * set in a loop close it in a finally block.
 */
using System;
using System.Data;
using Globals;
using System.Collections.Generic;
using System.Linq;
using prirorel.RemoteTechObj;
using Environment = Globals.Environment;

namespace prirorel.ServerBLObjects
{
    public partial class SBL_Call
    {
        /// <summary>
        /// Checks the call to determine if the current technician is allowed to edit the call per the current limits on
        /// viewable and editable calls.
        /// </summary>
        /// <param name="iCallID">Database ID of the call.</param>
        /// <returns>True if the call is editable based on the viewable/editable call restrictions.</returns>
        public static bool CallIsEditableByOrder( int iCallID )
        {
            // When call-order sorting is off every call is editable, so no options are loaded and
            // no query runs.
            if ( Configuration.GetOption( Constants.RTFeatures.SortCallsByCallOrder, "Enabled" ) != "1" ) return true;

            bool retVal = false;
            Dictionary<string, string> dictOptions;
            bool bOverridden;
            // The options are loaded per agent; a missing VisibleCallsLimit, EditableCallsLimit or
            // ShowScheduledSeparately key makes the dictionary indexer throw KeyNotFoundException.
            Configuration.LoadFeatureOptions( Constants.RTFeatures.SortCallsByCallOrder, Environment.AgentID, out dictOptions, out bOverridden );
            int iVisibleCallsLimit = 0;
            int iEditableCallsLimit = 0;

            // A value that is not an integer leaves the limit at zero, which the code below treats
            // as no limit.
            Int32.TryParse( dictOptions[ "VisibleCallsLimit" ], out iVisibleCallsLimit );
            Int32.TryParse( dictOptions[ "EditableCallsLimit" ], out iEditableCallsLimit );

            // The effective editable limit is the smaller nonzero limit, since a call that is not
            // visible cannot be editable: visible 5 and editable 10 gives 5, visible 5 and
            // editable 0 gives 5, and visible 0 and editable 3 keeps 3.
            if ( iVisibleCallsLimit != 0 )
            {
                if ( iEditableCallsLimit == 0 || iVisibleCallsLimit < iEditableCallsLimit )
                {
                    iEditableCallsLimit = iVisibleCallsLimit;
                }
            }

            // Both limits zero means no restriction, so the call is editable without querying.
            if ( iEditableCallsLimit == 0 ) retVal = true;
            else
            {
                DG.DB.SQLString sbSQL = new DG.DB.SQLString();
                // The count is positive only when this call also falls in one of the allowed sets
                // appended below.
                sbSQL.Append( "SELECT COUNT(*) FROM SCCalls WHERE CallId=[@CallID] AND (" );

                // Are scheduled calls exempt?
                if ( dictOptions["ShowScheduledSeparately"] == "1" )
                {
                    // Only calls with status D or P compete for the first N slots by ascending
                    // CallOrder, and every call of the technician with status S is allowed in
                    // addition.
                    sbSQL.Append( "CallID IN (SELECT TOP "+iEditableCallsLimit+" CallID FROM SCCalls WHERE TechnicianID = [@TechnicianID] AND Status IN ('D', 'P') ORDER BY CallOrder ASC)" );
                    sbSQL.Append( "OR CallID IN (SELECT CallID FROM SCCalls WHERE TechnicianID = [@TechnicianID] AND Status = 'S')" );
                }
                else
                {
                    // Here status S calls take slots too, so with a limit of 3 only the
                    // technician's three lowest-CallOrder calls among D, S and P are editable.
                    sbSQL.Append( "CallID IN (SELECT TOP " + iEditableCallsLimit + " CallID FROM SCCalls WHERE TechnicianID = [@TechnicianID] AND Status IN ('D', 'S', 'P') ORDER BY CallOrder ASC)" );
                }

                // With assists enabled, a call where the agent is listed as an assistant is
                // editable regardless of order; rows inserted by AddAssistant satisfy this clause.
                if ( Configuration.GetOption( Constants.RTFeatures.AllowAssists, "Enabled" ) == "1" )
                {
                    sbSQL.Append( "OR CallID IN (SELECT CallID FROM SCCallTechnicians WHERE TechnicianID = [@TechnicianID] AND Assist = 1)" );                    
                }
                // Closes the parenthesis opened after the CallId filter so the OR branches stay
                // grouped and cannot match rows for other calls.
                sbSQL.Append( ")" );
                sbSQL.addInt( "@CallID", iCallID );
                // The technician is not a parameter of this method, so the check always applies to
                // Environment.AgentID.
                sbSQL.addInt( "@TechnicianID", Environment.AgentID );

                if ( DG.DB.Connection.GetSingleDBValueNZInt( sbSQL.getSQLString() ) > 0 )
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        public static bool CallIsEligible( int iCallID )
        {
            return true;
        }

        /// <summary>
        /// Records an event history entry for the call through a stored procedure, passing the enum
        /// value as its integer and an empty note by default.
        /// </summary>
        public void CallEventHistoryRecord(int iCallID, Constants.CallEventHistoryEntryTypes EntryType, string sAdditionalNote = "")
        {
            DG.DB.Command Cmd = new DG.DB.Command();
            Cmd.SetProcedure("SC_CallRecordEventHistory");
            Cmd.AddInt("@vi_CallID", iCallID);
            Cmd.AddInt("@vi_EventType", (int)EntryType);
            Cmd.AddInt("@vb_SourceApp", 2);
            Cmd.AddString("@vs_AdditionalNote", sAdditionalNote);
            DG.DB.Connection.ExecuteCommand(Cmd);
        }

        /// <summary>
        /// E-mails notifications for a call event to the call's technicians; every early return and
        /// every caught failure is silent, so callers get no indication whether anything was sent.
        /// </summary>
        public static void SendTextMessage( Call calldata, Constants.CallEventHistoryEntryTypes entryType, IEnumerable<int> agentIds = null )
        {
            if ( !Configuration.EmailSettings.Enabled ) return;
            // A null call or one with CallID 0 has nothing to notify about.
            if ( calldata == null || calldata.CallID == 0 )
                return;

            // show send email setting is enabled
            if (Configuration.GetOption(Constants.RTFeatures.SendTextMessages, "Enabled") != "1") return;

            // Both options are read once before the loop: the first lets rows without a messaging
            // device still be sent, the second keeps the agent who triggered the event among the
            // recipients.
            bool sendEmailIfNoMessagingDevice = Configuration.GetOption(Constants.RTFeatures.SendTextMessages, "SendEmailIfNoMessagingDevice") == "1";
            bool messageTechTriggeringEvent = Configuration.GetOption(Constants.RTFeatures.SendTextMessages, "MessageTechTriggeringEvent") == "1";

            // Candidate recipients are the primary technician, each assistant and any extra agent
            // IDs passed in.
            var additionalAgents = new List<int>();
            additionalAgents.Add(calldata.TechnicianID);
            additionalAgents.AddRange(calldata.Assistants.Select(x => x.ID));
            if (agentIds != null) additionalAgents.AddRange(agentIds);

            DG.DB.Results results = null;
            try
            {
                DG.DB.Command cmd = new DG.DB.Command();
                cmd.SetProcedure( "WebApp_GetTextMessageEmails" );
                cmd.AddInt( "@CallID", calldata.CallID );
                // The agent IDs go to the procedure as one comma-separated string, with duplicates
                // removed and the current agent dropped unless MessageTechTriggeringEvent is on;
                // technician 7, assistants 7 and 9, extra 12 and current agent 9 with the option
                // off give "7,12".
                cmd.AddString("@AgentIds", string.Join(",", additionalAgents.Where(x => messageTechTriggeringEvent || x != Environment.AgentID ).Distinct()));
                cmd.AddInt( "@EventTypeID", (int)entryType );

                if ( DG.DB.Connection.ExecuteCommandWithRs( cmd, out results ) )
                {
                    while ( results.HasMoreRecords() )
                    {
                        // Send the email message
                        bool isTextMessage = results.FieldValueBool("IsTextMessage");
                        // A row is sent when it is flagged as a text message, or any row is sent
                        // when SendEmailIfNoMessagingDevice is on.
                        if ( sendEmailIfNoMessagingDevice || isTextMessage)
                        {
                            try
                            {
                                SBL_Utils.SendEmailMessage(results.FieldValueString("ToAddress"), results.FieldValueString("Subject"),
                                                                    results.FieldValueString("Body"),null,
                                                                    results.FieldValueString("CcAddress"),null);
                            }
                            catch ( Exception ) {}
                        }
                        // MoveNext is reached even when sending a row fails, because the inner
                        // catch swallows that error, so one failed send does not stop the rest.
                        results.MoveNext();
                    }
                }
            }
            catch ( Exception ) {}
            finally
            {
                // Closing runs in finally so the result set is released whether the loop completes
                // or throws.
                DG.DB.Connection.CloseResults( results );
            }            
        }

        public void Arrive(int iCallID, int iLaborID, DateTime dtArrival, int iTechnicianID)
        {
            DG.DB.Command Cmd = new DG.DB.Command();
            Cmd.SetProcedure("RT_ArriveCall");
            Cmd.AddString("@UserID", Environment.User);
            Cmd.AddInt("@CallID", iCallID);
            Cmd.AddInt("@LaborID", iLaborID);
            Cmd.AddDateTime("@ArrivalDate", dtArrival);
            Cmd.AddInt("@TechnicianID", iTechnicianID);
            DG.DB.Connection.ExecuteCommand(Cmd);
        }

        public void Depart(int iCallID, int iLaborID, DateTime dtDeparture, int iTechnicianID)
        {
            DG.DB.Command Cmd = new DG.DB.Command();
            Cmd.SetProcedure("RT_DepartCall");
            Cmd.AddString("@UserID", Environment.User);
            Cmd.AddInt("@CallID", iCallID);
            Cmd.AddInt("@LaborID", iLaborID);
            Cmd.AddDateTime("@DepartureDate", dtDeparture);
            Cmd.AddInt("@TechnicianID", iTechnicianID);
            DG.DB.Connection.ExecuteCommand(Cmd);
        }

        /// <summary>
        /// Updates the invoice target and method on the work order joined to the call, then flags
        /// the call to send the invoice to its technician; the two statements run separately in
        /// that order.
        /// </summary>
        public static void SetInvoiceInfo(int iCallID, Constants.InvoiceRequestMethod iInvoiceMethod, string sAddress)
        {
            DG.DB.SQLString sbSQL = new DG.DB.SQLString();

            // First update the work order fields
            sbSQL.Append(" UPDATE SCWorkOrders SET ");
            sbSQL.Append(" InvoiceTo = [@InvoiceTo], ");
            sbSQL.Append(" InvoiceMethod = [@InvoiceMethod] ");
            // The UPDATE ... FROM join reaches the work order through the call, so a call with no
            // matching work order updates nothing.
            sbSQL.Append(" FROM SCWorkOrders wo " +
                         " INNER JOIN SCCalls c ON wo.WorkOrderID = c.WorkOrderID " +
                         " WHERE c.CallID = [@CallID] ");
            sbSQL.addString("@InvoiceTo", sAddress);
            sbSQL.addInt("@InvoiceMethod", (int)iInvoiceMethod);
            sbSQL.addInt("@CallID", iCallID);
            DG.DB.Connection.ExecuteSQLString(sbSQL);

            // Next update the SendInvoiceToTech value on SCCalls
            sbSQL.Reset();
            // SendInvoiceToTech is set to 1 whatever invoice method was chosen.
            sbSQL.Append(" UPDATE SCCalls SET SendInvoiceToTech = (1)");
            sbSQL.Append(" WHERE CallID = [@CallID]");
            sbSQL.addInt("@CallID", iCallID);
            DG.DB.Connection.ExecuteSQLString(sbSQL);
        }

        public static bool IsPrimaryTech(int iCallID, int iTechnicianID)
        {
            DG.DB.SQLString sbSQL = new DG.DB.SQLString();
            sbSQL.Append("SELECT TechnicianID FROM SCCalls WHERE CallID = [@CallID]");
            sbSQL.addInt("@CallID", iCallID);

            // True only when the technician stored on the call equals the one given.
            int iPrimaryTechID = DG.DB.Connection.GetSingleDBValueInt(sbSQL.getSQLString());
            return (iTechnicianID == iPrimaryTechID);
        }

        /// <summary>
        /// Reads the call's technicians through RT_GetCallTechnicians, keeps rows by their Assist
        /// flag and maps identity and dispatch state onto Technician objects.
        /// </summary>
        public static List<Technician> GetCallTechnicians(int iCallID, bool includePrimary = true, bool includeAssistants = true)
        {
            List<Technician> retVal = new List<Technician>();

            DG.DB.Results rslt = null;
            try
            {
                DG.DB.Command cmdd = new DG.DB.Command();
                cmdd.SetProcedure("RT_GetCallTechnicians");
                cmdd.AddInt("@CallID", iCallID);

                if (DG.DB.Connection.ExecuteCommandWithRs(cmdd, out rslt))
                {
                    while (rslt.HasMoreRecords())
                    {
                        // Rows with Assist false count as primary and rows with Assist true as
                        // assistants; with includePrimary false and includeAssistants true only
                        // assistants are returned, and with both false the list is empty.
                        if ( ( includePrimary && !rslt.FieldValueBool( "Assist" ) ) || ( includeAssistants && rslt.FieldValueBool( "Assist" ) ) )
                        {
                            var technician = new Technician();
                            technician.ID = rslt.FieldValueInt("ID");
                            technician.Number = rslt.FieldValueString("Number");
                            technician.Name = rslt.FieldValueString("Name");
                            technician.Phone = rslt.FieldValueString("Phone");

                            technician.DispatchedCallID = rslt.NZFieldValueID("DispatchedCallID");
                            technician.DispatchedLaborID = rslt.NZFieldValueID("DispatchedLaborID");
                            technician.DispatchedCallNumber = rslt.NZFieldValueString("DispatchedCallNumber");
                            technician.Dispatched = rslt.NZFieldValueBool("Dispatched");
                            technician.Arrived = rslt.NZFieldValueBool("Arrived");
                            technician.Departed = rslt.NZFieldValueBool("Departed");

                            retVal.Add(technician);
                        }

                        // MoveNext runs for every row, kept or skipped, so the loop always
                        // advances.
                        rslt.MoveNext();
                    }
                }
            }
            finally
            {
                // There is no catch, so database errors reach the caller, but the result set is
                // closed first.
                DG.DB.Connection.CloseResults(rslt);
            }

            return retVal;
        }

        public static List<Technician> GetAllTechnicians(int iExcludedCallID)
        {
            List<Technician> retVal = new List<Technician>();

            DG.DB.Results rslt = null;
            try
            {
                DG.DB.Command cmdd = new DG.DB.Command();
                cmdd.SetProcedure("RT_GetAllTechnicians");
                cmdd.AddInt("@ExcludedCallID", iExcludedCallID);

                if (DG.DB.Connection.ExecuteCommandWithRs(cmdd, out rslt))
                {
                    while (rslt.HasMoreRecords())
                    {
                        var technician = new Technician();
                        technician.ID = rslt.FieldValueInt("ID");
                        technician.Number = rslt.FieldValueString("Number");
                        technician.Name = rslt.FieldValueString("Name");
                        technician.Phone = rslt.FieldValueString("Phone");

                        technician.DispatchedCallID = rslt.NZFieldValueID("DispatchedCallID");
                        technician.DispatchedLaborID = rslt.NZFieldValueID("DispatchedLaborID");
                        technician.DispatchedCallNumber = rslt.NZFieldValueString("DispatchedCallNumber");
                        technician.Dispatched = rslt.NZFieldValueBool("Dispatched");
                        technician.Arrived = rslt.NZFieldValueBool("Arrived");
                        technician.Departed = rslt.NZFieldValueBool("Departed");

                        retVal.Add(technician);
    
                        rslt.MoveNext();
                    }
                }
            }
            finally
            {
                DG.DB.Connection.CloseResults(rslt);
            }

            return retVal;
        }

        /// <summary>
        /// Inserts an assistant row directly into SCCallTechnicians with Assist set to true,
        /// stamping creator and updater with the current user and both dates with GETDATE().
        /// </summary>
        public static void AddAssistant(int iCallID, int iTechnicianID)
        {
            DG.DB.SQLStatement sbSQL = new DG.DB.SQLStatement("SCCallTechnicians");

            sbSQL.addInt("CallID", iCallID);
            sbSQL.addInt("TechnicianID", iTechnicianID);
            sbSQL.addBool("Assist", true);
            sbSQL.addString("CreatorID", Environment.User);
            sbSQL.addString("UpdatorID", Environment.User);
            sbSQL.addPreparedString("CreateDate", "GETDATE()");
            sbSQL.addPreparedString("LastUpdate", "GETDATE()");
                   
            DG.DB.Connection.ExecuteStatement(sbSQL, DG.DB.SQLStatement.StatementType.ST_INSERT, false);
        }

        /// <summary>
        /// Removal goes through a procedure that also receives the acting user, unlike
        /// AddAssistant, which inserts the row itself.
        /// </summary>
        public static void RemoveAssistant(int iCallID, int iTechnicianID)
        {
            DG.DB.Command Cmd = new DG.DB.Command();
            Cmd.SetProcedure("RT_RemoveAssistant");
            Cmd.AddInt("@CallID", iCallID);
            Cmd.AddInt("@TechnicianID", iTechnicianID);
            Cmd.AddString("@UserID", Environment.User);
            DG.DB.Connection.ExecuteCommand(Cmd);
        }

        public static bool CheckOutCall(int CallID)
        {
            DG.DB.Command Cmd = new DG.DB.Command();
            Cmd.SetProcedure("RT_CheckOutCall");
            Cmd.AddInt("@CallID", CallID);
            Cmd.AddDateTime("@CheckOutDate", DateTime.Now);
            Cmd.AddBool("@CheckEA", true); 

            DG.DB.Results results;
            DG.DB.Connection.ExecuteCommandWithRs(Cmd, out results);

            // The flag comes from the first row of the result, and the results are closed before
            // returning.
            bool lockout = results.FieldValueBool("CheckedOut");
            DG.DB.Connection.CloseResults(results);

            return lockout;
        }

        /// <summary>
        /// Pairs with CheckOutCall through RT_CheckInCall; nothing is returned.
        /// </summary>
        public static void CheckInCall(int iCallID)
        {
            DG.DB.Command Cmd = new DG.DB.Command();
            Cmd.SetProcedure("RT_CheckInCall");
            Cmd.AddInt("@CallID", iCallID);
            DG.DB.Connection.ExecuteCommand(Cmd);
        }
    }
}
