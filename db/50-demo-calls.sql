USE rt_demo;
-- Demo rows of the call jobs (keys 1000-1099): delay and incomplete codes, a meter on
-- tech1's copier (equipment 1) with three earlier readings, a finished labor row and a used toner
-- line on call 1, a file linked to call 1, call 1000 of tech1 on hold (a released and a current
-- hold), and the invoiced report 1000 of an earlier call on the copier (historical call -1000)
-- with its material, labor, problem and repair rows, and the earlier report 1001 of a preventive
-- maintenance visit; a second call type, territory, problem and repair code; tech1's own tools-menu options.

INSERT INTO SCDelayCodes (DelayCodeID, DelayCode, Description, Active) VALUES
    (1000, 'TRAFFIC', 'Delayed by traffic', 1),
    (1001, 'PREVCALL', 'Previous call ran late', 1);
INSERT INTO SCIncompleteCodes (IncompleteCodeID, IncompleteCode, Description, Active, OnHoldCodeID) VALUES
    (1000, 'PARTS', 'Parts needed', 1, 2),
    (1001, 'CUSTOMER', 'Customer not available', 1, 1);

-- The copier's total meter, read 200, 120 and 30 days ago.
INSERT INTO MTMeterTypes (MeterTypeID, MeterType) VALUES (1000, 'TOTAL');
INSERT INTO MTMeters (MeterID, EquipmentID, Description, MeterTypeID, MeterDigits, SequentialMeter, RequireReading, RequireMeterOnServiceCalls) VALUES
    (1000, 1, 'Total copies', 1000, 6, 1, 0, 0);
INSERT INTO MTMeterReadings (MeterReadingID, MeterID, ReadingDate, Display, Actual, Source, IsValid) VALUES
    (1000, 1000, DATE_SUB(NOW(), INTERVAL 200 DAY), 10000, 10000, 'Service call', 1),
    (1001, 1000, DATE_SUB(NOW(), INTERVAL 120 DAY), 14000, 14000, 'Service call', 1),
    (1002, 1000, DATE_SUB(NOW(), INTERVAL 30 DAY), 17500, 17500, 'Customer', 1);
UPDATE MTMeters SET MostRecentMeterReadingID = 1002 WHERE MeterID = 1000;

-- Call 1: tech1's visit yesterday (09:00 dispatched, 09:30 arrived, 11:00 departed) and a toner
-- cartridge used from the truck bin.
INSERT INTO SCQReportLabors (ReportLaborID, CallID, TechnicianID, DispatchID, DispatchDate, ArrivalDate, DepartureDate, BeginOdometer, EndOdometer, Mileage, TravelHours, LaborHours, OvertimeHours, ActualHours, InterruptHours, ActivityCodeID, Remarks, Notes, Assist, CreatorID, CreateDate, UpdatorID, LastUpdate) VALUES
    (1000, 1, 2, NULL, DATE_ADD(DATE_SUB(CURDATE(), INTERVAL 1 DAY), INTERVAL 9 HOUR), DATE_ADD(DATE_SUB(CURDATE(), INTERVAL 1 DAY), INTERVAL 570 MINUTE), DATE_ADD(DATE_SUB(CURDATE(), INTERVAL 1 DAY), INTERVAL 11 HOUR), 5000, 5012, 12, 0.5, 1.5, 0, 1.5, 0, 1, 'Cleared tray 2', '', 0, 'tech1', NOW(), 'tech1', NOW());
INSERT INTO SCQReportMaterials (CallID, DetailID, ItemID, Quantity, UsageStatusID, Description, Price, PriceHome, Discount, Amount, AmountHome, SystemComputedPrice, Bill, CreatorID, CreateDate) VALUES
    (1, 1000, 2, 1, 1, 'Toner cartridge X100', NULL, 45, 0, NULL, 45, 45, 1, 'tech1', NOW());
INSERT INTO SCQReportMaterialBins (CallMaterialBinID, CallID, DetailID, ItemID, Quantity, WarehouseID, BinID, Notes) VALUES
    (1000, 1, 1000, 2, 1, 2, 2, 'From the truck');

-- A file linked to call 1 (stored as jam-report_1000_0.txt in the attachments folder).
INSERT INTO DBFiles (DBFileID, DBFileTypeID, FileName, Description, NetworkFilePath, MimeHeader, FileSize, CreatorID, CreateDate, UpdatorID, LastUpdate) VALUES
    (1000, 1, 'jam-report.txt', 'Jam report from the customer', '/tmp/remotetech-attachments', 'text/plain', '48', 'admin', NOW(), 'admin', NOW());
INSERT INTO DBFileLinks (DBFileLinkID, DBFileID, LinkID, DBFileLinkTypeID) VALUES (1000, 1000, 1, 2);
-- Its file, written by the database server when the folder exists and the file does not yet.
DELIMITER //
BEGIN NOT ATOMIC
    DECLARE CONTINUE HANDLER FOR SQLEXCEPTION BEGIN END;
    IF LOAD_FILE('/tmp/remotetech-attachments/jam-report_1000_0.txt') IS NULL THEN
        SELECT CONCAT('Tray 2 jams after about 20 sheets since Monday.', CHAR(10))
        INTO DUMPFILE '/tmp/remotetech-attachments/jam-report_1000_0.txt';
    END IF;
END //
DELIMITER ;

-- Call 1000 of tech1 on hold: the customer's hold was released yesterday, the authorisation
-- hold is current.
INSERT INTO SCWorkOrders (WorkOrderID, WorkOrderNumber) VALUES (1000, 'WO1000');
INSERT INTO SCCalls (CallID, CallNumber, WorkOrderID, Date, ReqDate, EstStartDate, CreateDate, LastUpdate, Description, Caller, CustomerID, LocationID, EquipmentID, ItemID, TechnicianID, Status, OnHoldCodeID, CallOrder, CallTypeID, PriorityID, BillCodeID, AddressStreet, AddressCity, AddressState, AddressZip, AddressCountry) VALUES
    (1000, 'SC1000', 1000, DATE_SUB(NOW(), INTERVAL 3 DAY), DATE_ADD(NOW(), INTERVAL 4 DAY), NULL, DATE_SUB(NOW(), INTERVAL 3 DAY), NOW(), 'Replace fuser unit', 'Ann Office', 1, 2, 1, 1, 2, 'H', 3, 1000, 1, 2, 1, '1 Main Street, Floor 2', 'Springfield', 'IL', '62701', 'USA');
INSERT INTO SCQReportHolds (ReportHoldID, CallID, OnHoldCodeID, SetTime, SetByUser, ReleaseTime, ReleasedByUser, ExcludeFromResponseTime, ExcludeFromResolutionTime) VALUES
    (1000, 1000, 1, DATE_SUB(NOW(), INTERVAL 3 DAY), 'tech1', DATE_SUB(NOW(), INTERVAL 1 DAY), 'tech1', 1, 0),
    (1001, 1000, 3, DATE_SUB(NOW(), INTERVAL 1 DAY), 'tech1', NULL, NULL, 0, 0);

-- The invoiced call SC0900 on the copier two months ago (report 1000): a feed roller, one visit,
-- problem JAM and repair CLEAN.
INSERT INTO SCHReports (ReportID, CustomerID, EquipmentID, Contract, BillCode, CallDate, CallNumber, CallTypeDescription, CallDescription, PreventativeMaintenance, Term, PONumber, DueDate, MeterDisplay, CallNotes) VALUES
    (1000, 2, 1, NULL, 'STD', DATE_SUB(CURDATE(), INTERVAL 60 DAY), 'SC0900', 'Service call', 'Feeder squeaks', 0, 'NET30', 'PO-77', DATE_SUB(CURDATE(), INTERVAL 58 DAY), 15200, 'Roller worn');
INSERT INTO SCHReportMaterials (ReportID, DetailID, ItemID, Item, Quantity, SerialNumber, Description, Price, Discount, Amount, Bill, SystemComputedPrice) VALUES
    (1000, 1, 3, 'ROLLER-X', 1, '', 'Feed roller X100', 30, 0, 30, 1, 30);
INSERT INTO SCHReportLabors (ReportID, DetailID, DispatchDate, ArrivalDate, DepartureDate) VALUES
    (1000, 1, DATE_ADD(DATE_SUB(CURDATE(), INTERVAL 60 DAY), INTERVAL 9 HOUR), DATE_ADD(DATE_SUB(CURDATE(), INTERVAL 60 DAY), INTERVAL 10 HOUR), DATE_ADD(DATE_SUB(CURDATE(), INTERVAL 60 DAY), INTERVAL 11 HOUR));
INSERT INTO SCHReportProblemCodes (ReportID, ProblemCode) VALUES (1000, 'JAM');
INSERT INTO SCHReportRepairCodes (ReportID, RepairCode) VALUES (1000, 'CLEAN');

-- The copier's preventive maintenance five months ago (report 1001), without parts.
INSERT INTO SCHReports (ReportID, CustomerID, EquipmentID, Contract, BillCode, CallDate, CallNumber, CallTypeDescription, CallDescription, PreventativeMaintenance, Term, PONumber, DueDate, MeterDisplay, CallNotes) VALUES
    (1001, 2, 1, NULL, 'STD', DATE_SUB(CURDATE(), INTERVAL 150 DAY), 'SC0800', 'Service call', 'Preventive maintenance', 1, 'NET30', NULL, DATE_SUB(CURDATE(), INTERVAL 148 DAY), 12100, NULL);
INSERT INTO SCHReportLabors (ReportID, DetailID, DispatchDate, ArrivalDate, DepartureDate) VALUES
    (1001, 1, DATE_ADD(DATE_SUB(CURDATE(), INTERVAL 150 DAY), INTERVAL 13 HOUR), DATE_ADD(DATE_SUB(CURDATE(), INTERVAL 150 DAY), INTERVAL 14 HOUR), DATE_ADD(DATE_SUB(CURDATE(), INTERVAL 150 DAY), INTERVAL 15 HOUR));
INSERT INTO SCHReportRepairCodes (ReportID, RepairCode) VALUES (1001, 'CLEAN');

-- More codes for the code lists: a second call type, territory, problem and repair code.
INSERT INTO SCCallTypes (CallTypeID, CallType, Description, Category, ActivityCodeID, SortOrder) VALUES
    (1000, 'PM', 'Preventive maintenance', 'Service', 1, 2);
INSERT INTO SCTerritories (TerritoryID, Territory, Description, Active) VALUES (1000, 'SOUTH', 'South territory', 1);
INSERT INTO SCProblemCodes (ProblemCodeID, ProblemCode, Description, Active, SortOrder) VALUES (1000, 'NOISE', 'Noisy operation', 1, 0);
INSERT INTO SCRepairCodes (RepairCodeID, RepairCode, Description, Active, SortOrder) VALUES (1000, 'ROLLER', 'Replaced feed roller', 1, 0);

-- tech1's own options of the tools menu: the administrator's pages and the call search without
-- being a manager (tech2 keeps the global rows: neither).
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES
    (22, 2, 'Enabled', '1'),
    (11, 2, 'Enabled', '1');
