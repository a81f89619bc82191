-- The stored procedures of a call's labor: dispatch, arrival, departure and undispatch of a
-- technician, the regular and overtime minutes of the service-hour calendar, removing a labor
-- row, its interruptions, and the pricing of the labor rows with the report's labor totals.
-- Parameters are named as the callers name them, without the '@'; a NULL parameter means "use
-- the default". Columns are always qualified, since a parameter hides a column of its name.
USE rt_demo;

DELIMITER //

-- Minutes of regular work (vd_Labor) and overtime (vd_Overtime) between two times along the
-- service-hour calendar (code 1 when NULL): regular is the time inside each day's business hours
-- (a holiday's own hours when it is open, none when it is closed), overtime is the rest.
CREATE PROCEDURE Sh_DiffWorkHours(
    IN vi_ServiceHourCodeID INT,
    IN vd_StartTime DATETIME,
    IN vd_EndTime DATETIME,
    OUT vd_Labor DOUBLE,
    OUT vd_Overtime DOUBLE)
BEGIN
    DECLARE iCode INT DEFAULT COALESCE(vi_ServiceHourCodeID, 1);
    DECLARE dDay DATE;
    DECLARE bOpen TINYINT(1);
    DECLARE tStart TIME;
    DECLARE tEnd TIME;
    DECLARE dFrom DATETIME;
    DECLARE dTo DATETIME;
    DECLARE fRegular DOUBLE DEFAULT 0;
    SET vd_Labor = 0, vd_Overtime = 0;
    IF vd_StartTime IS NOT NULL AND vd_EndTime IS NOT NULL AND vd_EndTime > vd_StartTime THEN
        SET dDay = DATE(vd_StartTime);
        WHILE dDay <= DATE(vd_EndTime) DO
            SET bOpen = NULL, tStart = NULL, tEnd = NULL;
            SELECT h.IsOpen, h.StartHour, h.EndHour INTO bOpen, tStart, tEnd
            FROM SHHolidays h
            WHERE h.ServiceHourCodeID = iCode AND h.HolidayDate = dDay;
            IF bOpen IS NULL THEN
                SELECT s.IsOpen, s.StartHour, s.EndHour INTO bOpen, tStart, tEnd
                FROM SHServiceHours s
                WHERE s.ServiceHourCodeID = iCode AND s.DayOfWeek = DAYOFWEEK(dDay);
            END IF;
            IF bOpen = 1 AND tStart IS NOT NULL AND tEnd IS NOT NULL THEN
                SET dFrom = GREATEST(vd_StartTime, TIMESTAMP(dDay, tStart));
                SET dTo = LEAST(vd_EndTime, TIMESTAMP(dDay, tEnd));
                IF dTo > dFrom THEN
                    SET fRegular = fRegular + TIMESTAMPDIFF(SECOND, dFrom, dTo) / 60.0;
                END IF;
            END IF;
            SET dDay = DATE_ADD(dDay, INTERVAL 1 DAY);
        END WHILE;
        SET vd_Labor = fRegular;
        SET vd_Overtime = TIMESTAMPDIFF(SECOND, vd_StartTime, vd_EndTime) / 60.0 - fRegular;
    END IF;
END //

-- The labor and overtime hours of one labor row from its arrival and departure (calendar code 1,
-- as Synch_Labor.CalculateHours), less its interruptions: from overtime first when the Shell
-- registry value InterruptHours is 1, else from regular hours first. Used by RT_DepartCall.
CREATE PROCEDURE RT_LaborCalcHours(
    IN ReportLaborID INT)
BEGIN
    DECLARE dArrival DATETIME;
    DECLARE dDeparture DATETIME;
    DECLARE fLabor DOUBLE;
    DECLARE fOvertime DOUBLE;
    DECLARE fInterrupt DOUBLE;
    DECLARE bOvertimeFirst TINYINT(1);
    SELECT l.ArrivalDate, l.DepartureDate INTO dArrival, dDeparture
    FROM SCQReportLabors l WHERE l.ReportLaborID = ReportLaborID;
    IF dArrival IS NOT NULL AND dDeparture IS NOT NULL THEN
        CALL Sh_DiffWorkHours(1, dArrival, dDeparture, fLabor, fOvertime);
        SET fLabor = fLabor / 60.0, fOvertime = fOvertime / 60.0;
        SET fInterrupt = COALESCE((SELECT SUM(i.Hours) FROM SCQReportInterrupts i
                                   WHERE i.ReportLaborID = ReportLaborID), 0);
        SET bOvertimeFirst = COALESCE((SELECT v.Value = '1' FROM CoRegValues v
                                           INNER JOIN CoRegKeys k ON k.KeyID = v.KeyID
                                       WHERE k.ParentID = 0 AND k.SubKey = 'Shell'
                                           AND v.Name = 'InterruptHours'), 0);
        IF fInterrupt > fLabor + fOvertime THEN
            SET fInterrupt = fLabor + fOvertime;
        END IF;
        IF bOvertimeFirst = 1 THEN
            IF fOvertime >= fInterrupt THEN
                SET fOvertime = fOvertime - fInterrupt;
            ELSE
                SET fLabor = fLabor + fOvertime - fInterrupt, fOvertime = 0;
            END IF;
        ELSEIF fLabor >= fInterrupt THEN
            SET fLabor = fLabor - fInterrupt;
        ELSE
            SET fOvertime = fLabor + fOvertime - fInterrupt, fLabor = 0;
        END IF;
        UPDATE SCQReportLabors l
        SET l.LaborHours = fLabor,
            l.OvertimeHours = fOvertime,
            l.InterruptHours = fInterrupt,
            l.ActualHours = TIMESTAMPDIFF(SECOND, dArrival, dDeparture) / 3600.0,
            l.RecalcNeeded = 1
        WHERE l.ReportLaborID = ReportLaborID;
    END IF;
END //

-- Prices the call's labor rows flagged RecalcNeeded: travel hours from dispatch to arrival when
-- not set, mileage from the odometers, the rates of the row's activity code (SCLaborRates, else
-- the default row), Amount = regular x rate + overtime x overtime rate, TravelAmount = travel x
-- travel rate. Then the report's LaborAmount and TravelAmount are the sums over all labor rows of
-- the call (RT_CallEnsureReportRow makes the report row when missing).
CREATE PROCEDURE RT_SCCallCalcReportLabors(
    IN vi_CallID INT)
BEGIN
    UPDATE SCQReportLabors l
    SET l.TravelHours = CASE
            WHEN l.DispatchDate IS NOT NULL AND l.ArrivalDate IS NOT NULL AND l.ArrivalDate > l.DispatchDate
                THEN TIMESTAMPDIFF(SECOND, l.DispatchDate, l.ArrivalDate) / 3600.0
            ELSE 0 END
    WHERE l.CallID = vi_CallID AND l.RecalcNeeded = 1 AND l.TravelHours IS NULL;

    UPDATE SCQReportLabors l
    SET l.Mileage = CASE WHEN l.BeginOdometer IS NOT NULL AND l.EndOdometer IS NOT NULL
                         THEN l.EndOdometer - l.BeginOdometer ELSE l.Mileage END,
        l.LaborRate = COALESCE(
            (SELECT r.LaborRate FROM SCLaborRates r WHERE r.ActivityCodeID = l.ActivityCodeID),
            (SELECT r.LaborRate FROM SCLaborRates r WHERE r.ActivityCodeID IS NULL), 0),
        l.OvertimeRate = COALESCE(
            (SELECT r.OvertimeRate FROM SCLaborRates r WHERE r.ActivityCodeID = l.ActivityCodeID),
            (SELECT r.OvertimeRate FROM SCLaborRates r WHERE r.ActivityCodeID IS NULL), 0),
        l.TravelRate = COALESCE(
            (SELECT r.TravelRate FROM SCLaborRates r WHERE r.ActivityCodeID = l.ActivityCodeID),
            (SELECT r.TravelRate FROM SCLaborRates r WHERE r.ActivityCodeID IS NULL), 0)
    WHERE l.CallID = vi_CallID AND l.RecalcNeeded = 1;

    UPDATE SCQReportLabors l
    SET l.Amount = ROUND(COALESCE(l.LaborHours, 0) * l.LaborRate
                         + COALESCE(l.OvertimeHours, 0) * l.OvertimeRate, 2),
        l.TravelAmount = ROUND(COALESCE(l.TravelHours, 0) * l.TravelRate, 2)
    WHERE l.CallID = vi_CallID AND l.RecalcNeeded = 1;

    CALL RT_CallEnsureReportRow(vi_CallID);

    UPDATE SCQReports q
    SET q.LaborAmount = COALESCE((SELECT SUM(l.Amount) FROM SCQReportLabors l WHERE l.CallID = vi_CallID), 0),
        q.TravelAmount = COALESCE((SELECT SUM(l.TravelAmount) FROM SCQReportLabors l WHERE l.CallID = vi_CallID), 0),
        q.LastUpdate = NOW()
    WHERE q.CallID = vi_CallID;
END //

-- Dispatches the technician to the call: any dispatch the technician still holds is ended (its
-- call goes back to scheduled or pending, as on undispatch, when nobody else is dispatched to it), a new SCDispatches row, the
-- call's status D, and a new labor row (ID from the SCQReportLabors counter, as GetCounter
-- hands them out) with the dispatch time, the call type's activity code and the dispatch it
-- belongs to; its ID comes back in ReportLaborID.
CREATE PROCEDURE RT_DispatchCall(
    IN UserID VARCHAR(50),
    IN CallID INT,
    IN DispatchDate DATETIME,
    IN TechnicianID INT,
    OUT ReportLaborID INT)
BEGIN
    DECLARE iDispatchID INT;
    DECLARE iLaborID INT;
    DECLARE iActivityCodeID INT;

    UPDATE SCCalls c
    SET c.Status = IF(c.EstStartDate IS NULL, 'P', 'S'), c.LastUpdate = NOW(), c.UpdatorID = UserID
    WHERE c.Status = 'D' AND c.CallID <> CallID
        AND c.CallID IN (SELECT d.CallID FROM SCDispatches d WHERE d.TechnicianID = TechnicianID)
        AND NOT EXISTS (SELECT 1 FROM SCDispatches o
                        WHERE o.CallID = c.CallID AND o.TechnicianID <> TechnicianID);
    DELETE d FROM SCDispatches d WHERE d.TechnicianID = TechnicianID;

    INSERT INTO SCDispatches (TechnicianID, CallID) VALUES (TechnicianID, CallID);
    SET iDispatchID = LAST_INSERT_ID();

    UPDATE CoCounters k SET k.NextValue = k.NextValue + 1
    WHERE k.TableName = 'SCQReportLabors' AND k.ColumnName = 'ReportLaborID';
    IF ROW_COUNT() > 0 THEN
        SELECT k.NextValue - 1 INTO iLaborID FROM CoCounters k
        WHERE k.TableName = 'SCQReportLabors' AND k.ColumnName = 'ReportLaborID';
    ELSE
        SET iLaborID = COALESCE((SELECT MAX(l.ReportLaborID) FROM SCQReportLabors l), 0) + 1;
        INSERT INTO CoCounters (TableName, ColumnName, NextValue)
        VALUES ('SCQReportLabors', 'ReportLaborID', iLaborID + 1);
    END IF;

    SELECT ct.ActivityCodeID INTO iActivityCodeID
    FROM SCCalls c INNER JOIN SCCallTypes ct ON ct.CallTypeID = c.CallTypeID
    WHERE c.CallID = CallID;

    INSERT INTO SCQReportLabors (ReportLaborID, CallID, TechnicianID, DispatchID, DispatchDate,
        ActivityCodeID, RecalcNeeded, Assist, CreatorID, CreateDate, UpdatorID, LastUpdate)
    VALUES (iLaborID, CallID, TechnicianID, iDispatchID, DispatchDate,
        COALESCE(iActivityCodeID, 1), 1,
        EXISTS (SELECT 1 FROM SCCallTechnicians t
                WHERE t.CallID = CallID AND t.TechnicianID = TechnicianID AND t.Assist = 1),
        UserID, NOW(), UserID, NOW());

    UPDATE SCCalls c
    SET c.Status = 'D', c.LastUpdate = NOW(), c.UpdatorID = UserID
    WHERE c.CallID = CallID AND c.Status IN ('P', 'S', 'D');

    SET ReportLaborID = iLaborID;
END //

-- Records the technician's arrival on the labor row (again on a re-arrival): the arrival time,
-- travel hours to be recalculated, and the report's response hours from the call's received time
-- (or the response override date a hold's release sets) to its first arrival after it. The row is then priced.
CREATE PROCEDURE RT_ArriveCall(
    IN UserID VARCHAR(50),
    IN CallID INT,
    IN LaborID INT,
    IN ArrivalDate DATETIME,
    IN TechnicianID INT)
BEGIN
    UPDATE SCQReportLabors l
    SET l.ArrivalDate = ArrivalDate, l.TravelHours = NULL, l.RecalcNeeded = 1,
        l.UpdatorID = UserID, l.LastUpdate = NOW()
    WHERE l.ReportLaborID = LaborID AND l.CallID = CallID AND l.TechnicianID = TechnicianID;

    CALL RT_LaborCalcHours(LaborID);
    CALL RT_SCCallCalcReportLabors(CallID);

    UPDATE SCQReports q
    SET q.ResponseHours = (SELECT TIMESTAMPDIFF(SECOND, COALESCE(c.ResponseCalcOverrideDate, c.Date), MIN(l.ArrivalDate)) / 3600.0
                           FROM SCCalls c INNER JOIN SCQReportLabors l ON l.CallID = c.CallID
                           WHERE c.CallID = CallID AND l.ArrivalDate >= COALESCE(c.ResponseCalcOverrideDate, c.Date))
    WHERE q.CallID = CallID;
END //

-- Records the technician's departure on the labor row (again on a re-departure): the departure
-- time, regular, overtime and actual hours from arrival to departure, and the row's price with
-- the report's labor totals. The technician stays dispatched to the call until undispatched.
CREATE PROCEDURE RT_DepartCall(
    IN UserID VARCHAR(50),
    IN CallID INT,
    IN LaborID INT,
    IN DepartureDate DATETIME,
    IN TechnicianID INT)
BEGIN
    UPDATE SCQReportLabors l
    SET l.DepartureDate = DepartureDate, l.RecalcNeeded = 1,
        l.UpdatorID = UserID, l.LastUpdate = NOW()
    WHERE l.ReportLaborID = LaborID AND l.CallID = CallID AND l.TechnicianID = TechnicianID;

    CALL RT_LaborCalcHours(LaborID);
    CALL RT_SCCallCalcReportLabors(CallID);
END //

-- Ends the technician's dispatch to the call: with RemoveEmptyLabor the dispatch's labor row is
-- deleted when it has no arrival yet; the SCDispatches row goes; a dispatched call nobody else is
-- dispatched to goes back to scheduled (with an estimated start) or pending.
CREATE PROCEDURE RT_UndispatchCall(
    IN UserID VARCHAR(50),
    IN CallID INT,
    IN RemoveEmptyLabor TINYINT(1),
    IN TechnicianID INT)
BEGIN
    IF COALESCE(RemoveEmptyLabor, 0) = 1 THEN
        DELETE i FROM SCQReportInterrupts i
            INNER JOIN SCQReportLabors l ON l.ReportLaborID = i.ReportLaborID
            INNER JOIN SCDispatches d ON d.DispatchID = l.DispatchID
        WHERE d.CallID = CallID AND d.TechnicianID = TechnicianID AND l.ArrivalDate IS NULL;
        DELETE l FROM SCQReportLabors l
            INNER JOIN SCDispatches d ON d.DispatchID = l.DispatchID
        WHERE d.CallID = CallID AND d.TechnicianID = TechnicianID AND l.ArrivalDate IS NULL;
    END IF;

    DELETE d FROM SCDispatches d WHERE d.CallID = CallID AND d.TechnicianID = TechnicianID;

    UPDATE SCCalls c
    SET c.Status = IF(c.EstStartDate IS NULL, 'P', 'S'), c.LastUpdate = NOW(), c.UpdatorID = UserID
    WHERE c.CallID = CallID AND c.Status = 'D'
        AND NOT EXISTS (SELECT 1 FROM SCDispatches o WHERE o.CallID = CallID);

    CALL RT_SCCallCalcReportLabors(CallID);
END //

-- Deletes one labor row and its interruptions.
CREATE PROCEDURE RT_SCClearCallLabors(
    IN ReportLaborID INT)
BEGIN
    DELETE i FROM SCQReportInterrupts i WHERE i.ReportLaborID = ReportLaborID;
    DELETE l FROM SCQReportLabors l WHERE l.ReportLaborID = ReportLaborID;
END //

-- Inserts one interruption of a labor row.
CREATE PROCEDURE RT_LaborInterruptionInsert(
    IN ReportLaborID INT,
    IN DetailID INT,
    IN InterruptCodeID INT,
    IN Description VARCHAR(255),
    IN Hours DOUBLE,
    IN UserID VARCHAR(50))
BEGIN
    INSERT INTO SCQReportInterrupts (ReportLaborID, DetailID, InterruptCodeID, Description, Hours,
        CreatorID, CreateDate, UpdatorID, LastUpdate)
    VALUES (ReportLaborID, DetailID, InterruptCodeID, Description, COALESCE(Hours, 0),
        UserID, NOW(), UserID, NOW());
END //

DELIMITER ;
