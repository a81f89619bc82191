-- Demo rows of closing a call: the completion options (signature, summary attachment and e-mail,
-- subject, body, summary procedure and template), the meter features, a metered copier (equipment
-- 1200) with a required black-and-white meter and a colour meter and their last readings, a call
-- type whose required readings may be bypassed, and three calls of tech1 on the copier with their
-- finished labor: 1200 (read, to complete, with a cleaning kit used), 1201 (read, to close
-- incomplete with the calls' incomplete code PARTS, 1000), 1202 (required reading missing).
USE rt_demo;

-- Completion options (CompletionOptions, feature 30) and the meter features.
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 30 AND TechnicianID IS NULL AND Name = 'Enabled';
UPDATE RTFeatureOptions SET Value = 'required' WHERE RTFeatureID = 30 AND TechnicianID IS NULL AND Name = 'RequestSignature';
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 30 AND TechnicianID IS NULL AND Name = 'SaveSummaryAsAttachment';
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 30 AND TechnicianID IS NULL AND Name = 'SendSummaryToCustomer';
UPDATE RTFeatureOptions SET Value = 'RT_CallSummary' WHERE RTFeatureID = 30 AND TechnicianID IS NULL AND Name = 'SQLProcedure';
UPDATE RTFeatureOptions SET Value = 'CallSummary.xslt' WHERE RTFeatureID = 30 AND TechnicianID IS NULL AND Name = 'AttachmentTemplate';
UPDATE RTFeatureOptions SET Value = 'Service call [@CallNumber]: summary' WHERE RTFeatureID = 30 AND TechnicianID IS NULL AND Name = 'Subject';
UPDATE RTFeatureOptions SET Value = 'Attached is the summary of service call [@CallNumber]. Thank you.' WHERE RTFeatureID = 30 AND TechnicianID IS NULL AND Name = 'Body';
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 48 AND TechnicianID IS NULL AND Name = 'Enabled';

-- A call type whose required meter readings may be bypassed: the installation call (1100).
UPDATE SCCallTypes SET BypassMeterReadings = 1 WHERE CallTypeID = 1100;

-- The metered copier EQ1200 at the customer's location, its meters and their last readings.
INSERT INTO MTMeterTypes (MeterTypeID, MeterType) VALUES (1200, 'BW'), (1201, 'COLOR');
INSERT INTO SCEquipments (EquipmentID, EquipmentNumber, SerialNumber, ItemID, ModelID, CustomerID, LocationID, Location, Address, City, State, Zip, Contact, ContactPhone, TechnicianID, InstallDate, Active, IsMetered, BillCodeID) VALUES
    (1200, 'EQ1200', 'SN1200', 1, 1, 1, 2, 'Print room', '1 Main Street, Floor 2', 'Springfield', 'IL', '62701', 'Ann Office', '555-0202', 2, DATE_SUB(CURDATE(), INTERVAL 1 YEAR), 1, 1, 1);
INSERT INTO MTMeterReadings (MeterReadingID, MeterID, ReadingDate, Display, Actual, Source, IsValid) VALUES
    (1200, 1200, DATE_SUB(CURDATE(), INTERVAL 30 DAY), 15000, 15000, 'Service call', 1),
    (1201, 1201, DATE_SUB(CURDATE(), INTERVAL 30 DAY), 4000, 4000, 'Service call', 1);
INSERT INTO MTMeters (MeterID, EquipmentID, Description, MeterTypeID, MeterDigits, SequentialMeter, RequireReading, RequireMeterOnServiceCalls, MostRecentMeterReadingID) VALUES
    (1200, 1200, 'Black and white pages', 1200, 6, 1, 1, 1, 1200),
    (1201, 1200, 'Colour pages', 1201, 6, 1, 0, 0, 1201);

-- Calls of tech1 on the copier, each with a finished labor (dispatched, arrived, departed; no
-- odometer, so tech1's previous odometer stays as the other demo rows make it) and its report.
INSERT INTO SCWorkOrders (WorkOrderID, WorkOrderNumber) VALUES (1200, 'WO1200'), (1201, 'WO1201'), (1202, 'WO1202');
INSERT INTO SCCalls (CallID, CallNumber, WorkOrderID, Date, ReqDate, EstStartDate, CreateDate, LastUpdate, Description, Caller, CustomerID, LocationID, EquipmentID, ItemID, TechnicianID, Status, CallOrder, CallTypeID, PriorityID, BillCodeID, AddressStreet, AddressCity, AddressState, AddressZip, AddressCountry) VALUES
    (1200, 'SC1200', 1200, DATE_SUB(NOW(), INTERVAL 4 HOUR), DATE_ADD(NOW(), INTERVAL 1 DAY), NULL, DATE_SUB(NOW(), INTERVAL 4 HOUR), NOW(), 'Streaks on copies', 'Ann Office', 1, 2, 1200, 1, 2, 'P', 1200, 1, 2, 1, '1 Main Street, Floor 2', 'Springfield', 'IL', '62701', 'USA'),
    (1201, 'SC1201', 1201, DATE_SUB(NOW(), INTERVAL 4 HOUR), DATE_ADD(NOW(), INTERVAL 1 DAY), NULL, DATE_SUB(NOW(), INTERVAL 4 HOUR), NOW(), 'Feeder noise', 'Ann Office', 1, 2, 1200, 1, 2, 'P', 1201, 1, 2, 1, '1 Main Street, Floor 2', 'Springfield', 'IL', '62701', 'USA'),
    (1202, 'SC1202', 1202, DATE_SUB(NOW(), INTERVAL 4 HOUR), DATE_ADD(NOW(), INTERVAL 1 DAY), NULL, DATE_SUB(NOW(), INTERVAL 4 HOUR), NOW(), 'Toner low warning', 'Ann Office', 1, 2, 1200, 1, 2, 'P', 1202, 1, 2, 1, '1 Main Street, Floor 2', 'Springfield', 'IL', '62701', 'USA');
INSERT INTO SCQReportLabors (ReportLaborID, CallID, TechnicianID, DispatchDate, ArrivalDate, DepartureDate, BeginOdometer, EndOdometer, ActivityCodeID, RecalcNeeded, CreatorID, CreateDate) VALUES
    (1200, 1200, 2, DATE_SUB(NOW(), INTERVAL 3 HOUR), DATE_SUB(NOW(), INTERVAL 150 MINUTE), DATE_SUB(NOW(), INTERVAL 90 MINUTE), NULL, NULL, 1, 1, 'tech1', DATE_SUB(NOW(), INTERVAL 3 HOUR)),
    (1201, 1201, 2, DATE_SUB(NOW(), INTERVAL 3 HOUR), DATE_SUB(NOW(), INTERVAL 150 MINUTE), DATE_SUB(NOW(), INTERVAL 90 MINUTE), NULL, NULL, 1, 1, 'tech1', DATE_SUB(NOW(), INTERVAL 3 HOUR)),
    (1202, 1202, 2, DATE_SUB(NOW(), INTERVAL 3 HOUR), DATE_SUB(NOW(), INTERVAL 150 MINUTE), DATE_SUB(NOW(), INTERVAL 90 MINUTE), NULL, NULL, 1, 1, 'tech1', DATE_SUB(NOW(), INTERVAL 3 HOUR));
INSERT INTO SCQReports (CallID, BillCodeID, TravelAmount, LaborAmount, MaterialAmount, MiscAmount, Tax, ResponseHours, LastUpdate) VALUES
    (1200, 1, 0, 0, 12.5, 0, 0, 1.5, NOW()), (1201, 1, 0, 0, 0, 0, 0, 1.5, NOW()), (1202, 1, 0, 0, 0, 0, 0, 1.5, NOW());
INSERT INTO SCQReportMeterReadings (SCQMeterReadingID, CallID, MeterID, Display, Actual, Credits, Remarks, IsValid) VALUES
    (1200, 1200, 1200, 15420, 15420, 0, '', 1),
    (1201, 1201, 1200, 15380, 15380, 0, '', 1);

-- A cleaning kit (an expense item, no stock) used on call 1200.
INSERT INTO ICItems (ItemID, Item, Description, Serialized, IsReturnable, StandardQty, Allocated, InventoryCodeID, ExpenseCodeID, CategoryID, ServiceCodeID, UMID, ServiceableAsItem) VALUES
    (1200, 'CLEAN-KIT', 'Cleaning kit', 0, 0, 0, 0, NULL, 1, 2, 1, 1, 0);
INSERT INTO SCQReportMaterials (CallID, DetailID, ItemID, Quantity, UsageStatusID, DeliveryMethodID, Description, UMID, UM, ConvFactor, Price, PriceHome, Discount, Amount, AmountHome, SystemComputedPrice, Bill, CreatorID, CreateDate) VALUES
    (1200, 1, 1200, 1, 1, 1, 'Cleaning kit', 1, 'EA', 1, 12.5, 12.5, 0, 12.5, 12.5, 12.5, 1, 'tech1', NOW());
