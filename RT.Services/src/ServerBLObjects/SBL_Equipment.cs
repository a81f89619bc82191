/*
 * Builds and runs equipment, serviceable-entity and model lookups against the database through the
 * DG.DB helpers, and defines the plain data holders used with them. The SQLSearcher-based methods
 * assemble a fixed SELECT with joins, register the columns the search text is matched against, add
 * fixed filters to BaseWhere, and pass getSearchQuery's output to Connection.GetResults. The Load
 * methods run a parameterised SQLString, and the Find* list methods call stored procedures through
 * Command. Each method that returns data through an out parameter sets it to null first and fills
 * it only when the Connection call reports success.
 */
using DG.DB;
using System;
using System.Collections.Generic;
using System.Data;

namespace prirorel.ServerBLObjects
{
    /// <summary>
    /// Stateless: each method creates its own query object, so calls do not depend on each other or
    /// on call order.
    /// </summary>
    public class SBL_Equipment
    {
        /// <summary>
        /// Searches active equipment for sSearchString with the caller's pattern-match type,
        /// widening the matched columns by the boolean flags; the result arrives as the DataSet in
        /// ds.
        /// </summary>
        public void Find(string sSearchString, bool bSearchCustomer, bool bSearchModelInfo, bool bSearchSerialNumber, bool bSearchHostOnly, bool bSearchLocationRemarks, out DataSet ds, DG.DB.SQLSearcher.enPatternMatchType PatternMatch)
        {
            // declare
            DG.DB.SQLSearcher sqlSearcher = new DG.DB.SQLSearcher();

            // ds stays null when GetResults reports failure, so callers must null-check rather
            // than expect an empty DataSet.
            ds = null;

            // build query
            sqlSearcher.Append(" SELECT e.EquipmentID,e.EquipmentNumber,e.SerialNumber,mk.Make,md.Model,e.Location,i.Item,i.Description [ItemDescription],cu.CustomerNumber,cu.CustomerName,cu.Phone1,cu.Phone2,e.Address + ' ' + e.City + ' ' + e.State + ' ' + e.Zip [Address],e.OfficeOpen,e.OfficeClose,e.Contact,e.ContactPhone,a.AgentNumber,a.PrefFullName,e.Remarks "
                + " FROM SCEquipments e "
                + " INNER JOIN ARCustomers cu ON cu.CustomerID = ISNULL(e.LocationID,e.CustomerID) "
                + " INNER JOIN ICItems i ON i.ItemID = e.ItemID "
                + " INNER JOIN ICModels md ON e.ModelID = md.ModelID "
                + " INNER JOIN ICMakes mk ON md.MakeID = mk.MakeID "
                + " INNER JOIN SHAgents a ON a.AgentID = e.TechnicianID ");

            // Equipment number and contact phone are matched on every call, whatever the flags
            // are.
            sqlSearcher.AddSearchColumnString("e.EquipmentNumber");
            sqlSearcher.AddSearchColumnString("e.ContactPhone");

            // if Serial Number
            if (bSearchSerialNumber)
            {
                sqlSearcher.AddSearchColumnString("e.SerialNumber");
            }

            // if Customer 
            if (bSearchCustomer)
            {
                sqlSearcher.AddSearchColumnString("cu.CustomerNumber");
                sqlSearcher.AddSearchColumnString("cu.CustomerName");
                sqlSearcher.AddSearchColumnString("cu.Phone1");
                sqlSearcher.AddSearchColumnString("cu.Phone2");
            }

            // if Model Info
            if (bSearchModelInfo)
            {
                sqlSearcher.AddSearchColumnString("i.Item");
                sqlSearcher.AddSearchColumnString("i.Description");
                sqlSearcher.AddSearchColumnString("md.Model");
                sqlSearcher.AddSearchColumnString("md.Description");
                sqlSearcher.AddSearchColumnString("mk.Make");
                sqlSearcher.AddSearchColumnString("mk.Description");
            }

            // if Location Remarks
            if (bSearchLocationRemarks)
            {
                sqlSearcher.AddSearchColumnString("e.Location");
            }

            // BaseWhere starts with the active filter, with no leading AND; the host-only clause
            // below begins with " AND", so it must be appended after this one.
            sqlSearcher.BaseWhere.Append("e.Active=1");

            // only parents
            if (bSearchHostOnly)
            {
                // Equipment with a ParentID is dropped, so only top-level rows are listed.
                sqlSearcher.BaseWhere.Append(" AND e.ParentID IS NULL");
            }

            Results results;

            // The customer columns come from ISNULL(e.LocationID,e.CustomerID), so a row shows its
            // location's customer when one is set and the owner otherwise; the INNER JOINs also
            // drop equipment that has no matching item, model, make or agent row.
            if (Connection.GetResults(sqlSearcher.getSearchQuery(sSearchString, PatternMatch), out results))
            {
                ds = results._InternalRs;
            }
        }

        /// <summary>
        /// Lists active equipment tied to the customer of call iCallID, always matched with the
        /// Contains pattern. Equipment reserved elsewhere (open change-order moves, or materials on
        /// other calls) is excluded.
        /// </summary>
        public void FindCustomersEquipment
            (string sSearchString
            , int iCallID
            , bool bExcludeThisEquipment
            , bool bExchangableEquipment
            , bool bShowAllEquipment
            , bool bSearchHostOnly
            , bool bSearchLocationRemarks
            , out DataSet ds)
        {
            // declare
            DG.DB.SQLSearcher sqlSearcher = new DG.DB.SQLSearcher();

            ds = null;

            // build query
            sqlSearcher.Append(" SELECT e.EquipmentID,e.EquipmentNumber,e.SerialNumber,mk.Make,md.Model,e.Location,i.Item,i.Description [ItemDescription],cu.CustomerNumber,cu.CustomerName,e.Address + ' ' + e.City + ' ' + e.State + ' ' + e.Zip [Address],e.OfficeOpen,e.OfficeClose,e.Contact,e.ContactPhone,a.AgentNumber,a.PrefFullName,e.Remarks "
                + " FROM SCEquipments e ");

            // Show all equipment option
            if (bShowAllEquipment)
            {
                // With this IN join, equipment can match either its location customer or its
                // owning customer. Example: LocationID 7, CustomerID 3, and the call's customer is
                // 3. The default join links only customer 7, so the row is lost at the SCCalls
                // join. This join also links customer 3, so the row is kept.
                sqlSearcher.Append(" INNER JOIN ARCustomers cu ON cu.CustomerID IN(ISNULL(e.LocationID, e.CustomerID), e.CustomerID) ");
            }
            else
            {
                // Default join: only the location customer, or the owner when LocationID is null,
                // is compared with the call's customer.
                sqlSearcher.Append(" INNER JOIN ARCustomers cu ON cu.CustomerID = ISNULL(e.LocationID, e.CustomerID) ");
            }

            // The SCCalls join must be the last text appended before the exclude option, because
            // that option's " AND ..." extends this join's ON clause.
            sqlSearcher.Append(" INNER JOIN ICItems i ON i.ItemID = e.ItemID "
                + " INNER JOIN ICModels md ON e.ModelID = md.ModelID "
                + " INNER JOIN ICMakes mk ON md.MakeID = mk.MakeID "
                + " INNER JOIN SHAgents a ON a.AgentID = e.TechnicianID "
                + " INNER JOIN SCCalls sc ON sc.CustomerID = cu.CustomerID ");

            // Equipment exclude option
            if (bExcludeThisEquipment)
            {
                // Drops the equipment already on the call. The IS NULL branch keeps every row when
                // the call has no equipment, since a comparison with NULL would otherwise reject
                // them all.
                sqlSearcher.Append(" AND (e.EquipmentID <> sc.EquipmentID OR sc.EquipmentID IS NULL)");
            }

            sqlSearcher.AddSearchColumnString("e.EquipmentNumber");
            sqlSearcher.AddSearchColumnString("e.SerialNumber");
            sqlSearcher.AddSearchColumnString("i.Item");
            sqlSearcher.AddSearchColumnString("i.Description");
            sqlSearcher.AddSearchColumnString("md.Model");
            sqlSearcher.AddSearchColumnString("md.Description");
            sqlSearcher.AddSearchColumnString("mk.Make");
            sqlSearcher.AddSearchColumnString("mk.Description");

            // if Location Remarks
            if (bSearchLocationRemarks)
            {
                sqlSearcher.AddSearchColumnString("e.Location");
            }

            // Together with the SCCalls join on cu.CustomerID, this ties the results to the one
            // call's customer.
            sqlSearcher.BaseWhere.Append("e.Active=1 AND sc.CallID = [@CallID] ");
            // Excludes equipment listed on a move detail of a change order whose status is 'Open',
            // and equipment whose item and serial number appear in report materials of any other
            // call; materials on this same call do not exclude it.
            sqlSearcher.BaseWhere.Append(" AND e.EquipmentID NOT IN (SELECT EquipmentID "
                                        + " FROM SHCOEquipmentMoveDetails details "
                                        + " INNER JOIN SHChangeOrders co ON details.ChangeOrderID = co.ChangeOrderID "
                                        + " INNER JOIN SHChangeOrderStatuses status ON co.ChangeOrderStatusID = status.ChangeOrderStatusID "
                                        + " WHERE status.ChangeOrderStatus = 'Open' "
                                        + " UNION "
                                        + " SELECT e.EquipmentID "
                                        + " FROM SCEquipments e "
                                        + " INNER JOIN SCQReportMaterials mat ON e.ItemID = mat.ItemID AND e.SerialNumber = mat.SerialNumber "
                                        + " WHERE mat.CallID <> [@CallID] ) ");

            // One parameter value serves both [@CallID] placeholders, the outer filter and the
            // subquery.
            sqlSearcher.BaseWhere.addInt("@CallID", iCallID);

            // only parents
            if (bSearchHostOnly)
            {
                sqlSearcher.BaseWhere.Append(" AND e.ParentID IS NULL");
            }

            // Exchangable equipment
            if (bExchangableEquipment)
            {
                // Exchangeable equipment must be unmetered and serialized, and its item must carry
                // equipment, inventory and service codes; FindExchangeEquipment always applies the
                // same condition.
                sqlSearcher.BaseWhere.Append(" AND e.IsMetered = 0 AND i.EquipmentCodeID IS NOT NULL AND i.InventoryCodeID IS NOT NULL AND i.ServiceCodeID IS NOT NULL AND i.Serialized = 1 ");
            }

            Results results;

            // The pattern is fixed to Contains here, unlike Find, which takes it from the caller.
            if (Connection.GetResults(sqlSearcher.getSearchQuery(sSearchString, SQLSearcher.enPatternMatchType.Contains), out results))
            {
                ds = results._InternalRs;
            }
        }

        /// <summary>
        /// Finds company-owned, active, exchange-ready equipment whose item and serial number sit
        /// in the bin of technician iAgentID and in that technician's warehouse; results come back
        /// in ds.
        /// </summary>
        public void FindExchangeEquipment(string sSearchString, bool bSearchHostOnly, bool bSearchLocationRemarks, int iAgentID, out DataSet ds)
        {
            // declare
            DG.DB.SQLSearcher sqlSearcher = new DG.DB.SQLSearcher();

            ds = null;

            // build query
            sqlSearcher.Append(" SELECT e.EquipmentID,e.EquipmentNumber,e.SerialNumber,mk.Make,md.Model,e.Location,i.Item,i.Description [ItemDescription],cu.CustomerNumber,cu.CustomerName,e.Address + ' ' + e.City + ' ' + e.State + ' ' + e.Zip [Address],e.OfficeOpen,e.OfficeClose,e.Contact,e.ContactPhone,a.AgentNumber,a.PrefFullName,e.Remarks "
            + " FROM SCEquipments e "
            + " INNER JOIN ARCustomers cu ON cu.CustomerID = ISNULL(e.LocationID, e.CustomerID) "
            + " INNER JOIN ICItems i ON i.ItemID = e.ItemID "
            + " INNER JOIN ICModels md ON e.ModelID = md.ModelID "
            + " INNER JOIN ICMakes mk ON md.MakeID = mk.MakeID "
            + " INNER JOIN SHAgents a ON a.AgentID = e.TechnicianID "
            + " INNER JOIN SCTechnicians tech ON tech.TechnicianID = " + iAgentID
            + " INNER JOIN ICInventory inv ON tech.BinID = inv.BinID AND e.ItemID = inv.ItemID AND e.SerialNumber = inv.SerialNumber "
            + " INNER JOIN ICItemWarehouses w ON i.ItemID = w.ItemID AND tech.WarehouseID = w.WarehouseID "
            + " INNER JOIN ICSerialNumbers ser ON i.ItemID = ser.ItemID AND e.SerialNumber = ser.SerialNumber "
            + " LEFT JOIN SCQReportMaterials mat ON e.ItemID = mat.ItemID AND e.SerialNumber = mat.SerialNumber ");

            // The SCTechnicians join compares with the literal iAgentID rather than a column, so
            // it picks that one technician; its BinID and WarehouseID then limit the inventory and
            // warehouse joins. The LEFT JOIN on report materials leaves mat columns NULL for
            // equipment that has none.
            sqlSearcher.AddSearchColumnString("e.EquipmentNumber");
            sqlSearcher.AddSearchColumnString("e.SerialNumber");
            sqlSearcher.AddSearchColumnString("i.Item");
            sqlSearcher.AddSearchColumnString("i.Description");
            sqlSearcher.AddSearchColumnString("md.Model");
            sqlSearcher.AddSearchColumnString("md.Description");
            sqlSearcher.AddSearchColumnString("mk.Make");
            sqlSearcher.AddSearchColumnString("mk.Description");

            // if Location Remarks
            if (bSearchLocationRemarks)
            {
                sqlSearcher.AddSearchColumnString("e.Location");
            }

            // Only equipment whose customer row is flagged CompanyCustomer is offered.
            sqlSearcher.BaseWhere.Append("e.Active=1 AND cu.CompanyCustomer = 1");
            // A row passes when its warehouse has stock left and its serial SubStatus differs from
            // 'A', or when a matched material row has MoveOrderDetail 0. Example: StandardQty 5
            // and Allocated 5 give 0, which fails the first branch, so the row stays only through
            // a material row with MoveOrderDetail 0. Without a material row, mat is NULL and only
            // the first branch can pass.
            sqlSearcher.BaseWhere.Append("AND (((w.StandardQty - w.Allocated > 0) AND ser.SubStatus <> 'A') OR mat.MoveOrderDetail = 0)");

            // only parents
            if (bSearchHostOnly)
            {
                sqlSearcher.BaseWhere.Append(" AND e.ParentID IS NULL");
            }

            // required for exchange equipment
            sqlSearcher.BaseWhere.Append(" AND e.IsMetered = 0 AND i.EquipmentCodeID IS NOT NULL AND i.InventoryCodeID IS NOT NULL AND i.ServiceCodeID IS NOT NULL AND i.Serialized = 1 ");

            Results results;

            // As in the other finders, ds is assigned only when GetResults reports success.
            if (Connection.GetResults(
               sqlSearcher.getSearchQuery(sSearchString, SQLSearcher.enPatternMatchType.Contains), out results))
            {
                ds = results._InternalRs;
            }
        }

        /// <summary>
        /// Finds active equipment belonging to customer iCustomerID or to any company customer, for
        /// change-order exchanges. It has no inventory or call restrictions, and it always uses the
        /// Contains pattern.
        /// </summary>
        public void FindCOExchangeEquipment
            (string sSearchString
            , bool bSearchHostOnly
            , bool bSearchLocationRemarks
            , int iCustomerID
            , bool bShowAllEquipment
            , out DataSet ds)
        {
            // declare
            DG.DB.SQLSearcher sqlSearcher = new DG.DB.SQLSearcher();

            ds = null;

            // build query
            sqlSearcher.Append(@"
SELECT e.EquipmentID, e.EquipmentNumber, e.SerialNumber, mk.Make, md.Model, e.Location, i.Item, i.Description [ItemDescription], cu.CustomerNumber,
    cu.CustomerName, e.Address + ' ' + e.City + ' ' + e.State + ' ' + e.Zip [Address], e.OfficeOpen, e.OfficeClose,
    e.Contact, e.ContactPhone, a.AgentNumber, a.PrefFullName, e.Remarks
FROM SCEquipments e");

            // Show all equipment option
            if (bShowAllEquipment)
            {
                // Same either-customer join as FindCustomersEquipment. A row is kept if its
                // location customer or its owning customer satisfies the customer filter below.
                sqlSearcher.Append(" INNER JOIN ARCustomers cu ON cu.CustomerID IN (ISNULL(e.LocationID, e.CustomerID), e.CustomerID) ");
            }
            else
            {
                sqlSearcher.Append(" INNER JOIN ARCustomers cu ON cu.CustomerID = ISNULL(e.LocationID, e.CustomerID) ");
            }

            sqlSearcher.Append(@"
    INNER JOIN ICItems i ON i.ItemID = e.ItemID
    INNER JOIN ICModels md ON md.ModelID = e.ModelID
    INNER JOIN ICMakes mk ON mk.MakeID = md.MakeID
    INNER JOIN SHAgents a ON a.AgentID = e.TechnicianID");
            sqlSearcher.AddSearchColumnString("e.EquipmentNumber");
            sqlSearcher.AddSearchColumnString("e.SerialNumber");
            sqlSearcher.AddSearchColumnString("i.Item");
            sqlSearcher.AddSearchColumnString("i.Description");
            sqlSearcher.AddSearchColumnString("md.Model");
            sqlSearcher.AddSearchColumnString("md.Description");
            sqlSearcher.AddSearchColumnString("mk.Make");
            sqlSearcher.AddSearchColumnString("mk.Description");

            // if Location Remarks
            if (bSearchLocationRemarks)
            {
                sqlSearcher.AddSearchColumnString("e.Location");
            }

            sqlSearcher.BaseWhere.Append("e.Active = 1");
            // iCustomerID is bound through [@CustomerID] by addInt on the next line, so the two
            // must stay together.
            sqlSearcher.BaseWhere.Append("AND (cu.CustomerID = [@CustomerID] OR cu.CompanyCustomer = 1)");
            sqlSearcher.BaseWhere.addInt("@CustomerID", iCustomerID);

            // only parents
            if (bSearchHostOnly)
            {
                sqlSearcher.BaseWhere.Append("AND e.ParentID IS NULL");
            }

            Results results;

            if (Connection.GetResults(
               sqlSearcher.getSearchQuery(sSearchString, SQLSearcher.enPatternMatchType.Contains), out results))
            {
                ds = results._InternalRs;
            }
        }

        /// <summary>
        /// Loads one equipment record by ID into an EquipmentData, or leaves equip null when the
        /// query reports failure.
        /// </summary>
        public void Load(int iEquipmentID, out EquipmentData equip)
        {
            // Callers test equip for null to tell a failed lookup from a loaded one.
            equip = null;
            SQLString sqlCmd = new SQLString();

            sqlCmd.Append(" SELECT e.EquipmentID,e.EquipmentNumber,e.SerialNumber,mk.Make,md.Model,e.Location,i.Item,i.Description,cu.CustomerNumber,cu.CustomerName,e.Address,e.City,e.State,e.Zip,e.OfficeOpen,e.OfficeClose,e.Contact,e.ContactPhone,a.AgentNumber,a.PrefFullName,e.Remarks "
                + " FROM SCEquipments e "
                + " INNER JOIN ARCustomers cu ON cu.CustomerID = ISNULL(e.LocationID,e.CustomerID) "
                + " INNER JOIN ICItems i ON i.ItemID = e.ItemID "
                + " INNER JOIN ICModels md ON e.ModelID = md.ModelID "
                + " INNER JOIN ICMakes mk ON md.MakeID = mk.MakeID "
                + " INNER JOIN SHAgents a ON a.AgentID = e.TechnicianID "
                + " WHERE e.EquipmentID = [@EquipmentID] ");

            sqlCmd.addInt("@EquipmentID", iEquipmentID);

            // CloseResults runs after the if-block, so the results are closed whether or not the
            // query succeeded.
            Results results;

            // execute sql
            if (Connection.ExecuteSQLStringWithRs(sqlCmd, out results))
            {
                // EquipmentID is taken from the argument rather than the row. OfficeOpen,
                // OfficeClose, Contact, ContactPhone, AgentNumber and Remarks are selected but not
                // copied into equip.
                equip = new EquipmentData();
                equip.EquipmentID = iEquipmentID;
                equip.CustomerName = results.FieldValueString("CustomerName");
                equip.CustomerNumber = results.FieldValueString("CustomerNumber");
                equip.Address = results.FieldValueString("Address");
                equip.City = results.FieldValueString("City");
                equip.State = results.FieldValueString("State");
                equip.Zip = results.FieldValueString("Zip");
                equip.Technician = results.FieldValueString("PrefFullName");
                equip.Make = results.FieldValueString("Make");
                equip.Model = results.FieldValueString("Model");
                equip.Item = results.FieldValueString("Item");
                // This query selects i.Description without the [ItemDescription] alias that the
                // Find queries use, so the column is read as "Description".
                equip.ItemDescription = results.FieldValueString("Description");
                equip.EquipmentNumber = results.FieldValueString("EquipmentNumber");
                equip.SerialNumber = results.FieldValueString("SerialNumber");
                // Location is the only field read with NZFieldValueString here; every other field
                // uses FieldValueString.
                equip.LocationRemarks = results.NZFieldValueString("Location");
            }

            // CloseResults
            Connection.CloseResults(results);
        }

        /// <summary>
        /// Looks up equipment by its equipment number instead of by ID. Address parts come back as
        /// separate columns, not concatenated, and ds stays null on failure.
        /// </summary>
        public void Load(string sEquipmentNumber, out DataSet ds)
        {
            ds = null;

            SQLString sqlCmd = new SQLString();

            sqlCmd.Append(" SELECT e.EquipmentID,e.EquipmentNumber,e.SerialNumber,mk.Make,md.Model,e.Location,i.Item,i.Description,cu.CustomerNumber,cu.CustomerName,e.Address,e.City,e.State,e.Zip,e.OfficeOpen,e.OfficeClose,e.Contact,e.ContactPhone,a.AgentNumber,a.PrefFullName,e.Remarks "
                + " FROM SCEquipments e "
                + " INNER JOIN ARCustomers cu ON cu.CustomerID = ISNULL(e.LocationID,e.CustomerID) "
                + " INNER JOIN ICItems i ON i.ItemID = e.ItemID "
                + " INNER JOIN ICModels md ON e.ModelID = md.ModelID "
                + " INNER JOIN ICMakes mk ON md.MakeID = mk.MakeID "
                + " INNER JOIN SHAgents a ON a.AgentID = e.TechnicianID "
                + " WHERE e.EquipmentNumber = [@EquipmentNumber] ");

            sqlCmd.addString("@EquipmentNumber", sEquipmentNumber);

            Results results;

            // execute sql
            if (Connection.ExecuteSQLStringWithRs(sqlCmd, out results))
            {
                // The DataSet is handed back as is, so any number of matching rows reaches the
                // caller.
                ds = results._InternalRs;
            }
        }

        /// <summary>
        /// Returns the equipment attached to call iCallID. The INNER JOIN on c.EquipmentID yields
        /// no rows when the call has no equipment.
        /// </summary>
        public void LoadByCallID(int iCallID, out DataSet ds)
        {
            ds = null;

            SQLString sqlCmd = new SQLString();

            sqlCmd.Append(" SELECT e.EquipmentID,e.EquipmentNumber,e.SerialNumber,mk.Make,md.Model,e.Location,i.Item,i.Description,cu.CustomerNumber,cu.CustomerName,e.Address,e.City,e.State,e.Zip,e.OfficeOpen,e.OfficeClose,e.Contact,e.ContactPhone,a.AgentNumber,a.PrefFullName,e.Remarks "
                + " FROM SCEquipments e "
                + " INNER JOIN ARCustomers cu ON cu.CustomerID = ISNULL(e.LocationID,e.CustomerID) "
                + " INNER JOIN ICItems i ON i.ItemID = e.ItemID "
                + " INNER JOIN ICModels md ON e.ModelID = md.ModelID "
                + " INNER JOIN ICMakes mk ON md.MakeID = mk.MakeID "
                + " INNER JOIN SHAgents a ON a.AgentID = e.TechnicianID "
                + " INNER JOIN SCCalls c ON e.EquipmentID = c.EquipmentID "
                + " WHERE c.CallID = [@CallID] ");

            sqlCmd.addInt("@CallID", iCallID);

            Results results;

            // execute sql
            if (Connection.ExecuteSQLStringWithRs(sqlCmd, out results))
            {
                ds = results._InternalRs;
            }
        }

        /// <summary>
        /// Runs RT_FindServiceableEntity with paging (count, skip) and filter flags, and maps each
        /// returned row to a ServiceableEntity.
        /// </summary>
        public List<ServiceableEntity> FindServiceableEntity(string query, int count, int skip
                    , int? customerid, int? locationID, bool IncludeEquipment
                    , bool OnlyHostEquipment, bool OnlyLocationEquipment, bool IncludeServiceableItems
                    , bool OnlyContractItems)
        {
            List<ServiceableEntity> ServiceableEntityList = new List<ServiceableEntity>();

            // A null, empty or whitespace query returns an empty list without touching the
            // database.
            if (!string.IsNullOrWhiteSpace(query))
            {
                // declare
                Command cmd = new Command();
                cmd.SetProcedure("RT_FindServiceableEntity");
                cmd.AddString("@Query", query);
                cmd.AddInt("@Count", count);
                cmd.AddInt("@Skip", skip);
                // A null customer or location ID is turned into 0 before AddZNInt. Example:
                // customerid null gives 0, and customerid 42 stays 42.
                cmd.AddZNInt("@CustomerID", customerid ?? 0);
                cmd.AddZNInt("@LocationID", locationID ?? 0);
                cmd.AddBool("@IncludeEquipment", IncludeEquipment);
                cmd.AddBool("@OnlyHostEquipment", OnlyHostEquipment);
                cmd.AddBool("@OnlyLocationEquipment", OnlyLocationEquipment);
                cmd.AddBool("@IncludeServiceableItems", IncludeServiceableItems);
                cmd.AddBool("@OnlyContractItems", OnlyContractItems);

                Results results;

                // The loop reads every returned row, converting nullable ID and date columns to
                // null via FieldValueIsNull and reading most text columns with NZFieldValueString.
                if (Connection.ExecuteCommandWithRs(cmd, out results))
                {
                    // MoveNext at the bottom of the body advances the reader; without it,
                    // HasMoreRecords would keep seeing the same row.
                    while (results.HasMoreRecords())
                    {
                        ServiceableEntity Serviceable = new ServiceableEntity();
                        Serviceable.ResultType = results.FieldValueString("MatchType");
                        // EquipmentID may be null, which lets a row that is not a piece of
                        // equipment (ResultType taken from MatchType) carry just the item fields.
                        Serviceable.EquipmentID = results.FieldValueIsNull("EquipmentID") ? (int?)null : results.FieldValueInt("EquipmentID");
                        Serviceable.EquipmentNumber = results.NZFieldValueString("EquipmentNumber");
                        Serviceable.SerialNumber = results.NZFieldValueString("SerialNumber");
                        Serviceable.InstallDate = results.FieldValueIsNull("InstallDate") ? (DateTime?)null : results.FieldValueDateTime("InstallDate");
                        Serviceable.WarrantyDate = results.FieldValueIsNull("WarrantyDate") ? (DateTime?)null : results.FieldValueDateTime("WarrantyDate");
                        Serviceable.IPAddress = results.NZFieldValueString("IPAddress");
                        Serviceable.MACAddress = results.NZFieldValueString("MACAddress");
                        Serviceable.LocationRemarks = results.NZFieldValueString("LocationRemarks");
                        Serviceable.EquipmentContact = results.NZFieldValueString("EquipmentContact");
                        Serviceable.EquipmentContactPhone = results.NZFieldValueString("EquipmentContactPhone");
                        Serviceable.ItemID = results.FieldValueInt("ItemID");
                        Serviceable.Item = results.FieldValueString("Item");
                        Serviceable.Description = results.FieldValueString("Description");
                        Serviceable.ModelID = results.NZFieldValueInt("ModelID");
                        Serviceable.ModelNumber = results.NZFieldValueString("ModelNumber");
                        Serviceable.Make = results.NZFieldValueString("Make");
                        Serviceable.Number = results.FieldValueString("Number");
                        Serviceable.PrimaryNote = results.FieldValueString("PrimaryNote");
                        Serviceable.LocationID = results.FieldValueIsNull("LocationID") ? (int?)null : results.FieldValueInt("LocationID");
                        Serviceable.LocationNumber = results.NZFieldValueString("LocationNumber");
                        Serviceable.LocationName = results.NZFieldValueString("LocationName");
                        Serviceable.Address = results.NZFieldValueString("Address");
                        Serviceable.City = results.NZFieldValueString("City");
                        Serviceable.State = results.NZFieldValueString("State");
                        Serviceable.Zip = results.NZFieldValueString("Zip");
                        Serviceable.Country = results.NZFieldValueString("Country");
                        Serviceable.Phone1 = results.NZFieldValueString("Phone1");
                        Serviceable.Email = results.NZFieldValueString("Email");

                        ServiceableEntityList.Add(Serviceable);
                        results.MoveNext();
                    }
                }

                // CloseResults
                Connection.CloseResults(results);
            }

            // The list is never null: it is empty when the query is blank or the procedure returns
            // no rows.
            return ServiceableEntityList;
        }

        /// <summary>
        /// Pages through RT_FindModels results (count rows after skip) and returns them as Model
        /// objects tagged with their MatchType.
        /// </summary>
        public List<Model> FindModels(string query, int count, int skip)
        {
            List<Model> ModelList = new List<Model>();

            // Blank input returns an empty list without a database call, the same as
            // FindServiceableEntity.
            if (!string.IsNullOrWhiteSpace(query))
            {
                // declare
                Command cmd = new Command();
                cmd.SetProcedure("RT_FindModels");
                cmd.AddString("@Query", query);
                cmd.AddInt("@Count", count);
                cmd.AddInt("@Skip", skip);

                Results results;

                if (Connection.ExecuteCommandWithRs(cmd, out results))
                {
                    // The rows are mapped in the order the procedure returns them; each iteration
                    // adds one Model and then advances.
                    while (results.HasMoreRecords())
                    {
                        Model ModelItem = new Model();

                        ModelItem.ResultType = results.FieldValueString("MatchType");
                        ModelItem.ModelID = results.FieldValueInt("ModelID");
                        ModelItem.ModelNumber = results.FieldValueString("ModelNumber");
                        ModelItem.ModelDescription = results.FieldValueString("Description");
                        ModelItem.Make = results.FieldValueString("Make");

                        ModelList.Add(ModelItem);
                        results.MoveNext();
                    }
                }

                // CloseResults
                Connection.CloseResults(results);
            }

            return ModelList;
        }
    }

    /// <summary>
    /// Fields describing a material requested for a call: the item, quantity, date needed, delivery
    /// method and notes.
    /// </summary>
    public class CallMaterialInfo
    {
        public int ItemID;
        public string Item;
        public bool Serialized;
        public string Description;
        public string Notes;
        public int Quantity;
        public DateTime DateNeeded;
        public int DeliveryMethodID;
    }

    /// <summary>
    /// Item details with availability, unit of measure, price and item type.
    /// </summary>
    public class ItemInfo
    {
        public int ItemID;
        public string Item;
        public bool Serialized;
        public string Description;
        public int Available;
        public string UM;
        public prirorel.RemoteTechObj.CurrencyAmount Price;
        public RemoteTechObj.ItemType Type;
        public bool IsReturnable;
        public string Category;
        public string PrefMfgNumber;

        /// <summary>
        /// Gives the name of the Type enum value as a string.
        /// </summary>
        public string TypeString
        {
            get
            {
                return Type.ToString();
            }
        }
    }

    /// <summary>
    /// One inventory holding of an item: its warehouse and bin, IDs and names, quantity, available
    /// amount, serial number and item type.
    /// </summary>
    public class InventoryInfo
    {
        public string SerialNumber;
        public string Warehouse;
        public int WarehouseID;
        public string Bin;
        public int BinID;
        public int Quantity;
        public int Available;
        public prirorel.RemoteTechObj.ItemType Type;
    }

    /// <summary>
    /// Base type for stock results. Callers tell the two forms apart by the concrete subtype: a
    /// quantity or a list of serial numbers.
    /// </summary>
    abstract public class StockInfo
    {
    }

    /// <summary>
    /// Stock of a non-serialized item, given as a quantity that starts at 0.
    /// </summary>
    public class StandardStockInfo : StockInfo
    {
        public StandardStockInfo()
        {
            WarehouseQuantity = 0;
        }

        public double WarehouseQuantity { get; set; }
    }

    /// <summary>
    /// Stock of a serialized item, given as its serial numbers. The constructor creates an empty
    /// list, so a new instance never has a null SerialNumbers.
    /// </summary>
    public class SerializedStockInfo : StockInfo
    {
        public SerializedStockInfo()
        {
            SerialNumbers = new List<string>();
        }

        public List<string> SerialNumbers { get; set; }
    }

    /// <summary>
    /// Transfer-order line: the item, the source technician, the quantity and an optional serial
    /// number.
    /// </summary>
    public class TOInfo
    {
        public int TOID;
        public int ItemID;
        public int SourceTechnicianID;
        public double Quantity;
        public string SerialNumber;
    }

    /// <summary>
    /// A transfer between two bins. Both bin IDs start as DG.DB.Utils.Basic.IDNull, and Items
    /// starts as an empty list, ready for Add.
    /// </summary>
    public class TransferInfo
    {
        public int SourceBinID = DG.DB.Utils.Basic.IDNull;
        public int DestinationBinID = DG.DB.Utils.Basic.IDNull;
        public List<TransferItem> Items = new List<TransferItem>();
    }

    /// <summary>
    /// One line of a transfer. The strings default to "" and TransferSourceID to IDNull, so unset
    /// fields are never null.
    /// </summary>
    public class TransferItem
    {
        public bool Serialized;
        public int Quantity;
        public int TransferSourceID = DG.DB.Utils.Basic.IDNull;
        public string Item = "";
        public string Description = "";
        public string Category = "";
        public string SerialNumber = "";
    }

    /// <summary>
    /// A warehouse and bin pair. IDs default to IDNull and names to "", marking a bin that has not
    /// been chosen yet.
    /// </summary>
    public class BinInfo
    {
        public int WarehouseID = DG.DB.Utils.Basic.IDNull;
        public string Warehouse = "";
        public int BinID = DG.DB.Utils.Basic.IDNull;
        public string Bin = "";
    }
}
