-- Demo rows of a call's labor: the service-hour calendar 1 (business hours 08:00-17:00 on
-- weekdays, time outside is overtime), labor rates, activity codes in two categories, interrupt
-- codes, calls 1301 and 1302 of tech2 (agent 3) with priced labor rows of tech2 and tech1 on
-- 1301, and the feature options of the labor jobs.
USE rt_demo;

-- The calendar that prices labor (code 1): Monday-Friday 08:00-17:00, weekends closed; New
-- Year's Day 2024 is a closed holiday.
INSERT INTO SHServiceHourCodes (ServiceHourCodeID, ServiceHourCode, Description) VALUES
    (1, 'STANDARD', 'Business hours 8-17, Monday to Friday');
INSERT INTO SHServiceHours (ServiceHourCodeID, DayOfWeek, IsOpen, StartHour, EndHour) VALUES
    (1, 1, 0, NULL, NULL),
    (1, 2, 1, '08:00', '17:00'),
    (1, 3, 1, '08:00', '17:00'),
    (1, 4, 1, '08:00', '17:00'),
    (1, 5, 1, '08:00', '17:00'),
    (1, 6, 1, '08:00', '17:00'),
    (1, 7, 0, NULL, NULL);
INSERT INTO SHHolidays (ServiceHourCodeID, HolidayDate, Description, IsOpen) VALUES
    (1, '2024-01-01', 'New Year''s Day', 0);

-- Hourly rates: 80 regular, 120 overtime, 40 travel for every activity code; phone support
-- (1302) 60 / 90 / no travel.
INSERT INTO SCLaborRates (LaborRateID, ActivityCodeID, LaborRate, OvertimeRate, TravelRate) VALUES
    (1300, NULL, 80, 120, 40),
    (1301, 1302, 60, 90, 0);

-- Activity codes of service work (category 1; installation is the workflow's INSTALL, 1100) and
-- of phone support (category 1300, the quick labor page's).
INSERT INTO PRActivityCodeCategories (ActivityCodeCategoryID, ActivityCodeCategory, Description, Active, UseInServiceCalls, UseInTimeCardEntry, PaidTime, Billable, WorkTime) VALUES
    (1300, 'PHONE', 'Phone support', 1, 1, 1, 1, 1, 1);
INSERT INTO PRActivityCodes (ActivityCodeID, ActivityCode, Description, Active, ActivityCodeCategoryID) VALUES
    (1300, 'REPAIR', 'Repair on site', 1, 1),
    (1302, 'PHONE', 'Phone support', 1, 1300),
    (1303, 'REMOTE', 'Remote session', 1, 1300);

INSERT INTO SCInterruptCodes (InterruptCodeID, InterruptCode, Description, Active) VALUES
    (1300, 'PARTS', 'Waiting for parts', 1),
    (1301, 'LUNCH', 'Lunch break', 1);

-- Calls 1301 (with labor) and 1302 of tech2, received on New Year's Day 2024.
INSERT INTO SCWorkOrders (WorkOrderID, WorkOrderNumber) VALUES (1301, 'WO1301'), (1302, 'WO1302');
INSERT INTO SCCalls (CallID, CallNumber, WorkOrderID, Date, ReqDate, EstStartDate, CreateDate, LastUpdate, Description, Caller, CustomerID, LocationID, EquipmentID, ItemID, TechnicianID, Status, CallOrder, CallTypeID, PriorityID, BillCodeID, AddressStreet, AddressCity, AddressState, AddressZip, AddressCountry) VALUES
    (1301, 'SC1301', 1301, '2024-01-01 08:00', '2024-01-03 17:00', NULL, '2024-01-01 08:00', '2024-01-02 12:30', 'Scanner feeder noisy', 'Ann Office', 1, 2, NULL, NULL, 3, 'P', 1301, 1, 2, 1, '1 Main Street, Floor 2', 'Springfield', 'IL', '62701', 'USA'),
    (1302, 'SC1302', 1302, '2024-01-01 08:00', '2024-01-04 17:00', NULL, '2024-01-01 08:00', '2024-01-01 08:00', 'Fax line check', 'Bob Front', 1, 1, NULL, NULL, 3, 'P', 1302, 1, 2, 1, '1 Main Street', 'Springfield', 'IL', '62701', 'USA');

-- Labor on call 1301, Tuesday 2 January 2024: tech2 08:30 / 09:00 / 11:00 (2 h regular, 0.5 h
-- travel, odometer 100-120), tech1 10:00 / 10:30 / 12:30 less a 15-minute interruption (1.75 h);
-- priced at the default rates, the report's totals: labor 300, travel 40.
INSERT INTO SCQReportLabors (ReportLaborID, CallID, TechnicianID, DispatchID, DispatchDate, ArrivalDate, DepartureDate, BeginOdometer, EndOdometer, Mileage, TravelHours, LaborHours, OvertimeHours, ActualHours, InterruptHours, LaborRate, OvertimeRate, TravelRate, Amount, TravelAmount, ActivityCodeID, RecalcNeeded, Remarks, Notes, Assist, CreatorID, CreateDate, UpdatorID, LastUpdate) VALUES
    (1301, 1301, 3, NULL, '2024-01-02 08:30', '2024-01-02 09:00', '2024-01-02 11:00', 100, 120, 20, 0.5, 2, 0, 2, 0, 80, 120, 40, 160, 20, 1, 1, 'Feeder cleaned', '', 0, 'tech2', '2024-01-02 11:00', 'tech2', '2024-01-02 11:00'),
    (1302, 1301, 2, NULL, '2024-01-02 10:00', '2024-01-02 10:30', '2024-01-02 12:30', NULL, NULL, NULL, 0.5, 1.75, 0, 2, 0.25, 80, 120, 40, 140, 20, 1300, 1, '', '', 0, 'tech1', '2024-01-02 12:30', 'tech1', '2024-01-02 12:30');
INSERT INTO SCQReportInterrupts (ReportLaborID, DetailID, InterruptCodeID, Description, Hours, CreatorID, CreateDate, UpdatorID, LastUpdate) VALUES
    (1302, 1, 1300, 'Roller from the van', 0.25, 'tech1', '2024-01-02 12:30', 'tech1', '2024-01-02 12:30');
INSERT INTO SCQReports (CallID, LaborAmount, TravelAmount, MaterialAmount, LastUpdate) VALUES
    (1301, 300, 40, 0, '2024-01-02 12:30');

-- Feature options: labor editing on; advanced labor options on with re-dispatch, re-arrival and
-- re-departure, undispatch before arrival removing the dispatch-only labor row (3 = Remove), no
-- undispatch after departure; quick labor on with the phone-support category.
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 1 AND TechnicianID IS NULL AND Name = 'Enabled';
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 47 AND TechnicianID IS NULL AND Name IN ('Enabled', 'ReDispatch', 'ReArrivalAndDeparture', 'UndispatchPreArrival');
UPDATE RTFeatureOptions SET Value = '3' WHERE RTFeatureID = 47 AND TechnicianID IS NULL AND Name = 'PartialLaborOption';
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 50 AND TechnicianID IS NULL AND Name = 'Enabled';
UPDATE RTFeatureOptions SET Value = '1300' WHERE RTFeatureID = 50 AND TechnicianID IS NULL AND Name = 'ActivityCodeCategories';
