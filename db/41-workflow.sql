-- The stored procedures of the call workflow: creating a call, its event history and
-- text messages, the open call's report header, call type and serviceable entity, holds,
-- reassignment, dispatch clean-up, technicians and assistants, problem and repair codes.
-- Parameters are named as the callers name them, without the '@'; a NULL parameter means "use
-- the default". Columns are always qualified: a parameter shadows a column of the same name.
USE rt_demo;

DELIMITER //

-- Appends an event to the call's history (EventType = Constants.CallEventHistoryEntryTypes,
-- SourceApp 2 = RemoteTech), with the call's status and technician at that moment.
CREATE PROCEDURE SC_CallRecordEventHistory(
    IN vi_CallID INT,
    IN vi_EventType INT,
    IN vb_SourceApp INT,
    IN vs_AdditionalNote VARCHAR(1024))
BEGIN
    INSERT INTO SCCallEventHistory (CallID, EventType, SourceApp, AdditionalNote, Status, TechnicianID, EventDate)
    SELECT c.CallID, vi_EventType, COALESCE(vb_SourceApp, 2), COALESCE(vs_AdditionalNote, ''),
        c.Status, c.TechnicianID, NOW()
    FROM SCCalls c
    WHERE c.CallID = vi_CallID;
END //

-- Creates the open report (SCQReports) of the call when it has none, with the call's contract
-- and bill code and zero amounts, and writes the header values. IncompleteCodeID, CloseDate and DelayCodeID are
-- sent only when set: NULL keeps the stored value.
CREATE PROCEDURE RT_CallEnsureReport(
    IN CallID INT,
    IN IncompleteDescription VARCHAR(255),
    IN IncompleteCodeID INT,
    IN CloseDate DATETIME,
    IN MiscDescription VARCHAR(255),
    IN MiscAmount DOUBLE,
    IN PreventativeMaintenance TINYINT(1),
    IN UseStandardAdjustment TINYINT(1),
    IN DelayCodeID INT,
    IN UserID VARCHAR(50))
BEGIN
    CALL RT_CallEnsureReportRow(CallID);

    UPDATE SCQReports r
    SET r.IncompleteDescription = COALESCE(IncompleteDescription, ''),
        r.IncompleteCodeID = COALESCE(IncompleteCodeID, r.IncompleteCodeID),
        r.CloseDate = COALESCE(CloseDate, r.CloseDate),
        r.MiscDescription = MiscDescription,
        r.MiscAmount = COALESCE(MiscAmount, 0),
        r.PreventativeMaintenance = COALESCE(PreventativeMaintenance, 0),
        r.UseStandardAdjustment = COALESCE(UseStandardAdjustment, 0),
        r.DelayCodeID = COALESCE(DelayCodeID, r.DelayCodeID),
        r.UpdatorID = UserID,
        r.LastUpdate = NOW()
    WHERE r.CallID = CallID;
END //

-- Removes any dispatch the technician holds on the call; a dispatched call that is left with no
-- dispatch goes back to scheduled (with an estimated start) or pending. The labor rows stay.
CREATE PROCEDURE RT_FixDispatch(
    IN UserID VARCHAR(50),
    IN CallID INT,
    IN TechnicianID INT)
BEGIN
    DELETE d FROM SCDispatches d
    WHERE d.CallID = CallID AND d.TechnicianID = TechnicianID;

    UPDATE SCCalls c
    SET c.Status = IF(c.EstStartDate IS NULL, 'P', 'S'), c.UpdatorID = UserID, c.LastUpdate = NOW()
    WHERE c.CallID = CallID AND c.Status = 'D'
        AND NOT EXISTS (SELECT 1 FROM SCDispatches d WHERE d.CallID = c.CallID);
END //

-- Records a problem code on the open call (once).
CREATE PROCEDURE RT_CallProblemCodesInsert(
    IN CallID INT,
    IN ProblemCodeID INT,
    IN UserID VARCHAR(50))
BEGIN
    INSERT INTO SCQReportProblemCodes (CallID, ProblemCodeID, CreatorID, CreateDate)
    SELECT CallID, ProblemCodeID, UserID, NOW()
    FROM DUAL
    WHERE NOT EXISTS (SELECT 1 FROM SCQReportProblemCodes p
                      WHERE p.CallID = CallID AND p.ProblemCodeID = ProblemCodeID);
END //

-- Records a repair code on the open call (once).
CREATE PROCEDURE RT_CallRepairCodesInsert(
    IN CallID INT,
    IN RepairCodeID INT,
    IN UserID VARCHAR(50))
BEGIN
    INSERT INTO SCQReportRepairCodes (CallID, RepairCodeID, CreatorID, CreateDate)
    SELECT CallID, RepairCodeID, UserID, NOW()
    FROM DUAL
    WHERE NOT EXISTS (SELECT 1 FROM SCQReportRepairCodes r
                      WHERE r.CallID = CallID AND r.RepairCodeID = RepairCodeID);
END //

-- The contract that covers the equipment on a date: the active contract of the equipment
-- current on that day (the latest started first); NULL when there is none.
CREATE FUNCTION fnSC_EquipmentContractID(
    EquipmentID INT,
    OnDate DATETIME) RETURNS INT
    READS SQL DATA
BEGIN
    RETURN (SELECT k.ContractID
            FROM SCContracts k
                INNER JOIN SCContractEquipments ke ON ke.ContractID = k.ContractID
            WHERE ke.EquipmentID = EquipmentID AND k.Active = 1
                AND (k.StartDate IS NULL OR k.StartDate <= COALESCE(OnDate, NOW()))
                AND (k.ExpirationDate IS NULL OR k.ExpirationDate >= COALESCE(OnDate, NOW()))
            ORDER BY k.StartDate DESC, k.ContractID DESC
            LIMIT 1);
END //

-- The contracts that cover the equipment (or, without equipment, the customer's contracts; or
-- the one contract asked for), current and active ones first: CurrentAndActive tells whether
-- the contract is active and runs on vd_Date; ContractBillCodeID is the contract's bill code.
CREATE PROCEDURE SC_GetContractsForCustomer(
    IN vd_Date DATETIME,
    IN vi_EquipmentID INT,
    IN vi_ContractID INT,
    IN vi_CustomerID INT)
BEGIN
    DECLARE dDate DATETIME DEFAULT COALESCE(vd_Date, NOW());
    SELECT (k.Active = 1
            AND (k.StartDate IS NULL OR k.StartDate <= dDate)
            AND (k.ExpirationDate IS NULL OR k.ExpirationDate >= dDate)) AS CurrentAndActive,
        k.ContractID, k.BillCodeID AS ContractBillCodeID, k.ContractNumber, cc.ContractCode,
        k.CustomerID, k.StartDate, k.ExpirationDate
    FROM SCContracts k
        LEFT JOIN SCContractCodes cc ON cc.ContractCodeID = k.ContractCodeID
    WHERE (COALESCE(vi_ContractID, 0) = 0 OR k.ContractID = vi_ContractID)
        AND (COALESCE(vi_EquipmentID, 0) = 0
             OR k.ContractID IN (SELECT ke.ContractID FROM SCContractEquipments ke WHERE ke.EquipmentID = vi_EquipmentID))
        AND (COALESCE(vi_CustomerID, 0) = 0 OR k.CustomerID = vi_CustomerID)
    ORDER BY CurrentAndActive DESC, k.StartDate DESC, k.ContractID DESC;
END //

-- Creates a work order and a pending call of the technician (OUT CallID) for the equipment
-- EquipmentID; or, without it, at the service location LocationID (EQCustID when LocationID is
-- not given) for the item ItemID serviced there or for unknown equipment (EquipDesc, the model
-- number EquipModel, EquipSN; EquipCreate = create the equipment when invoicing). The customer,
-- location and address come from the equipment or the location; the contract covering the
-- equipment gives the bill code (else the equipment's own). Call type: CallTypeID, else the
-- first active type; priority: the lowest ranked one. Numbers: SC/WO + (1000 + id). The call gets
-- its report row (RT_CallEnsureReportRow).
CREATE PROCEDURE RT_SCInsertServiceCall(
    IN CallDate DATETIME,
    IN EquipmentID INT,
    IN Caller VARCHAR(50),
    IN Description VARCHAR(255),
    OUT CallID INT,
    IN CustomerPO VARCHAR(50),
    IN EQCustID INT,
    IN LocationID INT,
    IN EquipDesc VARCHAR(255),
    IN EquipModel VARCHAR(50),
    IN EquipSN VARCHAR(50),
    IN EquipCreate INT,
    IN CallTypeID INT,
    IN TechnicianID INT,
    IN ItemID INT)
BEGIN
    DECLARE dDate DATETIME DEFAULT COALESCE(CallDate, NOW());
    DECLARE iLocationID INT DEFAULT NULL;
    DECLARE iCustomerID INT DEFAULT NULL;
    DECLARE iItemID INT DEFAULT NULL;
    DECLARE iContractID INT DEFAULT NULL;
    DECLARE iBillCodeID INT DEFAULT NULL;
    DECLARE iCallTypeID INT DEFAULT NULL;
    DECLARE iPriorityID INT DEFAULT NULL;
    DECLARE iWorkOrderID INT;
    DECLARE iCallOrder INT;
    DECLARE sUser VARCHAR(50);
    DECLARE sStreet, sCity, sState, sZip, sCountry VARCHAR(255) DEFAULT NULL;

    IF COALESCE(EquipmentID, 0) <> 0 THEN
        SELECT COALESCE(e.LocationID, e.CustomerID), e.CustomerID, e.ItemID, e.BillCodeID,
            e.Address, e.City, e.State, e.Zip
        INTO iLocationID, iCustomerID, iItemID, iBillCodeID, sStreet, sCity, sState, sZip
        FROM SCEquipments e
        WHERE e.EquipmentID = EquipmentID;
        IF iLocationID IS NULL THEN
            SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'RT_SCInsertServiceCall: the equipment does not exist';
        END IF;
        SET iContractID = fnSC_EquipmentContractID(EquipmentID, dDate);
        IF iContractID IS NOT NULL THEN
            SET iBillCodeID = COALESCE((SELECT k.BillCodeID FROM SCContracts k WHERE k.ContractID = iContractID), iBillCodeID);
        END IF;
    ELSE
        SET iLocationID = COALESCE(NULLIF(LocationID, 0), NULLIF(EQCustID, 0));
        SET iItemID = NULLIF(ItemID, 0);
    END IF;

    SELECT COALESCE(l.LocationID, l.CustomerID),
        COALESCE(sStreet, l.Address), COALESCE(sCity, l.City), COALESCE(sState, l.State), COALESCE(sZip, l.Zip), l.Country
    INTO iCustomerID, sStreet, sCity, sState, sZip, sCountry
    FROM ARCustomers l
    WHERE l.CustomerID = iLocationID;
    IF iCustomerID IS NULL THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'RT_SCInsertServiceCall: equipment or a service location is required';
    END IF;

    SET iCallTypeID = COALESCE(NULLIF(CallTypeID, 0),
        (SELECT t.CallTypeID FROM SCCallTypes t WHERE t.Active = 1 ORDER BY t.SortOrder, t.CallTypeID LIMIT 1));
    SET iPriorityID = (SELECT p.PriorityID FROM SCPriorities p ORDER BY p.Rank DESC, p.PriorityID LIMIT 1);
    SET sUser = (SELECT a.UserID FROM SHAgents a WHERE a.AgentID = TechnicianID);
    SET iCallOrder = (SELECT COALESCE(MAX(c.CallOrder) + 1, 1) FROM SCCalls c
                      WHERE c.TechnicianID = TechnicianID AND c.CallOrder < 2147483637);

    INSERT INTO SCWorkOrders (WorkOrderNumber, UpdatorID, LastUpdate) VALUES ('', sUser, NOW());
    SET iWorkOrderID = LAST_INSERT_ID();
    UPDATE SCWorkOrders w SET w.WorkOrderNumber = CONCAT('WO', 1000 + w.WorkOrderID) WHERE w.WorkOrderID = iWorkOrderID;

    INSERT INTO SCCalls (CallNumber, WorkOrderID, Date, ReqDate, EstStartDate, CreateDate, CreatorID, LastUpdate, UpdatorID,
        Description, Caller, CustomerPO, CustomerID, LocationID, EquipmentID, ItemID,
        EquipDescription, UnknownModelID, UnknownSerialNumber, AutoGenerateEquipOnInvoice,
        TechnicianID, Status, CallOrder, CallTypeID, PriorityID, StartPriorityID, ContractID, BillCodeID,
        AddressStreet, AddressCity, AddressState, AddressZip, AddressCountry)
    VALUES ('', iWorkOrderID, dDate, NULL, NULL, NOW(), sUser, NOW(), sUser,
        Description, Caller, NULLIF(CustomerPO, ''), iCustomerID, iLocationID, NULLIF(EquipmentID, 0), iItemID,
        IF(COALESCE(EquipmentID, 0) = 0 AND iItemID IS NULL, NULLIF(EquipDesc, ''), NULL),
        IF(COALESCE(EquipmentID, 0) = 0 AND iItemID IS NULL,
           (SELECT m.ModelID FROM ICModels m WHERE m.Model = EquipModel ORDER BY m.ModelID LIMIT 1), NULL),
        IF(COALESCE(EquipmentID, 0) = 0 AND iItemID IS NULL, NULLIF(EquipSN, ''), NULL),
        IF(COALESCE(EquipmentID, 0) = 0 AND iItemID IS NULL, COALESCE(EquipCreate, 0) <> 0, 0),
        TechnicianID, 'P', iCallOrder, iCallTypeID, iPriorityID, iPriorityID, iContractID, iBillCodeID,
        sStreet, sCity, sState, sZip, sCountry);
    SET CallID = LAST_INSERT_ID();
    UPDATE SCCalls c SET c.CallNumber = CONCAT('SC', 1000 + c.CallID) WHERE c.CallID = CallID;
    CALL RT_CallEnsureReportRow(CallID);
END //

-- The e-mails and text messages for an event of the call (EventTypeID =
-- Constants.CallEventHistoryEntryTypes) to the agents of the comma list AgentIds: one row per
-- agent with an address, the text-message address when the agent has one (IsTextMessage = 1),
-- else the e-mail address.
CREATE PROCEDURE WebApp_GetTextMessageEmails(
    IN CallID INT,
    IN AgentIds VARCHAR(4000),
    IN EventTypeID INT)
BEGIN
    DECLARE sEvent VARCHAR(50) DEFAULT CASE EventTypeID
        WHEN 1 THEN 'Created' WHEN 2 THEN 'Changed' WHEN 3 THEN 'Scheduled' WHEN 4 THEN 'Dispatched'
        WHEN 5 THEN 'Reassigned' WHEN 6 THEN 'Cancelled' WHEN 7 THEN 'Hold changed'
        WHEN 9 THEN 'Completed' WHEN 10 THEN 'Pending' WHEN 14 THEN 'Arrived'
        ELSE 'Updated' END;
    SELECT a.TextMessageAddress IS NOT NULL AS IsTextMessage,
        COALESCE(a.TextMessageAddress, a.Email) AS ToAddress,
        CONCAT('Call ', c.CallNumber, ' ', sEvent) AS Subject,
        CONCAT('Call ', c.CallNumber, ' ', sEvent, CHAR(13), CHAR(10),
               'Customer: ', cu.CustomerName, CHAR(13), CHAR(10),
               'Technician: ', t.PrefFullName, CHAR(13), CHAR(10),
               'Status: ', COALESCE(st.Description, c.Status),
               IF(c.Status = 'H', CONCAT(' (', COALESCE(h.Description, ''), ')'), ''),
               IF(c.EstStartDate IS NULL, '', CONCAT(CHAR(13), CHAR(10), 'Scheduled: ', DATE_FORMAT(c.EstStartDate, '%Y-%m-%d %H:%i'))),
               CHAR(13), CHAR(10), COALESCE(c.Description, '')) AS Body,
        '' AS CcAddress
    FROM SCCalls c
        INNER JOIN SHAgents a ON FIND_IN_SET(a.AgentID, REPLACE(COALESCE(AgentIds, ''), ' ', '')) > 0
        INNER JOIN ARCustomers cu ON cu.CustomerID = c.LocationID
        INNER JOIN SHAgents t ON t.AgentID = c.TechnicianID
        LEFT JOIN SCCallStatusTypes st ON st.Type = c.Status
        LEFT JOIN SHOnHoldCodes h ON h.OnHoldCodeID = c.OnHoldCodeID
    WHERE c.CallID = CallID AND COALESCE(a.TextMessageAddress, a.Email) IS NOT NULL
    ORDER BY a.AgentID;
END //

-- Changes the call type; the call's labor rows of the old type's activity code take the new
-- type's activity code and are recalculated.
CREATE PROCEDURE RT_ChangeCallType(
    IN UserID VARCHAR(50),
    IN CallID INT,
    IN CallTypeID INT)
BEGIN
    DECLARE iOldActivityCodeID INT;
    DECLARE iNewActivityCodeID INT;
    SET iNewActivityCodeID = (SELECT t.ActivityCodeID FROM SCCallTypes t WHERE t.CallTypeID = CallTypeID AND t.Active = 1);
    IF iNewActivityCodeID IS NULL THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'RT_ChangeCallType: the call type does not exist or is inactive';
    END IF;
    SET iOldActivityCodeID = (SELECT t.ActivityCodeID FROM SCCalls c
                                  INNER JOIN SCCallTypes t ON t.CallTypeID = c.CallTypeID
                              WHERE c.CallID = CallID);
    UPDATE SCCalls c
    SET c.CallTypeID = CallTypeID, c.UpdatorID = UserID, c.LastUpdate = NOW()
    WHERE c.CallID = CallID;
    UPDATE SCQReportLabors l
    SET l.ActivityCodeID = iNewActivityCodeID, l.RecalcNeeded = 1, l.UpdatorID = UserID, l.LastUpdate = NOW()
    WHERE l.CallID = CallID AND l.ActivityCodeID = iOldActivityCodeID AND iOldActivityCodeID <> iNewActivityCodeID;
END //

-- Replaces what the call services: the equipment EquipmentID (its customer and location, the
-- contract covering it and its bill code, else the equipment's bill code; the report's meter
-- values and readings of the old equipment are dropped); or the item ItemID serviced at
-- LocationID; or unknown equipment (UnknownDesc, UnknownModelID, UnknownSN, UnknownEquipCreate)
-- at LocationID. Without equipment the call has no contract and keeps its bill code. The call's
-- address is then its location's (the equipment's own address first), as RT_SCInsertServiceCall
-- fills it.
CREATE PROCEDURE WebApp_ChangeServiceableEntity(
    IN CallID INT,
    IN EquipmentID INT,
    IN LocationID INT,
    IN ItemID INT,
    IN UnknownDesc VARCHAR(255),
    IN UnknownModelID INT,
    IN UnknownSN VARCHAR(50),
    IN UnknownEquipCreate TINYINT(1))
BEGIN
    DECLARE iLocationID INT DEFAULT NULL;
    DECLARE iCustomerID INT DEFAULT NULL;
    DECLARE iContractID INT DEFAULT NULL;
    DECLARE iBillCodeID INT DEFAULT NULL;
    DECLARE iOldEquipmentID INT;
    SET iOldEquipmentID = (SELECT c.EquipmentID FROM SCCalls c WHERE c.CallID = CallID);

    IF COALESCE(EquipmentID, 0) <> 0 THEN
        SELECT COALESCE(e.LocationID, e.CustomerID), e.CustomerID, e.BillCodeID
        INTO iLocationID, iCustomerID, iBillCodeID
        FROM SCEquipments e
        WHERE e.EquipmentID = EquipmentID;
        IF iLocationID IS NULL THEN
            SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'WebApp_ChangeServiceableEntity: the equipment does not exist';
        END IF;
        SET iContractID = fnSC_EquipmentContractID(EquipmentID, NOW());
        IF iContractID IS NOT NULL THEN
            SET iBillCodeID = COALESCE((SELECT k.BillCodeID FROM SCContracts k WHERE k.ContractID = iContractID), iBillCodeID);
        END IF;
        UPDATE SCCalls c
        SET c.EquipmentID = EquipmentID,
            c.ItemID = (SELECT e.ItemID FROM SCEquipments e WHERE e.EquipmentID = EquipmentID),
            c.CustomerID = iCustomerID, c.LocationID = iLocationID,
            c.EquipDescription = NULL, c.UnknownModelID = NULL, c.UnknownSerialNumber = NULL,
            c.AutoGenerateEquipOnInvoice = 0,
            c.ContractID = iContractID, c.BillCodeID = iBillCodeID, c.LastUpdate = NOW()
        WHERE c.CallID = CallID;
    ELSE
        SET iLocationID = (SELECT l.CustomerID FROM ARCustomers l WHERE l.CustomerID = LocationID);
        SET iCustomerID = (SELECT COALESCE(l.LocationID, l.CustomerID) FROM ARCustomers l WHERE l.CustomerID = iLocationID);
        UPDATE SCCalls c
        SET c.EquipmentID = NULL,
            c.ItemID = NULLIF(ItemID, 0),
            c.CustomerID = COALESCE(iCustomerID, c.CustomerID),
            c.LocationID = COALESCE(iLocationID, c.LocationID),
            c.EquipDescription = IF(COALESCE(ItemID, 0) = 0, UnknownDesc, NULL),
            c.UnknownModelID = IF(COALESCE(ItemID, 0) = 0, NULLIF(UnknownModelID, 0), NULL),
            c.UnknownSerialNumber = IF(COALESCE(ItemID, 0) = 0, UnknownSN, NULL),
            c.AutoGenerateEquipOnInvoice = IF(COALESCE(ItemID, 0) = 0, COALESCE(UnknownEquipCreate, 0), 0),
            c.ContractID = NULL, c.LastUpdate = NOW()
        WHERE c.CallID = CallID;
    END IF;
    UPDATE SCCalls c
        INNER JOIN ARCustomers l ON l.CustomerID = c.LocationID
        LEFT JOIN SCEquipments e ON e.EquipmentID = c.EquipmentID
    SET c.AddressStreet = COALESCE(e.Address, l.Address), c.AddressCity = COALESCE(e.City, l.City),
        c.AddressState = COALESCE(e.State, l.State), c.AddressZip = COALESCE(e.Zip, l.Zip), c.AddressCountry = l.Country
    WHERE c.CallID = CallID;

    UPDATE SCQReports r
        INNER JOIN SCCalls c ON c.CallID = r.CallID
    SET r.ContractID = c.ContractID, r.BillCodeID = c.BillCodeID
    WHERE r.CallID = CallID;
    IF NOT (COALESCE(iOldEquipmentID, 0) <=> COALESCE(EquipmentID, 0)) THEN
        UPDATE SCQReports r
        SET r.MeterDate = NULL, r.MeterDisplay = NULL, r.MeterActual = NULL, r.MeterOverride = 0,
            r.CopyCredits = 0, r.MeterReadingDate = NULL
        WHERE r.CallID = CallID;
        DELETE m FROM SCQReportMeterReadings m WHERE m.CallID = CallID;
    END IF;
END //

-- Adds vd_Labor working hours to vd_StartTime along the service-hour calendar
-- vi_ServiceHourCodeID (default 1): only the open hours of each day count (a holiday's own
-- hours, else its weekday's; SHServiceHours, SHHolidays). A code without a calendar is open
-- round the clock.
CREATE PROCEDURE Sh_AddWorkHours(
    IN vi_ServiceHourCodeID INT,
    IN vd_StartTime DATETIME,
    IN vd_Labor DOUBLE,
    OUT vd_EndTime DATETIME)
BEGIN
    DECLARE iCode INT DEFAULT COALESCE(NULLIF(vi_ServiceHourCodeID, 0), 1);
    DECLARE dCurrent DATETIME DEFAULT COALESCE(vd_StartTime, NOW());
    DECLARE iLeft INT DEFAULT ROUND(COALESCE(vd_Labor, 0) * 60);
    DECLARE iDays INT DEFAULT 0;
    DECLARE dDay DATE;
    DECLARE bOpen TINYINT(1);
    DECLARE tStart, tEnd TIME;
    DECLARE dOpen, dClose DATETIME;
    IF NOT EXISTS (SELECT 1 FROM SHServiceHours s WHERE s.ServiceHourCodeID = iCode) THEN
        SET vd_EndTime = DATE_ADD(dCurrent, INTERVAL iLeft MINUTE);
    ELSE
        WHILE iLeft > 0 AND iDays < 3660 DO
            SET dDay = DATE(dCurrent);
            IF EXISTS (SELECT 1 FROM SHHolidays h WHERE h.ServiceHourCodeID = iCode AND h.HolidayDate = dDay) THEN
                SET bOpen = (SELECT h.IsOpen FROM SHHolidays h WHERE h.ServiceHourCodeID = iCode AND h.HolidayDate = dDay),
                    tStart = (SELECT h.StartHour FROM SHHolidays h WHERE h.ServiceHourCodeID = iCode AND h.HolidayDate = dDay),
                    tEnd = (SELECT h.EndHour FROM SHHolidays h WHERE h.ServiceHourCodeID = iCode AND h.HolidayDate = dDay);
            ELSE
                SET bOpen = (SELECT s.IsOpen FROM SHServiceHours s WHERE s.ServiceHourCodeID = iCode AND s.DayOfWeek = DAYOFWEEK(dDay)),
                    tStart = (SELECT s.StartHour FROM SHServiceHours s WHERE s.ServiceHourCodeID = iCode AND s.DayOfWeek = DAYOFWEEK(dDay)),
                    tEnd = (SELECT s.EndHour FROM SHServiceHours s WHERE s.ServiceHourCodeID = iCode AND s.DayOfWeek = DAYOFWEEK(dDay));
            END IF;
            IF COALESCE(bOpen, 0) = 1 THEN
                SET dOpen = TIMESTAMP(dDay, COALESCE(tStart, '00:00:00')),
                    dClose = IF(tEnd IS NULL, TIMESTAMP(DATE_ADD(dDay, INTERVAL 1 DAY)), TIMESTAMP(dDay, tEnd));
                IF dCurrent < dOpen THEN
                    SET dCurrent = dOpen;
                END IF;
                IF dCurrent < dClose THEN
                    IF TIMESTAMPDIFF(MINUTE, dCurrent, dClose) >= iLeft THEN
                        SET dCurrent = DATE_ADD(dCurrent, INTERVAL iLeft MINUTE), iLeft = 0;
                    ELSE
                        SET iLeft = iLeft - TIMESTAMPDIFF(MINUTE, dCurrent, dClose);
                    END IF;
                END IF;
            END IF;
            IF iLeft > 0 THEN
                SET dCurrent = TIMESTAMP(DATE_ADD(dDay, INTERVAL 1 DAY)), iDays = iDays + 1;
            END IF;
        END WHILE;
        SET vd_EndTime = dCurrent;
    END IF;
END //

-- Recomputes the response time of the call: the report's ResponseHours from the call date (or
-- the response override date, set when a hold's release restarts the count) to the first
-- arrival (0 before any), and the date of this calculation.
CREATE PROCEDURE SC_CallUpdateResponseTime(
    IN CallID INT)
BEGIN
    UPDATE SCQReports r
        INNER JOIN SCCalls c ON c.CallID = r.CallID
    SET r.ResponseHours = (SELECT COALESCE(TIMESTAMPDIFF(MINUTE, COALESCE(c.ResponseCalcOverrideDate, c.Date), MIN(l.ArrivalDate)) / 60.0, 0)
                           FROM SCQReportLabors l
                           WHERE l.CallID = c.CallID AND l.ArrivalDate >= COALESCE(c.ResponseCalcOverrideDate, c.Date))
    WHERE r.CallID = CallID;
    UPDATE SCCalls c SET c.UntilDueLastCalcDate = NOW() WHERE c.CallID = CallID;
END //

-- Puts the call on hold with the code OnHoldCodeID: a new hold row (set at SetDate, default now,
-- by User), status H and the call's current hold code.
CREATE PROCEDURE WebApp_CallHoldSet(
    IN CallID INT,
    IN OnHoldCodeID INT,
    IN User VARCHAR(50),
    IN SetDate DATETIME)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM SHOnHoldCodes h WHERE h.OnHoldCodeID = OnHoldCodeID) THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'WebApp_CallHoldSet: the hold code does not exist';
    END IF;
    INSERT INTO SCQReportHolds (CallID, OnHoldCodeID, SetTime, SetByUser)
    SELECT c.CallID, OnHoldCodeID, COALESCE(SetDate, NOW()), User
    FROM SCCalls c
    WHERE c.CallID = CallID;
    UPDATE SCCalls c
    SET c.Status = 'H', c.OnHoldCodeID = OnHoldCodeID, c.UpdatorID = User, c.LastUpdate = NOW()
    WHERE c.CallID = CallID;
END //

-- Releases the hold ReportHoldID of the call (NULL: its latest open hold). While other holds
-- stay open the call keeps status H with the latest of their codes; else it goes back to
-- pending at the end of its technician's calls, and when the released code says so the
-- response count restarts at the release (due date = release + desired response hours along the
-- call's service hours, start priority).
CREATE PROCEDURE WebApp_CallHoldRelease(
    IN CallID INT,
    IN ReportHoldID INT,
    IN User VARCHAR(50))
BEGIN
    DECLARE iHoldID INT;
    DECLARE iOpenCodeID INT;
    DECLARE bRestart TINYINT(1) DEFAULT 0;
    DECLARE dRelease DATETIME DEFAULT DATE_FORMAT(NOW(), '%Y-%m-%d %H:%i:00');
    DECLARE dDue DATETIME;
    DECLARE iServiceHourCodeID INT;
    DECLARE dblResponse DOUBLE;
    DECLARE iNextOrder INT;

    SET iHoldID = COALESCE(NULLIF(ReportHoldID, 0),
        (SELECT h.ReportHoldID FROM SCQReportHolds h
         WHERE h.CallID = CallID AND h.ReleaseTime IS NULL
         ORDER BY h.SetTime DESC, h.ReportHoldID DESC LIMIT 1));
    SET bRestart = COALESCE((SELECT oc.UseReleaseTimeForResponseCalc FROM SCQReportHolds h
                                 INNER JOIN SHOnHoldCodes oc ON oc.OnHoldCodeID = h.OnHoldCodeID
                             WHERE h.ReportHoldID = iHoldID AND h.CallID = CallID AND h.ReleaseTime IS NULL), 0);
    UPDATE SCQReportHolds h
    SET h.ReleaseTime = NOW(), h.ReleasedByUser = User
    WHERE h.ReportHoldID = iHoldID AND h.CallID = CallID AND h.ReleaseTime IS NULL;

    SET iOpenCodeID = (SELECT h.OnHoldCodeID FROM SCQReportHolds h
                       WHERE h.CallID = CallID AND h.ReleaseTime IS NULL
                       ORDER BY h.SetTime DESC, h.ReportHoldID DESC LIMIT 1);
    IF iOpenCodeID IS NOT NULL THEN
        UPDATE SCCalls c
        SET c.OnHoldCodeID = iOpenCodeID, c.UpdatorID = User, c.LastUpdate = NOW()
        WHERE c.CallID = CallID;
    ELSE
        SET iNextOrder = (SELECT COALESCE(MAX(o.CallOrder) + 1, -1)
                          FROM SCCalls o INNER JOIN SCCalls me ON me.TechnicianID = o.TechnicianID
                          WHERE me.CallID = CallID AND o.CallOrder < 2147483637);
        UPDATE SCCalls c
        SET c.Status = 'P', c.OnHoldCodeID = NULL, c.OnHoldReleaseDate = dRelease, c.OnHoldReleaserID = User,
            c.CallOrder = iNextOrder, c.UpdatorID = User, c.LastUpdate = NOW()
        WHERE c.CallID = CallID AND c.Status = 'H';
        IF bRestart = 1 THEN
            SELECT c.ServiceHourCodeID, COALESCE(c.DesiredResponseTime, 0)
            INTO iServiceHourCodeID, dblResponse
            FROM SCCalls c WHERE c.CallID = CallID;
            CALL Sh_AddWorkHours(iServiceHourCodeID, dRelease, dblResponse, dDue);
            UPDATE SCCalls c
            SET c.UntilDueLastCalcDate = NULL, c.ResponseCalcOverrideDate = dRelease,
                c.PriorityID = COALESCE(c.StartPriorityID, c.PriorityID),
                c.ReqDate = DATE_FORMAT(dDue, '%Y-%m-%d %H:%i:00')
            WHERE c.CallID = CallID;
            CALL SC_CallUpdateResponseTime(CallID);
        END IF;
    END IF;
END //

-- Gives the call to NewTechnicianID (NULL: the unassigned technician of the registry value
-- UnassignedTech) at the end of that technician's calls, checked in; a new technician who was
-- an assistant on the call is one no more.
CREATE PROCEDURE RT_CallReassign(
    IN CallID INT,
    IN NewTechnicianID INT,
    IN User VARCHAR(50))
BEGIN
    DECLARE iTechnicianID INT;
    DECLARE iCallOrder INT;
    SET iTechnicianID = COALESCE(NULLIF(NewTechnicianID, 0),
        (SELECT CAST(v.Value AS SIGNED) FROM CoRegValues v WHERE v.Name = 'UnassignedTech' LIMIT 1));
    IF NOT EXISTS (SELECT 1 FROM SCTechnicians t WHERE t.TechnicianID = iTechnicianID) THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'RT_CallReassign: the technician does not exist';
    END IF;
    SET iCallOrder = (SELECT COALESCE(MAX(c.CallOrder) + 1, 1) FROM SCCalls c
                      WHERE c.TechnicianID = iTechnicianID AND c.CallOrder < 2147483637 AND c.CallID <> CallID);
    UPDATE SCCalls c
    SET c.TechnicianID = iTechnicianID, c.CallOrder = iCallOrder, c.CheckOutTime = NULL,
        c.UpdatorID = User, c.LastUpdate = NOW()
    WHERE c.CallID = CallID;
    DELETE ct FROM SCCallTechnicians ct WHERE ct.CallID = CallID AND ct.TechnicianID = iTechnicianID;
END //

-- The technicians of the call, the primary one first (Assist = 0) and then the assistants,
-- each with his current dispatch (on any call) as RT_GetTechStatus gives it.
CREATE PROCEDURE RT_GetCallTechnicians(
    IN CallID INT)
BEGIN
    SELECT techs.Assist, a.AgentID AS ID, a.AgentNumber AS Number, a.PrefFullName AS Name, a.WorkPhone AS Phone,
        d.CallID AS DispatchedCallID, l.ReportLaborID AS DispatchedLaborID, dc.CallNumber AS DispatchedCallNumber,
        d.DispatchID IS NOT NULL AS Dispatched, l.ArrivalDate IS NOT NULL AS Arrived, l.DepartureDate IS NOT NULL AS Departed
    FROM (SELECT 0 AS Assist, c.TechnicianID FROM SCCalls c WHERE c.CallID = CallID
          UNION
          SELECT 1, ct.TechnicianID FROM SCCallTechnicians ct WHERE ct.CallID = CallID AND ct.Assist = 1) techs
        INNER JOIN SHAgents a ON a.AgentID = techs.TechnicianID
        LEFT JOIN SCDispatches d ON d.TechnicianID = a.AgentID
        LEFT JOIN SCCalls dc ON dc.CallID = d.CallID
        LEFT JOIN SCQReportLabors l ON l.DispatchID = d.DispatchID
    ORDER BY techs.Assist, a.PrefFullName;
END //

-- The active technicians (not the unassigned one) who are neither the primary technician nor
-- an assistant of the call ExcludedCallID, with their current dispatch, by name.
CREATE PROCEDURE RT_GetAllTechnicians(
    IN ExcludedCallID INT)
BEGIN
    SELECT a.AgentID AS ID, a.AgentNumber AS Number, a.PrefFullName AS Name, a.WorkPhone AS Phone,
        d.CallID AS DispatchedCallID, l.ReportLaborID AS DispatchedLaborID, dc.CallNumber AS DispatchedCallNumber,
        d.DispatchID IS NOT NULL AS Dispatched, l.ArrivalDate IS NOT NULL AS Arrived, l.DepartureDate IS NOT NULL AS Departed
    FROM SCTechnicians t
        INNER JOIN SHAgents a ON a.AgentID = t.TechnicianID
        LEFT JOIN SCDispatches d ON d.TechnicianID = a.AgentID
        LEFT JOIN SCCalls dc ON dc.CallID = d.CallID
        LEFT JOIN SCQReportLabors l ON l.DispatchID = d.DispatchID
    WHERE t.Active = 1 AND a.Active = 1
        AND NOT EXISTS (SELECT 1 FROM CoRegValues v WHERE v.Name = 'UnassignedTech' AND v.Value = CAST(t.TechnicianID AS CHAR))
        AND NOT EXISTS (SELECT 1 FROM SCCalls c WHERE c.CallID = ExcludedCallID AND c.TechnicianID = t.TechnicianID)
        AND NOT EXISTS (SELECT 1 FROM SCCallTechnicians ct WHERE ct.CallID = ExcludedCallID AND ct.TechnicianID = t.TechnicianID)
    ORDER BY a.PrefFullName;
END //

-- Removes the assisting technician from the call: his dispatch on it and his labor rows there
-- that have only a dispatch time go with him.
CREATE PROCEDURE RT_RemoveAssistant(
    IN CallID INT,
    IN TechnicianID INT,
    IN UserID VARCHAR(50))
BEGIN
    DELETE l FROM SCQReportLabors l
    WHERE l.CallID = CallID AND l.TechnicianID = TechnicianID AND l.Assist = 1
        AND l.ArrivalDate IS NULL AND l.DepartureDate IS NULL;
    DELETE d FROM SCDispatches d WHERE d.CallID = CallID AND d.TechnicianID = TechnicianID;
    DELETE ct FROM SCCallTechnicians ct
    WHERE ct.CallID = CallID AND ct.TechnicianID = TechnicianID AND ct.Assist = 1;
END //

DELIMITER ;
