-- The stored procedures of the time-card pages (ptimesummary, pcreatepayperiod, ptimecardsummary,
-- ptimecardday, ptimecarddayentry, pTimeCardSummaryPreview, pshowgaps) that no other area writes:
-- the activities time sheet named by option PrintActivitiesTimesheet.SQLProcedure. Parameters are
-- named as the callers name them, without the '@'; a NULL parameter means "use the default".
USE rt_demo;

DELIMITER //

-- Text made safe for an XML attribute value (NULL gives '').
CREATE FUNCTION fnRT_XmlAttr(s VARCHAR(4000)) RETURNS VARCHAR(8000) DETERMINISTIC
BEGIN
    RETURN REPLACE(REPLACE(REPLACE(REPLACE(COALESCE(s, ''), '&', '&amp;'), '<', '&lt;'), '>', '&gt;'), '"', '&quot;');
END //

-- The activities time sheet of a time card, as one XML document in Column1 (what SQL Server's
-- FOR XML gives): <TimeSheet> with the technician, the pay period and the card's status; one
-- <Day> per day of the card with its paid, unpaid and total hours, gaps and conflicts; in each
-- day one <Entry> per activity, in order of time: the submitted entries once the card is
-- submitted, else the time-card entries, the travel and work of the technician's call labor
-- begun that day (the call number as description) and his unavailable times that day, with
-- time in and out, activity code and description, hours, whether they are paid, the source
-- (a resource key while open) and odometers. Times are ISO (yyyy-mm-ddThh:mm:ss), numbers
-- invariant. For a card that does not exist, the result set has no row.
CREATE PROCEDURE RT_PrintActivitiesTimesheet(
    IN TimeCardID INT)
BEGIN
    DECLARE iCardID INT DEFAULT COALESCE(TimeCardID, 0);
    DECLARE bSubmitted TINYINT(1);
    DECLARE iAgentID INT;
    DECLARE sXml LONGTEXT;
    DECLARE dDay DATETIME;
    DECLARE dLastDay DATETIME DEFAULT NULL;
    DECLARE sDay LONGTEXT;
    DECLARE sEntry LONGTEXT;
    DECLARE bDone TINYINT(1) DEFAULT 0;
    DECLARE cur CURSOR FOR
        SELECT d.Day,
            CONCAT('<Day Date="', DATE_FORMAT(d.Day, '%Y-%m-%dT%H:%i:%s'),
                '" Weekday="', DAYNAME(d.Day),
                '" PaidHours="', ROUND(d.NormalHours, 2),
                '" UnpaidHours="', ROUND(d.NonPayHours, 2),
                '" TotalHours="', ROUND(d.NormalHours, 2) + ROUND(d.NonPayHours, 2),
                '" Gaps="', d.Gaps, '" Conflicts="', d.Conflicts, '">'),
            CASE WHEN e.TimeIn IS NULL THEN NULL ELSE
                CONCAT('<Entry TimeIn="', DATE_FORMAT(e.TimeIn, '%Y-%m-%dT%H:%i:%s'),
                    '" TimeOut="', DATE_FORMAT(e.TimeOut, '%Y-%m-%dT%H:%i:%s'),
                    '" ActivityCode="', fnRT_XmlAttr(ac.ActivityCode),
                    '" Activity="', fnRT_XmlAttr(ac.Description),
                    '" Hours="', ROUND(TIMESTAMPDIFF(MINUTE, e.TimeIn, e.TimeOut) / 60, 2),
                    '" Paid="', COALESCE(acc.PaidTime, 0),
                    '" Description="', fnRT_XmlAttr(e.Description),
                    '" Source="', fnRT_XmlAttr(e.Source),
                    '" BeginOdometer="', COALESCE(e.BeginOdometer, ''),
                    '" EndOdometer="', COALESCE(e.EndOdometer, ''), '" />') END
        FROM PRTimecardDays d
            LEFT JOIN (
                SELECT te.Day, te.TimeIn, te.TimeOut, te.ActivityCodeID, te.Description,
                    'TIME_CARD' AS Source, te.BeginOdometer, te.EndOdometer
                FROM PRTimeCardTempEntries te
                WHERE te.TimeCardID = iCardID AND bSubmitted = 0
                UNION ALL
                SELECT dd.Day, l.DispatchDate, l.ArrivalDate, l.ActivityCodeID, c.CallNumber,
                    'SERVICE_TRAVEL', l.BeginOdometer, l.EndOdometer
                FROM PRTimecardDays dd
                    INNER JOIN SCQReportLabors l ON l.TechnicianID = iAgentID
                        AND l.DispatchDate >= dd.Day AND l.DispatchDate < DATE_ADD(dd.Day, INTERVAL 1 DAY)
                        AND l.ArrivalDate IS NOT NULL
                    INNER JOIN SCCalls c ON c.CallID = l.CallID
                WHERE dd.TimecardID = iCardID AND bSubmitted = 0
                UNION ALL
                SELECT dd.Day, l.ArrivalDate, l.DepartureDate, l.ActivityCodeID, c.CallNumber,
                    'SERVICE_LABOR', NULL, NULL
                FROM PRTimecardDays dd
                    INNER JOIN SCQReportLabors l ON l.TechnicianID = iAgentID
                        AND l.ArrivalDate >= dd.Day AND l.ArrivalDate < DATE_ADD(dd.Day, INTERVAL 1 DAY)
                        AND l.DepartureDate IS NOT NULL
                    INNER JOIN SCCalls c ON c.CallID = l.CallID
                WHERE dd.TimecardID = iCardID AND bSubmitted = 0
                UNION ALL
                SELECT dd.Day, GREATEST(u.UnavailableFrom, dd.Day), LEAST(u.UnavailableTo, DATE_ADD(dd.Day, INTERVAL 1 DAY)),
                    u.ActivityCodeID, u.Description, 'UNAVAILABLE', NULL, NULL
                FROM PRTimecardDays dd
                    INNER JOIN SHAgentUnavailableHistory u ON u.AgentID = iAgentID
                        AND u.UnavailableFrom < DATE_ADD(dd.Day, INTERVAL 1 DAY) AND u.UnavailableTo > dd.Day
                WHERE dd.TimecardID = iCardID AND bSubmitted = 0
                UNION ALL
                SELECT CAST(DATE(s.TimeIn) AS DATETIME), s.TimeIn, s.TimeOut, s.ActivityCodeID, s.Description,
                    s.Source, s.BeginOdometer, s.EndOdometer
                FROM PRTimeCards s
                WHERE s.PayPeriodTimecardID = iCardID AND bSubmitted = 1
            ) e ON e.Day = d.Day
            LEFT JOIN PRActivityCodes ac ON ac.ActivityCodeID = e.ActivityCodeID
            LEFT JOIN PRActivityCodeCategories acc ON acc.ActivityCodeCategoryID = ac.ActivityCodeCategoryID
        WHERE d.TimecardID = iCardID
        ORDER BY d.Day, e.TimeIn, e.TimeOut;
    DECLARE CONTINUE HANDLER FOR NOT FOUND SET bDone = 1;

    SELECT tc.Status = 'Submitted', tc.AgentID,
        CONCAT('<TimeSheet TimeCardID="', tc.TimeCardID,
            '" Status="', fnRT_XmlAttr(tc.Status),
            '" TechnicianID="', tc.AgentID,
            '" TechnicianNumber="', fnRT_XmlAttr(a.AgentNumber),
            '" TechnicianName="', fnRT_XmlAttr(a.PrefFullName),
            '" PayPeriod="', fnRT_XmlAttr(pp.Description),
            '" PayFromDate="', DATE_FORMAT(pp.PayFromDate, '%Y-%m-%dT%H:%i:%s'),
            '" PayToDate="', DATE_FORMAT(pp.PayToDate, '%Y-%m-%dT%H:%i:%s'),
            '" PaidHours="', COALESCE((SELECT ROUND(SUM(x.NormalHours), 2) FROM PRTimecardDays x WHERE x.TimecardID = tc.TimeCardID), 0),
            '" UnpaidHours="', COALESCE((SELECT ROUND(SUM(x.NonPayHours), 2) FROM PRTimecardDays x WHERE x.TimecardID = tc.TimeCardID), 0),
            '">')
    INTO bSubmitted, iAgentID, sXml
    FROM PRPayPeriodTimecards tc
        INNER JOIN PRPayPeriods pp ON pp.PayPeriodID = tc.PayPeriodID
        LEFT JOIN SHAgents a ON a.AgentID = tc.AgentID
    WHERE tc.TimeCardID = iCardID;

    IF sXml IS NULL THEN
        SELECT CAST(NULL AS CHAR) AS Column1 FROM DUAL WHERE 1 = 0;
    ELSE
        SET bDone = 0;
        OPEN cur;
        read_loop: LOOP
            FETCH cur INTO dDay, sDay, sEntry;
            IF bDone = 1 THEN
                LEAVE read_loop;
            END IF;
            IF dLastDay IS NULL OR dDay <> dLastDay THEN
                IF dLastDay IS NOT NULL THEN
                    SET sXml = CONCAT(sXml, '</Day>');
                END IF;
                SET sXml = CONCAT(sXml, sDay);
                SET dLastDay = dDay;
            END IF;
            IF sEntry IS NOT NULL THEN
                SET sXml = CONCAT(sXml, sEntry);
            END IF;
        END LOOP;
        CLOSE cur;
        IF dLastDay IS NOT NULL THEN
            SET sXml = CONCAT(sXml, '</Day>');
        END IF;
        SELECT CONCAT(sXml, '</TimeSheet>') AS Column1;
    END IF;
END //

DELIMITER ;
