-- The stored procedures of closing a call: meter readings (validation against the meter's
-- history, the call's readings and their copy into the report), whether required readings may be
-- bypassed, the report recalculation, the follow-up call of a call closed incomplete with its hold
-- code, the summary attachment and the call-summary procedure named by option
-- CompletionOptions.SQLProcedure. Parameters are named as the callers name them, without the '@';
-- a NULL parameter means "use the default".
USE rt_demo;

DELIMITER //

-- Validates a reading of a meter against the meter's history (MTMeterReadings, the reading
-- MeterReadingID itself left out). SeverityType: 0 valid; 1 greater than a reading of a later
-- date; 2 less than the previous reading (no rollover asked for); 5 a date in the future; 6 more
-- digits than the meter has. Only sequential meters are checked against their history. No sanity
-- limit is kept for meters, so a reading is always within the sanity check.
CREATE PROCEDURE MT_MeterReadings_Validate_Ex(
    IN vi_MeterID INT,
    IN vi_MeterReadingID INT,
    IN vd_Display DOUBLE,
    IN vb_CalcRollover TINYINT(1),
    IN vd_Date DATETIME,
    IN vb_IsEstimate TINYINT(1),
    OUT rb_IsValid TINYINT(1),
    OUT ri_Severity INT,
    OUT rb_WithinSanityCheck TINYINT(1),
    OUT rb_IsRollOver TINYINT(1),
    OUT ri_SeverityType INT)
BEGIN
    DECLARE iDigits INT;
    DECLARE bSequential TINYINT(1);
    DECLARE dDate DATETIME DEFAULT COALESCE(vd_Date, NOW());
    DECLARE dPrevious DOUBLE;
    DECLARE dNext DOUBLE;
    SET ri_SeverityType = 0, rb_IsRollOver = 0, rb_WithinSanityCheck = 1;
    SELECT MeterDigits, SequentialMeter INTO iDigits, bSequential
    FROM MTMeters WHERE MeterID = vi_MeterID;
    SELECT r.Display INTO dPrevious
    FROM MTMeterReadings r
    WHERE r.MeterID = vi_MeterID AND r.IsValid = 1 AND r.ReadingDate <= dDate
        AND r.MeterReadingID <> COALESCE(vi_MeterReadingID, 0)
    ORDER BY r.ReadingDate DESC, r.MeterReadingID DESC
    LIMIT 1;
    SELECT r.Display INTO dNext
    FROM MTMeterReadings r
    WHERE r.MeterID = vi_MeterID AND r.IsValid = 1 AND r.ReadingDate > dDate
        AND r.MeterReadingID <> COALESCE(vi_MeterReadingID, 0)
    ORDER BY r.ReadingDate, r.MeterReadingID
    LIMIT 1;
    IF iDigits IS NOT NULL AND vd_Display >= POW(10, iDigits) THEN
        SET ri_SeverityType = 6;
    ELSEIF DATE(dDate) > CURDATE() THEN
        SET ri_SeverityType = 5;
    ELSEIF COALESCE(bSequential, 0) = 1 AND dPrevious IS NOT NULL AND vd_Display < dPrevious THEN
        IF COALESCE(vb_CalcRollover, 0) = 1 THEN
            SET rb_IsRollOver = 1;
        ELSE
            SET ri_SeverityType = 2;
        END IF;
    ELSEIF COALESCE(bSequential, 0) = 1 AND dNext IS NOT NULL AND vd_Display > dNext THEN
        SET ri_SeverityType = 1;
    END IF;
    SET rb_IsValid = (ri_SeverityType = 0);
    SET ri_Severity = IF(ri_SeverityType = 0, 0, 2);
END //

-- Stores the call's reading of a meter (one SCQReportMeterReadings row per call and meter,
-- replaced when it exists). The actual value is the display, or past a rollover of the meter's
-- digits the last actual plus the units counted since the last display.
CREATE PROCEDURE RT_CallMeterInsert(
    IN CallID INT,
    IN MeterID INT,
    IN Display DOUBLE,
    IN Credits DOUBLE,
    IN Remarks VARCHAR(255),
    IN vb_IsValid TINYINT(1))
BEGIN
    DECLARE dLastDisplay DOUBLE;
    DECLARE dLastActual DOUBLE;
    DECLARE iDigits INT;
    DECLARE dActual DOUBLE DEFAULT Display;
    SELECT r.Display, r.Actual, m.MeterDigits INTO dLastDisplay, dLastActual, iDigits
    FROM MTMeters m
        LEFT JOIN MTMeterReadings r ON r.MeterReadingID = m.MostRecentMeterReadingID
    WHERE m.MeterID = MeterID;
    IF dLastDisplay IS NOT NULL AND Display < dLastDisplay THEN
        SET dActual = dLastActual + (POW(10, iDigits) - dLastDisplay) + Display;
    END IF;
    IF EXISTS (SELECT 1 FROM SCQReportMeterReadings r WHERE r.CallID = CallID AND r.MeterID = MeterID) THEN
        UPDATE SCQReportMeterReadings r
        SET r.Display = Display, r.Actual = dActual, r.Credits = Credits,
            r.Remarks = COALESCE(Remarks, ''), r.IsValid = COALESCE(vb_IsValid, 1)
        WHERE r.CallID = CallID AND r.MeterID = MeterID;
    ELSE
        INSERT INTO SCQReportMeterReadings (CallID, MeterID, Display, Actual, Credits, Remarks, IsValid)
        VALUES (CallID, MeterID, Display, dActual, Credits, COALESCE(Remarks, ''), COALESCE(vb_IsValid, 1));
    END IF;
END //

-- The report row of a call (SCQReports), made from the call's contract and bill code with zero
-- totals when the call has none yet.
CREATE PROCEDURE RT_CallEnsureReportRow(
    IN CallID INT)
BEGIN
    INSERT INTO SCQReports (CallID, ContractID, BillCodeID, TravelAmount, LaborAmount, MaterialAmount, MiscAmount, Tax, LastUpdate)
    SELECT c.CallID, c.ContractID, c.BillCodeID, 0, 0, 0, 0, 0, NOW()
    FROM SCCalls c
    WHERE c.CallID = CallID
        AND NOT EXISTS (SELECT 1 FROM SCQReports q WHERE q.CallID = c.CallID);
END //

-- Copies the call's meter readings into its report: the reading of the first meter (lowest
-- MeterID) as the report's meter display and actual value, the date of the copy and the credits of
-- all readings.
CREATE PROCEDURE RT_SCCallCalcReportMeters(
    IN vi_CallID INT)
BEGIN
    CALL RT_CallEnsureReportRow(vi_CallID);
    UPDATE SCQReports q
    SET q.MeterDisplay = (SELECT r.Display FROM SCQReportMeterReadings r WHERE r.CallID = vi_CallID ORDER BY r.MeterID LIMIT 1),
        q.MeterActual = (SELECT r.Actual FROM SCQReportMeterReadings r WHERE r.CallID = vi_CallID ORDER BY r.MeterID LIMIT 1),
        q.MeterReadingDate = IF(EXISTS (SELECT 1 FROM SCQReportMeterReadings r WHERE r.CallID = vi_CallID), NOW(), NULL),
        q.MeterDate = IF(EXISTS (SELECT 1 FROM SCQReportMeterReadings r WHERE r.CallID = vi_CallID), CURDATE(), NULL),
        q.CopyCredits = COALESCE((SELECT SUM(r.Credits) FROM SCQReportMeterReadings r WHERE r.CallID = vi_CallID), 0),
        q.LastUpdate = NOW()
    WHERE q.CallID = vi_CallID;
END //

-- Whether the required meter readings of the call may be skipped: the call's type allows it
-- (SCCallTypes.BypassMeterReadings).
CREATE PROCEDURE RT_CanBypassMeterReadings(
    IN CallID INT,
    OUT CanBypass TINYINT(1))
BEGIN
    SET CanBypass = COALESCE((
        SELECT t.BypassMeterReadings
        FROM SCCalls c
            INNER JOIN SCCallTypes t ON t.CallTypeID = c.CallTypeID
        WHERE c.CallID = CallID), 0);
END //

-- Recomputes the whole report of the call: labor and travel, materials and meters (each by its
-- own procedure), the response time (call date, or the response override date a hold's release
-- sets, to the first arrival after it) and the close date.
CREATE PROCEDURE RT_CallCalcReport(
    IN CallID INT)
BEGIN
    CALL RT_CallEnsureReportRow(CallID);
    CALL RT_SCCallCalcReportLabors(CallID);
    CALL RT_SCCallCalcReportMaterials(CallID);
    CALL RT_SCCallCalcReportMeters(CallID);
    UPDATE SCQReports q
        INNER JOIN SCCalls c ON c.CallID = q.CallID
    SET q.ResponseHours = (
            SELECT COALESCE(TIMESTAMPDIFF(MINUTE, COALESCE(c.ResponseCalcOverrideDate, c.Date), MIN(l.ArrivalDate)) / 60.0, 0)
            FROM SCQReportLabors l
            WHERE l.CallID = q.CallID AND l.ArrivalDate >= COALESCE(c.ResponseCalcOverrideDate, c.Date)),
        q.CloseDate = COALESCE(c.CloseDate, q.CloseDate),
        q.LastUpdate = NOW()
    WHERE q.CallID = CallID;
END //

-- The hold code to set on the follow-up call of a call closed incomplete with this code (no row
-- when the code sets none).
CREATE PROCEDURE RT_GetIncompleteHoldID(
    IN IncompleteCodeID INT)
BEGIN
    SELECT i.OnHoldCodeID
    FROM SCIncompleteCodes i
    WHERE i.IncompleteCodeID = IncompleteCodeID AND i.OnHoldCodeID IS NOT NULL;
END //

-- Creates a call (SCCalls) and returns its CallID as the first column. A follow-up of ParentCallID
-- takes the parent's work order, contract and bill code and the parent's number with the next
-- "-n" suffix, another call SC + (1000 + id) as RT_SCInsertServiceCall numbers them; CallOrder -1
-- places the call after the technician's open calls. A call made on hold (OnHoldCode) gets its
-- open hold row, as WebApp_CallHoldSet gives one; every call gets its report row.
CREATE PROCEDURE RT_ServiceCallInsert(
    IN ParentCallID INT,
    IN EstStartDate DATETIME,
    IN WorkOrderID INT,
    IN EquipmentID INT,
    IN ItemID INT,
    IN CustomerID INT,
    IN LocationID INT,
    IN Caller VARCHAR(50),
    IN Date DATETIME,
    IN ReqDate DATETIME,
    IN TechnicianID INT,
    IN Description VARCHAR(255),
    IN CallTypeID INT,
    IN EstDuration INT,
    IN PriorityID INT,
    IN Notes TEXT,
    IN Status VARCHAR(3),
    IN OnHoldCode INT,
    IN AddressStreet VARCHAR(255),
    IN AddressCity VARCHAR(50),
    IN AddressState VARCHAR(20),
    IN AddressZip VARCHAR(20),
    IN AddressCountry VARCHAR(50),
    IN UserID VARCHAR(50),
    IN CloseDate DATETIME,
    IN CallOrder INT)
BEGIN
    DECLARE sBase VARCHAR(25);
    DECLARE sNumber VARCHAR(25);
    DECLARE iContractID INT;
    DECLARE iBillCodeID INT;
    DECLARE iWorkOrderID INT DEFAULT WorkOrderID;
    DECLARE iOrder INT DEFAULT COALESCE(CallOrder, -1);
    DECLARE iNewCallID INT;
    IF COALESCE(ParentCallID, 0) > 0 THEN
        SELECT SUBSTRING_INDEX(p.CallNumber, '-', 1), p.ContractID, p.BillCodeID, COALESCE(iWorkOrderID, p.WorkOrderID)
        INTO sBase, iContractID, iBillCodeID, iWorkOrderID
        FROM SCCalls p WHERE p.CallID = ParentCallID;
        SET sNumber = CONCAT(sBase, '-', (
            SELECT COUNT(*) FROM SCCalls c
            WHERE c.CallNumber = sBase OR c.CallNumber LIKE CONCAT(sBase, '-%')));
    ELSE
        SET iBillCodeID = (SELECT e.BillCodeID FROM SCEquipments e WHERE e.EquipmentID = EquipmentID);
    END IF;
    IF iOrder = -1 THEN
        SET iOrder = (SELECT COALESCE(MAX(c.CallOrder) + 1, 1) FROM SCCalls c
                      WHERE c.TechnicianID = TechnicianID AND c.CallOrder < 2147483637);
    END IF;
    INSERT INTO SCCalls (CallNumber, WorkOrderID, Date, ReqDate, EstStartDate, EstDuration, CloseDate,
        CreateDate, CreatorID, LastUpdate, UpdatorID, Description, Caller, CustomerID, LocationID,
        EquipmentID, ItemID, TechnicianID, Status, OnHoldCodeID, CallOrder, CallTypeID, PriorityID,
        StartPriorityID, ContractID, BillCodeID, AddressStreet, AddressCity, AddressState, AddressZip,
        AddressCountry, Notes)
    VALUES (COALESCE(sNumber, ''), iWorkOrderID, COALESCE(Date, NOW()), ReqDate, EstStartDate, EstDuration, CloseDate,
        NOW(), UserID, NOW(), UserID, Description, Caller, CustomerID, LocationID,
        EquipmentID, ItemID, TechnicianID, COALESCE(NULLIF(Status, ''), 'P'), OnHoldCode, iOrder, CallTypeID, PriorityID,
        PriorityID, iContractID, iBillCodeID, AddressStreet, AddressCity, AddressState, AddressZip,
        AddressCountry, Notes);
    SET iNewCallID = LAST_INSERT_ID();
    IF OnHoldCode IS NOT NULL THEN
        INSERT INTO SCQReportHolds (CallID, OnHoldCodeID, SetTime, SetByUser) VALUES (iNewCallID, OnHoldCode, NOW(), UserID);
    END IF;
    IF sNumber IS NULL THEN
        UPDATE SCCalls c SET c.CallNumber = CONCAT('SC', 1000 + iNewCallID) WHERE c.CallID = iNewCallID;
    END IF;
    CALL RT_CallEnsureReportRow(iNewCallID);
    SELECT iNewCallID AS CallID;
END //

-- Registers a file of the attachments folder (DBFiles) and links it to a record (DBFileLinks:
-- LinkID of link type DBFileLinkTypeID, 2 = service calls); DBFileID is the new file's id, which
-- names the stored file <name>_<DBFileID>_0<ext>.
CREATE PROCEDURE WebApp_Attachment_Add(
    OUT DBFileID INT,
    IN LinkID INT,
    IN DBFileLinkTypeID INT,
    IN UserID VARCHAR(50),
    IN DBFileTypeID INT,
    IN Filename VARCHAR(255),
    IN ContentType VARCHAR(100),
    IN FileSize VARCHAR(20),
    IN NetworkFilePath VARCHAR(255))
BEGIN
    INSERT INTO DBFiles (DBFileTypeID, FileName, NetworkFilePath, MimeHeader, FileSize, CreatorID, CreateDate, UpdatorID, LastUpdate)
    VALUES (COALESCE(DBFileTypeID, 1), Filename, NetworkFilePath, ContentType, FileSize, COALESCE(UserID, 'admin'), NOW(), COALESCE(UserID, 'admin'), NOW());
    SET DBFileID = LAST_INSERT_ID();
    INSERT INTO DBFileLinks (DBFileID, LinkID, DBFileLinkTypeID)
    VALUES (DBFileID, LinkID, DBFileLinkTypeID);
END //

-- The call summary (option CompletionOptions.SQLProcedure names it): one row with the call, its
-- customer and equipment, the technician, the report's close data, the readings and materials as
-- text, the labor time and the home currency. The whole row set is the input of the template named
-- by option CompletionOptions.AttachmentTemplate.
CREATE PROCEDURE RT_CallSummary(
    IN CallID INT)
BEGIN
    SELECT c.CallNumber,
        c.Date AS CallDate,
        st.Description AS Status,
        cu.CustomerName,
        CONCAT_WS(', ', c.AddressStreet, c.AddressCity, CONCAT_WS(' ', c.AddressState, c.AddressZip)) AS Address,
        c.Caller,
        e.EquipmentNumber,
        e.SerialNumber,
        mo.Model,
        c.Description,
        a.PrefFullName AS Technician,
        COALESCE(q.CloseDate, c.CloseDate) AS CloseDate,
        q.IncompleteDescription,
        (SELECT CAST(ROUND(SUM(TIMESTAMPDIFF(MINUTE, l.ArrivalDate, l.DepartureDate)) / 60.0, 2) AS DOUBLE)
         FROM SCQReportLabors l WHERE l.CallID = c.CallID) AS LaborHours,
        (SELECT GROUP_CONCAT(CONCAT(m.Description, ': ', r.Display) ORDER BY m.MeterID SEPARATOR '; ')
         FROM SCQReportMeterReadings r INNER JOIN MTMeters m ON m.MeterID = r.MeterID
         WHERE r.CallID = c.CallID) AS MeterReadings,
        (SELECT GROUP_CONCAT(CONCAT(i.Item, ' x ', qm.Quantity) ORDER BY qm.DetailID SEPARATOR '; ')
         FROM SCQReportMaterials qm INNER JOIN ICItems i ON i.ItemID = qm.ItemID
         WHERE qm.CallID = c.CallID AND qm.UsageStatusID = 1) AS Materials,
        c.Notes AS Remarks,
        cur.CurrencyID,
        cur.Currency,
        cur.CurrencySymbol AS Symbol,
        cur.MinorUnits,
        cur.ExchangeRate
    FROM SCCalls c
        INNER JOIN ARCustomers cu ON cu.CustomerID = c.CustomerID
        INNER JOIN SHCurrencies cur ON cur.CurrencyID = 1
        LEFT JOIN SCCallStatusTypes st ON st.Type = c.Status
        LEFT JOIN SCEquipments e ON e.EquipmentID = c.EquipmentID
        LEFT JOIN ICModels mo ON mo.ModelID = e.ModelID
        LEFT JOIN SHAgents a ON a.AgentID = c.TechnicianID
        LEFT JOIN SCQReports q ON q.CallID = c.CallID
    WHERE c.CallID = CallID;
END //

DELIMITER ;
