/*
 * Looks up customers in the ARCustomers table in four ways and returns the rows as plain data
 * objects. Find calls a stored procedure and maps each row into a CustomerLocation. Find_org
 * builds its own search and hands back the raw DataSet. LoadList returns the active customers as
 * Customer rows, and GetDetailsFromID fetches one customer's name and address. Each database
 * method builds a command or SQL string, runs it, reads rows only when the run reports success,
 * and then closes the results.
 */
using System.Collections.Generic;
using System.Data;

namespace prirorel.ServerBLObjects
{
    /// <summary>
    /// Minimal customer row used by LoadList.
    /// </summary>
    public class Customer
    {
        public int CustomerID;
        public string CustomerNumber;
        public string CustomerName;
        public bool Active;
    }

    /// <summary>
    /// GetDetailsFromID fills this class. Name takes the CustomerName column, and the address stays
    /// split into its separate parts rather than one combined string.
    /// </summary>
    public class CustomerDetails
    {
        public string Name;
        public string Address;
        public string City;
        public string State;
        public string Zip;
    }

    /// <summary>
    /// One search hit; ResultType holds the MatchType column the procedure reports.
    /// </summary>
    public class CustomerLocation
    {
        public string ResultType;

        public int CustomerID;
        public string CustomerNumber;
        public string CustomerName;
        public bool Active;
        /// <summary>
        /// Holds the Address column alone, with City, State and Zip in their own fields. Find_org
        /// instead joins all four into a single Address column.
        /// </summary>
        public string Address;
        public string City;
        public string State;
        public string Zip;
        public string Country;
        public string Phone1;
        public string Phone2;
        public string Email;
        public string Website;
        public bool Prospect;
        public bool Hold;
        public string OnHoldCode;
        public string Term;
        public string Territory;
        public string AgentNumber;
        public string PrefFullName;
        public string Remarks;
    }

    /// <summary>
    /// Has no fields, so no data carries from one call to the next. GetDetailsFromID is static,
    /// while the other methods need an instance.
    /// </summary>
    public class SBL_Customer
    {
        /// <summary>
        /// Returns one page of matches: count rows after skipping skip. A blank or whitespace
        /// search returns an empty list without touching the database.
        /// </summary>
        public List<CustomerLocation> Find(string sSearchString, int? customerid, int count, int skip)
        {
            // Starts empty, so a blank search, a failed call and a query with no hits all yield an
            // empty list rather than null.
            var retVal = new List<CustomerLocation>();

            if (string.IsNullOrWhiteSpace(sSearchString))
                return retVal;

            DG.DB.Command cmd = new DG.DB.Command();
            cmd.SetProcedure("RT_FindCustomer");
            cmd.AddString("@Query",sSearchString);
            // A null customer ID is sent as 0, which AddZNInt is given for the no-customer case.
            cmd.AddZNInt("@CustomerID", customerid.HasValue ? customerid.Value : 0);
            // Count and skip pass straight to the procedure for paging: count 20 with skip 40 asks
            // for rows 41 to 60, the third page of 20.
            cmd.AddInt("@Count", count);
            cmd.AddInt("@Skip", skip);

            DG.DB.Results results;            
            if (DG.DB.Connection.ExecuteCommandWithRs(cmd, out results))
            {
                while (results.HasMoreRecords())
                {
                    var location = new CustomerLocation();
                    location.ResultType = results.FieldValueString("MatchType");
                    location.CustomerID = results.FieldValueInt("CustomerID");
                    location.CustomerNumber = results.FieldValueString("CustomerNumber");
                    location.CustomerName = results.FieldValueString("CustomerName");
                    location.Active = results.FieldValueBool("Active");
                    location.Address = results.FieldValueString("Address");
                    location.City = results.FieldValueString("City");
                    location.State = results.FieldValueString("State");
                    location.Zip = results.FieldValueString("Zip");
                    location.Country = results.FieldValueString("Country");
                    location.Phone1 = results.FieldValueString("Phone1");
                    location.Phone2 = results.FieldValueString("Phone2");
                    location.Email = results.FieldValueString("Email");
                    location.Website = results.FieldValueString("Website");
                    location.Prospect = results.FieldValueBool("Prospect");
                    location.Hold = results.FieldValueBool("Hold");
                    // These columns come from optional lookups and are read with the NZ reader so
                    // empty values are accepted.
                    location.OnHoldCode = results.NZFieldValueString("OnHoldCode");
                    location.Term = results.NZFieldValueString("Term");
                    location.Territory = results.NZFieldValueString("Territory");
                    location.AgentNumber = results.NZFieldValueString("AgentNumber");
                    location.PrefFullName = results.NZFieldValueString("PrefFullName");
                    location.Remarks = results.FieldValueString("Remarks");

                    retVal.Add(location);
                    // The loop ends only once HasMoreRecords turns false, so this advance is what
                    // moves it on to the next row.
                    results.MoveNext();
                }
            }

            // Placed after the if, so the results are closed on success and failure alike.
            DG.DB.Connection.CloseResults(results);

            return retVal;
        }

        /// <summary>
        /// Builds a search over active customers; address and territory columns are searched only
        /// when their flags are set.
        /// </summary>
        public void Find_org(string sSearchString, bool bSearchCustomerAddress, bool bSearchTerritory, int iCustomerID, out DataSet ds, DG.DB.SQLSearcher.enPatternMatchType PatternMatch)
        {
            // Cleared first so the out parameter stays null when the query fails, and callers must
            // check for null before using it.
            ds = null;
            DG.DB.SQLSearcher sbSQL = new DG.DB.SQLSearcher();
            // Address, City, State and Zip are joined with spaces into one Address column. The
            // INNER JOIN on SHTerms drops any customer whose TermID has no matching term, while
            // the LEFT JOINs keep customers whose hold code, territory or agent is missing.
            sbSQL.Append(" SELECT cu.CustomerID,cu.CustomerNumber,cu.CustomerName,cu.Address + ' ' + cu.City + ' ' + cu.State + ' ' + cu.Zip [Address],cu.Phone1,cu.Phone2,cu.Email,cu.Website,cu.Prospect,cu.Hold," +
                         " cu.Remarks,h.OnHoldCode,t.Term,tr.Territory,a.AgentNumber,a.PrefFullName " +
                         " FROM ARCustomers cu " +
                         " LEFT JOIN SHOnHoldCodes h ON h.OnHoldCodeID = cu.OnHoldCodeID " +
                         " INNER JOIN SHTerms t ON t.TermID = cu.TermID " +
                         " LEFT JOIN SCTerritories tr ON tr.TerritoryID = cu.TerritoryID " +
                         " LEFT JOIN SHAgents a ON a.AgentID = cu.TechnicianID ");

            // These four columns are always searched. With both flags set, five more are added,
            // for nine in all.
            sbSQL.AddSearchColumnString("cu.CustomerNumber");
            sbSQL.AddSearchColumnString("cu.CustomerName");
            sbSQL.AddSearchColumnString("cu.Phone1");
            sbSQL.AddSearchColumnString("cu.Phone2");

            if (bSearchCustomerAddress)
            {
                sbSQL.AddSearchColumnString("cu.Address");
                sbSQL.AddSearchColumnString("cu.City");
                sbSQL.AddSearchColumnString("cu.State");
                sbSQL.AddSearchColumnString("cu.Zip");
            }

            if (bSearchTerritory)
            {
                sbSQL.AddSearchColumnString("tr.Territory");
            }

            // Must be appended before the customer filter, because that clause starts with AND and
            // needs this condition in front of it.
            sbSQL.BaseWhere.Append("cu.Active=1");

            if (iCustomerID > 0)
            {
                // Restricts results to the customer, its locations, or company customers; only
                // applied for positive IDs.
                sbSQL.BaseWhere.Append("AND (cu.CustomerID = [@CustomerID] OR cu.LocationID = [@CustomerID] OR cu.CompanyCustomer = 1)");
                sbSQL.BaseWhere.addInt("@CustomerID", iCustomerID);
            }

            DG.DB.Results results;
            // The search text and PatternMatch are applied only here, after the columns and
            // BaseWhere are complete. On success, the internal DataSet of the results becomes ds.
            if (DG.DB.Connection.GetResults( sbSQL.getSearchQuery( sSearchString, PatternMatch ), out results ) )
            {
                ds = results._InternalRs;
            }
        }

        public void LoadList(out List<Customer> CustomerList)
        {
            DG.DB.SQLString strSQL = new DG.DB.SQLString();

            // Stays null when the query fails, so callers can tell a failure from an empty list.
            CustomerList = null;
            
            // There is no ORDER BY, so rows come back in whatever order the database returns them.
            // Every row has Active true because of the filter.
            strSQL.Append(" SELECT " +
                          "  cu.CustomerID," +
                          "  cu.CustomerNumber," +
                          "  cu.CustomerName," +
                          "  cu.Active " +
                          "  FROM ARCustomers cu " +
                          "  WHERE cu.Active=[@Active] ");
            strSQL.addBool("@Active", true);

            DG.DB.Results results;
            if (DG.DB.Connection.ExecuteSQLStringWithRs(strSQL, out results))
            {
                CustomerList = new List<Customer>();

                while (results.HasMoreRecords())
                {
                    Customer cust = new Customer();

                    cust.CustomerID = results.FieldValueInt("CustomerID");
                    cust.CustomerName = results.FieldValueString("CustomerName");
                    cust.CustomerNumber = results.FieldValueString("CustomerNumber");
                    cust.Active = results.FieldValueBool("Active");

                    CustomerList.Add(cust);
                    results.MoveNext();
                }
            }

            // Runs whether or not the query succeeded, as in Find.
            DG.DB.Connection.CloseResults(results);
        }

        /// <summary>
        /// Returns null for a non-positive ID or when the query fails.
        /// </summary>
        public static CustomerDetails GetDetailsFromID( int iCustomerID )
        {
            DG.DB.SQLString sbSQL = new DG.DB.SQLString();
            DG.DB.Results rslt;
            CustomerDetails cust = null;

            // For an ID of 0 or less the query is skipped entirely, so no results are opened or
            // closed and null is returned.
            if ( iCustomerID > 0 )
            {
                sbSQL.Append( "SELECT cu.CustomerName, cu.Address, cu.City, cu.State, cu.Zip " );
                sbSQL.Append( " FROM ARCustomers cu " );
                sbSQL.Append( " WHERE cu.CustomerID = [@CustomerID] " );
                sbSQL.addInt( "@CustomerID", iCustomerID );

                if ( DG.DB.Connection.ExecuteSQLStringWithRs( sbSQL, out rslt ) )
                {
                    // Reads only the row the results start on. There is no record loop, unlike in
                    // Find and LoadList.
                    cust = new CustomerDetails();

                    cust.Name = rslt.FieldValueString( "CustomerName" );
                    cust.Address = rslt.FieldValueString( "Address" );
                    cust.City = rslt.FieldValueString( "City" );
                    cust.State = rslt.FieldValueString( "State" );
                    cust.Zip = rslt.FieldValueString( "Zip" );
                }

                // Closed inside the guard, because rslt is assigned only when the query runs.
                DG.DB.Connection.CloseResults( rslt );
            }

            return cust;
        }
    }
}
