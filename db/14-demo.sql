-- The demo company 'demo' (database rt_demo), its users and a small working set for the
-- technician tech1. Passwords are set by the data layer's db/30 file.
USE CoSystem;

INSERT INTO CoCompanies (CompanyID, DBName) VALUES ('demo', 'rt_demo');

-- admin signs in to the administrator pages and has no agent; tech1 is the technician.
INSERT INTO CoUsers (UserID, Active, RequireLoginPasswordChange, PasswordExpirationDate, RequireStrongPassword, PasswordAgeLimitDays) VALUES
    ('admin', 1, 0, NULL, 0, NULL),
    ('tech1', 1, 0, NULL, 0, NULL),
    ('tech2', 1, 0, NULL, 0, NULL);

USE rt_demo;

INSERT INTO ProtectedDataFailures (Name, Context, FailCount, EnabledAfter) VALUES
    ('admin', 'other', 0, NULL),
    ('tech1', 'other', 0, NULL),
    ('tech2', 'other', 0, NULL);

-- E-mail goes to the local SMTP server that start.sh runs (db/server.sh writes its port).
UPDATE RTCoOptions SET Value = 'remotetech@demo.example' WHERE Name = 'FromAddress';
UPDATE RTCoOptions SET Value = '127.0.0.1' WHERE Name = 'SmtpServer';

INSERT INTO DBFileSettings (MaxSize, LocationPath) VALUES (10, '/tmp/remotetech-attachments');

-- Codes of the working set.
INSERT INTO SCTerritories (TerritoryID, Territory, Description) VALUES (1, 'NORTH', 'North territory');
INSERT INTO SHTerms (TermID, Term) VALUES (1, 'NET30');
INSERT INTO SCBillCodes (BillCodeID, BillCode, Description) VALUES (1, 'STD', 'Standard billing');
INSERT INTO SCPriorities (PriorityID, Priority, Rank) VALUES (1, 'HIGH', 1), (2, 'NORMAL', 2);
INSERT INTO PRActivityCodes (ActivityCodeID, ActivityCode, Description, Active, ActivityCodeCategoryID) VALUES
    (1, 'LABOR', 'Service labor', 1, 1);
INSERT INTO SCCallTypes (CallTypeID, CallType, Description, Category, ActivityCodeID) VALUES
    (1, 'SERVICE', 'Service call', 'Service', 1);
INSERT INTO SCProblemCodes (ProblemCodeID, ProblemCode, Description) VALUES (1, 'JAM', 'Paper jam');
INSERT INTO SCRepairCodes (RepairCodeID, RepairCode, Description) VALUES (1, 'CLEAN', 'Cleaned paper path');
INSERT INTO PRPayPeriods (PayPeriodID, PayFromDate, PayToDate, Active, Description, PayrollGroupID) VALUES
    (1, DATE_FORMAT(CURDATE(), '%Y-%m-01'), LAST_DAY(CURDATE()), 1, 'Current month', 1);

-- The technicians tech1 and tech2: agent, technician with truck warehouse and bin; tech1 is also
-- employee and sales rep.
INSERT INTO ICWarehouses (WarehouseID, Warehouse, Description, BranchID, WarehouseTypeID) VALUES
    (2, 'TRUCK1', 'Truck of tech1', 1, 2),
    (3, 'TRUCK2', 'Truck of tech2', 1, 2);
INSERT INTO ICBins (BinID, Bin, Description, WarehouseID, StockTypeID) VALUES
    (2, 'TRUCK1', 'Truck stock', 2, 1),
    (3, 'TRUCK2', 'Truck stock', 3, 1);
INSERT INTO SHAgents (AgentID, AgentNumber, PrefFullName, PrefName, UserID, Active, IsManager, BranchID, WorkPhone) VALUES
    (2, 'T001', 'Tom Tech', 'Tom', 'tech1', 1, 0, 1, '555-0101'),
    (3, 'T002', 'Tina Tech', 'Tina', 'tech2', 1, 0, 1, '555-0102');
INSERT INTO SCTechnicians (TechnicianID, Active, WarehouseID, BinID, TerritoryID, DeliveryMethodID) VALUES
    (2, 1, 2, 2, 1, 1),
    (3, 1, 3, 3, 1, 1);
INSERT INTO PREmployees (EmployeeID, DeptID, PayrollGroupID) VALUES (2, NULL, 1);
INSERT INTO ARSalesReps (SalesRepID, Active) VALUES (2, 1);

-- A customer (1) and its service location (2).
INSERT INTO ARCustomers (CustomerID, CustomerNumber, CustomerName, Address, City, State, Zip, Country, Phone1, Email, TermID, TerritoryID, TechnicianID, LocationID) VALUES
    (1, 'C0001', 'Acme Offices', '1 Main Street', 'Springfield', 'IL', '62701', 'USA', '555-0200', 'office@acme.example', 1, 1, 2, NULL),
    (2, 'C0001-01', 'Acme Offices - Floor 2', '1 Main Street, Floor 2', 'Springfield', 'IL', '62701', 'USA', '555-0201', NULL, 1, 1, 2, 1);

-- Make, model, items (1 the copier, 2 and 3 parts), the copier at the location.
INSERT INTO ICUnits (ID, TextID) VALUES (1, 'EA');
INSERT INTO ICCategories (CategoryID, Category) VALUES (1, 'Copiers'), (2, 'Parts');
INSERT INTO ICMakes (MakeID, Make, Description) VALUES (1, 'ACME', 'Acme Imaging');
INSERT INTO ICModelCategories (ModelCategoryID, ModelCategory) VALUES (1, 'Copier');
INSERT INTO ICModels (ModelID, Model, Description, MakeID, ModelCategoryID, IsHost, IsMetered) VALUES
    (1, 'X100', 'Copier X100', 1, 1, 1, 0);
INSERT INTO ICItems (ItemID, Item, Description, Serialized, IsReturnable, StandardQty, Allocated, InventoryCodeID, EquipmentCodeID, CategoryID, ServiceCodeID, UMID, ModelID, ServiceableAsItem) VALUES
    (1, 'X100', 'Copier X100', 1, 0, 0, 0, NULL, 1, 1, NULL, 1, 1, 0),
    (2, 'TONER-X', 'Toner cartridge X100', 0, 0, 5, 0, 1, NULL, 2, 2, 1, NULL, 0),
    (3, 'ROLLER-X', 'Feed roller X100', 0, 1, 2, 0, 1, NULL, 2, 1, 1, NULL, 0);
INSERT INTO ICItemWarehouses (ItemID, WarehouseID, StandardQty) VALUES (2, 2, 5), (3, 2, 2);
INSERT INTO ICInventory (ItemID, WarehouseID, BinID, SerialNumber, Quantity) VALUES
    (2, 2, 2, '', 5), (3, 2, 2, '', 2);
INSERT INTO SCEquipments (EquipmentID, EquipmentNumber, SerialNumber, ItemID, ModelID, CustomerID, LocationID, Location, Address, City, State, Zip, Contact, ContactPhone, TechnicianID, InstallDate, Active, BillCodeID) VALUES
    (1, 'EQ1001', 'SN1001', 1, 1, 1, 2, 'Copy room', '1 Main Street, Floor 2', 'Springfield', 'IL', '62701', 'Ann Office', '555-0202', 2, DATE_SUB(CURDATE(), INTERVAL 1 YEAR), 1, 1);

-- Calls of tech1 with their work orders: 1 pending on the copier, 2 scheduled for tomorrow,
-- 3 pending without equipment.
INSERT INTO SCWorkOrders (WorkOrderID, WorkOrderNumber) VALUES (1, 'WO1001'), (2, 'WO1002'), (3, 'WO1003');
INSERT INTO SCCalls (CallID, CallNumber, WorkOrderID, Date, ReqDate, EstStartDate, CreateDate, LastUpdate, Description, Caller, CustomerID, LocationID, EquipmentID, ItemID, TechnicianID, Status, CallOrder, CallTypeID, PriorityID, BillCodeID, AddressStreet, AddressCity, AddressState, AddressZip, AddressCountry) VALUES
    (1, 'SC1001', 1, NOW(), DATE_ADD(NOW(), INTERVAL 1 DAY), NULL, NOW(), NOW(), 'Paper jams on tray 2', 'Ann Office', 1, 2, 1, 1, 2, 'P', 1, 1, 1, 1, '1 Main Street, Floor 2', 'Springfield', 'IL', '62701', 'USA'),
    (2, 'SC1002', 2, NOW(), DATE_ADD(NOW(), INTERVAL 2 DAY), DATE_ADD(CURDATE(), INTERVAL 1 DAY), NOW(), NOW(), 'Preventive maintenance', 'Ann Office', 1, 2, 1, 1, 2, 'S', 2, 1, 2, 1, '1 Main Street, Floor 2', 'Springfield', 'IL', '62701', 'USA'),
    (3, 'SC1003', 3, NOW(), DATE_ADD(NOW(), INTERVAL 3 DAY), NULL, NOW(), NOW(), 'Printer offline', 'Bob Front', 1, 1, NULL, NULL, 2, 'P', 3, 1, 2, 1, '1 Main Street', 'Springfield', 'IL', '62701', 'USA');
