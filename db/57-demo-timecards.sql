-- Demo rows of the time cards of tech1 (employee 2, payroll group 1): the open pay periods of
-- group 1 (1 = the current month with card 1700, 1701 = a past week with the complete card 1701,
-- 1700 = next month without a card), the days of both cards, time-card entries (a day with
-- overlapping entries, a day with a gap, a complete day, an unavailable day), activity codes that
-- need a customer, a description or a sales rep and ones that need none (with an unpaid break
-- category), and the feature options of the time-card pages.
-- Dates follow the day the database is made.
USE rt_demo;

-- Activity codes of time entry: office work (paid, category 1), a lunch break (unpaid category
-- 1700), and codes that need a customer, a description or a sales rep (only the detailed entry
-- page's rules know them; the lists of the time-card pages leave them out).
INSERT INTO PRActivityCodeCategories (ActivityCodeCategoryID, ActivityCodeCategory, Description, Active, UseInServiceCalls, UseInTimeCardEntry, PaidTime, Billable, WorkTime) VALUES
    (1700, 'BREAK', 'Unpaid break', 1, 0, 1, 0, 0, 0);
INSERT INTO PRActivityCodes (ActivityCodeID, ActivityCode, Description, Active, ActivityCodeCategoryID, RequireCustomer, RequireSalesRep, RequireDescription) VALUES
    (1700, 'OFFICE', 'Office work', 1, 1, 0, 0, 0),
    (1701, 'LUNCH', 'Lunch break', 1, 1700, 0, 0, 0),
    (1702, 'VISIT', 'Customer visit', 1, 1, 1, 0, 0),
    (1703, 'TRAINING', 'Training', 1, 1, 0, 0, 1),
    (1704, 'SALES', 'Sales support', 1, 1, 0, 1, 0);

-- Pay periods of payroll group 1 besides the current month (1): next month, open and without a
-- card (the one pcreatepayperiod offers), and a past week (the second week before the current
-- month: clear of the call labor that other demo rows give tech1 yesterday and today).
INSERT INTO PRPayPeriods (PayPeriodID, PayFromDate, PayToDate, Active, Description, PayrollGroupID) VALUES
    (1700, DATE_ADD(LAST_DAY(CURDATE()), INTERVAL 1 DAY), LAST_DAY(DATE_ADD(LAST_DAY(CURDATE()), INTERVAL 1 DAY)), 1, 'Next month', 1),
    (1701, DATE_SUB(DATE_FORMAT(CURDATE(), '%Y-%m-01'), INTERVAL 14 DAY), DATE_SUB(DATE_FORMAT(CURDATE(), '%Y-%m-01'), INTERVAL 8 DAY), 1, 'A past week', 1);

-- The open time cards of tech1: 1700 on the current month, 1701 on the past week.
INSERT INTO PRPayPeriodTimecards (TimeCardID, AgentID, PayPeriodID, Status, CreatorID, CreateDate, UpdatorID, LastUpdate) VALUES
    (1700, 2, 1, 'Open', 'tech1', NOW(), 'tech1', NOW()),
    (1701, 2, 1701, 'Open', 'tech1', NOW(), 'tech1', NOW());

-- A day row for every date of both cards, in date order (DayID 1700 + day of month - 1 on card
-- 1700, 1740-1746 on card 1701). A weekday without entries is one gap; the days with entries get
-- their totals below (the pages recalculate them from the entries when they load a day).
INSERT INTO PRTimecardDays (DayID, TimecardID, Day, NormalHours, NonPayHours, Gaps, Conflicts)
WITH RECURSIVE n AS (SELECT 0 AS i UNION ALL SELECT i + 1 FROM n WHERE i < 30)
SELECT 1700 + n.i, 1700, DATE_ADD(p.PayFromDate, INTERVAL n.i DAY), 0, 0,
    WEEKDAY(DATE_ADD(p.PayFromDate, INTERVAL n.i DAY)) < 5, 0
FROM n INNER JOIN PRPayPeriods p ON p.PayPeriodID = 1
WHERE DATE_ADD(p.PayFromDate, INTERVAL n.i DAY) <= p.PayToDate
UNION ALL
SELECT 1740 + n.i, 1701, DATE_ADD(p.PayFromDate, INTERVAL n.i DAY), 0, 0,
    WEEKDAY(DATE_ADD(p.PayFromDate, INTERVAL n.i DAY)) < 5, 0
FROM n INNER JOIN PRPayPeriods p ON p.PayPeriodID = 1701
WHERE DATE_ADD(p.PayFromDate, INTERVAL n.i DAY) <= p.PayToDate
ORDER BY 1;

-- Card 1700, the first Monday of the month (@M; two weeks later when today or yesterday is one
-- of these four days, which other demo rows give call labor of tech1) and the days after it:
--   M     08:00-12:30 office, 12:00-17:00 service labor: one conflict (12:00-12:30);
--   M+1   08:00-12:00 office, 13:00-17:00 service labor: one gap (12:00-13:00);
--   M+2   08:00-12:00 office, 12:00-12:30 lunch (unpaid), 12:30-13:00 travel (odometer
--         1000-1012), 13:00-17:00 service labor with a sales rep and a customer: complete;
--   M+3   unavailable all day (doctor's appointment, holiday code: paid absence).
SET @M = DATE_ADD(DATE_FORMAT(CURDATE(), '%Y-%m-01'), INTERVAL (9 - DAYOFWEEK(DATE_FORMAT(CURDATE(), '%Y-%m-01'))) % 7 DAY);
SET @M = IF(DATEDIFF(CURDATE(), @M) BETWEEN 0 AND 4, DATE_ADD(@M, INTERVAL 14 DAY), @M);
INSERT INTO PRTimeCardTempEntries (TempEntryID, TimeCardID, Day, TimeIn, TimeOut, ActivityCodeID, DeptID, CustomerID, SalesRepID, Description, BeginOdometer, EndOdometer)
SELECT e.ID, 1700, d.Day, ADDTIME(d.Day, e.TimeIn), ADDTIME(d.Day, e.TimeOut), e.ActivityCodeID, NULL, e.CustomerID, e.SalesRepID, e.Description, e.BeginOdometer, e.EndOdometer
FROM (
    SELECT 1700 AS ID, 0 AS DayOffset, '08:00' AS TimeIn, '12:30' AS TimeOut, 1700 AS ActivityCodeID, NULL AS CustomerID, NULL AS SalesRepID, 'Reports and mail' AS Description, NULL AS BeginOdometer, NULL AS EndOdometer
    UNION ALL SELECT 1701, 0, '12:00', '17:00', 1, NULL, NULL, 'Workshop repairs', NULL, NULL
    UNION ALL SELECT 1702, 1, '08:00', '12:00', 1700, NULL, NULL, 'Parts order', NULL, NULL
    UNION ALL SELECT 1703, 1, '13:00', '17:00', 1, NULL, NULL, 'Workshop repairs', NULL, NULL
    UNION ALL SELECT 1704, 2, '08:00', '12:00', 1700, NULL, NULL, 'Planning', NULL, NULL
    UNION ALL SELECT 1705, 2, '12:00', '12:30', 1701, NULL, NULL, '', NULL, NULL
    UNION ALL SELECT 1706, 2, '12:30', '13:00', 4, NULL, NULL, 'To Acme Offices', 1000, 1012
    UNION ALL SELECT 1707, 2, '13:00', '17:00', 1, 1, 2, 'Demonstration of the new copier', NULL, NULL
) e
    INNER JOIN PRTimecardDays d ON d.TimecardID = 1700
        AND d.Day = DATE_ADD(@M, INTERVAL e.DayOffset DAY);

INSERT INTO SHAgentUnavailableHistory (UnavailableHistoryID, AgentID, Description, UnavailableFrom, UnavailableTo, ActivityCodeID, UpdatorID, LastUpdate)
SELECT 1700, 2, 'Doctor''s appointment', ADDTIME(d.Day, '07:00'), ADDTIME(d.Day, '18:00'), 5, 'admin', NOW()
FROM PRTimecardDays d
WHERE d.TimecardID = 1700
    AND d.Day = DATE_ADD(@M, INTERVAL 3 DAY);

-- Card 1701: every weekday 08:00-12:00 office, 12:00-12:30 lunch, 12:30-17:00 service labor
-- (8.5 paid hours, 0.5 unpaid, no gap): the card can be submitted.
INSERT INTO PRTimeCardTempEntries (TempEntryID, TimeCardID, Day, TimeIn, TimeOut, ActivityCodeID, DeptID, CustomerID, SalesRepID, Description, BeginOdometer, EndOdometer)
SELECT 1710 + 3 * (d.DayID - 1740) + e.Part, 1701, d.Day, ADDTIME(d.Day, e.TimeIn), ADDTIME(d.Day, e.TimeOut), e.ActivityCodeID, NULL, NULL, NULL, e.Description, NULL, NULL
FROM (
    SELECT 0 AS Part, '08:00' AS TimeIn, '12:00' AS TimeOut, 1700 AS ActivityCodeID, 'Office' AS Description
    UNION ALL SELECT 1, '12:00', '12:30', 1701, ''
    UNION ALL SELECT 2, '12:30', '17:00', 1, 'Workshop repairs'
) e
    INNER JOIN PRTimecardDays d ON d.TimecardID = 1701 AND WEEKDAY(d.Day) < 5;

-- The totals of the days with entries, as the pages compute them.
UPDATE PRTimecardDays d
SET d.NormalHours = COALESCE((SELECT SUM(TIMESTAMPDIFF(MINUTE, e.TimeIn, e.TimeOut)) / 60
        FROM PRTimeCardTempEntries e
            INNER JOIN PRActivityCodes ac ON ac.ActivityCodeID = e.ActivityCodeID
            INNER JOIN PRActivityCodeCategories acc ON acc.ActivityCodeCategoryID = ac.ActivityCodeCategoryID
        WHERE e.TimeCardID = d.TimecardID AND e.Day = d.Day AND acc.PaidTime = 1), 0),
    d.NonPayHours = COALESCE((SELECT SUM(TIMESTAMPDIFF(MINUTE, e.TimeIn, e.TimeOut)) / 60
        FROM PRTimeCardTempEntries e
            INNER JOIN PRActivityCodes ac ON ac.ActivityCodeID = e.ActivityCodeID
            INNER JOIN PRActivityCodeCategories acc ON acc.ActivityCodeCategoryID = ac.ActivityCodeCategoryID
        WHERE e.TimeCardID = d.TimecardID AND e.Day = d.Day AND acc.PaidTime = 0), 0),
    d.Gaps = (d.TimecardID = 1700 AND d.Day = DATE_ADD(@M, INTERVAL 1 DAY)),
    d.Conflicts = (d.TimecardID = 1700 AND d.Day = @M)
WHERE EXISTS (SELECT 1 FROM PRTimeCardTempEntries e WHERE e.TimeCardID = d.TimecardID AND e.Day = d.Day);
UPDATE PRTimecardDays d
SET d.NormalHours = 9, d.Gaps = 0
WHERE d.TimecardID = 1700 AND d.Day = DATE_ADD(@M, INTERVAL 3 DAY);

-- Feature options: skipping of gap filling before a dispatch allowed (pshowgaps' Skip);
-- odometers on time entries required (PopupOdometers.Enabled, what ptimecarddayentry reads); the
-- time sheet PDF made by RT_PrintActivitiesTimesheet and config/xsl/timesheet.xslt. Time entry
-- itself (AllowTimeEntry.Enabled: the tools page's button, the time pickers of an entry from the
-- main page) stays as the reference rows have it.
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 42 AND TechnicianID IS NULL AND Name = 'AllowGapFillSkipping';
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 2 AND TechnicianID IS NULL AND Name = 'Enabled';
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 59 AND TechnicianID IS NULL AND Name = 'Enabled';
UPDATE RTFeatureOptions SET Value = 'RT_PrintActivitiesTimesheet' WHERE RTFeatureID = 59 AND TechnicianID IS NULL AND Name = 'SQLProcedure';
UPDATE RTFeatureOptions SET Value = 'timesheet.xslt' WHERE RTFeatureID = 59 AND TechnicianID IS NULL AND Name = 'AttachmentTemplate';
