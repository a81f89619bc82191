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
        cc.ContractCode AS ContractNumber,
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
-- 0 the call's technician, 1 an assistant; DispatchHistoryID the dispatch that made the row) and
-- the interruptions of those rows.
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
        CAST(NULL AS DOUBLE) AS AmountHome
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

DELIMITER ;
