USE rt_demo;
-- The procedures of a service call as the technician sees it: its header, meters, labor,
-- materials, holds and attachments (SBL_Call.LoadCallDetails), its check-out and check-in
-- (SBL_Call.IsEditable, CallsController.CheckIn), the history of earlier calls, the time-card
-- entries of a day and the working hours of a day. Parameters are named as the callers name
-- them, without the '@'; a NULL parameter means "use the default". Columns are always qualified,
-- since a parameter hides a column of the same name.

DELIMITER //

-- The call's header (one row; none for an unknown call), its technician (one row) and its
-- assisting technicians (0..n rows), each technician with the state of the dispatch on this call.
-- Amounts are the open report's in the home currency (the foreign columns NULL); the call's
-- currency is the home currency.
CREATE PROCEDURE RT_SCLoadCallHeader(
    IN CallID INT,
    IN UserLanguage VARCHAR(10))
BEGIN
    SELECT c.AddressStreet AS Address,
        c.ContractID,
        COALESCE(k.ContractNumber, cc.ContractCode) AS ContractNumber,
        b.BillCode,
        c.Date,
        c.CallerContactID AS CallerID,
        COALESCE(c.Caller, '') AS Caller,
        CAST(NULL AS CHAR) AS CallerEmail,
        CAST(NULL AS CHAR) AS CallerPhone,
        CAST(NULL AS INT) AS SalesRepID,
        CAST(NULL AS CHAR) AS SalesRep,
        CAST(NULL AS CHAR) AS SalesRepEmail,
        CAST(NULL AS CHAR) AS SalesRepPhone,
        c.CallNumber,
        ct.CallType,
        c.CallTypeID,
        COALESCE(c.EstDuration, 0) AS EstDuration,
        CAST(NULL AS INT) AS CancelCodeID,
        CAST(NULL AS CHAR) AS CancelDescription,
        c.AddressCity AS City,
        COALESCE(q.CloseDate, c.CloseDate) AS CloseDate,
        c.EquipmentID,
        e.EquipmentNumber,
        COALESCE(c.ItemID, e.ItemID) AS ItemID,
        i.Item,
        COALESCE(i.Description, c.EquipDescription) AS EquipmentItemDescription,
        e.SerialNumber,
        mk.MakeID,
        mk.Make,
        md.ModelID,
        md.Model,
        c.AutoGenerateEquipOnInvoice,
        c.CustomerID,
        cu.CustomerName,
        cu.CustomerNumber,
        c.LocationID,
        lo.CustomerName AS LocationName,
        lo.CustomerNumber AS LocationNumber,
        c.Description,
        e.Contact AS EquipmentContact,
        e.ContactPhone AS EquipmentContactPhone,
        CAST(NULL AS CHAR) AS EquipmentContactFax,
        e.Location AS EquipmentLocation,
        e.Remarks AS EquipmentItemPrimaryNote,
        q.IncompleteCodeID,
        e.InstallDate,
        q.IncompleteDescription,
        q.MiscDescription,
        c.Notes,
        c.AddressZip AS Zip,
        lo.Phone1,
        lo.Email,
        q.PreventativeMaintenance,
        q.UseStandardAdjustment,
        p.Priority AS PriorityCode,
        c.PriorityID AS PriorityCodeID,
        p.Rank,
        c.AddressState AS State,
        c.Status,
        a.PrefFullName AS TechnicianName,
        a.AgentNumber AS TechnicianNumber,
        c.TechnicianID,
        cu.TermID AS TermCodeID,
        t.Term AS TermCode,
        tr.Territory AS TerritoryCode,
        e.WarrantyDate,
        e.IPAddress,
        e.MACAddress,
        c.WorkOrderID,
        w.WorkOrderNumber,
        c.EstStartDate,
        c.CustomerPO AS PONumber,
        c.ReqDate,
        q.DelayCodeID,
        c.CallOrder,
        CAST(NULL AS INT) AS PMUseDate,
        CAST(NULL AS DATETIME) AS PMDateLastPerformed,
        CAST(NULL AS INT) AS PMDateInterval,
        CAST(NULL AS DATETIME) AS PMDateDue,
        CAST(NULL AS INT) AS PMUseMeter,
        CAST(NULL AS DOUBLE) AS PMMeterLastPerformed,
        CAST(NULL AS DOUBLE) AS PMMeterInterval,
        CAST(NULL AS DOUBLE) AS PMMeterDue,
        cur.CurrencyID,
        cur.CurrencySymbol AS Symbol,
        cur.Currency,
        cur.ExchangeRate,
        cur.MinorUnits,
        CAST(NULL AS DOUBLE) AS TravelAmount,
        COALESCE(q.TravelAmount, 0) AS TravelAmountHome,
        CAST(NULL AS DOUBLE) AS LaborAmount,
        COALESCE(q.LaborAmount, 0) AS LaborAmountHome,
        CAST(NULL AS DOUBLE) AS MaterialAmount,
        COALESCE(q.MaterialAmount, 0) AS MaterialAmountHome,
        CAST(NULL AS DOUBLE) AS MiscAmount,
        COALESCE(q.MiscAmount, 0) AS MiscAmountHome,
        CAST(NULL AS DOUBLE) AS SubTotal,
        COALESCE(q.TravelAmount, 0) + COALESCE(q.LaborAmount, 0) + COALESCE(q.MaterialAmount, 0)
            + COALESCE(q.MiscAmount, 0) AS SubTotalHome,
        CAST(NULL AS DOUBLE) AS Tax,
        COALESCE(q.Tax, 0) AS TaxHome,
        q.Tax IS NOT NULL AS TaxKnown,
        c.OnHoldCodeID AS HoldCodeID,
        h.Description AS HoldCodeDescription
    FROM SCCalls c
        INNER JOIN SCWorkOrders w ON w.WorkOrderID = c.WorkOrderID
        INNER JOIN ARCustomers cu ON cu.CustomerID = c.CustomerID
        INNER JOIN ARCustomers lo ON lo.CustomerID = c.LocationID
        INNER JOIN SCCallTypes ct ON ct.CallTypeID = c.CallTypeID
        INNER JOIN SHCurrencies cur ON cur.CurrencyID = 1
        LEFT JOIN SCQReports q ON q.CallID = c.CallID
        LEFT JOIN SCEquipments e ON e.EquipmentID = c.EquipmentID
        LEFT JOIN ICItems i ON i.ItemID = COALESCE(c.ItemID, e.ItemID)
        LEFT JOIN ICModels md ON md.ModelID = COALESCE(e.ModelID, i.ModelID)
        LEFT JOIN ICMakes mk ON mk.MakeID = md.MakeID
        LEFT JOIN SCContracts k ON k.ContractID = c.ContractID
        LEFT JOIN SCContractCodes cc ON cc.ContractCodeID = k.ContractCodeID
        LEFT JOIN SCBillCodes b ON b.BillCodeID = COALESCE(q.BillCodeID, c.BillCodeID)
        LEFT JOIN SCPriorities p ON p.PriorityID = c.PriorityID
        LEFT JOIN SHAgents a ON a.AgentID = c.TechnicianID
        LEFT JOIN SHTerms t ON t.TermID = cu.TermID
        LEFT JOIN SCTerritories tr ON tr.TerritoryID = COALESCE(lo.TerritoryID, cu.TerritoryID)
        LEFT JOIN SHOnHoldCodes h ON h.OnHoldCodeID = c.OnHoldCodeID
    WHERE c.CallID = CallID;

    SELECT a.AgentID AS ID,
        a.AgentNumber AS Number,
        a.PrefFullName AS Name,
        COALESCE(a.WorkPhone, '') AS Phone,
        d.DispatchID IS NOT NULL AS Dispatched,
        d.CallID,
        l.ReportLaborID AS LaborID,
        dc.CallNumber,
        COALESCE(l.ArrivalDate IS NOT NULL, 0) AS Arrived,
        COALESCE(l.DepartureDate IS NOT NULL, 0) AS Departed
    FROM SCCalls c
        INNER JOIN SHAgents a ON a.AgentID = c.TechnicianID
        LEFT JOIN SCDispatches d ON d.TechnicianID = a.AgentID AND d.CallID = c.CallID
        LEFT JOIN SCCalls dc ON dc.CallID = d.CallID
        LEFT JOIN SCQReportLabors l ON l.DispatchID = d.DispatchID
    WHERE c.CallID = CallID;

    SELECT a.AgentID AS ID,
        a.AgentNumber AS Number,
        a.PrefFullName AS Name,
        COALESCE(a.WorkPhone, '') AS Phone,
        d.DispatchID IS NOT NULL AS Dispatched,
        d.CallID,
        l.ReportLaborID AS LaborID,
        dc.CallNumber,
        COALESCE(l.ArrivalDate IS NOT NULL, 0) AS Arrived,
        COALESCE(l.DepartureDate IS NOT NULL, 0) AS Departed
    FROM SCCallTechnicians t
        INNER JOIN SHAgents a ON a.AgentID = t.TechnicianID
        LEFT JOIN SCDispatches d ON d.TechnicianID = a.AgentID AND d.CallID = t.CallID
        LEFT JOIN SCCalls dc ON dc.CallID = d.CallID
        LEFT JOIN SCQReportLabors l ON l.DispatchID = d.DispatchID
    WHERE t.CallID = CallID AND t.Assist = 1
    ORDER BY a.PrefFullName;
END //

-- The meters of the call's equipment: this call's reading (MeterReading NULL when the call has
-- none), the last valid earlier reading and the average monthly volume over the last 3, 6 and
-- 12 months and since installation (difference of the first and last actual readings of the
-- period divided by its months; 0 with fewer than two readings).
CREATE PROCEDURE RT_SCLoadCallMeters(
    IN CallID INT)
BEGIN
    SELECT m.MeterID,
        m.Description AS MeterDescription,
        mt.MeterType,
        r.Display AS MeterReading,
        COALESCE(q.MeterReadingDate, NOW()) AS MeterReadingDate,
        m.RequireReading,
        m.RequireMeterOnServiceCalls,
        r.Credits AS MeterCredits,
        r.Remarks AS MeterRemarks,
        lr.Actual AS LastMeterActual,
        lr.Display AS LastMeterDisplay,
        lr.ReadingDate AS LastMeterDate,
        lr.Source AS LastMeterSource,
        m.MeterDigits,
        m.SequentialMeter,
        COALESCE((SELECT (MAX(x.Actual) - MIN(x.Actual)) / 3 FROM MTMeterReadings x
                  WHERE x.MeterID = m.MeterID AND x.IsValid = 1
                    AND x.ReadingDate >= DATE_SUB(NOW(), INTERVAL 3 MONTH)), 0) AS MonthlyAvg3Mo,
        COALESCE((SELECT (MAX(x.Actual) - MIN(x.Actual)) / 6 FROM MTMeterReadings x
                  WHERE x.MeterID = m.MeterID AND x.IsValid = 1
                    AND x.ReadingDate >= DATE_SUB(NOW(), INTERVAL 6 MONTH)), 0) AS MonthlyAvg6Mo,
        COALESCE((SELECT (MAX(x.Actual) - MIN(x.Actual)) / 12 FROM MTMeterReadings x
                  WHERE x.MeterID = m.MeterID AND x.IsValid = 1
                    AND x.ReadingDate >= DATE_SUB(NOW(), INTERVAL 12 MONTH)), 0) AS MonthlyAvg12Mo,
        COALESCE((SELECT (MAX(x.Actual) - MIN(x.Actual))
                      / GREATEST(TIMESTAMPDIFF(MONTH, COALESCE(e.InstallDate, MIN(x.ReadingDate)), NOW()), 1)
                  FROM MTMeterReadings x
                  WHERE x.MeterID = m.MeterID AND x.IsValid = 1), 0) AS MonthlyAvgInstall,
        FALSE AS DoPMByClicks,
        CAST(NULL AS DOUBLE) AS LastPMClicks,
        CAST(NULL AS DOUBLE) AS PMIntervalClicks,
        CAST(NULL AS DOUBLE) AS PMDueClicks
    FROM SCCalls c
        INNER JOIN SCEquipments e ON e.EquipmentID = c.EquipmentID
        INNER JOIN MTMeters m ON m.EquipmentID = e.EquipmentID
        INNER JOIN MTMeterTypes mt ON mt.MeterTypeID = m.MeterTypeID
        LEFT JOIN SCQReports q ON q.CallID = c.CallID
        LEFT JOIN SCQReportMeterReadings r ON r.CallID = c.CallID AND r.MeterID = m.MeterID
        LEFT JOIN MTMeterReadings lr ON lr.MeterReadingID =
            (SELECT y.MeterReadingID FROM MTMeterReadings y
             WHERE y.MeterID = m.MeterID AND y.IsValid = 1
             ORDER BY y.ReadingDate DESC, y.MeterReadingID DESC LIMIT 1)
    WHERE c.CallID = CallID
    ORDER BY m.MeterID;
END //

-- The labor rows of the call (SuperID = ReportLaborID, the key of the interruptions; LaborType
-- 0 the call's technician, 1 an assistant; DispatchHistoryID the dispatch that made the row;
-- the amount of its regular and overtime hours in the home currency) and the interruptions of
-- those rows.
CREATE PROCEDURE RT_LoadCallLabors(
    IN vi_CallID INT)
BEGIN
    SELECT l.ReportLaborID AS SuperID,
        l.ReportLaborID,
        l.DispatchDate AS Dispatch,
        l.ArrivalDate AS Arrival,
        l.DepartureDate AS Departure,
        l.BeginOdometer AS OdometerStart,
        l.EndOdometer AS OdometerEnd,
        COALESCE(l.TravelHours, 0) AS TravelHours,
        l.TechnicianID,
        a.PrefFullName AS TechnicianName,
        CAST(l.Assist AS INT) AS LaborType,
        l.ActivityCodeID,
        l.Remarks,
        l.Notes,
        l.DispatchID AS DispatchHistoryID,
        l.LaborHours AS StandardHours,
        l.OvertimeHours,
        CAST(NULL AS DOUBLE) AS Amount,
        l.Amount AS AmountHome
    FROM SCQReportLabors l
        LEFT JOIN SHAgents a ON a.AgentID = l.TechnicianID
    WHERE l.CallID = vi_CallID
    ORDER BY l.ReportLaborID;

    SELECT i.ReportLaborID,
        i.Hours,
        i.InterruptCodeID,
        ic.InterruptCode,
        COALESCE(i.Description, ic.Description) AS Description,
        i.DetailID,
        i.LastUpdate
    FROM SCQReportInterrupts i
        INNER JOIN SCQReportLabors l ON l.ReportLaborID = i.ReportLaborID
        LEFT JOIN SCInterruptCodes ic ON ic.InterruptCodeID = i.InterruptCodeID
    WHERE l.CallID = vi_CallID
    ORDER BY i.ReportLaborID, i.DetailID;
END //

-- The material lines of the call, one row per bin of a line (a line without bins once, with
-- CallMaterialBinID NULL), with the item, bin and warehouse, whether a purchase or transfer order
-- is linked to the bin row, the item type (1 inventory, 2 expense, 3 non-inventory) and the
-- call's currency (the home currency).
CREATE PROCEDURE RT_LoadCallMaterials(
    IN UserLanguage VARCHAR(10),
    IN vi_CallID INT)
BEGIN
    SELECT cur.CurrencyID,
        cur.CurrencySymbol AS Symbol,
        cur.Currency,
        cur.ExchangeRate,
        cur.MinorUnits,
        COALESCE(mb.Quantity, m.Quantity) AS Quantity,
        i.Item,
        m.ItemID,
        m.UsageStatusID,
        mb.CallMaterialBinID,
        mb.BinID,
        mb.Notes,
        bn.Bin,
        mb.WarehouseID,
        wh.Warehouse,
        (mb.CallMaterialBinID IS NOT NULL
            AND (EXISTS (SELECT 1 FROM POOrderDetailBins o WHERE o.CallMaterialBinID = mb.CallMaterialBinID)
                 OR EXISTS (SELECT 1 FROM POReceiptDetailBins o WHERE o.CallMaterialBinID = mb.CallMaterialBinID))) AS LinkedPurchaseOrderExists,
        (mb.CallMaterialBinID IS NOT NULL
            AND EXISTS (SELECT 1 FROM ICTransferOrderDetails o WHERE o.CallMaterialBinID = mb.CallMaterialBinID)) AS LinkedTransferOrderExists,
        m.DetailID,
        m.SerialNumber,
        i.Serialized,
        COALESCE(m.Description, i.Description, '') AS Description,
        m.Price,
        COALESCE(m.PriceHome, 0) AS PriceHome,
        COALESCE(m.Discount, 0) AS Discount,
        m.Amount,
        COALESCE(m.AmountHome, 0) AS AmountHome,
        COALESCE(m.Bill, 1) AS Bill,
        COALESCE(m.SystemComputedPrice, 0) AS SystemComputedPrice,
        m.DeliveryMethodID,
        m.ReqDate,
        CASE WHEN i.InventoryCodeID IS NOT NULL THEN 1
             WHEN i.ExpenseCodeID IS NOT NULL THEN 2
             ELSE 3 END AS Type,
        i.IsReturnable,
        COALESCE(i.PrefMfgNumber, '') AS PrefMfgNumber,
        cat.Category AS ItemCategory,
        sc.Category AS ServiceCategory
    FROM SCQReportMaterials m
        INNER JOIN ICItems i ON i.ItemID = m.ItemID
        INNER JOIN SHCurrencies cur ON cur.CurrencyID = 1
        LEFT JOIN SCQReportMaterialBins mb ON mb.CallID = m.CallID AND mb.DetailID = m.DetailID
        LEFT JOIN ICBins bn ON bn.BinID = mb.BinID
        LEFT JOIN ICWarehouses wh ON wh.WarehouseID = mb.WarehouseID
        LEFT JOIN ICCategories cat ON cat.CategoryID = i.CategoryID
        LEFT JOIN ICServiceCodes sc ON sc.ServiceCodeID = i.ServiceCodeID
    WHERE m.CallID = vi_CallID
    ORDER BY m.DetailID, mb.CallMaterialBinID;
END //

-- The holds of the call: the one not yet released, or with IncludeHistory every hold, oldest
-- first.
CREATE PROCEDURE WebApp_LoadCallHolds(
    IN CallID INT,
    IN IncludeHistory TINYINT(1))
BEGIN
    SELECT h.ReportHoldID,
        h.CallID,
        h.OnHoldCodeID,
        oc.OnHoldCode,
        oc.Description AS OnHoldCodeDescription,
        h.SetTime,
        h.SetByUser,
        h.ReleaseTime,
        h.ReleasedByUser,
        h.ExcludeFromResponseTime,
        h.ExcludeFromResolutionTime
    FROM SCQReportHolds h
        INNER JOIN SHOnHoldCodes oc ON oc.OnHoldCodeID = h.OnHoldCodeID
    WHERE h.CallID = CallID
        AND (COALESCE(IncludeHistory, 0) = 1 OR h.ReleaseTime IS NULL)
    ORDER BY h.SetTime, h.ReportHoldID;
END //

-- The files linked to a record (LinkID of link type DBFileLinkTypeID), oldest first.
CREATE PROCEDURE WebApp_Attachment_GetAllLinked(
    IN LinkID INT,
    IN DBFileLinkTypeID INT)
BEGIN
    SELECT l.LinkID,
        l.DBFileLinkTypeID AS LinkTypeID,
        f.DBFileID,
        f.FileName,
        COALESCE(f.Description, '') AS Description,
        f.NetworkFilePath,
        COALESCE(f.MimeHeader, '') AS MimeHeader,
        f.CreateDate,
        f.LastUpdate
    FROM DBFileLinks l
        INNER JOIN DBFiles f ON f.DBFileID = l.DBFileID
    WHERE l.LinkID = LinkID AND l.DBFileLinkTypeID = DBFileLinkTypeID
    ORDER BY f.CreateDate, f.DBFileID;
END //

-- Checks the call out to the caller. The technician pages (CheckEA = 1) may not take a call
-- that is checked out to a device (CheckedOut 0); otherwise the call is checked out at
-- CheckOutDate (by the device when CheckEA is NULL or 0) and CheckedOut is 1.
CREATE PROCEDURE RT_CheckOutCall(
    IN CallID INT,
    IN CheckOutDate DATETIME,
    IN CheckEA TINYINT(1))
BEGIN
    DECLARE bFromPages TINYINT(1) DEFAULT COALESCE(CheckEA, 0);
    IF bFromPages = 1 AND EXISTS (SELECT 1 FROM SCCalls c
            WHERE c.CallID = CallID AND c.CheckOutTime IS NOT NULL AND c.CheckOutByDevice = 1) THEN
        SELECT FALSE AS CheckedOut;
    ELSE
        UPDATE SCCalls c
        SET c.CheckOutTime = COALESCE(CheckOutDate, NOW()), c.CheckOutByDevice = 1 - bFromPages
        WHERE c.CallID = CallID;
        SELECT TRUE AS CheckedOut;
    END IF;
END //

-- Releases the call's check-out, whoever holds it.
CREATE PROCEDURE RT_CheckInCall(
    IN CallID INT)
BEGIN
    UPDATE SCCalls c
    SET c.CheckOutTime = NULL, c.CheckOutByDevice = 0
    WHERE c.CallID = CallID;
END //

-- One file by its id, as WebApp_Attachment_GetAllLinked gives it (its first link).
CREATE PROCEDURE WebApp_Attachment_Get(
    IN DBFileID INT)
BEGIN
    SELECT l.LinkID,
        l.DBFileLinkTypeID AS LinkTypeID,
        f.DBFileID,
        f.FileName,
        COALESCE(f.Description, '') AS Description,
        f.NetworkFilePath,
        COALESCE(f.MimeHeader, '') AS MimeHeader,
        f.CreateDate,
        f.LastUpdate
    FROM DBFiles f
        INNER JOIN DBFileLinks l ON l.DBFileLinkID =
            (SELECT MIN(x.DBFileLinkID) FROM DBFileLinks x WHERE x.DBFileID = f.DBFileID)
    WHERE f.DBFileID = DBFileID;
END //

-- The earlier work on what the call serves, newest first: the other closed, completed or
-- invoiced calls and the archived reports (CallID = -ReportID) of the same equipment (mode
-- 'entity', the default; a call without equipment: of its item at its location), of the same
-- location ('location') or of the customer and all its locations ('customer'), at most
-- vi_MaxCallsToShow (10) and, unless vi_MaxMonthsToShow is 0, of the last that many months.
-- Then their problem codes, repair codes and materials, each with its CallID.
CREATE PROCEDURE RT_LoadCallHistoryList(
    IN vi_ReferentCallID INT,
    IN vs_HistoryMode VARCHAR(20),
    IN vi_MaxCallsToShow INT,
    IN vi_MaxMonthsToShow INT)
BEGIN
    DECLARE sMode VARCHAR(20) DEFAULT LOWER(COALESCE(NULLIF(vs_HistoryMode, ''), 'entity'));
    DECLARE iMax INT DEFAULT COALESCE(vi_MaxCallsToShow, 10);
    DECLARE dSince DATETIME DEFAULT IF(COALESCE(vi_MaxMonthsToShow, 0) > 0,
        DATE_SUB(NOW(), INTERVAL vi_MaxMonthsToShow MONTH), '1753-01-01');
    DECLARE iEquipmentID INT;
    DECLARE iItemID INT;
    DECLARE iLocationID INT;
    DECLARE iCustomerID INT;
    SELECT c.EquipmentID, c.ItemID, c.LocationID, c.CustomerID
        INTO iEquipmentID, iItemID, iLocationID, iCustomerID
    FROM SCCalls c WHERE c.CallID = vi_ReferentCallID;

    DROP TEMPORARY TABLE IF EXISTS tmpCallHistory;
    CREATE TEMPORARY TABLE tmpCallHistory (
        CallDate DATETIME NOT NULL,
        CallID INT NOT NULL,
        CallTypeID INT NULL,
        CallType VARCHAR(100) NULL,
        Status VARCHAR(4) NULL,
        Description VARCHAR(255) NULL,
        EquipmentID INT NULL,
        MeterType VARCHAR(50) NULL,
        MeterDisplay DECIMAL(18, 2) NULL,
        Technician VARCHAR(100) NULL,
        Remarks TEXT NULL,
        CallNumber VARCHAR(25) NULL,
        LocationName VARCHAR(100) NULL);

    INSERT INTO tmpCallHistory
    SELECT x.CallDate, x.CallID, x.CallTypeID, x.CallType, x.Status, x.Description, x.EquipmentID,
        x.MeterType, x.MeterDisplay, x.Technician, x.Remarks, x.CallNumber, x.LocationName
    FROM (
        SELECT c.Date AS CallDate, c.CallID, c.CallTypeID, ct.CallType, c.Status, c.Description,
            c.EquipmentID,
            (SELECT mt.MeterType FROM MTMeters m INNER JOIN MTMeterTypes mt ON mt.MeterTypeID = m.MeterTypeID
             WHERE m.EquipmentID = c.EquipmentID ORDER BY m.MeterID LIMIT 1) AS MeterType,
            q.MeterDisplay,
            a.PrefFullName AS Technician,
            (SELECT GROUP_CONCAT(l.Remarks ORDER BY l.ReportLaborID SEPARATOR '; ') FROM SCQReportLabors l
             WHERE l.CallID = c.CallID AND l.Remarks <> '') AS Remarks,
            c.CallNumber,
            lo.CustomerName AS LocationName
        FROM SCCalls c
            INNER JOIN SCCallTypes ct ON ct.CallTypeID = c.CallTypeID
            LEFT JOIN SCQReports q ON q.CallID = c.CallID
            LEFT JOIN SHAgents a ON a.AgentID = c.TechnicianID
            LEFT JOIN ARCustomers lo ON lo.CustomerID = c.LocationID
        WHERE c.CallID <> vi_ReferentCallID
            AND c.Status IN ('CMP', 'C', 'OKB', 'I')
            AND c.Date >= dSince
            AND CASE sMode
                WHEN 'location' THEN c.LocationID = iLocationID
                WHEN 'customer' THEN c.CustomerID = iCustomerID
                ELSE IF(iEquipmentID IS NOT NULL, c.EquipmentID = iEquipmentID,
                        c.EquipmentID IS NULL AND c.ItemID = iItemID AND c.LocationID = iLocationID) END
        UNION ALL
        SELECT r.CallDate, -r.ReportID, NULL, r.CallTypeDescription, 'I', r.CallDescription,
            r.EquipmentID, NULL, r.MeterDisplay, NULL, r.CallNotes, r.CallNumber, cu.CustomerName
        FROM SCHReports r
            LEFT JOIN ARCustomers cu ON cu.CustomerID = r.CustomerID
        WHERE r.CallDate >= dSince
            AND CASE sMode
                WHEN 'location' THEN r.CustomerID = iLocationID
                WHEN 'customer' THEN r.CustomerID = iCustomerID OR cu.LocationID = iCustomerID
                ELSE r.EquipmentID = iEquipmentID END
    ) x
    ORDER BY x.CallDate DESC, x.CallID DESC
    LIMIT iMax;

    SELECT h.CallDate, h.CallID, h.CallTypeID, h.CallType, h.Status, h.Description, h.EquipmentID,
        h.MeterType, h.MeterDisplay, h.Technician, h.Remarks, h.CallNumber, h.LocationName
    FROM tmpCallHistory h
    ORDER BY h.CallDate DESC, h.CallID DESC;

    SELECT h.CallID, pc.ProblemCode
    FROM tmpCallHistory h
        INNER JOIN SCQReportProblemCodes p ON p.CallID = h.CallID
        INNER JOIN SCProblemCodes pc ON pc.ProblemCodeID = p.ProblemCodeID
    WHERE h.CallID > 0
    UNION ALL
    SELECT h.CallID, p.ProblemCode
    FROM tmpCallHistory h
        INNER JOIN SCHReportProblemCodes p ON p.ReportID = -h.CallID
    WHERE h.CallID < 0;

    SELECT h.CallID, rc.RepairCode
    FROM tmpCallHistory h
        INNER JOIN SCQReportRepairCodes p ON p.CallID = h.CallID
        INNER JOIN SCRepairCodes rc ON rc.RepairCodeID = p.RepairCodeID
    WHERE h.CallID > 0
    UNION ALL
    SELECT h.CallID, p.RepairCode
    FROM tmpCallHistory h
        INNER JOIN SCHReportRepairCodes p ON p.ReportID = -h.CallID
    WHERE h.CallID < 0;

    SELECT h.CallID, i.Item
    FROM tmpCallHistory h
        INNER JOIN SCQReportMaterials m ON m.CallID = h.CallID
        INNER JOIN ICItems i ON i.ItemID = m.ItemID
    WHERE h.CallID > 0
    UNION ALL
    SELECT h.CallID, m.Item
    FROM tmpCallHistory h
        INNER JOIN SCHReportMaterials m ON m.ReportID = -h.CallID
    WHERE h.CallID < 0;

    DROP TEMPORARY TABLE tmpCallHistory;
END //

-- The entries of a pay-period day (PRTimecardDays.DayID) in one result set, by their start:
-- the technician's own time-card entries (Source 'TIME_CARD'), the travel (dispatch to arrival,
-- 'SERVICE_TRAVEL') and work (arrival to departure, 'SERVICE_LABOR') of the technician's call
-- labor begun that day, with TempEntryID 0, and the technician's unavailable times that day
-- ('UNAVAILABLE'). Sources are resource keys.
CREATE PROCEDURE RT_LoadTimecardEntries(
    IN DayID INT)
BEGIN
    SELECT x.DayID, x.SalesRepID, x.CustomerID, x.Description, x.TimeCardID, x.TempEntryID,
        x.TimeIn, x.TimeOut, x.ActivityCodeDescription, x.ActivityCode, x.ActivityCodeID,
        x.PaidTime, x.Source, x.BeginOdometer, x.EndOdometer
    FROM (
        SELECT d.DayID, e.SalesRepID, e.CustomerID, COALESCE(e.Description, '') AS Description,
            e.TimeCardID, e.TempEntryID, e.TimeIn, e.TimeOut,
            ac.Description AS ActivityCodeDescription, ac.ActivityCode, e.ActivityCodeID,
            COALESCE(acc.PaidTime, 0) AS PaidTime, 'TIME_CARD' AS Source,
            e.BeginOdometer, e.EndOdometer, 1 AS Kind
        FROM PRTimecardDays d
            INNER JOIN PRTimeCardTempEntries e ON e.TimeCardID = d.TimecardID AND e.Day = d.Day
            LEFT JOIN PRActivityCodes ac ON ac.ActivityCodeID = e.ActivityCodeID
            LEFT JOIN PRActivityCodeCategories acc ON acc.ActivityCodeCategoryID = ac.ActivityCodeCategoryID
        WHERE d.DayID = DayID
        UNION ALL
        SELECT d.DayID, NULL, c.CustomerID, CONCAT(c.CallNumber, ' ', cu.CustomerName),
            d.TimecardID, 0, l.DispatchDate, l.ArrivalDate,
            ac.Description, ac.ActivityCode, l.ActivityCodeID,
            COALESCE(acc.PaidTime, 0), 'SERVICE_TRAVEL', l.BeginOdometer, l.EndOdometer, 2
        FROM PRTimecardDays d
            INNER JOIN PRPayPeriodTimecards t ON t.TimeCardID = d.TimecardID
            INNER JOIN SCQReportLabors l ON l.TechnicianID = t.AgentID
                AND l.DispatchDate >= d.Day AND l.DispatchDate < DATE_ADD(d.Day, INTERVAL 1 DAY)
                AND l.ArrivalDate IS NOT NULL
            INNER JOIN SCCalls c ON c.CallID = l.CallID
            INNER JOIN ARCustomers cu ON cu.CustomerID = c.CustomerID
            LEFT JOIN PRActivityCodes ac ON ac.ActivityCodeID = l.ActivityCodeID
            LEFT JOIN PRActivityCodeCategories acc ON acc.ActivityCodeCategoryID = ac.ActivityCodeCategoryID
        WHERE d.DayID = DayID
        UNION ALL
        SELECT d.DayID, NULL, c.CustomerID, CONCAT(c.CallNumber, ' ', cu.CustomerName),
            d.TimecardID, 0, l.ArrivalDate, l.DepartureDate,
            ac.Description, ac.ActivityCode, l.ActivityCodeID,
            COALESCE(acc.PaidTime, 0), 'SERVICE_LABOR', NULL, NULL, 3
        FROM PRTimecardDays d
            INNER JOIN PRPayPeriodTimecards t ON t.TimeCardID = d.TimecardID
            INNER JOIN SCQReportLabors l ON l.TechnicianID = t.AgentID
                AND l.ArrivalDate >= d.Day AND l.ArrivalDate < DATE_ADD(d.Day, INTERVAL 1 DAY)
                AND l.DepartureDate IS NOT NULL
            INNER JOIN SCCalls c ON c.CallID = l.CallID
            INNER JOIN ARCustomers cu ON cu.CustomerID = c.CustomerID
            LEFT JOIN PRActivityCodes ac ON ac.ActivityCodeID = l.ActivityCodeID
            LEFT JOIN PRActivityCodeCategories acc ON acc.ActivityCodeCategoryID = ac.ActivityCodeCategoryID
        WHERE d.DayID = DayID
        UNION ALL
        SELECT d.DayID, NULL, NULL, COALESCE(u.Description, ''),
            d.TimecardID, 0, GREATEST(u.UnavailableFrom, d.Day),
            LEAST(u.UnavailableTo, DATE_ADD(d.Day, INTERVAL 1 DAY)),
            COALESCE(ac.Description, ''), COALESCE(ac.ActivityCode, ''), COALESCE(u.ActivityCodeID, 0),
            COALESCE(acc.PaidTime, 0), 'UNAVAILABLE', NULL, NULL, 4
        FROM PRTimecardDays d
            INNER JOIN PRPayPeriodTimecards t ON t.TimeCardID = d.TimecardID
            INNER JOIN SHAgentUnavailableHistory u ON u.AgentID = t.AgentID
                AND u.UnavailableFrom < DATE_ADD(d.Day, INTERVAL 1 DAY) AND u.UnavailableTo > d.Day
            LEFT JOIN PRActivityCodes ac ON ac.ActivityCodeID = u.ActivityCodeID
            LEFT JOIN PRActivityCodeCategories acc ON acc.ActivityCodeCategoryID = ac.ActivityCodeCategoryID
        WHERE d.DayID = DayID
    ) x
    ORDER BY x.TimeIn, x.Kind, x.TempEntryID;
END //

-- The business hours of a date along the service-hour calendar vi_ServiceHourCodeID (code 1
-- when NULL or the code's IDNull 0; agents have no calendar of their own): whether the date is a holiday and open, the
-- weekday's standard hours, and the description of the holiday or of the calendar. One row, also
-- for a calendar without hours (closed).
CREATE PROCEDURE Sh_GetWorkHours(
    IN vd_Date DATETIME,
    IN vi_ServiceHourCodeID INT,
    IN vi_AgentID INT)
BEGIN
    DECLARE iCode INT DEFAULT COALESCE(NULLIF(vi_ServiceHourCodeID, 0), 1);
    DECLARE dDay DATE DEFAULT DATE(COALESCE(vd_Date, NOW()));
    SELECT hd.HolidayDate IS NOT NULL AS holiday,
        COALESCE(hd.IsOpen, 0) AS holidayopen,
        COALESCE(sh.IsOpen, 0) AS stdopen,
        COALESCE(hd.Description, sc.Description, '') AS description,
        TIMESTAMP(dDay, hd.StartHour) AS starthour,
        TIMESTAMP(dDay, hd.EndHour) AS endhour,
        TIMESTAMP(dDay, sh.StartHour) AS stdstart,
        TIMESTAMP(dDay, sh.EndHour) AS stdend
    FROM (SELECT 1 AS One) one
        LEFT JOIN SHServiceHourCodes sc ON sc.ServiceHourCodeID = iCode
        LEFT JOIN SHServiceHours sh ON sh.ServiceHourCodeID = iCode AND sh.DayOfWeek = DAYOFWEEK(dDay)
        LEFT JOIN SHHolidays hd ON hd.ServiceHourCodeID = iCode AND hd.HolidayDate = dDay;
END //

DELIMITER ;
