-- Demo rows of a call's materials and equipment exchanges: a serialized part with serial numbers
-- in tech1's truck (one of them used on call 2), prices (list prices and a price level of the
-- customer), the coverage of bill code 1 (parts billed, supplies not), a second copier at the
-- customer and an exchange unit of the company, the move-order warehouse, an invoiced report with
-- materials, and the options of the material and exchange jobs.
USE rt_demo;

-- The serialized part FUSER-X (a returnable part) with three serial numbers in tech1's truck bin.
INSERT INTO ICItems (ItemID, Item, Description, Serialized, IsReturnable, StandardQty, Allocated, PrefMfgNumber, InventoryCodeID, EquipmentCodeID, CategoryID, ServiceCodeID, UMID, ModelID, ServiceableAsItem) VALUES
    (1400, 'FUSER-X', 'Fuser unit X100', 1, 1, 3, 0, 'AC-FU-100', 1, NULL, 2, 1, 1, NULL, 0);
INSERT INTO ICItemWarehouses (ItemID, WarehouseID, StandardQty) VALUES (1400, 2, 3);
INSERT INTO ICInventory (LookupID, ItemID, WarehouseID, BinID, SerialNumber, Quantity) VALUES
    (1400, 1400, 2, 2, 'FUS1400', 1), (1401, 1400, 2, 2, 'FUS1401', 1), (1402, 1400, 2, 2, 'FUS1402', 1);
INSERT INTO ICSerialNumbers (ItemID, SerialNumber, Substatus) VALUES
    (1400, 'FUS1400', NULL), (1400, 'FUS1401', NULL), (1400, 'FUS1402', NULL);

-- List prices and the prices of the price level PREFERRED, which customer 1 has.
INSERT INTO ICPriceLevels (PriceLevelID, PriceLevel, Description) VALUES (1400, 'PREFERRED', 'Preferred customers');
UPDATE ARCustomers SET PriceLevelID = 1400 WHERE CustomerID = 1;
INSERT INTO ICItemPrices (ItemPriceID, ItemID, PriceLevelID, Quantity, Price) VALUES
    (1400, 2, NULL, 0, 40.00),
    (1401, 3, NULL, 0, 25.00),
    (1402, 3, 1400, 0, 22.50),
    (1403, 1400, NULL, 0, 150.00),
    (1404, 1400, 1400, 0, 135.00);

-- Bill code 1 (STD) bills parts (service code 1, P: ROLLER-X, FUSER-X) and not supplies (service
-- code 2, S: TONER-X).
UPDATE SCBillCodes SET PartsCoverageCodeID = 1400, SupplyCoverageCodeID = 1400 WHERE BillCodeID = 1;
INSERT INTO SCBillingPartsCoverageCodeServiceCodeOptions (PartsCoverageCodeID, ServiceCodeID, IsAllowed) VALUES (1400, 1, 1);
INSERT INTO SCBillingSupplyCoverageCodeServiceCodeOptions (SupplyCoverageCodeID, ServiceCodeID, IsAllowed) VALUES (1400, 2, 0);

-- A second copier at the customer's location, and an exchange unit of the company's own stock
-- (customer 1400, a company customer).
INSERT INTO ARCustomers (CustomerID, CustomerNumber, CustomerName, Address, City, State, Zip, Country, TermID, TerritoryID, CompanyCustomer) VALUES
    (1400, 'CO-STOCK', 'Demo company stock', '9 Depot Road', 'Springfield', 'IL', '62702', 'USA', 1, 1, 1);
INSERT INTO SCEquipments (EquipmentID, EquipmentNumber, SerialNumber, ItemID, ModelID, CustomerID, LocationID, Location, Address, City, State, Zip, Contact, ContactPhone, TechnicianID, InstallDate, Active, BillCodeID) VALUES
    (1400, 'EQ1400', 'SN1400', 1, 1, 1, 2, 'Mail room', '1 Main Street, Floor 2', 'Springfield', 'IL', '62701', 'Ann Office', '555-0202', 2, DATE_SUB(CURDATE(), INTERVAL 2 YEAR), 1, 1),
    (1401, 'EQ1401', 'SN1401', 1, 1, 1400, NULL, 'Depot shelf 3', '9 Depot Road', 'Springfield', 'IL', '62702', NULL, NULL, 2, NULL, 1, NULL);

-- The move-order warehouse and bin that exchanged equipment goes to (registry Config\S/C).
INSERT INTO ICWarehouses (WarehouseID, Warehouse, Description, BranchID, WarehouseTypeID) VALUES
    (1400, 'EXCHANGE', 'Equipment exchange warehouse', 1, 1);
INSERT INTO ICBins (BinID, Bin, Description, WarehouseID, StockTypeID) VALUES
    (1400, 'EXCH', 'Exchanged equipment', 1400, 1);
INSERT INTO CoRegValues (KeyID, Name, Type, Value) VALUES
    (3, 'MoveOrderWarehouseID', 'I', '1400'),
    (3, 'MoveOrderBinID', 'I', '1400');

-- Call 2 already uses the fuser FUS1402 from the truck (its serial number allocated).
INSERT INTO SCQReportMaterials (CallID, DetailID, ItemID, Quantity, SerialNumber, UsageStatusID, BackOrdered, Description, UMID, UM, ConvFactor, Stocked, Price, PriceHome, Discount, Amount, AmountHome, SystemComputedPrice, Bill, CreatorID, CreateDate, UpdatorID, LastUpdate) VALUES
    (2, 1400, 1400, 1, 'FUS1402', 1, 0, 'Fuser unit X100', 1, 'EA', 1, 1, 135.00, 135.00, 0, 135.00, 135.00, 135.00, 1, 'tech1', NOW(), 'tech1', NOW());
INSERT INTO SCQReportMaterialBins (CallMaterialBinID, CallID, DetailID, ItemID, Quantity, WarehouseID, BinID, Notes, BackOrdered) VALUES
    (1400, 2, 1400, 1400, 1, 2, 2, NULL, 0);
UPDATE ICSerialNumbers SET Substatus = 'A' WHERE ItemID = 1400 AND SerialNumber = 'FUS1402';

-- An invoiced call of the copier (historical report 1400: call id -1400) with its materials.
INSERT INTO SCHReports (ReportID, CustomerID, EquipmentID, Contract, BillCode, CallDate, CallNumber, CallTypeDescription, CallDescription, PreventativeMaintenance, Term, PONumber, DueDate, MeterDisplay, CallNotes) VALUES
    (1400, 1, 1, NULL, 'STD', DATE_SUB(CURDATE(), INTERVAL 40 DAY), 'SC0914', 'Service call', 'Copies streaked', 0, 'NET30', 'PO-7781', DATE_SUB(CURDATE(), INTERVAL 10 DAY), 15200, NULL);
INSERT INTO SCHReportMaterials (ReportID, DetailID, ItemID, Item, Quantity, SerialNumber, Description, Price, Discount, Amount, Bill, SystemComputedPrice) VALUES
    (1400, 1, 3, 'ROLLER-X', 2, NULL, 'Feed roller X100', 22.50, 0, 45.00, 1, 22.50),
    (1400, 2, 2, 'TONER-X', 1, NULL, 'Toner cartridge X100', 40.00, 0, 0, 0, 40.00);

-- Options of the jobs (global rows): extended inventory with over-allocation refused ('2'),
-- item prices shown (price, discount and bill computed), unknown materials allowed, equipment
-- exchange.
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 39 AND TechnicianID IS NULL AND Name = 'Enabled';
UPDATE RTFeatureOptions SET Value = '2' WHERE RTFeatureID = 39 AND TechnicianID IS NULL AND Name = 'OverAllocationWarning';
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 35 AND TechnicianID IS NULL AND Name = 'Enabled';
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 34 AND TechnicianID IS NULL AND Name = 'Enabled';
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 17 AND TechnicianID IS NULL AND Name = 'Enabled';
