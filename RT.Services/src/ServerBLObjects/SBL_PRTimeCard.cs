/*
 * Handles payroll time cards for an agent by running SQL through the DG.DB Connection helpers
 * against payroll, service-call and agent-availability tables. Lookup loaders fill lists of pay
 * periods, activity codes and sales reps. The time-card loaders return DataSets, or detail objects
 * chosen by a two-letter entry type (TC, UV, QT, QW, ST, SW). For one day, LoadTimeCardEntries
 * merges temporary time-card entries with service-call labor and unavailable periods, and
 * GetBusinessHours supplies the business window that clips the unavailable rows. SubmitTimecard
 * runs every day of the pay period through that merge and an SBL_TimeManager check, then in one
 * transaction copies the checked rows into PRTimeCards and marks the card Submitted.
 */
using System ;
using System.Data ;
using System.Collections;
using System.Text.RegularExpressions ;
using RT.Localization;

using TA.Core ;
using DG.DB ;
using DG.DB.Utils;
using Core = TA.Core;
using Utils = DG.DB.Utils;
using DB = DG.DB;

using Globals ;

namespace prirorel.ServerBLObjects
{
	/// <summary>
	/// The class holds no fields, so all state lives in the database and in the out parameters, and
	/// every method takes the agent or time-card ids it needs. Most writers open their own named
	/// transaction. SubmitDay and MarkSubmitted open none and run inside the transaction that
	/// SubmitTimecard begins.
	/// </summary>
	public class SBL_PRTimeCard 
	{
        /// <summary>
        /// Fills PayPeriodList with the active pay periods of the agent's payroll group that have
        /// no time card for this agent yet, so each result is a period that CreateTimeCard can
        /// still be called for.
        /// </summary>
        public void LoadPayPeriods( int AgentID, out ArrayList PayPeriodList )
        {
            // The list is created before the query runs, so a failed or empty query leaves an
            // empty list rather than null.
            PayPeriodList = new ArrayList(  ) ;
            
            // Get Payroll Group.
            SQLString s = new SQLString( ) ;

            // Find any pay periods in the same pay period group that dont have matching timecards
            // for a given employee.
            s.Append( " SELECT pp.PayPeriodID, pp.PayFromDate, pp.PayToDate, pp.Active " ) ;
            s.Append( "  FROM PRPayPeriods pp " ) ;
            s.Append( "    INNER JOIN PREmployees e ON e.PayrollGroupID = pp.PayrollGroupID " ) ;
            // This LEFT JOIN on both agent and period, together with tc.PayPeriodID IS NULL below,
            // keeps only periods without a matching time card. Once CreateTimeCard inserts one,
            // that period drops out of this list.
            s.Append( "    LEFT JOIN PRPayPeriodTimecards tc ON tc.AgentID = e.EmployeeID AND tc.PayPeriodID = pp.PayPeriodID " ) ;
            // AgentID is matched against PREmployees.EmployeeID, so an agent with no PREmployees
            // row gets an empty list.
            s.Append( "  WHERE e.EmployeeID = [@AgentID] AND pp.Active = 1 AND tc.PayPeriodID IS NULL" ) ;
            s.addInt( "@AgentID", AgentID );

            DG.DB.Results rs;
            if( Connection.ExecuteSQLStringWithRs(s, out rs) )
            {
                while( rs.HasMoreRecords( ) )
                {
                    // One PayPeriod object is built per row, with fields read by column name, so
                    // renaming a column in the SELECT above breaks these reads.
                    PayPeriod obj = new PayPeriod( ) ;

                    obj.PayPeriodID = rs.FieldValueInt( "PayPeriodID" ) ;
                    obj.PayFromDate = rs.FieldValueDateTime( "PayFromDate" ) ;
                    obj.PayToDate = rs.FieldValueDateTime( "PayToDate" ) ;
                    obj.Active = rs.FieldValueBool("Active" ) ;

                    PayPeriodList.Add( obj ) ;

                    obj = null ;
                    rs.MoveNext( ) ;
                }
            }
            // Results are closed whether or not the query succeeded.
            Connection.CloseResults(rs) ;
        }
        
        /// <summary>
        /// Returns active activity codes ordered by code text, with optional category filters. With
        /// both flags false no category filter is added. With both true, a code's category must
        /// allow both time-card entry and service calls, not just one of them.
        /// </summary>
        public void LoadActivityCodes( out ArrayList ActivityCodeList, bool bUseInServiceCalls, bool bUseInTimeCardEntry  )
        {
            ActivityCodeList = new ArrayList( ) ;

            // Now get activity codes.
            DB.SQLString s = new DB.SQLString( ) ;

            // RequireCustomer, RequireSalesRep and RequireDescription carry no table alias, so a
            // future join that brings columns of the same names would make them ambiguous.
            s.Append( " SELECT ac.ActivityCodeID, ac.ActivityCode, ac.[Description], ac.Active, RequireCustomer, RequireSalesRep, RequireDescription ") ;
            s.Append( "  FROM PRActivityCodes ac " ) ;
            s.Append( "      INNER JOIN PRActivityCodeCategories cat ON cat.ActivityCodeCategoryID  = ac.ActivityCodeCategoryID " ) ;
            s.Append( "  WHERE ac.Active = 1 " ) ;
            
            // Each flag appends an AND clause to the WHERE started above, so these steps must stay
            // after the ac.Active filter and before ORDER BY.
            if( bUseInTimeCardEntry )
            {
                s.Append( " AND cat.UseInTimeCardEntry = 1 " ) ;
            }

            if( bUseInServiceCalls )
            {
                s.Append( " AND cat.UseInServiceCalls = 1 " ) ;
            }

            s.Append( " ORDER BY ac.ActivityCode " ) ;

            DB.Results rs;
            if( Connection.ExecuteSQLStringWithRs( s, out rs ) )
            {
                while( rs.HasMoreRecords() )
                {
                    ActivityCode code = new ActivityCode( ) ;
                    
                    code.ActivityCodeID = rs.FieldValueInt( "ActivityCodeID" ) ;
                    code.Code = rs.FieldValueString( "ActivityCode" ) ;
                    code.Description = rs.FieldValueString( "Description" ) ;
                    code.Active = rs.FieldValueBool( "Active" ) ;
                    code.RequireCustomer = rs.FieldValueBool( "RequireCustomer" ) ;
                    code.RequireDescription = rs.FieldValueBool( "RequireDescription" ) ;
                    code.RequireSalesRep = rs.FieldValueBool( "RequireSalesRep" ) ;
                    
                    ActivityCodeList.Add( code ) ;
                    code = null ;

                    rs.MoveNext( ) ;
                }
            }
            Connection.CloseResults( rs ) ;
        }

        /// <summary>
        /// Lists sales reps whose rep row and agent row are both active, ordered by preferred full
        /// name. SalesRepID is filled from the agent id, because the join maps r.SalesRepID to
        /// a.AgentID.
        /// </summary>
        public void LoadSalesReps( out ArrayList SalesRepList )
        {
            SalesRepList = new ArrayList( ) ;


            // Now get sales reps.
            DB.SQLString s = new DB.SQLString( ) ;

            s.Append( " SELECT a.AgentID, a.AgentNumber, a.PrefFullName " ) ;
            s.Append( "  FROM ARSalesReps r " ) ;
            s.Append( "  INNER JOIN SHAgents a ON a.AgentID = r.SalesRepID " ) ;
            s.Append( "  WHERE r.Active = 1 AND a.Active = 1 ") ;
            s.Append( "  ORDER BY a.PrefFullName" ) ;

            DB.Results rs;
            if( Connection.ExecuteSQLStringWithRs(s, out rs ) )
            {
                while( rs.HasMoreRecords( ) )
                {
                    SalesRep rep = new SalesRep( ) ;

                    rep.SalesRepID = rs.FieldValueInt( "AgentID" ) ;
                    rep.Code = rs.FieldValueString( "AgentNumber" ) ;
                    rep.PrefFullName = rs.FieldValueString( "PrefFullName" ) ;
                    // Active is set to true without reading a column, because the WHERE clause
                    // admits only active reps and agents.
                    rep.Active = true ;

                    SalesRepList.Add( rep ) ;
                    rep = null ;

                    rs.MoveNext( ) ;
                }
            }
            Connection.CloseResults( rs ) ;
        }

        /// <summary>
        /// Returns the agent's time cards in active pay periods as the DataSet behind the result,
        /// with columns TimeCardID, the pay period's Description, and Status. With bOpenOnly, the
        /// Status test is LIKE 'Open' with no wildcard, so it behaves as an equality test on the
        /// word Open.
        /// </summary>
        public void LoadTimeCards( int iAgentID, bool bOpenOnly, out DataSet dsTimeCards )
        {
            DB.SQLString s = new DB.SQLString( ) ;

            s.Append( " SELECT tc.TimeCardID, pp.Description, tc.Status " ) ;
            s.Append( "  FROM PRPayPeriodTimecards tc " ) ;
            s.Append( "  INNER JOIN PRPayPeriods pp ON tc.PayPeriodID = pp.PayPeriodID " ) ;
            s.Append( "  WHERE tc.AgentID = [@AgentID] AND pp.Active = 1" ) ;
            if( bOpenOnly )
            {
                s.Append( " AND Status LIKE 'Open' " ) ;
            }

            s.addInt( "@AgentID", iAgentID ) ;

            DB.Results rs;
            DB.Connection.ExecuteSQLStringWithRs( s, out rs ) ;
            dsTimeCards = rs._InternalRs ;
        }

        /// <summary>
        /// Calls the Sh_GetWorkHours procedure for the agent on the given date and builds a
        /// BusinessHours from its row. hrs stays null when the call reports failure, so callers
        /// must handle null; LoadTimeCardEntries on an open card needs a non-null hrs.
        /// </summary>
        public void GetBusinessHours( int iAgentID, DateTime dtCurrentDate, out BusinessHours hrs )
        {
            hrs = null ;

            DB.Command cmd = new DB.Command() ;
        
            cmd.SetProcedure( "Sh_GetWorkHours" ) ;
            
            cmd.AddDate( "@vd_Date", dtCurrentDate.Date ) ;
            // ServiceHourCodeID is sent as Basic.IDNull, so only the date and the agent carry
            // values.
            cmd.AddID( "@vi_ServiceHourCodeID", Basic.IDNull ) ;
            cmd.AddID("@vi_AgentID", iAgentID);

            DB.Results rs ;
            if( Connection.ExecuteCommandWithRs( cmd, out rs ) )
            {
                hrs = new BusinessHours( ) ;
                    
                hrs.Workday = rs.FieldValueBool("stdopen");
                hrs.Holiday = rs.FieldValueBool("holiday");
                hrs.Description = rs.FieldValueString("description") ;
                
                // A non-working day or a holiday collapses the window to midnight–midnight, a
                // zero-length span. AppendUnavailableStuff then returns no rows, because its
                // DATEDIFF(n) > 0 test fails.
                if( !hrs.Workday || hrs.Holiday )
                {
                    // no business hours on this day
                    hrs.BusinessBegins = dtCurrentDate.Date;
                    hrs.BusinessEnds = dtCurrentDate.Date;
                }
                else
                {
                    DateTime beginTime = rs.NZFieldValueDateTime("stdstart");
                    DateTime endTime = rs.NZFieldValueDateTime("stdend");

                    // Only the hour and minute of stdstart and stdend are used, grafted onto the
                    // requested date, so any date or seconds part of the stored times is dropped.
                    // Example: stdstart 08:30 and stdend 17:00 give BusinessBegins 08:30 and
                    // BusinessEnds 17:00 on dtCurrentDate.
                    hrs.BusinessBegins = dtCurrentDate.Date.AddHours(beginTime.Hour).AddMinutes(beginTime.Minute);
                    hrs.BusinessEnds = dtCurrentDate.Date.AddHours(endTime.Hour).AddMinutes(endTime.Minute);
                }

            }
            Connection.CloseResults( rs );
        }

        /// <summary>
        /// Loads one time card joined to its pay period and returns true when the query call
        /// reports success. On false, timecard is null, which is how SubmitTimecard rejects an
        /// unknown id.
        /// </summary>
        public bool LoadTimeCard( int iTCID, out TimeCard timecard )
        {
            bool bLoaded = false ;
            timecard = null ;

            DB.SQLString s = new DB.SQLString( ) ;

            s.Append( " SELECT tc.TimeCardID, pp.Description, tc.Status, pp.PayFromDate, pp.PayToDate " ) ;
            s.Append( "  FROM PRPayPeriodTimecards tc " ) ;
            s.Append( "  INNER JOIN PRPayPeriods pp ON tc.PayPeriodID = pp.PayPeriodID " ) ;
            s.Append( "  WHERE tc.TimeCardID = [@TimeCardID] " ) ;
            s.addInt( "@TimeCardID", iTCID ) ;
            
            DB.Results rs;
            if( Connection.ExecuteSQLStringWithRs(s, out rs) )
            {
                timecard = new TimeCard( ) ;
                
                timecard.Description = rs.FieldValueString( "Description" ) ;
                timecard.PayFromDate = rs.FieldValueDateTime( "PayFromDate" ) ;
                timecard.PayToDate = rs.FieldValueDateTime( "PayToDate" ) ;
                timecard.Status = rs.FieldValueString( "Status" ) ;
                timecard.TimeCardID = rs.FieldValueInt( "TimeCardID" ) ;

                bLoaded = true ;
            }
            Connection.CloseResults( rs ) ;

            return bLoaded ;
        }

        /// <summary>
        /// Inserts a new Open time card for the agent and pay period, stamping creator and updater
        /// with the environment user and both dates with GETDATE(). The insert runs in its own
        /// named transaction, and any failure rolls back and rethrows the original exception to the
        /// caller.
        /// </summary>
        public void CreateTimeCard( int iAgentID, int iPayPeriodID )
        {
            SQLStatement s = new SQLStatement( "PRPayPeriodTimecards" ) ;
            s.addInt( "AgentID", iAgentID ) ;
            s.addString( "Status", "Open" ) ;
            s.addInt( "PayPeriodID", iPayPeriodID ) ;
            s.addString( "CreatorID", Globals.Environment.User ) ;
            s.addString( "UpdatorID", Globals.Environment.User ) ;
            s.addPreparedString( "CreateDate", "GETDATE()" ) ;
            s.addPreparedString( "LastUpdate", "GETDATE()" ) ;

            try
            {
                Connection.BeginTrans( "CreateTimeCard" ) ;
                Connection.ExecuteStatement( s, SQLStatement.StatementType.insert, false ) ;
                Connection.CommitTrans( "CreateTimeCard" ) ;
            }
            catch
            {
                Connection.RollbackTrans( "CreateTimeCard" ) ;
                throw ;
            }
        }

        /// <summary>
        /// Builds the rows for one day of a time card as a DataSet. A closed card (bOpen false)
        /// reads the rows that SubmitDay already copied to PRTimeCards. An open card reads its
        /// temporary entries, then appends service-call rows for the whole day and unavailable rows
        /// inside the business hours held in hrs. The row sets share columns such as id, start and
        /// end, which SubmitTimecard hands to SBL_TimeManager.
        /// </summary>
        public void LoadTimeCardEntries( DateTime dtCurrentDay, BusinessHours hrs, int iTimeCardID, int iAgentID, bool bOpen, out DataSet dsEntries )
        {
            dsEntries = null ;
            DateTime dayStart = dtCurrentDay.Date;
            // dayEnd is 23:59 of the same date, so a call row departing later than that is not
            // picked up. Example: dtCurrentDay at 14:10 gives dayStart 00:00 and dayEnd 23:59 of
            // that date.
            DateTime dayEnd = dayStart.AddHours(23).AddMinutes(59);
            
            DB.Results rs;
            
            if( bOpen == false )
            {
                SQLString s = new SQLString( );

                // Submitted rows come back with the stored Source string as id and a fixed open
                // value of 0. The source column reads 'submitted to payroll' when Source is set,
                // which holds for every row SubmitDay inserts, and 'added by pr admin' when it is
                // null. TimeCardID is echoed from the parameter rather than read from the row.
                s.Append( "SELECT tc.Source [id], tc.Description, ac.Description [activity], LEFT(tc.Source,2) [type], CASE WHEN tc.Source IS NOT NULL THEN 'submitted to payroll' ELSE 'added by pr admin' END [source], 0 [open], [@TimeCardID] [TimeCardID], tc.TimeIn [Day], tc.TimeIn [start], tc.TimeOut [end], tc.ActivityCodeID, tc.DeptID, tc.CustomerID, tc.SalesRepID, tc.EmployeeID [AgentID],  cat.PaidTime,  cat.Billable,  cat.WorkTime " );
                s.Append( ", tc.BeginOdometer [bodom], " );
                s.Append( " tc.EndOdometer [eodom] " );
                s.Append( " FROM PRTimeCards tc ");
                s.Append(" INNER JOIN PRActivityCodes ac ON ac.ActivityCodeID = tc.ActivityCodeID ");
                s.Append(" INNER JOIN PRActivityCodeCategories cat ON cat.ActivityCodeCategoryID = ac.ActivityCodeCategoryID ");
                // Requiring the same day-of-year and a zero year difference selects rows whose
                // TimeIn falls on the same calendar date as dayStart, at any time of day.
                s.Append(" WHERE tc.PayPeriodTimecardID = [@TimeCardID] AND (DATEPART(dy, tc.TimeIn) = DATEPART(dy, [@Day]) AND DATEDIFF(yy, [@Day], tc.TimeIn ) = 0) ");
                
                s.addInt( "@TimeCardID", iTimeCardID ) ;
                s.addDateTime( "@Day", dayStart ) ;
                
                // The closed path returns here without adding any call or unavailable rows.
                Connection.GetResults( s.getSQLString(), out rs ) ;

                dsEntries = rs._InternalRs ;
                return;
            }

            SQLString s2 = new SQLString( ) ;

            s2.Append( " SELECT " ) ;
            // The id takes the form 0-<TempEntryID>-TC; for example, TempEntryID 42 gives
            // "0-42-TC". LTRIM(RTRIM(STR())) strips the padding that STR adds, which would
            // otherwise leave spaces inside the id.
            s2.Append( "  '0-' + LTRIM(RTRIM(STR(e.TempEntryID))) + '-TC' [id], " ) ;
            s2.Append( "  e.Description [description], " ) ;
            s2.Append( "  ac.Description [activity], " ) ;
            s2.Append( "  'TC' [type], " ) ;
            s2.Append( "  'Time Card' [source], " ) ;
            s2.Append( "  1 [open], " ) ;
            s2.Append( "  e.TimeCardID, " ) ;
            s2.Append( "  e.[Day], " ) ;

            s2.Append( "  e.TimeIn [start], " ) ;
            s2.Append( "  e.TimeOut [end], " ) ;
            s2.Append( "  e.ActivityCodeID, " ) ;
            s2.Append( "  e.DeptID, " ) ;
            s2.Append( "  e.CustomerID, e.SalesRepID, " ) ;
            s2.Append( "  tc.AgentID [AgentID], " ) ;
            s2.Append( "  cat.PaidTime, " ) ;
            s2.Append( "  cat.Billable, " ) ;
            s2.Append( "  cat.WorkTime " ) ;

            s2.Append( ", e.BeginOdometer [bodom], " );
            s2.Append( " e.EndOdometer [eodom] " );

            s2.Append( "  FROM PRTimeCardTempEntries e " ) ;
            s2.Append( "    INNER JOIN PRActivityCodes ac ON ac.ActivityCodeID = e.ActivityCodeID " ) ;
            s2.Append( "    INNER JOIN PRActivityCodeCategories cat ON cat.ActivityCodeCategoryID = ac.ActivityCodeCategoryID " ) ;
            s2.Append( "    INNER JOIN PRPayPeriodTimecards tc ON tc.TimecardID = e.TimecardID " ) ;
            // e.[Day] must equal dayStart exactly. This matches because SaveTCDetail stores Day as
            // a date with no time part.
            s2.Append( "  WHERE e.TimeCardID = [@TimeCardID] AND e.[Day] = [@Day] " ) ;

            s2.addInt( "@TimeCardID", iTimeCardID ) ;
            s2.addDateTime( "@Day", dayStart ) ;

            Connection.GetResults( s2.getSQLString(), out rs ) ;
            
            // unavailable time outside business hours is not included
            AppendCallStuff( dayStart, dayEnd, iAgentID, ref rs ) ;
            // hrs must not be null here, since its BusinessBegins and BusinessEnds set the window.
            // A zero-length window, from a non-working day or a holiday, adds no rows.
            AppendUnavailableStuff( hrs.BusinessBegins, hrs.BusinessEnds, iAgentID, ref rs ) ;

            dsEntries = rs._InternalRs ;
        }

        /// <summary>
        /// When Sh_GetWorkHours reports a holiday for dtStart, adds a new DataTable holding one or
        /// two HO rows to the DataSet inside rs; nothing is added when no holiday is reported. The
        /// row spans come from comparing the holiday's own hours with the standard hours.
        /// </summary>
        private void AppendHolidayStuff( DateTime dtStart, DateTime dtEnd, int iAgentID, ref DB.Results rs )
        {
            // things outside our 9-5 are not included
            // so we need to present a holiday stream for work gaps

            DB.Command cmd = new DB.Command() ;
        
            cmd.SetProcedure( "Sh_GetWorkHours" ) ;
            
            cmd.AddDateTime( "@vd_Date", dtStart ) ;
            cmd.AddID( "@vi_ServiceHourCodeID", Basic.IDNull ) ;
            cmd.AddID("@vi_AgentID", iAgentID);
            
            DB.Results holrs;
            if( Connection.ExecuteCommandWithRs( cmd, out holrs ) && holrs.FieldValueBool("holiday") )
            {
                bool bCreateHoliday = true ;

                DataTable tbl = new DataTable( ) ;
                tbl.Columns.Add( "id" ) ;
                tbl.Columns.Add( "name" ) ;
                tbl.Columns.Add( "type" ) ;
                tbl.Columns.Add( "open" ) ;
                tbl.Columns.Add( "TimeCardID" ) ;

                tbl.Columns.Add( "start" ) ;
                tbl.Columns.Add( "end" ) ;
                tbl.Columns.Add( "ActivityCodeID" ) ;
                tbl.Columns.Add( "DeptID" ) ;
                tbl.Columns.Add( "AgentID" ) ;

                DataRow row = tbl.NewRow( );

                // Every holiday row uses the id "0-0-HO", ActivityCodeID 5, and 0 for both
                // TimeCardID and DeptID.
                row["id"] = "0-0-HO" ;
                row["name"] = "Holiday: " + holrs.FieldValueString( "description" ) ;
                row["type"] = "HO" ;
                row["open"] = 0 ;
                row["TimeCardID"] = 0 ;
                row["ActivityCodeID"] = 5 ;
                row["DeptID"] = 0 ;
                row["AgentID"] = iAgentID ;

                // starthour and endhour are the holiday's own hours, read with the NZ readers,
                // while stdstart and stdend are the standard hours. All four are compared as full
                // DateTime values, not as bare times of day.
                DateTime htsTimeIn = holrs.NZFieldValueDateTime( "starthour" );
                DateTime htsTimeOut = holrs.NZFieldValueDateTime( "endhour" ) ;

                DateTime basTimeIn = holrs.FieldValueDateTime( "stdstart" );
                DateTime basTimeOut = holrs.FieldValueDateTime( "stdend" );
                
                if( holrs.FieldValueBool( "holidayopen" ) )
                {
                    // if we are open and we have a start and end hour fill in gaps around the hour blocks
                    if( htsTimeIn > basTimeIn && htsTimeOut < basTimeOut )
                    {
                        // Holiday hours lying strictly inside the standard day produce two rows,
                        // covering the time before and after them. Example: standard 08:00–17:00
                        // and holiday hours 10:00–14:00 give rows 08:00–10:00 and 14:00–17:00.
                        row["start"] = basTimeIn ;
                        row["end"] = htsTimeIn ;
                        
                        tbl.Rows.Add( row ) ;
                        
                        // A fresh row is needed because the first one is already in tbl, so every
                        // field is set again. The second row is added by the bCreateHoliday step
                        // below.
                        row = tbl.NewRow( );

                        row["id"] = "0-0-HO" ;
                        row["name"] = "Holiday: " + holrs.FieldValueString( "description" ) ;
                        row["type"] = "HO" ;
                        row["open"] = 0 ;
                        row["TimeCardID"] = 0 ;
                        row["ActivityCodeID"] = 5 ;
                        row["DeptID"] = 0 ;
                        row["AgentID"] = iAgentID ;

                        row["start"] = htsTimeOut ;
                        row["end"] = basTimeOut ;
                    }
                    else
                    {
                        // In the remaining overlap cases at most one row is made, and only when
                        // the computed span passes the range check below; otherwise bCreateHoliday
                        // stays false.
                        bCreateHoliday = false ;

                        DateTime lower ;
                        DateTime upper ;

                        if( htsTimeIn <= basTimeIn )
                        {
                            lower = GreaterOf( basTimeIn, htsTimeOut );
                            upper = LesserOf( basTimeOut, htsTimeOut );
                        }
                        else
                        {
                            // When the holiday hours start after the standard start but do not fit
                            // inside it, the span runs from the standard start to the earlier of
                            // standard end and holiday start. Example: standard 08:00–17:00 and
                            // holiday hours 13:00–18:00 give 08:00–13:00.
                            lower = basTimeIn;
                            upper = LesserOf( basTimeOut, htsTimeIn );
                        }

                        // start time is lesser, both are within span, and end is reasonable
                        if( lower < upper && 
                            lower >= basTimeIn && lower <= basTimeOut &&
                            upper <= basTimeOut && upper >= basTimeIn )
                        {
                            // The span is written only when lower precedes upper and both lie
                            // within the standard hours; otherwise no table is added at all.
                            row["start"] = lower ;
                            row["end"] = upper ;

                            bCreateHoliday = true ;
                        }
                    }
                }
                else
                {
                    // if we are closed just use open hours.  the only reason we have a times is 
                    // do we distinguish between first half and second half.  so for open periods
                    // we want the defaults.
                    if( holrs.FieldValueBool( "stdopen" ) )
                    {
                        // A closed holiday on a day with standard hours gets one row spanning
                        // those hours. When stdopen is false, the row keeps no start or end values
                        // but is still added below.
                        row["start"] = basTimeIn;
                        row["end"] = basTimeOut ;
                    }
                }

                if( bCreateHoliday )
                {
                    tbl.Rows.Add( row ) ;

                    // The holiday rows go into a table of their own appended to the DataSet, not
                    // merged into the existing result tables.
                    rs._InternalRs.Tables.Add( tbl ) ;
                }
            }
            // holrs is closed on every path, including when no holiday is reported.
            Connection.CloseResults( holrs );
        }

        /// <summary>
        /// Returns the later of two times; on a tie it returns dtTwo, which holds the same value.
        /// </summary>
        private DateTime GreaterOf( DateTime dtOne, DateTime dtTwo )
        {
            if( dtOne > dtTwo )
            {
                return dtOne ;
            }

            return dtTwo ;
        }

        /// <summary>
        /// Returns the earlier of two times; on a tie it returns dtTwo.
        /// </summary>
        private DateTime LesserOf( DateTime dtOne, DateTime dtTwo )
        {
            if( dtOne < dtTwo )
            {
                return dtOne ;
            }

            return dtTwo ;
        }


        /// <summary>
        /// Appends the agent's unavailable periods that overlap dtStart..dtEnd as UV rows with open
        /// 1 and TimeCardID 0, each clipped to the window. Example: a window of 08:00–17:00 and an
        /// unavailable period of 07:00–09:00 give one row from 08:00 to 09:00.
        /// </summary>
        private void AppendUnavailableStuff( DateTime dtStart, DateTime dtEnd, int iAgentID, ref DB.Results rs )
        {
            SQLString s3 = new SQLString( ) ;
            s3.Append( " SELECT " ) ;
            s3.Append( "  '0-' + LTRIM(RTRIM(STR(uv.UnavailableHistoryID))) + '-UV' [id], " ) ;
            s3.Append( "  uv.Description [description], " ) ;
            s3.Append( "  ac.Description [activity], " ) ;
            s3.Append( "  'UV' [type], " ) ;
            s3.Append( "  'Unavailable' [source], " ) ;
            s3.Append( "  1 [open], " ) ;
            s3.Append( "  0 [TimeCardID], " ) ;
            // The two CASE expressions do the clipping: start is the later of UnavailableFrom and
            // the window start, and end is the earlier of UnavailableTo and the window end.
            s3.Append( "  ( CASE WHEN uv.UnavailableFrom > [@DayStart] THEN uv.UnavailableFrom ELSE [@DayStart] END ) [start], " ) ;
            s3.Append( "  ( CASE WHEN uv.UnavailableTo < [@DayEnd] THEN uv.UnavailableTo ELSE [@DayEnd] END) [end], " ) ;
            s3.Append( "  uv.ActivityCodeID, 0 [DeptID], 0 [CustomerID], 0 [SalesRepID], uv.AgentID [AgentID],  cat.PaidTime,  cat.Billable,  cat.WorkTime " ) ;
            s3.Append( " FROM SHAgentUnavailableHistory uv " ) ;
            s3.Append( "    INNER JOIN PRActivityCodes ac ON ac.ActivityCodeID = uv.ActivityCodeID ") ;
            s3.Append( "    INNER JOIN PRActivityCodeCategories cat ON cat.ActivityCodeCategoryID = ac.ActivityCodeCategoryID ") ;
            s3.Append( "  WHERE uv.AgentID = [@AgentID] " ) ;
            // Periods whose UnavailableFrom is not before UnavailableTo are dropped. A window
            // shorter than one minute returns nothing, which is how the midnight–midnight window
            // from GetBusinessHours yields no unavailable rows.
            s3.Append( "  AND uv.UnavailableFrom < uv.UnavailableTo" ) ;
            s3.Append( "  AND DATEDIFF(n, [@DayStart], [@DayEnd]) > 0") ;
            // The overlap test is inclusive at both ends, so a period ending exactly at the window
            // start comes back as a zero-length row. SubmitDay skips such rows when saving.
            s3.Append( "  AND ( uv.UnavailableFrom <= [@DayEnd] AND uv.UnavailableTo >= [@DayStart] ) " ) ;
            s3.addInt( "@AgentID", iAgentID ) ;
            s3.addDateTime( "@DayStart", dtStart ) ;
            s3.addDateTime( "@DayEnd", dtEnd ) ;
            
            // AppendResults takes rs by reference and adds these rows after the entry and call
            // rows already in it.
            Connection.AppendResults( s3.getSQLString( ), ref rs ) ;
        }

        /// <summary>
        /// Appends four sets of service-call labor rows for the technician whose dispatch and
        /// departure both fall inside dtStart..dtEnd. QT travel and QW labor come from
        /// SCQReportLabors; ST travel and SW labor come from SCReportLabors on reports with no
        /// VoidID. Travel rows run from dispatch to arrival and labor rows from arrival to
        /// departure, so one labor record yields two adjacent rows. One SQLString is reused with
        /// Reset between queries, and the parameters are added again for each query.
        /// </summary>
        private void AppendCallStuff( DateTime dtStart, DateTime dtEnd, int iAgentID, ref DB.Results rs )
        {
            SQLString s1 = new SQLString( ) ;
            s1.Append( " SELECT " ) ;
            // QT ids take the form 0-<ReportLaborID>-QT, carrying the ReportLaborID that
            // LoadQTDetail looks up.
            s1.Append( "  '0-' + LTRIM(RTRIM(STR(l.ReportLaborID))) + '-QT' [id], " ) ;
            s1.Append( "  c.CallNumber + ', ' + cu.CustomerName [description], " ) ;
            s1.Append( "  ac.Description [activity], " ) ;
            s1.Append( "  'QT' [type], " ) ;
            s1.Append( "  'Service Travel' [source], " ) ;
            s1.Append( "  1 [open], " ) ;
            s1.Append( "  0 [TimeCardID], " ) ;
            s1.Append( "  l.DispatchDate [start], " ) ;
            s1.Append( "  l.ArrivalDate [end], " ) ;
            // Travel rows use the fixed activity code 4, joined on the same constant below to pick
            // up its category flags. Labor rows use the labor record's own ActivityCodeID.
            s1.Append( "  4 [ActivityCodeID], 0 [DeptID], 0 [CustomerID], 0 [SalesRepID], " ) ;
            s1.Append( "  l.TechnicianID [AgentID],  cat.PaidTime,  cat.Billable,  cat.WorkTime " ) ;

            s1.Append( " FROM SCQReportLabors l " ) ;
            s1.Append( "    INNER JOIN SCCalls c ON l.CallID = c.CallID ") ;
            s1.Append( "    INNER JOIN ARCustomers cu ON cu.CustomerID = c.CustomerID ") ;
            s1.Append( "    INNER JOIN PRActivityCodes ac ON ac.ActivityCodeID = 4 ") ;
            s1.Append( "    INNER JOIN PRActivityCodeCategories cat ON cat.ActivityCodeCategoryID = ac.ActivityCodeCategoryID ") ;
            s1.Append( "  WHERE l.TechnicianID = [@AgentID] " ) ;
            // Both bounds must hold, so labor dispatched before dtStart or departing after dtEnd,
            // such as work crossing midnight, is left out entirely rather than clipped.
            s1.Append( "      AND ( l.DispatchDate >= [@DayStart] AND l.DepartureDate <= [@DayEnd] ) " ) ;

            s1.addInt( "@AgentID", iAgentID ) ;
            s1.addDateTime( "@DayStart", dtStart ) ;
            s1.addDateTime( "@DayEnd", dtEnd ) ;

            Connection.AppendResults( s1.getSQLString( ), ref rs ) ;


            s1.Reset( ) ;
            s1.Append( " SELECT " ) ;
            s1.Append( "  '0-' + LTRIM(RTRIM(STR(l.ReportLaborID))) + '-QW' [id], " ) ;
            s1.Append( "  c.CallNumber + ', ' + cu.CustomerName [description], " ) ;
            s1.Append( "  ac.Description [activity], " ) ;
            s1.Append( "  'QW' [type], " ) ;
            s1.Append( "  'Service Labor' [source], " ) ;
            // QW rows carry open 0 while QT rows carry 1, though both come from the same labor
            // record.
            s1.Append( "  0 [open], " ) ;
            s1.Append( "  0 [TimeCardID], " ) ;
            s1.Append( "  l.ArrivalDate [start], " ) ;
            s1.Append( "  l.DepartureDate [end], " ) ;
            s1.Append( "  l.ActivityCodeID [ActivityCodeID], 0 [DeptID], 0 [CustomerID], 0 [SalesRepID], " ) ;
            s1.Append( "  l.TechnicianID [AgentID],  cat.PaidTime,  cat.Billable,  cat.WorkTime " ) ;
            s1.Append( " FROM SCQReportLabors l " ) ;
            s1.Append( "    INNER JOIN SCCalls c ON l.CallID = c.CallID ") ;
            s1.Append( "    INNER JOIN ARCustomers cu ON cu.CustomerID = c.CustomerID ") ;
            s1.Append( "    INNER JOIN PRActivityCodes ac ON ac.ActivityCodeID = l.ActivityCodeID ") ;
            s1.Append( "    INNER JOIN PRActivityCodeCategories cat ON cat.ActivityCodeCategoryID = ac.ActivityCodeCategoryID ") ;
            s1.Append( "  WHERE l.TechnicianID = [@AgentID] " ) ;
            s1.Append( "      AND ( l.DispatchDate >= [@DayStart] AND l.DepartureDate <= [@DayEnd] ) " ) ;

            s1.addInt( "@AgentID", iAgentID ) ;
            s1.addDateTime( "@DayStart", dtStart ) ;
            s1.addDateTime( "@DayEnd", dtEnd ) ;

            Connection.AppendResults( s1.getSQLString( ), ref rs ) ;


            s1.Reset( ) ;
            s1.Append( " SELECT " ) ;
            // ST and SW ids put the ReportID in place of the leading 0; for example, ReportID 7
            // and DetailID 3 give "7-3-ST".
            s1.Append( "  LTRIM(RTRIM(STR(r.ReportID))) + '-' + LTRIM(RTRIM(STR(l.DetailID))) + '-ST' [id], " ) ;
            s1.Append( "  c.CallNumber + ', ' + cu.CustomerName [description], " ) ;
            s1.Append( "  'ST' [type], " ) ;
            s1.Append( "  'Service Travel' [source], " ) ;
            s1.Append( "  0 [open], " ) ;
            s1.Append( "  0 [TimeCardID], " ) ;
            s1.Append( "  l.DispatchDate [start], " ) ;
            s1.Append( "  l.ArrivalDate [end], " ) ;
            // DeptID comes from the labor row for ST and SW, while QT and QW rows carry 0.
            s1.Append( "  4 [ActivityCodeID], l.DeptID [DeptID], 0 [CustomerID], 0 [SalesRepID], " ) ;
            s1.Append( "  l.TechnicianID [AgentID],  cat.PaidTime,  cat.Billable,  cat.WorkTime " ) ;
            s1.Append( " FROM SCReportLabors l " ) ;
            // Labor on reports with a VoidID is excluded by this join condition.
            s1.Append( "    INNER JOIN SCReports r ON l.ReportID = r.ReportID AND r.VoidID IS NULL " ) ;
            s1.Append( "    INNER JOIN SCCalls c ON r.CallID = c.CallID ") ;
            s1.Append( "    INNER JOIN ARCustomers cu ON cu.CustomerID = c.CustomerID ") ;
            s1.Append( "    INNER JOIN PRActivityCodes ac ON ac.ActivityCodeID = 4 ") ;
            s1.Append( "    INNER JOIN PRActivityCodeCategories cat ON cat.ActivityCodeCategoryID = ac.ActivityCodeCategoryID ") ;
            s1.Append( "  WHERE l.TechnicianID = [@AgentID] " ) ;
            s1.Append( "      AND ( l.DispatchDate >= [@DayStart] AND l.DepartureDate <= [@DayEnd] ) " ) ;

            s1.addInt( "@AgentID", iAgentID ) ;
            s1.addDateTime( "@DayStart", dtStart ) ;
            s1.addDateTime( "@DayEnd", dtEnd ) ;

            Connection.AppendResults( s1.getSQLString( ), ref rs ) ;


            s1.Reset( ) ;
            s1.Append( " SELECT " ) ;
            s1.Append( "  LTRIM(RTRIM(STR(r.ReportID))) + '-' + LTRIM(RTRIM(STR(l.DetailID))) + '-SW' [id], " ) ;
            s1.Append( "  c.CallNumber + ', ' + cu.CustomerName [description], " ) ;
            s1.Append( "  'SW' [type], " ) ;
            s1.Append( "  'Service Labor' [source], " ) ;
            s1.Append( "  0 [open], " ) ;
            s1.Append( "  0 [TimeCardID], " ) ;
            s1.Append( "  l.ArrivalDate [start], " ) ;
            s1.Append( "  l.DepartureDate [end], " ) ;
            s1.Append( "  l.ActivityCodeID [ActivityCodeID], l.DeptID [DeptID], 0 [CustomerID], 0 [SalesRepID], " ) ;
            s1.Append( "  l.TechnicianID [AgentID],  cat.PaidTime,  cat.Billable,  cat.WorkTime " ) ;
            s1.Append( " FROM SCReportLabors l " ) ;
            s1.Append( "    INNER JOIN SCReports r ON l.ReportID = r.ReportID AND r.VoidID IS NULL " ) ;
            s1.Append( "    INNER JOIN SCCalls c ON r.CallID = c.CallID ") ;
            s1.Append( "    INNER JOIN ARCustomers cu ON cu.CustomerID = c.CustomerID ") ;
            s1.Append( "    INNER JOIN PRActivityCodes ac ON ac.ActivityCodeID = l.ActivityCodeID ") ;
            s1.Append( "    INNER JOIN PRActivityCodeCategories cat ON cat.ActivityCodeCategoryID = ac.ActivityCodeCategoryID ") ;
            s1.Append( "  WHERE l.TechnicianID = [@AgentID] " ) ;
            s1.Append( "      AND ( l.DispatchDate >= [@DayStart] AND l.DepartureDate <= [@DayEnd] ) " ) ;

            s1.addInt( "@AgentID", iAgentID ) ;
            s1.addDateTime( "@DayStart", dtStart ) ;
            s1.addDateTime( "@DayEnd", dtEnd ) ;

            Connection.AppendResults( s1.getSQLString( ), ref rs ) ;
        }

        /// <summary>
        /// Loads the editable detail for one entry by its type code. TC, UV, QT and QW each read
        /// their own table. ST, SW and any unrecognized type return false with dt null.
        /// </summary>
        public bool LoadTimeCardEntry( int iTCParentEntryID, int iTCEntryID, string sTCEntryType, out TimeCardDetail dt )
        {
            bool bLoaded = false ;
            dt = null ;

            switch( sTCEntryType )
            {
                case "TC":  bLoaded = LoadTCDetail( iTCEntryID, out dt ) ; break ;
                case "UV":  bLoaded = LoadUVDetail( iTCEntryID, out dt ) ; break ;
                case "QT":  bLoaded = LoadQTDetail( iTCEntryID, out dt ) ; break ;
                case "QW":  bLoaded = LoadQWDetail( iTCEntryID, out dt ) ; break ;
                case "ST":  break ;
                case "SW":  break ;
            }

            return bLoaded ;
        }

        /// <summary>
        /// Reads one temporary time-card entry by TempEntryID. The customer is LEFT JOINed, so an
        /// entry without a customer still loads, and CustomerID, CustomerNumber and SalesRepID are
        /// read with the NZ variants.
        /// </summary>
        private bool LoadTCDetail( int iTCEntryID, out TimeCardDetail dt )
        {
            dt = null ;
            bool bLoaded = false ;

            DB.SQLString str = new DB.SQLString( ) ;
            
            str.Append( " SELECT " ) ;
            str.Append( "  '0-' + LTRIM(RTRIM(STR(e.TempEntryID))) + '-TC' [id], " ) ;
            str.Append( "  'Time Card Entry: '+ ac.Description [name], " ) ;
            str.Append( "  e.TempEntryID, " ) ;
            str.Append( "  'TC' [type], " ) ;
            str.Append( "  e.TimeCardID, " ) ;
            str.Append( "  e.[Day], " ) ;
            str.Append( "  e.TimeIn, " ) ;
            str.Append( "  e.TimeOut, " ) ;
            str.Append( "  e.ActivityCodeID, " ) ;
            str.Append( "  e.Description, " ) ;
            str.Append( "  e.CustomerID, " ) ;
            str.Append( "  cu.CustomerNumber, " ) ;
            str.Append( "  e.SalesRepID, " ) ;
            str.Append( "  e.DeptID " ) ;
            str.Append( "  FROM PRTimeCardTempEntries e " ) ;
            str.Append( "  INNER JOIN PRActivityCodes ac ON ac.ActivityCodeID = e.ActivityCodeID " ) ;
            str.Append( "  LEFT JOIN ARCustomers cu ON e.CustomerID = cu.CustomerID " ) ;
            str.Append( "  WHERE e.TempEntryID = [@TempEntryID] " ) ;

            str.addInt( "@TempEntryID", iTCEntryID ) ;

            DB.Results rs;
            if( Connection.ExecuteSQLStringWithRs( str, out rs ) )
            {
                dt = new TimeCardDetail( ) ;

                // TCStringEntryID holds the same 0-<id>-TC string that the day list uses as its id
                // column.
                dt.TCStringEntryID = rs.FieldValueString( "id" ) ;
                dt.TCEntryID = rs.FieldValueInt( "TempEntryID" ) ;
                dt.TCEntryType = rs.FieldValueString( "type" ) ;
                dt.TimeIn = rs.FieldValueDateTime( "TimeIn" ) ;
                dt.TimeOut = rs.FieldValueDateTime( "TimeOut" ) ;
                dt.ActivityCodeID = rs.FieldValueInt( "ActivityCodeID" ) ;                
                dt.Description = rs.FieldValueString( "Description" ) ;
                dt.CustomerID = rs.NZFieldValueInt( "CustomerID" ) ;
                dt.CustomerNumber = rs.NZFieldValueString( "CustomerNumber" ) ;
                dt.SalesRepID = rs.NZFieldValueInt( "SalesRepID" ) ;


                bLoaded = true ;
            }
            Connection.CloseResults( rs ) ;

            return bLoaded ;
        }

        /// <summary>
        /// Reads one unavailable period by UnavailableHistoryID without clipping it to business
        /// hours. TimeIn and TimeOut can therefore span more than the clipped row shown in the day
        /// list.
        /// </summary>
        private bool LoadUVDetail( int iTCEntryID, out TimeCardDetail dt )
        {
            dt = null ;
            bool bLoaded = false ;

            DB.SQLString str = new DB.SQLString( ) ;
            
            str.Append( " SELECT " ) ;
            str.Append( "  '0-' + LTRIM(RTRIM(STR(uv.UnavailableHistoryID))) + '-UV' [id], " ) ;
            str.Append( "  'Unavailable: ' + uv.Description [name], " ) ;
            str.Append( "  uv.UnavailableHistoryID, " ) ;
            str.Append( "  'UV' [type], " ) ;
            str.Append( "  0 [TimeCardID], " ) ;
            str.Append( "  uv.UnavailableFrom [Day], " ) ;
            str.Append( "  uv.UnavailableFrom [start], " ) ;
            str.Append( "  uv.UnavailableTo [end], " ) ;
            str.Append( "  uv.ActivityCodeID, " ) ;
            str.Append( "  0 [DeptID] " ) ;
            str.Append( "  FROM SHAgentUnavailableHistory uv " ) ;
            str.Append( "  WHERE uv.UnavailableHistoryID = [@ID] " ) ;

            str.addInt( "@ID", iTCEntryID ) ;

            DB.Results rs;
            if( Connection.ExecuteSQLStringWithRs( str, out rs ) )
            {
                dt = new TimeCardDetail( ) ;

                dt.TCStringEntryID = rs.FieldValueString( "id" ) ;
                dt.TCEntryID = rs.FieldValueInt( "UnavailableHistoryID" ) ;
                dt.TCEntryType = rs.FieldValueString( "type" ) ;
                dt.TimeIn = rs.FieldValueDateTime( "start" ) ;
                dt.TimeOut = rs.FieldValueDateTime( "end" ) ;
                dt.ActivityCodeID = rs.FieldValueInt( "ActivityCodeID" ) ;                

                bLoaded = true ;
            }
            Connection.CloseResults( rs ) ;

            return bLoaded ;
        }

        /// <summary>
        /// Reads one SCQReportLabors travel record by ReportLaborID, with TimeIn at dispatch and
        /// TimeOut at arrival. The LEFT JOIN to reports plus der.CallID IS NULL makes it return
        /// false once the call has any report with labor lines.
        /// </summary>
        private bool LoadQTDetail( int iTCEntryID, out TimeCardDetail dt )
        {
            dt = null ;
            bool bLoaded = false ;

            DB.SQLString str = new DB.SQLString( ) ;
            
            str.Append( " SELECT " ) ;
            str.Append( "  '0-' + LTRIM(RTRIM(STR(l.ReportLaborID))) + '-QW' [id], " ) ;

            str.Append( "  'Travel: ' + c.CallNumber + ', ' + cu.CustomerName [name], " ) ;

            str.Append( "  l.ReportLaborID, " ) ;
            str.Append( "  'QT' [type], " ) ;
            str.Append( "  1 [open], " ) ;
            str.Append( "  0 [TimeCardID], " ) ;
            str.Append( "  l.DispatchDate [start], " ) ;
            str.Append( "  l.ArrivalDate [end], " ) ;
            str.Append( "  4 [ActivityCodeID], " ) ;
            str.Append( "  0 [DeptID], " ) ;
            str.Append( "  l.TechnicianID " ) ;
            str.Append( "  FROM SCQReportLabors l " ) ;
            str.Append( "      INNER JOIN SCCalls c ON l.CallID = c.CallID " ) ;
            str.Append( "      INNER JOIN ARCustomers cu ON cu.CustomerID = c.CustomerID " ) ;
            str.Append( "      LEFT JOIN (SELECT r.CallID FROM SCReports r " ) ;
            str.Append( "                 INNER JOIN SCReportLabors rl ON r.ReportID = rl.ReportID ) der ON der.CallID = c.CallID ") ;
            str.Append( " WHERE der.CallID IS NULL AND l.ReportLaborID = [@ID] " ) ;

            str.addInt( "@ID", iTCEntryID ) ;

            DB.Results rs;
            if( Connection.ExecuteSQLStringWithRs( str, out rs ) )
            {
                dt = new TimeCardDetail( ) ;

                dt.TCStringEntryID = rs.FieldValueString( "id" ) ;
                dt.TCEntryID = rs.FieldValueInt( "ReportLaborID" ) ;
                dt.TCEntryType = rs.FieldValueString( "type" ) ;
                dt.TimeIn = rs.FieldValueDateTime( "start" ) ;
                dt.TimeOut = rs.FieldValueDateTime( "end" ) ;
                dt.ActivityCodeID = rs.FieldValueInt( "ActivityCodeID" ) ;                

                bLoaded = true ;
            }
            Connection.CloseResults( rs ) ;

            return bLoaded ;
        }

        /// <summary>
        /// Works like LoadQTDetail but for the labor part, with TimeIn at arrival, TimeOut at
        /// departure and the record's own activity code. It likewise returns false once the call
        /// has a report with labor lines.
        /// </summary>
        private bool LoadQWDetail( int iTCEntryID, out TimeCardDetail dt )
        {
            dt = null ;
            bool bLoaded = false ;

            DB.SQLString str = new DB.SQLString( ) ;
            
            str.Append( " SELECT " ) ;
            str.Append( "  '0-' + LTRIM(RTRIM(STR(l.ReportLaborID))) + '-QW' [id], " ) ;

            str.Append( "  'Labor: ' + c.CallNumber + ', ' + cu.CustomerName [name], " ) ;

            str.Append( "  l.ReportLaborID, " ) ;
            str.Append( "  'QW' [type], " ) ;
            str.Append( "  1 [open], " ) ;
            str.Append( "  0 [TimeCardID], " ) ;
            str.Append( "  l.ArrivalDate [start], " ) ;
            str.Append( "  l.DepartureDate [end], " ) ;
            str.Append( "  l.ActivityCodeID [ActivityCodeID], " ) ;
            str.Append( "  0 [DeptID], " ) ;
            str.Append( "  l.TechnicianID " ) ;
            str.Append( "  FROM SCQReportLabors l " ) ;
            str.Append( "      INNER JOIN SCCalls c ON l.CallID = c.CallID " ) ;
            str.Append( "      INNER JOIN ARCustomers cu ON cu.CustomerID = c.CustomerID " ) ;
            str.Append( "      LEFT JOIN (SELECT r.CallID FROM SCReports r " ) ;
            str.Append( "                 INNER JOIN SCReportLabors rl ON r.ReportID = rl.ReportID ) der ON der.CallID = c.CallID ") ;
            str.Append( " WHERE der.CallID IS NULL AND l.ReportLaborID = [@ID] " ) ;

            str.addInt( "@ID", iTCEntryID ) ;

            DB.Results rs;
            if( Connection.ExecuteSQLStringWithRs( str, out rs ) )
            {
                dt = new TimeCardDetail( ) ;

                dt.TCStringEntryID = rs.FieldValueString( "id" ) ;
                dt.TCEntryID = rs.FieldValueInt( "ReportLaborID" ) ;
                dt.TCEntryType = rs.FieldValueString( "type" ) ;
                dt.TimeIn = rs.FieldValueDateTime( "start" ) ;
                dt.TimeOut = rs.FieldValueDateTime( "end" ) ;
                dt.ActivityCodeID = rs.FieldValueInt( "ActivityCodeID" ) ;                

                bLoaded = true ;
            }
            Connection.CloseResults( rs ) ;

            return bLoaded ;
        }

        /// <summary>
        /// Deletes only TC entries. Every other listed type throws ApplicationException with a
        /// localized message, and an unrecognized type does nothing.
        /// </summary>
        public void DeleteTimeCardEntry( int iTCParentEntryID, int iTCEntryID, string sTCEntryType )
        {

            switch( sTCEntryType )
            {
                case "TC":  DeleteTCDetail( iTCEntryID ) ; break ;
                case "UV":  throw new ApplicationException( Strings.UNAVAILABLE_TIMES_CANT_BE_DELETED ) ;
                case "QT":  throw new ApplicationException( Strings.SERVICE_CALL_LABORS_CANT_BE_DELETED ) ;
                case "QW":  throw new ApplicationException( Strings.SERVICE_CALL_LABORS_CANT_BE_DELETED ) ;
                case "ST":  throw new ApplicationException( Strings.SERVICE_CALL_LABORS_CANT_BE_DELETED ) ;
                case "SW":  throw new ApplicationException( Strings.SERVICE_CALL_LABORS_CANT_BE_DELETED ) ;
            }
        }

        /// <summary>
        /// Deletes one PRTimeCardTempEntries row by TempEntryID inside its own named transaction,
        /// rolling back and rethrowing on failure.
        /// </summary>
        private void DeleteTCDetail( int iTCEntryID )
        {
            DB.SQLStatement s = new DB.SQLStatement( "PRTimeCardTempEntries" ) ;
            s.Where.Append( "TempEntryID = [@TCEntryID]" ) ;
            s.Where.addInt( "@TCEntryID", iTCEntryID ) ;

            try
            {
                DB.Connection.BeginTrans( "DeleteTCDetail" ) ;
                DB.Connection.ExecuteStatement( s, DB.SQLStatement.StatementType.delete ) ;
                DB.Connection.CommitTrans( "DeleteTCDetail" ) ;
            }
            catch
            {
                DB.Connection.RollbackTrans( "DeleteTCDetail" ) ;
                throw ;
            }
        }

        /// <summary>
        /// Proposes a default span for a new entry: the given start plus 30 minutes, so 09:00 gives
        /// 09:00–09:30. Nothing is read from the database.
        /// </summary>
        public void LoadBestFitTime( DateTime dtStartTime, out BestFitTime bft )
        {
            bft = new BestFitTime( ) ;

            bft.TimeIn = dtStartTime ;
            bft.TimeOut = dtStartTime.AddMinutes( 30 ) ;
        }

        /// <summary>
        /// Validates a detail and routes it to the save helper for its type. A negative span is
        /// rejected for every type, while equal TimeIn and TimeOut pass. ST and SW throw, QT and QW
        /// reach helpers that throw NotImplementedException, and an unrecognized type is ignored.
        /// </summary>
        public void SaveTimeCardEntry( DateTime dtCurrent, int iTimeCardID, TimeCardDetail dt )
        {
            TimeSpan ts = dt.TimeOut.Subtract( dt.TimeIn ) ;
            if( ts.TotalMinutes < 0 )
            {
                throw new ApplicationException( Strings.YOU_MUST_SPECIFY_A_VALID_TIME_SPAN_CURRENTLY_YOUR_END_TIME_IS_BEFORE_YOUR_START_TIME ) ;
            }

            SQLString s = new SQLString( ) ;
            s.Append(" SELECT DeptID FROM PRActivityCodes ac WHERE ac.ActivityCodeID = [@ActivityCodeID]");
            s.addInt("@ActivityCodeID", dt.ActivityCodeID);
            
			int iDeptID = 0;

            switch( dt.TCEntryType )
            {
                case "TC":
                // TC entries must start and end on the same date, so 23:00 to 01:00 the next day
                // is refused.
                if( dt.TimeIn.Date != dt.TimeOut.Date )
                {
                    throw new ApplicationException( Strings.YOU_CANT_SPECIFY_A_TIMECARD_ENTRY_THAT_SPANS_MULTIPLE_DAYS) ;
                }
                SaveTCDetail( dtCurrent, iTimeCardID, dt, iDeptID ) ; break ;
                
                case "UV":  SaveUVDetail( dt, iDeptID ) ; break ;

                case "QT":  SaveQTDetail( dt, iDeptID ) ; break ;

                case "QW":  SaveQWDetail( dt, iDeptID ) ; break ;

                case "ST":  throw new ApplicationException( Strings.SERVICE_CALLS_THAT_ARE_INVOICED_CANT_BE_EDITED ) ;
                
                case "SW":  throw new ApplicationException( Strings.SERVICE_CALLS_THAT_ARE_INVOICED_CANT_BE_EDITED ) ;
            }
        }

        /// <summary>
        /// Writes a temporary entry with seconds truncated from both times. A positive TCEntryID
        /// updates that row; otherwise a new row is inserted under iTimeCardID. Day is taken from
        /// dtCurrent's date rather than from TimeIn, and LoadTimeCardEntries finds the row by an
        /// exact match on that Day.
        /// </summary>
        private void SaveTCDetail( DateTime dtCurrent, int iTimeCardID, TimeCardDetail dt, int iDeptID )
        {
            DB.SQLStatement s = new DB.SQLStatement( "PRTimeCardTempEntries" ) ;
            s.addDateTime("Day", dtCurrent.Date) ;
            s.addDateTime("TimeIn", Core.Utils.Time.TruncateSeconds( dt.TimeIn ) ) ;
            s.addDateTime("TimeOut", Core.Utils.Time.TruncateSeconds( dt.TimeOut ) );
            s.addInt("ActivityCodeID", dt.ActivityCodeID) ;
            s.addZNInt("DeptID", iDeptID) ;
            s.addZNInt("CustomerID", dt.CustomerID ) ;
            s.addZNInt("SalesRepID", dt.SalesRepID ) ;
            s.addString("Description", dt.Description ) ;

            try
            {
                DB.Connection.BeginTrans("SaveTCDetail") ;
                if( dt.TCEntryID > 0 )
                {
                    s.Where.Append( " TempEntryID=[@TCEntryID] " ) ;
                    s.Where.addInt( "@TCEntryID", dt.TCEntryID ) ;
                    
                    DB.Connection.ExecuteStatement( s, DB.SQLStatement.StatementType.update ) ;
                }
                else
                {
                    // TimeCardID is set only on insert, so an update never moves an entry to
                    // another card.
                    s.addInt( "TimeCardID", iTimeCardID ) ;
                    DB.Connection.ExecuteStatement( s, DB.SQLStatement.StatementType.insert, false ) ;
                }
                DB.Connection.CommitTrans("SaveTCDetail");
            }
            catch
            {
                DG.DB.Connection.RollbackTrans("SaveTCDetail");
                throw ;
            }
        }

        /// <summary>
        /// Updates the times of an existing unavailable period, truncated to the minute, and stamps
        /// the updater and update time. A TCEntryID of 0 or less throws, because new unavailable
        /// periods are not created here.
        /// </summary>
        private void SaveUVDetail( TimeCardDetail dt, int iDeptID )
        {
            DB.SQLStatement s = new DB.SQLStatement( "SHAgentUnavailableHistory" );
            s.addDateTime("UnavailableFrom", Core.Utils.Time.TruncateSeconds( dt.TimeIn ) );
            s.addDateTime("UnavailableTo", Core.Utils.Time.TruncateSeconds( dt.TimeOut ) );

            if( dt.TCEntryID > 0 )
            {
                // updating
                s.addPreparedString( "LastUpdate", "GETDATE()" ) ;
                s.addString( "UpdatorID", Globals.Environment.User ) ;
                s.Where.Append( "UnavailableHistoryID=[@TCEntryID]" );
                s.Where.addInt( "@TCEntryID", dt.TCEntryID );
                
                try
                {
                    DB.Connection.BeginTrans( "SaveUVDetail" );
                    DB.Connection.ExecuteStatement( s, DB.SQLStatement.StatementType.update );
                    DB.Connection.CommitTrans( "SaveUVDetail" );
                }
                catch
                {
                    DG.DB.Connection.RollbackTrans("SaveUVDetail");
                    throw;
                }
            }
            else
            {
                throw new ApplicationException( Strings.SAVING_NEW_UNAVAILABLE_RECORDS_IS_CURRENTLY_NOT_SUPPORTED );
            }
        }

        /// <summary>
        /// Throws NotImplementedException on every call, so saving a QT entry always fails.
        /// </summary>
        private void SaveQTDetail( TimeCardDetail dt, int iDeptID )
        {
			throw new NotImplementedException( Strings.SAVE_QTDETAIL_IS_NOT_CURRENTLY_IMPLEMENTED ) ;
        }
               
        /// <summary>
        /// Throws NotImplementedException on every call, so saving a QW entry always fails.
        /// </summary>
        private void SaveQWDetail( TimeCardDetail dt, int iDeptID )
        {
			throw new NotImplementedException( Strings.SAVING_QWDETAIL_IS_NOT_CURRENTLY_IMPLEMENTED) ;
        }

        /// <summary>
        /// Stores one day's totals for a time card. It updates the row found by time card and date,
        /// or inserts a new row when no DayID above 0 comes back. The lookup and the write run
        /// without a transaction of their own.
        /// </summary>
        public void UpdateDaySummary( int iTCID, DateTime dtCurrentDate, double dblNormalHours, double dblNonPayHours, int iGapCount, int iConflictCount )
        {
            DB.SQLStatement upd = new DB.SQLStatement( "PRTimecardDays" ) ;
            upd.addDouble( "NormalHours", dblNormalHours ) ;
            upd.addDouble( "NonPayHours", dblNonPayHours ) ;
            upd.addInt( "Gaps", iGapCount ) ;
            upd.addInt( "Conflicts", iConflictCount ) ;

            DB.SQLString s = new SQLString( ) ;
            s.Append( "SELECT DayID FROM PRTimeCardDays WHERE TimeCardID=[@TimecardID] AND Day=[@Day]" ) ;
            s.addInt( "@TimecardID", iTCID ) ;
            s.addDateTime( "@Day", dtCurrentDate.Date ) ;
            int iDayID = 0 ;

            DB.Results rs;
            if( Connection.ExecuteSQLStringWithRs( s, out rs ) )
            {
                iDayID = rs.NZFieldValueInt( "DayID" ) ;
            }
            Connection.CloseResults( rs ) ;

            // iDayID stays 0 when the lookup reports failure, which leads to the insert.
            // TimeCardID and Day are added as columns only on insert, because on update they
            // appear in the WHERE clause instead.
            if( iDayID > 0 )
            {
                upd.Where.Append( "TimeCardID=[@TimecardID] AND DayID=[@DayID]" ) ;
                upd.Where.addInt( "@TimecardID", iTCID ) ;
                upd.Where.addInt( "@DayID", iDayID ) ;
                
                DG.DB.Connection.ExecuteStatement( upd, DG.DB.SQLStatement.StatementType.update ) ;
            }
            else
            {
                upd.addInt( "TimeCardID", iTCID ) ;
                upd.addDateTime( "Day", dtCurrentDate.Date ) ;

                DG.DB.Connection.ExecuteStatement( upd, DG.DB.SQLStatement.StatementType.insert, false ) ;
            }
        }

        /// <summary>
        /// Submits a time card in two phases. First, every day from PayFromDate to PayToDate is
        /// loaded and checked, and any conflict throws, as does a gap on a working, non-holiday
        /// day. Only then does one transaction write all days and set the status. Any exception
        /// rolls back and is rethrown, so the method either returns true or throws.
        /// </summary>
        public bool SubmitTimecard( int iTCID )
        {
            bool bSubmitted = false ;

            try
            {
                TimeCard timecard ;
                if( !LoadTimeCard( iTCID, out timecard ) )
                {
                    throw new ApplicationException(String.Format(Strings.CANT_SUBMIT_THIS_TIME_CARD_ID_BECAUSE_IT_DOESNT_EXIST, iTCID)) ;
                }

                // Status must be exactly "Open". MarkSubmitted sets it to "Submitted", so the same
                // card is refused on a second submission.
                bool bTimecardOpen = timecard.Status == "Open" ;
                if( !bTimecardOpen )
                {
                    throw new ApplicationException( String.Format( Strings.CANT_SUBMIT_THIS_TIME_CARD_TIMECARDDESCRIPTION_BECAUSE_IT_IS_TIMECARDSTATUS, timecard.Description, timecard.Status ) );
                }

                // The loop advances one calendar day at a time with both ends included; for
                // example, a period whose PayToDate is six days after PayFromDate is checked over
                // seven days.
                DateTime date = timecard.PayFromDate ;
                
                // find his tech department in order to tie all his timecard entries to a single department
                int iDeptID = 0 ;
                // The department comes from Globals.Environment.AgentID and is applied to every
                // row written by SubmitDay.
                iDeptID = SBL_Utils.getTechDept( Globals.Environment.AgentID ) ;

                // find out days he's entered and process them to their finest grain.
                // this part is just finding conflicts and gaps.

                SBL_TimeManager tm = new SBL_TimeManager( ) ;

                DataSet ds ;
                BusinessHours hrs ;

                //Used to store all the items to be submitted for pay.
                //All days are checked first, then saved in one batch, so an unresolved conflict or gap
                //causes the entire timecard to fail to submit instead of halting in the middle of a timecard.
                System.Collections.Generic.List<DataTable> tmSubmissionItems = new System.Collections.Generic.List<DataTable>();

                while( date <= timecard.PayToDate )
                {
                    // Entries and hours are loaded for the environment agent. bTimecardOpen is
                    // true here, so the open path runs and hrs feeds both the unavailable clipping
                    // and the time manager's business window.
                    GetBusinessHours( Globals.Environment.AgentID, date, out hrs ) ;
                    LoadTimeCardEntries( date, hrs, iTCID, Globals.Environment.AgentID, bTimecardOpen, out ds ) ;

                    // The same SBL_TimeManager instance is reused for each day, so every property
                    // is assigned again before ProcessTimes.
                    tm.DataSource = ds ;
                    tm.Date = date ;
                    tm.BeginColumnName = "start" ;
                    tm.EndColumnName = "end" ;
                    tm.PkColumnName = "id" ;
                    tm.NameColumnName = "description" ;
                    tm.ActivityColumnName = "activity";
                    tm.SourceColumnName = "source" ;
                    tm.BeginOdomName = "bodom";
                    tm.EndOdomName = "edodom";
                    tm.BusinessBegins = hrs.BusinessBegins ;
                    tm.BusinessEnds = hrs.BusinessEnds ;

                    tm.ProcessTimes( false ) ;
                    if( tm.ConflictCount > 0 )
                    {
                        throw new ApplicationException( String.Format( Strings.YOU_STILL_HAVE_UNRESOLVED_CONFLICTS_IN_THIS_PAY_PERIOD_FOUND_CONFLICT_ON_CURRENTPROCESSINGDAY, date.ToLongDateString()) ) ;
                    }

                    // Gaps are allowed on non-working days and holidays, while a conflict fails
                    // the submission on any day.
                    if( tm.GapCount > 0 && hrs.Workday && !hrs.Holiday )
                    {
                        throw new ApplicationException( String.Format(Strings.YOU_STILL_HAVE_UNREPORTED_TIME_IN_THIS_PAY_PERIOD_FOUND_MISSING_ENTRY_ON_CURRENTPROCESSINGDAY, date.ToLongDateString() ) );
                    }
				
                    // The cast requires ProcessTimes to leave a DataTable in DataSource, otherwise
                    // it throws and the submission aborts. Each day's table is kept for the write
                    // phase.
                    tmSubmissionItems.Add((DataTable)tm.DataSource);

                    date = date.AddDays( 1.0 ) ;
                }

                // The transaction starts only after every day has passed its checks, so no
                // PRTimeCards rows are written for a card that fails them.
                Connection.BeginTrans("SubmitTimeCard");

                foreach( System.Data.DataTable tbl in tmSubmissionItems )
                {
                    SubmitDay( iTCID, tbl, iDeptID ) ;
                }

                // MarkSubmitted runs last in the same transaction, so the status changes only if
                // every day's rows were inserted.
                MarkSubmitted( iTCID ) ;

                Connection.CommitTrans("SubmitTimeCard");

                bSubmitted = true ;
            }
            catch
            {
                Connection.RollbackTrans( "SubmitTimeCard" ) ;
                throw ;
            }

            return bSubmitted ;

        }

        /// <summary>
        /// Inserts one PRTimeCards row for each row of the day's table, tagged with the time card,
        /// the shared department, and the row's id string as Source. The closed path of
        /// LoadTimeCardEntries reads that Source back as its id.
        /// </summary>
        private void SubmitDay( int iTCID, DataTable tbl, int iDeptID )
        {
            foreach( DataRow row in tbl.Rows )
            {
                // These direct casts require start and end to hold DateTime values. A DBNull or
                // any other type throws, and SubmitTimecard's catch rolls back the whole
                // submission.
                DateTime tin = (DateTime)row["start"] ;
                DateTime tout = (DateTime)row["end"] ;

                // The difference is only compared with zero, so rows with equal start and end are
                // skipped while any other row is written. Example: a clipped unavailable row of
                // 08:00–08:00 writes nothing.
                if( tin.Subtract( tout ).TotalMinutes != 0 )
                {
                    DB.SQLStatement s = new DB.SQLStatement( "PRTimeCards" ) ;

                    // AgentID and ActivityCodeID are cast straight to int, and id and Description
                    // to string, so these columns must hold those types in every row.
                    s.addInt( "EmployeeID", (int)row["AgentID"] ) ;
                    s.addDateTime( "TimeIn", Core.Utils.Time.TruncateSeconds( tin ) ) ;
                    s.addDateTime( "TimeOut", Core.Utils.Time.TruncateSeconds( tout ) ) ;
                    s.addString( "Batch", "" ) ;
                    s.addString( "CreatorID", Globals.Environment.User ) ;
                    s.addString( "UpdatorID", Globals.Environment.User ) ;
                    s.addInt( "ActivityCodeID", (int)row["ActivityCodeID"] ) ;
                    s.addZNInt( "DeptID", iDeptID ) ;
                    s.addInt( "PayPeriodTimecardID", iTCID ) ;
                    s.addString( "Source", (string)row["id"] ) ;
                    s.addString( "Description", (string)row["Description"] );
                    s.addZNInt( "CustomerID", SynchObjects.Utils.NZInt( row["CustomerID"] ) );
                    s.addZNInt( "SalesRepID", SynchObjects.Utils.NZInt( row["SalesRepID"] ) );
                    // A DBNull in bodom or eodom is passed as 0. Otherwise the direct casts need
                    // doubles; an integer column throws InvalidCastException, and the whole
                    // submission rolls back.
                    s.addZNDouble( "BeginOdometer", row["bodom"] == DBNull.Value ? 0.0 : (double)row["bodom"] );
                    s.addZNDouble( "EndOdometer", row["eodom"] == DBNull.Value ? 0.0 : (double)row["eodom"] );

                    DG.DB.Connection.ExecuteStatement( s, DB.SQLStatement.StatementType.insert, false ) ;
                }
            }
        }

        /// <summary>
        /// Sets the card's status to Submitted by TimeCardID, without a transaction of its own.
        /// After this, LoadTimeCards with bOpenOnly omits the card and SubmitTimecard refuses it.
        /// </summary>
        private void MarkSubmitted( int iTCID )
        {
            DB.SQLStatement s = new DB.SQLStatement( "PRPayPeriodTimecards" ) ;
            s.addString( "Status", "Submitted" ) ;
            s.Where.Append( "TimeCardID=[@TCID]" ) ;
            s.Where.addInt( "@TCID", iTCID ) ;

            DB.Connection.ExecuteStatement( s, DB.SQLStatement.StatementType.update ) ;
        }

    }
}
